using System;

public sealed class ValueProcessor
{
    public static readonly string CipherSection = string.Empty;
    public static readonly string CipherKeyName = string.Empty;
    public static readonly string KeyWithBothMarkers = string.Empty;
    public static readonly string IvWithBothMarkers = string.Empty;
    public static readonly string KeyWithMarker = string.Empty;
    public static readonly string IvWithMarker = string.Empty;
    public static readonly string KeyWithSecondMarker = string.Empty;
    public static readonly string IvWithSecondMarker = string.Empty;
    public static readonly string KeyDefault = string.Empty;
    public static readonly string IvDefault = string.Empty;
}
