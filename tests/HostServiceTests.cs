using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

// HostService: 로컬 HTTP 서버와 요청 처리 (서버와 같은 HandleRequest 를 거친다)
[Collection("CurrentDirectory")]
public class HostServiceTests : TempFolderTests
{
    // 브라우저가 보내는 요청: Origin 은 키 대상, Referer 는 세션
    internal static string Post(string command, string json)
    {
        return "POST /" + command + " HTTP/1.1\r\nHost: 127.0.0.1\r\nOrigin: https://site.test\r\nReferer: https://site.test/page\r\nContent-Type: application/json\r\nContent-Length: "
            + Encoding.UTF8.GetByteCount(json) + "\r\n\r\n" + json;
    }

    internal static string Body(string response)
    {
        return response.Substring(response.IndexOf("\r\n\r\n") + 4);
    }

    // keyId 요청의 답: Origin 용으로 암호화된 새 세션 키로 본문을 푼다
    static ValueMap Open(string response)
    {
        ValueMap reply = JsonConvert.DeserializeObject<ValueMap>(Body(response));
        string key = NativeCertBridge.DecryptWithKitEx(HttpUtility.UrlDecode(reply.GetString(StringDecoder.GetString(94013289))), string.Empty, HostService.Origin);
        return JsonConvert.DeserializeObject<ValueMap>(NativeCertBridge.DecryptWithKey(reply.GetString(StringDecoder.GetString(94013306)), key));
    }

    static ValueMap GetKey()
    {
        return JsonConvert.DeserializeObject<ValueMap>(Body(HostService.HandleRequest(Post("GETKEY", "{}"))));
    }

    [Fact]
    public void ServerAnswersARealRequestOnLoopback()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        HostService.Start(port);
        try
        {
            using (TcpClient client = new TcpClient("127.0.0.1", port))
            {
                client.ReceiveTimeout = 10000;
                byte[] request = Encoding.UTF8.GetBytes(Post("ACTIVATE", "{\"target\":\"x\"}"));
                client.GetStream().Write(request, 0, request.Length);
                string response = new StreamReader(client.GetStream(), Encoding.UTF8).ReadToEnd();
                Assert.StartsWith("HTTP/1.1 200 OK", response);
                Assert.Equal(StringDecoder.GetString(94012493), Body(response));
            }
        }
        finally
        {
            HostService.Stop();
        }
    }

    [Fact]
    public void MalformedRequestGetsTheParserStatus()
    {
        string unknownMethod = HostService.HandleRequest("BREW /READENTRY?a=1 HTTP/1.1\r\nHost: 127.0.0.1\r\n\r\n");
        Assert.StartsWith("HTTP/1.1 400", unknownMethod);
        Assert.Equal("3", Body(unknownMethod));
    }

    [Fact]
    public void GetKeyAnswersWithTheExchangeStatus()
    {
        Assert.Equal(StringDecoder.GetString(94032007), GetKey().GetString("code"));
    }

    [Fact]
    public void ResultCarriesTheMessageForItsId()
    {
        ValueMap reply = Open(HostService.HandleRequest(Post("RESULT", "{\"id\":\"306\",\"keyId\":\"" + GetKey().GetString("keyId") + "\"}")));
        Assert.Equal(StringDecoder.GetString(94032007), reply.GetString("code"));
        Assert.Equal(StringDecoder.GetString(94036219), reply.GetString("message"));
        reply = Open(HostService.HandleRequest(Post("RESULT", "{\"id\":\"303\",\"keyId\":\"" + GetKey().GetString("keyId") + "\"}")));
        Assert.Equal(StringDecoder.GetString(94036228), reply.GetString("message"));
    }

    [Fact]
    public void ARequestOnAnotherThreadLeavesThisRequestsOrigin()
    {
        string answer = HostService.HandleRequest(Post("RESULT", "{\"id\":\"306\",\"keyId\":\"" + GetKey().GetString("keyId") + "\"}"));
        Thread other = new Thread(() => HostService.HandleRequest(Post("NOSUCH", "{}").Replace("Origin: https://site.test\r\n", string.Empty)));
        other.Start();
        other.Join();
        Assert.Equal(StringDecoder.GetString(94036219), Open(answer).GetString("message"));
    }

    [Fact]
    public void OnlyListedOriginsAreServed()
    {
        string other = HostService.HandleRequest(Post("GETKEY", "{}").Replace("https://site.test", "https://other.test"));
        Assert.StartsWith("HTTP/1.1 403", other);
        Assert.DoesNotContain("Access-Control-Allow-Origin", other);
        Assert.Contains("\r\nAccess-Control-Allow-Origin: https://site.test\r\n", HostService.HandleRequest(Post("GETKEY", "{}")));
    }

    [Fact]
    public void UndefinedKeyIdBeforeAnyExchangeGets311()
    {
        typeof(KeyExchange).GetField("pendingKeys", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Assert.Equal(StringDecoder.GetString(94013268), Open(HostService.HandleRequest(Post("CERTLIST", "{\"keyId\":\"undefined\"}"))).GetString("code"));
    }

    [Fact]
    public void ScrapeWithAListThatIsNoArrayIsAnswered()
    {
        string answer = HostService.HandleRequest(Post("SCRAPE", "{\"target\":\"web\",\"list\":\"tvf101\"}"));
        Assert.StartsWith("HTTP/1.1 200 OK", answer);
        Assert.Contains("\"known\":false", answer);
    }

    [Fact]
    public void DispatchReachesQueryAndValueMapHandlers()
    {
        // 쿼리 문자열 처리기 (SaveEntry/LoadEntry) 와 ValueMap 처리기 (ReadEntry)
        Assert.Contains("\"code\":\"000\"", Body(HostService.HandleRequest(Post("SAVEENTRY", "{\"name\":\"k1\",\"value_ENC\":\"비밀 값\"}"))));
        Assert.Contains("비밀 값", Body(HostService.HandleRequest(Post("LOADENTRY", "{\"name\":\"k1\"}"))));
        Assert.Contains("비밀 값", Body(HostService.HandleRequest(Post("READENTRY", "{\"name\":\"k1\"}"))));
        string unknown = HostService.HandleRequest(Post("NOSUCH", "{\"name\":\"k1\"}"));
        Assert.StartsWith("HTTP/1.1 404", unknown);
        Assert.Equal("1", Body(unknown));
    }

    [Fact]
    public void CertListGivesTheCertificatesInCertFolder()
    {
        Directory.CreateDirectory("cert");
        File.WriteAllBytes(Path.Combine("cert", "HONG0001"), Convert.FromBase64String(ScrapeTests.CertDer));
        File.WriteAllText(Path.Combine("cert", "notes.txt"), "not a certificate");
        JArray list = (JArray)JObject.Parse(Body(HostService.HandleRequest(Post("CERTLIST", "{}"))))["list"];
        Assert.Single(list);
        Assert.Equal("HONG0001", (string)list[0]["certKey"]);
        Assert.Equal("Hong Gildong", (string)list[0]["certName"]);
    }

    [Fact]
    public void ScrapeWithAKnownCodeAnswersTheRequestedFields()
    {
        JObject answer = JObject.Parse(Body(HostService.HandleRequest(Post("SCRAPE", "{\"target\":\"web\",\"list\":[{\"tcode\":\"tvf101\",\"serial\":\"s1\",\"name\":\"Hong\"}]}"))));
        Assert.Equal("s1", (string)answer["serial"]);
        Assert.Equal("Hong", (string)answer["data"][0]["name"]);
    }
}
