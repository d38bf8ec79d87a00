/*
 * Splits a query string on '&' and '=' into a dictionary, URL-decoding values but not keys.
 */
using System;
using System.Collections.Generic;

public sealed class QueryStringParser
{
    public static Dictionary<string, string> ParseQueryString(string query)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        string[] pairs = query.Split(new char[] { '&' });
        foreach (string pair in pairs)
        {
            string[] fields = pair.Split(new char[] { '=' }, 2);
            string key = fields[0];
            string value = fields.Length > 1 ? System.Web.HttpUtility.UrlDecode(fields[1]) : string.Empty;
            // A repeated key keeps its last value; an empty query yields one empty key.
            parameters[key] = value;
        }
        return parameters;
    }
}
