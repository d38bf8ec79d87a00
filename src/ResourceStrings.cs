using System;

public sealed class ResourceStrings
{
    public static readonly string Text04 = string.Empty;
    public static readonly string Text06 = string.Empty;
    public static readonly string Text10 = string.Empty;
    public static readonly string Text12 = string.Empty;
    public static readonly string Text13 = string.Empty;
    public static readonly string Text14 = string.Empty;
    public static readonly string Text15 = string.Empty;
    public static readonly string Text18 = string.Empty;
}
