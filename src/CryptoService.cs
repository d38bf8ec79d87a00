using System;

public sealed class CryptoService
{
    public static string Decrypt(string data, string key, bool flag) { throw new NotImplementedException(); }
}
