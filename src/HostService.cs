using System;
using System.Diagnostics;
using System.IO;

public sealed class HostService
{
    public static string SessionId = string.Empty;
    public static string PrimaryTarget = string.Empty;
    public static string RequestType = string.Empty;

    // 설정 파일: 실행 파일 옆의 Lannenia.ini
    public static string IniPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lannenia.ini");

    public static void Main(string[] args) { throw new NotImplementedException(); }
    public static bool GetErrorLog() { return ReadIniValue("Log", "Error") == "1"; }
    public static bool GetVerboseLog() { return ReadIniValue("Log", "Verbose") == "1"; }
    public static bool GetLegacyMode() { return ReadIniValue("Mode", "Legacy") == "1"; }
    public static bool GetProxyMode() { return ReadIniValue("Mode", "Proxy") == "1"; }

    public static void WriteLogFile(string text)
    {
        try
        {
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lannenia.log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + text + Environment.NewLine);
        }
        catch (Exception)
        {
        }
    }

    public static void WriteConsoleLog(string text)
    {
        Console.WriteLine(text);
    }

    // [section] 아래 key= 의 값, 없으면 빈 문자열
    public static string ReadIniValue(string section, string key)
    {
        if (!File.Exists(IniPath))
        {
            return string.Empty;
        }
        bool inSection = false;
        foreach (string raw in File.ReadAllLines(IniPath))
        {
            string line = raw.Trim();
            if (line.StartsWith("[") && line.EndsWith("]"))
            {
                inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
            }
            else if (inSection)
            {
                int equals = line.IndexOf('=');
                if (equals > 0 && string.Equals(line.Substring(0, equals).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return line.Substring(equals + 1).Trim();
                }
            }
        }
        return string.Empty;
    }

    // list 는 "이름=값;이름=값" 목록: name 의 값, 없으면 빈 문자열
    public static string ReadIniList(string list, string name)
    {
        foreach (string pair in list.Split(';'))
        {
            int equals = pair.IndexOf('=');
            if (equals > 0 && pair.Substring(0, equals).Trim() == name)
            {
                return pair.Substring(equals + 1).Trim();
            }
        }
        return string.Empty;
    }

    // [section.key] 아래 name= 의 값
    public static string ReadConfigValue(string section, string key, string name)
    {
        return ReadIniValue(section + "." + key, name);
    }

    public static bool StartProcess(string fileName, string arguments, ProcessWindowStyle style)
    {
        try
        {
            ProcessStartInfo info = new ProcessStartInfo(fileName, arguments);
            info.WindowStyle = style;
            info.UseShellExecute = false;
            return Process.Start(info) != null;
        }
        catch (Exception ex)
        {
            WriteLogFile(ex.ToString());
            return false;
        }
    }
}
