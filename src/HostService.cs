using System;
using System.Diagnostics;

public sealed class HostService
{
    public static string SessionId = string.Empty;
    public static string PrimaryTarget = string.Empty;
    public static string RequestType = string.Empty;

    public static void Main(string[] args) { throw new NotImplementedException(); }
    public static bool GetErrorLog() { return false; }
    public static bool GetVerboseLog() { return false; }
    public static bool GetLegacyMode() { return false; }
    public static bool GetProxyMode() { return false; }
    public static void WriteLogFile(string text) { }
    public static void WriteConsoleLog(string text) { }
    public static string ReadIniValue(string section, string key) { throw new NotImplementedException(); }
    public static string ReadIniList(string list, string name) { throw new NotImplementedException(); }
    public static string ReadConfigValue(string section, string key, string name) { throw new NotImplementedException(); }
    public static bool StartProcess(string fileName, string arguments, ProcessWindowStyle style) { throw new NotImplementedException(); }
}
