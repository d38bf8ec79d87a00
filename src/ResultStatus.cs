using System;

public sealed class ResultStatus
{
    public ResultStatus(string text) { throw new NotImplementedException(); }
    public string GetMessage() { throw new NotImplementedException(); }
}
