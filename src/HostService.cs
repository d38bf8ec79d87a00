using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;

public sealed class HostService
{
    // 요청마다 그 작업 스레드의 값
    [ThreadStatic] public static string SessionId;
    [ThreadStatic] public static string Origin;
    [ThreadStatic] public static string RequestType;

    // 설정 파일: 실행 파일 옆의 Lannenia.ini
    public static string IniPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lannenia.ini");

    private static TcpListener listener;

    // 시작: 자동 업데이트, 무결성 검사, DB 점검, 트레이 아이콘, 로컬 HTTP 서버
    public static void Main(string[] args)
    {
        Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
        // 빌드가 부르는 단계: 나열한 파일의 무결성 목록을 쓴다
        if (args.Length > 0 && args[0] == "--write-manifest")
        {
            IntegrityChecker.WriteManifest(args.Skip(1).ToArray());
            return;
        }
        ScrapManagerNative.L_AutoUpdate();
        if (!IntegrityChecker.VerifyAllFiles())
        {
            WriteLogFile("무결성 검사 실패: 프로그램을 시작하지 않습니다.");
            return;
        }
        string probe = DatabaseManager.ProbeDatabase();
        if (probe != StringDecoder.GetString(94032007))
        {
            WriteLogFile(probe);
        }
        Application.EnableVisualStyles();
        NotifyIcon tray = new NotifyIcon();
        tray.Icon = Icon.FromHandle(Resources.GetImage1().GetHicon());
        tray.Text = StringDecoder.GetString(94013417);
        tray.ContextMenuStrip = new ContextMenuStrip();
        tray.ContextMenuStrip.Items.Add(StringDecoder.GetString(94026429), Resources.GetImage2(), delegate
        {
            using (AboutForm about = new AboutForm())
            {
                about.ShowDialog();
            }
        });
        tray.ContextMenuStrip.Items.Add("종료", Resources.GetImage3(), delegate
        {
            CertificateDialog.CloseFingerDialog();
            Application.Exit();
        });
        tray.Visible = true;
        Start(int.Parse(ReadIniValue("Server", "Port")));
        Application.Run();
        Stop();
        tray.Visible = false;
        tray.Dispose();
    }

    // 127.0.0.1:port 에서 요청을 받는다 (연결마다 STA 스레드: 처리기가 대화상자를 띄운다)
    public static void Start(int port)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        TcpListener server = listener;
        Thread accept = new Thread(delegate ()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = server.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                Thread worker = new Thread(delegate () { Serve(client); });
                worker.SetApartmentState(ApartmentState.STA);
                worker.IsBackground = true;
                worker.Start();
            }
        });
        accept.IsBackground = true;
        accept.Start();
    }

    public static void Stop()
    {
        listener.Stop();
    }

    private static void Serve(TcpClient client)
    {
        using (client)
        {
            try
            {
                client.ReceiveTimeout = 10000;
                NetworkStream stream = client.GetStream();
                byte[] response = Encoding.UTF8.GetBytes(HandleRequest(ReadRequest(stream)));
                stream.Write(response, 0, response.Length);
            }
            catch (Exception ex)
            {
                WriteLogFile(ex.ToString());
            }
        }
    }

    // 머리(빈 줄까지)와 Content-Length 만큼의 본문
    private static string ReadRequest(Stream stream)
    {
        MemoryStream data = new MemoryStream();
        byte[] buffer = new byte[8192];
        int total = int.MaxValue;
        while (data.Length < total)
        {
            int read = stream.Read(buffer, 0, buffer.Length);
            if (read <= 0)
            {
                break;
            }
            data.Write(buffer, 0, read);
            if (total == int.MaxValue)
            {
                string head = Encoding.ASCII.GetString(data.GetBuffer(), 0, (int)data.Length);
                int end = head.IndexOf("\r\n\r\n");
                if (end >= 0)
                {
                    Match length = Regex.Match(head.Substring(0, end), @"(?im)^content-length:\s*(\d+)");
                    total = end + 4 + (length.Success ? int.Parse(length.Groups[1].Value) : 0);
                }
            }
        }
        return Encoding.UTF8.GetString(data.GetBuffer(), 0, (int)data.Length);
    }

    private static string Reply(string status, string body)
    {
        string type = body.StartsWith("{") ? "application/json" : "text/plain";
        return "HTTP/1.1 " + status + "\r\nContent-Type: " + type + "; charset=utf-8\r\nContent-Length: " + Encoding.UTF8.GetByteCount(body)
            + (string.IsNullOrEmpty(Origin) ? string.Empty : "\r\nAccess-Control-Allow-Origin: " + Origin) + "\r\nConnection: close\r\n\r\n" + body;
    }

    // 요청 원문 하나를 처리기로 보내고 HTTP 응답 원문을 돌려준다 (서버와 테스트가 함께 쓴다)
    public static string HandleRequest(string request)
    {
        ValueMap parsed;
        int parseStatus = RequestParser.ParseRequest(request, out parsed);
        if (parseStatus != 0)
        {
            return Reply("400 Bad Request", parseStatus.ToString());
        }
        string path = parsed.GetString(StringDecoder.GetString(94041557));
        string query = parsed.GetString(StringDecoder.GetString(94040687));
        // 세션 상태: 요청 종류는 쿼리의 type (예: ResourceStrings.ProxyRequestType), 세션은 Referer, 키 대상은 Origin
        RequestType = System.Web.HttpUtility.UrlDecode(RequestParser.GetParameter(query, "type"));
        SessionId = parsed.GetString(StringDecoder.GetString(94019403));
        Origin = parsed.GetString(StringDecoder.GetString(94019419));
        // 브라우저의 요청은 [Server] Origins 에 있는 출처에서 온 것만 처리한다
        if (Origin != string.Empty && Array.IndexOf(ReadIniValue("Server", "Origins").Split(' '), Origin) < 0)
        {
            Origin = string.Empty;
            return Reply("403 Forbidden", string.Empty);
        }
        string success = StringDecoder.GetString(94032007);
        string status = success;
        ValueMap values = null;
        // keyId 가 붙은 요청: 교환한 세션 키로 풀고, 응답은 BuildResponseBody 로 암호화
        bool keyed = RequestParser.GetParameter(query, StringDecoder.GetString(94018494)) != string.Empty;
        if (keyed)
        {
            status = KeyExchange.ConsumeKey(query);
            if (status != success)
            {
                return Reply("200 OK", KeyExchange.BuildResponseBody(query, path, status, null));
            }
        }
        string command = path.ToUpper();
        if (path == StringDecoder.GetString(94018544) || command == StringDecoder.GetString(94040114))
        {
            status = KeyExchange.BeginExchange(out values);
            return Reply("200 OK", KeyExchange.BuildResponseBody(query, StringDecoder.GetString(94018544), status, values));
        }
        if (path == StringDecoder.GetString(94037671))
        {
            return Reply("200 OK", KeyExchange.BuildResponseBody(query, path, status, null));
        }
        int itemCount;
        ValueMap header;
        ValueMap indexMap;
        List<ValueMap> items;
        int payloadStatus = PayloadParser.ParseRequest(request, StringDecoder.GetString(94043548), request.Split(' ')[0], out itemCount, out header, out indexMap, out items);
        if (payloadStatus == 1)
        {
            return Reply("404 Not Found", payloadStatus.ToString());
        }
        if (payloadStatus != 0)
        {
            return Reply("400 Bad Request", header != null ? JsonConvert.SerializeObject(header) : payloadStatus.ToString());
        }
        object data = header.GetOrNull(StringDecoder.GetString(94040687));
        List<List<ValueMap>> groups = data as List<List<ValueMap>>;
        ValueMap row = groups != null && groups.Count > 0 && groups[0].Count > 0 ? groups[0][0] : null;
        ValueMap flat = data as ValueMap;
        string flatQuery = flat != null ? RequestParser.JsonToQuery(JsonConvert.SerializeObject(flat)).TrimEnd('&') : query;
        if (command == StringDecoder.GetString(94040997))
        {
            DatabaseManager.ValidatePageRequest(row, out values, RequestType);
        }
        else if (command == StringDecoder.GetString(94041016))
        {
            DatabaseManager.UpdateEntry(row, out values);
        }
        else if (command == StringDecoder.GetString(94040969))
        {
            DatabaseManager.BuildEntries((List<object>)row.GetOrNull(StringDecoder.GetString(94042643)), out values);
        }
        else if (command == StringDecoder.GetString(94041058))
        {
            DatabaseManager.ReadEntry(row, out values);
        }
        else if (command == StringDecoder.GetString(94041074))
        {
            DatabaseManager.ReadAllEntries(row, out values);
        }
        else if (command == StringDecoder.GetString(94040819))
        {
            // 알려진 코드: 만든 전문을 스크래퍼에 보내고 응답을 푼다, 목록: 파싱 결과 그대로
            values = header;
            if ((bool)header.GetValue(StringDecoder.GetString(94040595)))
            {
                string response = NativeScraper.Scrape(flat.GetString(StringDecoder.GetString(94035062)), flat.GetString(StringDecoder.GetString(94035068)), int.Parse(flat.GetString(StringDecoder.GetString(94035018))));
                values = PayloadParser.ParseDollarSpec(response, header.GetString(StringDecoder.GetString(94040627)), header.GetString(StringDecoder.GetString(94040615)));
            }
        }
        else if (command == StringDecoder.GetString(94040774))
        {
            status = DatabaseManager.RequestAuthorization(flatQuery, out values, RequestType);
        }
        else if (command == StringDecoder.GetString(94040872))
        {
            status = DatabaseManager.SaveEntry(flatQuery, out values);
        }
        else if (command == StringDecoder.GetString(94040896))
        {
            status = DatabaseManager.LoadEntry(flatQuery, out values);
        }
        else if (command == StringDecoder.GetString(94040789))
        {
            status = DatabaseManager.ReencryptParameters(flatQuery, out values);
        }
        else if (command == StringDecoder.GetString(94040918))
        {
            status = FileLauncher.LaunchFile(System.Web.HttpUtility.UrlDecode(RequestParser.GetParameter(flatQuery, StringDecoder.GetString(94041557))), out values);
        }
        else if (command == StringDecoder.GetString(94041030))
        {
            status = FileSelector.PickFiles(out values, flat);
        }
        else if (command == StringDecoder.GetString(94041044))
        {
            status = CertificateDialog.ShowCbmDialog(out values);
        }
        else if (command == StringDecoder.GetString(94040074))
        {
            status = ScraperService.ListCertificates(out values);
        }
        else if (command == StringDecoder.GetString(94040941))
        {
            status = CertFileHelper.ExportCertFile(System.Web.HttpUtility.UrlDecode(RequestParser.GetParameter(flatQuery, StringDecoder.GetString(94034601))));
        }
        else if (command == StringDecoder.GetString(94040894))
        {
            string outputPath;
            status = CertFileHelper.PackCertFile(System.Web.HttpUtility.UrlDecode(RequestParser.GetParameter(flatQuery, StringDecoder.GetString(94034601))), System.Web.HttpUtility.UrlDecode(RequestParser.GetParameter(flatQuery, StringDecoder.GetString(94042825))), out outputPath);
            values = new ValueMap();
            values.Add(StringDecoder.GetString(94035203), status);
            values.Add(StringDecoder.GetString(94041557), outputPath);
        }
        else if (command == StringDecoder.GetString(94040857))
        {
            status = ActivationHandler.HandleQuery(header.GetString(StringDecoder.GetString(94040578)), flatQuery);
        }
        if (keyed)
        {
            return Reply("200 OK", KeyExchange.BuildResponseBody(query, path, status, values));
        }
        return Reply("200 OK", values != null && values.Count > 0 ? JsonConvert.SerializeObject(values) : status);
    }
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
