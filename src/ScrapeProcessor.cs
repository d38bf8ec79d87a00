using System;

public sealed class ScrapeProcessor
{
    public static readonly string EmptyText = string.Empty;
    public static readonly string RequestData = string.Empty;
    public static bool ReplaceFullWidth;
    public static string ParseScrapeOptions(string json) { throw new NotImplementedException(); }
    public static string ExecuteTask(string request, string cert, string msg, string ho, string sig, string query, out ValueMap result, out string visiblePdf, out string infoPdf) { throw new NotImplementedException(); }
    public static void BuildResultRecord(object source, string code, string query, string sig, out ValueMap result) { throw new NotImplementedException(); }
}
