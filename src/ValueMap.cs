using System;
using System.Collections.Generic;

// 결과 테이블: 문자열 키로 값을 담고 Newtonsoft.Json 으로 그대로 직렬화된다.
public class ValueMap : Dictionary<string, object>
{
    public ValueMap() { }

    public ValueMap(IEqualityComparer<string> comparer) : base(comparer) { }

    public void SetOrAdd(string key, object value)
    {
        this[key] = value;
    }

    public object GetOrNull(string key)
    {
        object value;
        return TryGetValue(key, out value) ? value : null;
    }

    public object GetValue(string key)
    {
        return this[key];
    }

    public string GetString(string key)
    {
        object value = GetOrNull(key);
        return value == null ? string.Empty : value.ToString();
    }
}
