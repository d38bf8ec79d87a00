using System;

// 프록시 요청(ParseEncryptedQuery)의 암호 키: 쿼리의 암호 방식(ENCTYPE)에 맞는 설정 키
public sealed class ResultStatus
{
    private readonly string message;

    public ResultStatus(string text)
    {
        string key;
        string iv;
        RequestParser.GetCipherKeys(RequestParser.GetEncryptType(text), text, out key, out iv);
        message = key;
    }

    public string GetMessage()
    {
        return message;
    }
}
