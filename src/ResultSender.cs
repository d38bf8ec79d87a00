using System;

// AES-256 (ResourceStrings.Text13) 키 설정 이름: Lannenia.ini [Cipher.Aes256] 의 항목
public sealed class ResultSender
{
    public static readonly string RecordSeparator = "Cipher";
    public static readonly string KeySeparator = "Aes256";
    public static readonly string TextDelimiter = "KeyMarked";
    public static readonly string EmptyMarker = "IvMarked";
    public static readonly string QuoteText = "Key";
    public static readonly string NewlineText = "Iv";
}
