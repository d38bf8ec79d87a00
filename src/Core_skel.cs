using System;
using System.Windows.Forms;

public sealed class ResultStatus
{
    public ResultStatus(string text) { throw new NotImplementedException(); }
    public string GetMessage() { throw new NotImplementedException(); }
}

public sealed class StatusMapper
{
    public static string MapStatusCode(string code) { throw new NotImplementedException(); }
}

public sealed class ResultSender
{
    public static readonly string RecordSeparator = string.Empty;
    public static readonly string KeySeparator = string.Empty;
    public static readonly string TextDelimiter = string.Empty;
    public static readonly string EmptyMarker = string.Empty;
    public static readonly string QuoteText = string.Empty;
    public static readonly string NewlineText = string.Empty;
}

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

public sealed class CipherCore
{
    public void dn(byte[] key, int offset, int length) { throw new NotImplementedException(); }
    public void dt(byte[] input, int inOff, byte[] output, int outOff, int length) { throw new NotImplementedException(); }
    public void du(byte[] input, int inOff, byte[] output, int outOff, int length) { throw new NotImplementedException(); }
}

public sealed class KeyedBlockCipher
{
    public void SetAlternateMode(bool alternate) { throw new NotImplementedException(); }
    public void SetKey(string key) { throw new NotImplementedException(); }
    public string Encrypt(string data) { throw new NotImplementedException(); }
    public string Decrypt(string data) { throw new NotImplementedException(); }
}

public sealed class CryptoService
{
    public static string Decrypt(string data, string key, bool flag) { throw new NotImplementedException(); }
}

public sealed class FileDialogRunner
{
    public FileDialog Dialog;
    public DialogResult DialogOutcome;
    public void ShowFileDialog() { throw new NotImplementedException(); }
}

public sealed class ScrapeProcessor
{
    public static readonly string EmptyText = string.Empty;
    public static readonly string RequestData = string.Empty;
    public static bool ReplaceFullWidth;
    public static string ParseScrapeOptions(string json) { throw new NotImplementedException(); }
    public static string ExecuteTask(string request, string cert, string msg, string ho, string sig, string query, out ValueMap result, out string visiblePdf, out string infoPdf) { throw new NotImplementedException(); }
    public static void BuildResultRecord(object source, string code, string query, string sig, out ValueMap result) { throw new NotImplementedException(); }
}

public sealed class JsonHelper
{
    public static string ToRequestString(ValueMap map, string separator, string joiner) { throw new NotImplementedException(); }
}

public sealed class ScraperService
{
    public static string ListCertificates(out ValueMap result) { throw new NotImplementedException(); }
}

public sealed class CertificateTools
{
    public static string GetCertName(string cert) { throw new NotImplementedException(); }
    public static string GetCertListByIssuer(out ValueMap result) { throw new NotImplementedException(); }
}
