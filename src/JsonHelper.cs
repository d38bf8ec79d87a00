using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

// 요청 JSON 을 스크래핑 엔진이 읽는 "이름{separator}값{joiner}" 문자열로 편다.
public sealed class JsonHelper
{
    public static string ToRequestString(ValueMap map, string separator, string joiner)
    {
        string text = string.Empty;
        foreach (KeyValuePair<string, object> pair in map)
        {
            text += ToRequestString(pair.Key, pair.Value, separator, joiner);
        }
        return text;
    }

    // 안쪽 객체는 그 항목들을 같은 줄에 펼치고, 나머지는 값 그대로 쓴다.
    private static string ToRequestString(string name, object value, string separator, string joiner)
    {
        JObject inner = value as JObject;
        if (inner == null)
        {
            JToken token = value as JToken;
            string text = token != null && token.Type != JTokenType.String ? token.ToString(Formatting.None) : Convert.ToString(value);
            return name + separator + text + joiner;
        }
        string result = string.Empty;
        foreach (KeyValuePair<string, JToken> pair in inner)
        {
            result += ToRequestString(pair.Key, pair.Value, separator, joiner);
        }
        return result;
    }
}
