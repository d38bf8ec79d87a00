using System;

public sealed class StatusMapper
{
    public static string MapStatusCode(string code) { throw new NotImplementedException(); }
}
