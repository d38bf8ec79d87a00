using System.Web;

public sealed class LicenseData
{
    public string  LicenseKey =     string.Empty;
    public string  ProductName =    string.Empty;
    public string  ProductVersion = string.Empty;
    public string  CustomerName =   string.Empty;
    public string  CustomerEmail =  string.Empty;
    public string  CompanyName =    string.Empty;
    public string  MachineId =      string.Empty;
    public string  ExpiryDate =     string.Empty;
    public string  Edition =        string.Empty;
    public LicenseData() { }
}
