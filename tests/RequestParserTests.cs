using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

// RequestParser 와 문자열 테이블: 요청 분석, 오류 상태, 응답 JSON, 설정의 암호 키
public class RequestParserTests
{
    private static void UseIni(string text)
    {
        string path = Path.Combine(Path.GetTempPath(), "core-tests-" + System.Guid.NewGuid().ToString("N") + ".ini");
        File.WriteAllText(path, text);
        HostService.IniPath = path;
    }

    // 클라이언트 쪽 암호화: AES CBC, 키/IV 는 UTF-8 문자열, 결과는 Base64
    private static string Encrypt(string key, string iv, string text)
    {
        using (System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create())
        {
            byte[] plain = System.Text.Encoding.UTF8.GetBytes(text);
            using (System.Security.Cryptography.ICryptoTransform encryptor = aes.CreateEncryptor(System.Text.Encoding.UTF8.GetBytes(key), System.Text.Encoding.UTF8.GetBytes(iv)))
            {
                return System.Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }
    }

    private const string CipherIni =
        "[Cipher.Aes256]\nKeyMarked=k256m\nIvMarked=v256m\nKey=k256\nIv=v256\n" +
        "[Cipher.Aes128]\nKeyBoth=k128ab\nIvBoth=v128ab\nKeyMarked=k128a\nIvMarked=v128a\nKeySecond=k128b\nIvSecond=v128b\nKey=k128\nIv=v128\n" +
        "[CipherKeys]\nCipherKeys=k256m=AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA;v256m=BBBBBBBBBBBBBBBB;k256=CCCCCCCCCCCCCCCCCCCCCCCCCCCCCCCC;v256=DDDDDDDDDDDDDDDD;" +
        "k128ab=EEEEEEEEEEEEEEEE;v128ab=FFFFFFFFFFFFFFFF;k128a=GGGGGGGGGGGGGGGG;v128a=HHHHHHHHHHHHHHHH;k128b=IIIIIIIIIIIIIIII;v128b=JJJJJJJJJJJJJJJJ;k128=KKKKKKKKKKKKKKKK;v128=LLLLLLLLLLLLLLLL\n";

    [Fact]
    public void GetRequestGivesPathQueryAndHeaders()
    {
        UseIni(string.Empty);
        ValueMap result;
        int status = RequestParser.ParseRequest("GET /search?ID=7&name=kim HTTP/1.1\r\nHost: 127.0.0.1:8080\r\nUser-Agent: curl/8\r\nAccept: */*\r\n\r\n", out result);
        Assert.Equal(0, status);
        Assert.Equal("search", result.GetString("path"));
        Assert.Equal("ID=7&name=kim", result.GetString("query"));
        Assert.Equal("127.0.0.1:8080", result.GetString("host"));
        Assert.Equal("curl/8", result.GetString("userAgent"));
    }

    [Fact]
    public void PostJsonBodyBecomesEncodedQuery()
    {
        UseIni(string.Empty);
        ValueMap result;
        string body = "{\"ID\":\"7\",\"name\":\"a b+c\"}";
        int status = RequestParser.ParseRequest("POST /save HTTP/1.1\r\nHost: 127.0.0.1\r\nContent-Type: application/json\r\nContent-Length: " + body.Length + "\r\n\r\n" + body, out result);
        Assert.Equal(0, status);
        Assert.Equal("save", result.GetString("path"));
        Assert.Equal("ID=7&name=a+b%2bc", result.GetString("query"));
        Assert.Equal("application/json", result.GetString("contentType"));

        Assert.Equal(0, RequestParser.ParseRequestWithMethod("/save?" + body, "post", out result));
        Assert.Equal("ID=7&name=a+b%2bc", result.GetString("query"));
        Assert.Equal("ID=1&ID=2", RequestParser.JsonToQuery("[{\"ID\":1},{\"ID\":2}]").TrimEnd('&'));
    }

    [Fact]
    public void ParserErrorStatuses()
    {
        UseIni(string.Empty);
        ValueMap result;
        Assert.Equal(3, RequestParser.ParseRequest("PUT /save?ID=1 HTTP/1.1\r\nHost: 127.0.0.1\r\n\r\n", out result));
        Assert.Null(result);
        Assert.Equal(4, RequestParser.ParseRequestWithMethod("/save?ID=1", "PUT", out result));
        Assert.Equal(1, RequestParser.ParseRequestWithMethod("/?ID=1", "GET", out result));
        Assert.Equal(2, RequestParser.ParseRequestWithMethod("/save?", "GET", out result));
        Assert.Equal(3, RequestParser.ParseRequestWithMethod("/save", "GET", out result));
        Assert.Null(result);
    }

    [Fact]
    public void QueryBecomesIdTextAndOptions()
    {
        UseIni(string.Empty);
        ValueMap parsed;
        Assert.Equal(0, RequestParser.ParseQuery("ID=abc&NUM=3&name=k%7Cm&ENCTYPE=AES128&KEYSETA=1&OPT1=x%20y&pin=1%7C2", out parsed));
        Assert.Equal("abc", parsed.GetString("id"));
        Assert.Equal(3, (int)parsed["num"]);
        Assert.Equal("x y", parsed.GetString("option1"));
        Assert.Equal("NUM|3^name|k|m^pin|1｜2^", parsed.GetString("text"));
        Assert.Equal("AES128", RequestParser.GetEncryptType("a=1&enctype=AES128"));
        Assert.Equal(StringDecoder.GetString(94042537), RequestParser.GetEncryptType("a=1"));
    }

    [Fact]
    public void ResponsesSerialiseToJsonAClientReads()
    {
        ValueMap result;
        Assert.Equal(0, RequestParser.ParseMultiResponse("svc$000$TABLE$T|2:2^a|1^b|2^a|3^b|4@@bad$102Fail", out result));
        result.Add("id", "op1");
        string json = JsonConvert.SerializeObject(result);
        JObject client = JObject.Parse(json);
        Assert.Equal("4", (string)client["data"][0]["rows"][1]["b"]);
        Assert.Equal("Fail", (string)client["data"][1]["message"]);
        // 표가 없는 성공 레코드는 앞 레코드의 행을 받지 않는다
        Assert.Equal(0, RequestParser.ParseMultiResponse("svc$000$TABLE$T|2:1^a|1^b|2@@next$000", out result));
        Assert.Empty(JObject.Parse(JsonConvert.SerializeObject(result))["data"][1]["rows"]);

        ValueMap data;
        Assert.Equal(0, RequestParser.ParseDataResponse("x$y$000$TABLE$T|2:1^a|1^b|2", out data));
        Assert.Equal("2", (string)JObject.Parse(JsonConvert.SerializeObject(data))["data"][0]["b"]);
    }

    [Fact]
    public void StatusCodesMapToMessages()
    {
        // DatabaseManager: 3자리 구분자 + 3자리 코드
        Assert.Equal(StatusMapper.MapStatusCode("101"), StatusMapper.MapStatusCode(StringDecoder.GetString(94027721) + "101"));
    }

    [Fact]
    public void CipherKeysComeFromTheSettingsForEachType()
    {
        UseIni(CipherIni);
        string key, iv;
        RequestParser.GetCipherKeys("AES256", "a=1", out key, out iv);
        Assert.Equal(new string('C', 32), key);
        Assert.Equal(new string('D', 16), iv);
        RequestParser.GetCipherKeys("AES256", "a=1&keyseta=1", out key, out iv);
        Assert.Equal(new string('A', 32), key);
        RequestParser.GetCipherKeys("AES128", "keyseta=1&keysetb=1", out key, out iv);
        Assert.Equal(new string('E', 16), key);
        RequestParser.GetCipherKeys("AES128B", "keysetb=1", out key, out iv);
        Assert.Equal(new string('I', 16), key);
        RequestParser.GetCipherKeys("SESSION", "a=1", out key, out iv);
        Assert.Equal(string.Empty, key);

        // 설정 키로 암호화한 _enc 항목이 풀린다
        string secret = Encrypt(new string('K', 16), new string('L', 16), "kim^1");
        ValueMap parsed;
        Assert.Equal(0, RequestParser.ParseCipherQuery("ID=9&ENCTYPE=AES128&name_enc=" + System.Web.HttpUtility.UrlEncode(secret), out parsed));
        Assert.Equal("ENCTYPE|AES128^name|kim＾1^", parsed.GetString("text"));

        // 프록시 요청: 기본 ENCTYPE(AES256) 의 설정 키로 보호 항목을 푼다
        string account = Encrypt(new string('C', 32), new string('\0', 16), "1234-5678-9012-3456-7890-1234-5678-90");
        Assert.Equal(0, RequestParser.ParseEncryptedQuery("ID=5&accountNo=" + account, out parsed));
        Assert.Equal("accountNo|1234-5678-9012-3456-7890-1234-5678-90^ENCTYPE|AES256^", parsed.GetString("text"));
    }
}
