using System;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// 字符串加解密算法。
/// </summary>
public sealed class Base64Cipher
{
    private readonly CipherCore cipher = new CipherCore();

    public Base64Cipher()
    { }

    /// <summary>
    /// 设置加解密密钥。
    /// </summary>
    /// <param name="key">16字节密钥的base64字符串。</param>
    public void Run(string key)
    {
        this.SetKey(key);
    }

    /// <summary>
    /// 设置加解密密钥。
    /// </summary>
    /// <param name="key">16字节密钥的base64字符串。</param>
    private void SetKey(string key)
    {
        byte[] keyBytes = Convert.FromBase64String(key);
        cipher.SetKey(keyBytes, 0, keyBytes.Length);
    }

    /// <summary>
    /// 字符串加密算法。
    /// </summary>
    /// <param name="pt">要加密的字符串。</param>
    /// <returns>bse64编码后的密文。</returns>
    public string Encrypt(string pt)
    {
        return this.EncryptString(pt);
    }

    /// <summary>
    /// 字符串解密算法。
    /// </summary>
    /// <param name="ct">要解密的Base64字符串。</param>
    /// <returns>明文。</returns>
    /// <exception cref="System.FormatException">参数不是有效的 Base64 字符串。</exception>
    public string Decrypt(string ct)
    {
        return this.DecryptString(ct);
    }

    /// <summary>
    /// 字符串加密算法。
    /// </summary>
    /// <param name="pt">明文字符串。</param>
    /// <returns>base64编码后的密文。</returns>
    private string EncryptString(string pt)
    {
        //字符串按8字节长度补位。
        byte[] data = null;
        int remainder = 0, byteCount, paddedLength, written, index;
        bool isEmpty = string.IsNullOrEmpty(pt);

        if (isEmpty)
            return pt;

        byteCount = Encoding.Default.GetByteCount(pt); // 计算字符串字节数
        if (byteCount <= 0)
            return string.Empty;
        int blockSize = 8;

        remainder = byteCount % blockSize;
        if (remainder == 0)
        { //表示字符串长度为8的倍数
            paddedLength = byteCount;
        }
        else
        { //字符串不为8的倍数要进行补位，补的字节数为 8 - remainder 个，字节值为 remainder
            paddedLength = byteCount + (blockSize - remainder);
        }
        data = new byte[paddedLength];
        written = Encoding.Default.GetBytes(pt, 0, pt.Length, data, 0);
        for (index = written; index < paddedLength; index++)
        {
            data[index] = (byte)remainder;
        }
        //对data进行加密
        cipher.EncryptBlock(data, 0, data, 0, data.Length);
        return Convert.ToBase64String(data);
    }

    /// <summary>
    /// 字符串解密算法。
    /// </summary>
    /// <param name="ct">base64编码后的密文。</param>
    /// <returns>明文字符串。</returns>
    /// <exception cref="System.FormatException">参数不是有效的 Base64 字符串。</exception>
    private string DecryptString(string ct)
    {
        string text;
        byte[] data = null;
        bool isEmpty = string.IsNullOrEmpty(ct);

        int padValue;
        char[] padChars;

        if (isEmpty)
            return ct;

        data = Convert.FromBase64String(ct);
        //对data进行解密
        cipher.DecryptBlock(data, 0, data, 0, data.Length);
        text = Encoding.Default.GetString(data, 0, data.Length);

        for (padValue = 1; padValue < 8; padValue++)
        {
            padChars = new char[] { (char)padValue };
            text = text.TrimEnd(padChars);
        }
        return text;
    }
}
