// Stand-in for the vendor's scraping engine (NativeScraper.Scrape, called by
// ActivationHandler and ScrapeProcessor), which fetches the named data
// from remote sites. No network here: it reads the request string that ActivationHandler builds
// ("name|value^" fields from JsonHelper.ToRequestString plus the msg/ho/query parts)
// and answers, in the engine's "opid$marker$<code>name|value^name|value" form that
// RequestParser.ParseDataResponse reads, one record with the fields the request
// named; a request that names no field gets the "no data" answer (94035089).
using System;
using System.Collections.Generic;

public sealed class NativeScraper
{
    public static string Scrape(string opid, string request, int timeout)
    {
        string separator = StringDecoder.GetString(94035354);
        List<string> appended = new List<string>();
        foreach (int id in new int[] { 94012686, 94012778, 94012737 })
        {
            appended.Add(string.Format(StringDecoder.GetString(id), string.Empty).Split(new string[] { separator }, StringSplitOptions.None)[0]);
        }
        string record = string.Empty;
        foreach (string field in request.Split(new string[] { StringDecoder.GetString(94042694) }, StringSplitOptions.RemoveEmptyEntries))
        {
            int position = field.IndexOf(separator);
            if (position <= 0 || appended.Contains(field.Substring(0, position)))
            {
                continue;
            }
            record += (record.Length > 0 ? "^" : string.Empty) + field.Substring(0, position) + "|" + field.Substring(position + separator.Length);
        }
        if (record.Length == 0)
        {
            return StringDecoder.GetString(94035089);
        }
        return opid + "$" + StringDecoder.GetString(94013863) + "$" + StringDecoder.GetString(94032007) + record;
    }
}
