using System;
using System.Collections.Generic;

public sealed class QueryStringParser
{
    public static Dictionary<string, string> ParseQueryString(string a)
    {
        Dictionary<string, string> res = new Dictionary<string, string>();
        string[] first_splits = a.Split(new char[] { '&' });
        foreach (string s in first_splits)
        {
            string[] second = s.Split(new char[] { '=' }, 2);
            string key = second[0];
            string value = second.Length > 1 ? System.Web.HttpUtility.UrlDecode(second[1]) : string.Empty;
            res[key] = value;
        }
        return res;
    }
}
