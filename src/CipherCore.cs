using System;
using System.Security.Cryptography;

/// <summary>
/// 8字节分组加解密（TripleDES，16字节密钥，ECB，不补位：Base64Cipher 自己补位）。
/// </summary>
public sealed class CipherCore
{
    private byte[] key;

    public void SetKey(byte[] key, int offset, int length)
    {
        this.key = new byte[length];
        Buffer.BlockCopy(key, offset, this.key, 0, length);
    }

    public void EncryptBlock(byte[] input, int inOff, byte[] output, int outOff, int length)
    {
        Run(true, input, inOff, output, outOff, length);
    }

    public void DecryptBlock(byte[] input, int inOff, byte[] output, int outOff, int length)
    {
        Run(false, input, inOff, output, outOff, length);
    }

    private void Run(bool encrypt, byte[] input, int inOff, byte[] output, int outOff, int length)
    {
        using (TripleDES des = TripleDES.Create())
        {
            des.Mode = CipherMode.ECB;
            des.Padding = PaddingMode.None;
            using (ICryptoTransform transform = encrypt ? des.CreateEncryptor(key, null) : des.CreateDecryptor(key, null))
            {
                byte[] result = transform.TransformFinalBlock(input, inOff, length);
                Buffer.BlockCopy(result, 0, output, outOff, result.Length);
            }
        }
    }
}
