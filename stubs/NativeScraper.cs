using System;
using System.Windows.Forms;

public sealed class NativeScraper
{
    public static string Scrape(string opid, string request, int timeout) { throw new NotImplementedException(); }
}
