using System;

// AES-256 (ResourceStrings.Aes256EncryptType) 키 설정 이름: Lannenia.ini [Cipher.Aes256] 의 항목
public sealed class Aes256Settings
{
    public static readonly string CipherSection = "Cipher";
    public static readonly string CipherKeyName = "Aes256";
    public static readonly string KeyWithMarker = "KeyMarked";
    public static readonly string IvWithMarker = "IvMarked";
    public static readonly string KeyDefault = "Key";
    public static readonly string IvDefault = "Iv";
}
