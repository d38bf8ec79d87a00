using System;

// 프록시 요청(ParseEncryptedQuery)의 암호 키: 쿼리의 암호 방식(ENCTYPE)에 맞는 설정 키
public sealed class ProxyCipherKey
{
    private readonly string key;

    public ProxyCipherKey(string text)
    {
        string iv;
        RequestParser.GetCipherKeys(RequestParser.GetEncryptType(text), text, out key, out iv);
    }

    public string GetKey()
    {
        return key;
    }
}
