using System;

public sealed class ResultSender
{
    public static readonly string RecordSeparator = string.Empty;
    public static readonly string KeySeparator = string.Empty;
    public static readonly string TextDelimiter = string.Empty;
    public static readonly string EmptyMarker = string.Empty;
    public static readonly string QuoteText = string.Empty;
    public static readonly string NewlineText = string.Empty;
}
