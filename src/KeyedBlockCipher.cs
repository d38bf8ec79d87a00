using System;

public sealed class KeyedBlockCipher
{
    public void SetAlternateMode(bool alternate) { throw new NotImplementedException(); }
    public void SetKey(string key) { throw new NotImplementedException(); }
    public string Encrypt(string data) { throw new NotImplementedException(); }
    public string Decrypt(string data) { throw new NotImplementedException(); }
}
