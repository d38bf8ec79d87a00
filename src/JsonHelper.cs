using System;

public sealed class JsonHelper
{
    public static string ToRequestString(ValueMap map, string separator, string joiner) { throw new NotImplementedException(); }
}
