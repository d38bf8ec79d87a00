using System;
using System.Windows.Forms;

public sealed class NativeScraper
{
    public static string Scrape(string opid, string request, int timeout) { throw new NotImplementedException(); }
}

namespace FingerCert
{
    public class FingerCert
    {
        public enum ProductType { 避险宝, 通行宝 }
        public string CertResult = string.Empty;
        public FingerCert(ProductType type, string argument) { }
        public DialogResult ShowDialog(Form owner) { throw new NotImplementedException(); }
        public void Close() { }
    }
}

namespace CBMCert
{
    public class CBMCert
    {
        public string CertResult = string.Empty;
        public DialogResult ShowDialog(Form owner) { throw new NotImplementedException(); }
    }
}
