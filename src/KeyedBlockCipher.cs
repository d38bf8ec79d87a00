using System;
using System.Security.Cryptography;
using System.Text;

//============================================================================================
// 세션 암호기: 문자열 키로 Base64Cipher(8바이트 블록)를 설정해서 문자열을 암/복호화한다.
// 기본 모드는 키 문자열의 MD5(16바이트)를 키로 쓰고, 대체 모드는 키 문자열을 16바이트 키의 Base64로 그대로 쓴다.
public sealed class KeyedBlockCipher
{
    private readonly Base64Cipher cipher = new Base64Cipher();
    private bool alternate;

    public void SetAlternateMode(bool alternate)
    {
        this.alternate = alternate;
    }

    public void SetKey(string key)
    {
        if (!alternate)
        {
            using (MD5 md5 = MD5.Create())
            {
                key = Convert.ToBase64String(md5.ComputeHash(Encoding.UTF8.GetBytes(key)));
            }
        }
        cipher.Run(key);
    }

    public string Encrypt(string data)
    {
        return cipher.Encrypt(data);
    }

    public string Decrypt(string data)
    {
        return cipher.Decrypt(data);
    }
}
