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
        byte[] keys = Convert.FromBase64String(key);
        cipher.SetKey(keys, 0, keys.Length);
    }

    /// <summary>
    /// 字符串加密算法。
    /// </summary>
    /// <param name="pt">要加密的字符串。</param>
    /// <returns>bse64编码后的密文。</returns>
    public string Encrypt(string pt)
    {
        string ret = this.EncryptString(pt);
        return ret;
    }

    /// <summary>
    /// 字符串解密算法。
    /// </summary>
    /// <param name="ct">要解密的Base64字符串。</param>
    /// <returns>明文。</returns>
    /// <exception cref="System.FormatException">参数不是有效的 Base64 字符串。</exception>
    public string Decrypt(string ct)
    {
        string ret = this.DecryptString(ct);
        return ret;
    }

    /// <summary>
    /// 字符串加密算法。
    /// </summary>
    /// <param name="pt">明文字符串。</param>
    /// <returns>base64编码后的密文。</returns>
    private string EncryptString(string pt)
    {
        //字符串按8字节长度补位。
        byte[] keys = null;
        int Pwitch = 0, ByteCount, fillcount, count, index;
        bool IsBlean = string.IsNullOrEmpty(pt);
        string value;

        if (IsBlean)
            return pt;

        ByteCount = Encoding.Default.GetByteCount(pt); // 计算字符串字节数
        if (ByteCount <= 0)
            return string.Empty;
        int counts = 8;

        Pwitch = ByteCount % counts;
        if (Pwitch == 0)
        { //表示字符串长度为8的倍数
            fillcount = ByteCount;
        }
        else
        { //字符串不为8的倍数要进行补位，补的字节数为 8 - Pwitch 个，字节值为 Pwitch
            fillcount = ByteCount + (counts - Pwitch);
        }
        keys = new byte[fillcount];
        count = Encoding.Default.GetBytes(pt, 0, pt.Length, keys, 0);
        for (index = count; index < fillcount; index++)
        {
            keys[index] = (byte)Pwitch;
        }
        //对data进行加密
        cipher.EncryptBlock(keys, 0, keys, 0, keys.Length);
        value = Convert.ToBase64String(keys);

        return value;
    }

    /// <summary>
    /// 字符串解密算法。
    /// </summary>
    /// <param name="ct">base64编码后的密文。</param>
    /// <returns>明文字符串。</returns>
    /// <exception cref="System.FormatException">参数不是有效的 Base64 字符串。</exception>
    private string DecryptString(string ct)
    {
        string str;
        byte[] keys = null;
        bool IsBlean = string.IsNullOrEmpty(ct);

        int count;
        char[] CharArray;
        string value;

        if (IsBlean)
            return ct;

        keys = Convert.FromBase64String(ct);
        //对data进行解密
        cipher.DecryptBlock(keys, 0, keys, 0, keys.Length);
        str = Encoding.Default.GetString(keys, 0, keys.Length);

        for (count = 1; count < 8; count++)
        {
            CharArray = new char[] { (char)count };
            str = str.TrimEnd(CharArray);
        }
        value = str;
        return value;
    }
}
