using System;

public sealed class CertificateTools
{
    public static string GetCertName(string cert) { throw new NotImplementedException(); }
    public static string GetCertListByIssuer(out ValueMap result) { throw new NotImplementedException(); }
}
