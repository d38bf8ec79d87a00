using System;

// AES-128 (ResourceStrings.Aes128EncryptType/Aes128BatchEncryptType) 키 설정 이름: Lannenia.ini [Cipher.Aes128] 의 항목
public sealed class Aes128Settings
{
    public static readonly string CipherSection = "Cipher";
    public static readonly string CipherKeyName = "Aes128";
    public static readonly string KeyWithBothMarkers = "KeyBoth";
    public static readonly string IvWithBothMarkers = "IvBoth";
    public static readonly string KeyWithMarker = "KeyMarked";
    public static readonly string IvWithMarker = "IvMarked";
    public static readonly string KeyWithSecondMarker = "KeySecond";
    public static readonly string IvWithSecondMarker = "IvSecond";
    public static readonly string KeyDefault = "Key";
    public static readonly string IvDefault = "Iv";
}
