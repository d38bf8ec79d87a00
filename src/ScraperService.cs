using System;

public sealed class ScraperService
{
    public static string ListCertificates(out ValueMap result) { throw new NotImplementedException(); }
}
