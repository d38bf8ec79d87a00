using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Newtonsoft.Json.Linq;
using Xunit;

// 스크래핑 경로: ActivationHandler.HandleQuery 와 PayloadParser
public class ScrapeTests
{
    // 인증서 폴더에 두는 자체 서명 인증서 (CN=Hong Gildong)
    internal const string CertDer = "MIICKDCCAZGgAwIBAgIUFy5TV8V2lAiLvPMk0m64vFNdZ6YwDQYJKoZIhvcNAQELBQAwJjEVMBMGA1UEAwwMSG9uZyBHaWxkb25nMQ0wCwYDVQQKDARUZXN0MB4XDTI2MTIxOTEyMTA0MloXDTM2MTIxNjEyMTA0MlowJjEVMBMGA1UEAwwMSG9uZyBHaWxkb25nMQ0wCwYDVQQKDARUZXN0MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQDMn+XWfVw03oVmunM+NKs9ZQKHvjYcZ1EO4TcwoKEHHA+wG2wH2K4+Stg+VAdU13TyTKTpd7+YNE+yZboAF50TJPSWr9FUc1VO2nM6FkzljaC/+GUQFr+fnHQqX+L9l+XPu1k2H/NzL+20mKp2iwuYH23uulPQs2oVbt9fEAVGswIDAQABo1MwUTAdBgNVHQ4EFgQUB/PT/rSBMYNyrBkIu1w0BLDU0pQwHwYDVR0jBBgwFoAUB/PT/rSBMYNyrBkIu1w0BLDU0pQwDwYDVR0TAQH/BAUwAwEB/zANBgkqhkiG9w0BAQsFAAOBgQBZCXxvHnn5IFhfjx4Qyu0QyB7gBH37xOFgvBZExeK5durZ3QNuhbO2Ick3QZ8x18Sivj9EYdVrIjvwAbqXm8NRKVWst2h/FB2Rx/LNG/jc6tSSTbAHvFl1XsRhlK59koQXdJU8lcv1VjYT94zcxbHirCggjbKbGMqS1uB/+ttc+Q==";

    private static RSACryptoServiceProvider Rsa = new RSACryptoServiceProvider(2048);

    // 웹 쪽 역할: 공개키를 보내 세션 키를 받는다 (ActivationHandler 의 hash/sig 교환)
    private static byte[] ExchangeKey()
    {
        string answer = ActivationHandler.HandleQuery("Q", "hash=abc&sig=" + Enc2(PublicKeyPem(Rsa)));
        Assert.StartsWith("key=", answer);
        return Rsa.Decrypt(Convert.FromBase64String(HttpUtility.UrlDecode(answer.Substring(4))), true);
    }

    private static string Enc2(string text)
    {
        return HttpUtility.UrlEncode(HttpUtility.UrlEncode(text));
    }

    private static string Encrypt(byte[] key, string text)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = key;
            byte[] data = Encoding.UTF8.GetBytes(text);
            byte[] body = aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
            byte[] all = new byte[16 + body.Length];
            aes.IV.CopyTo(all, 0);
            body.CopyTo(all, 16);
            return Convert.ToBase64String(all);
        }
    }

    private static string Decrypt(byte[] key, string text)
    {
        byte[] all = Convert.FromBase64String(text);
        using (Aes aes = Aes.Create())
        {
            aes.Key = key;
            byte[] iv = new byte[16];
            Array.Copy(all, iv, 16);
            aes.IV = iv;
            return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(all, 16, all.Length - 16));
        }
    }

    // 암호화된 요청 JSON 을 보내고, 답의 name=값 들을 복호화해 돌려준다
    private static Dictionary<string, string> Run(byte[] key, string opid, string json)
    {
        string answer = ActivationHandler.HandleQuery("Q", "data=" + Enc2(Encrypt(key, HttpUtility.UrlEncode(json))) + "&id=" + opid + "&num=30");
        Dictionary<string, string> parts = new Dictionary<string, string>();
        foreach (string part in answer.Split('&'))
        {
            string[] pair = part.Split('=');
            Assert.Equal(2, pair.Length);
            parts[pair[0]] = pair[1].Length == 0 ? string.Empty : Decrypt(key, HttpUtility.UrlDecode(pair[1]));
        }
        return parts;
    }

    [Fact]
    public void HandleQuery_RunsTaskHere_WhenNoScraperModule()
    {
        byte[] key = ExchangeKey();
        Dictionary<string, string> answer = Run(key, string.Empty, "{\"name\":\"Hong\",\"visible\":\"UERGLTE=\"}");
        JObject result = JObject.Parse(answer["result"]);
        Assert.Equal("000", (string)result["code"]);
        Assert.Equal("Hong", (string)result["data"][0]["name"]);
        Assert.Equal("UERGLTE=", answer["visible"]);
        Assert.Equal(string.Empty, answer["info"]);
    }

    [Fact]
    public void HandleQuery_RunsTaskThroughScraper_WhenModuleNamed()
    {
        byte[] key = ExchangeKey();
        JObject result = JObject.Parse(Run(key, "web1", "{\"name\":\"Hong\",\"cert\":{\"certName\":\"Hong Gildong\"}}")["result"]);
        Assert.Equal("web1", (string)result["id"]);
        Assert.Equal("Hong Gildong", (string)result["data"][0]["certName"]);
        // 아무 것도 묻지 않는 요청은 엔진의 "자료 없음" 답
        string none = ActivationHandler.HandleQuery("Q", "data=" + Enc2(Encrypt(key, "%7B%7D")) + "&id=web1&num=1&num=30");
        Assert.Equal(StringDecoder.GetString(94035097), none);
        // '=' 가 든 값은 잘리지 않는다
        Assert.Equal("web=1", (string)JObject.Parse(Run(key, "web=1", "{\"name\":\"Hong\"}")["result"])["id"]);
    }

    [Fact]
    public void CertificateChecksFail_WhenTheirLibraryIsMissing()
    {
        // OmniDoc.dll 은 이 기계에 없다: 검사가 성공(0)으로 보이면 안 된다
        Assert.NotEqual(0, NativeDocumentApi.ValidateCert("capl", "cert", 4));
        Assert.NotEqual(0, NativeDocumentApi.CheckCertPassword("capl", "cert", 4, "pass", 4, "km"));
    }

    [Fact]
    public void HandleQuery_Fails_OnMalformedJsonBadKeyOrMissingSession()
    {
        byte[] key = ExchangeKey();
        string bad = "data=" + Enc2(Encrypt(key, "%7Bname")) + "&num=30&id=";
        Assert.Equal(StringDecoder.GetString(94012493), ActivationHandler.HandleQuery("Q", bad));
        Assert.Equal(StringDecoder.GetString(94012493), ActivationHandler.HandleQuery("Q", bad + "web1"));
        Assert.Equal(StringDecoder.GetString(94012538), ActivationHandler.HandleQuery("Q", "data=" + Enc2(Encrypt(key, "%7B%7D"))));
        // 공개키가 아니면 교환 실패, 그 뒤에는 세션 키가 없어 복호화 실패
        Assert.Equal(StringDecoder.GetString(94013396), ActivationHandler.HandleQuery("Q", "hash=abc&sig=notakey"));
        Assert.Equal(StringDecoder.GetString(94012437), ActivationHandler.HandleQuery("Q", "data=" + Enc2(Encrypt(key, "%7B%7D")) + "&id=&num=30"));
    }

    [Fact]
    public void ParseRequest_FindsCertificateByName_InCertFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "cert"));
        File.WriteAllBytes(Path.Combine(dir, "cert", "HONG0001"), Convert.FromBase64String(CertDer));
        File.WriteAllText(Path.Combine(dir, "cert", "notes.txt"), "not a certificate");
        string old = Directory.GetCurrentDirectory();
        try
        {
            Directory.SetCurrentDirectory(dir);
            string json = "{\"list\":[{\"tcode\":\"NOSUCH\",\"cert\":{\"certName\":\"hong gildong\",\"certPw\":\"pw\"}},{\"tcode\":\"NOSUCH\",\"cert\":{\"certName\":\"Kim\"}}]}";
            object[] args = { "/SCRAPE?" + Uri.EscapeDataString(json), "WS", "GET", 0, null, null, null };
            int result = (int)typeof(ValueMap).Assembly.GetType("PayloadParser").GetMethod("ParseRequest").Invoke(null, args);
            Assert.Equal(0, result);
            Assert.Equal(2, (int)args[3]);
            List<List<ValueMap>> groups = (List<List<ValueMap>>)((ValueMap)args[4]).GetValue("query");
            Assert.Equal(2, groups.Count);
            JObject found = (JObject)groups[0][0].GetValue("cert");
            Assert.Equal("HONG0001", (string)found["certKey"]);
            Assert.Equal("pw", (string)found["certPw"]);
            Assert.Equal(string.Empty, (string)((JObject)groups[1][0].GetValue("cert"))["certKey"]);
        }
        finally
        {
            Directory.SetCurrentDirectory(old);
            Directory.Delete(dir, true);
        }
    }

    private static string PublicKeyPem(RSA rsa)
    {
        RSAParameters p = rsa.ExportParameters(false);
        byte[] key = Der(0x30, Der(0x02, Unsigned(p.Modulus)), Der(0x02, Unsigned(p.Exponent)));
        byte[] algorithm = Der(0x30, new byte[] { 0x06, 0x09, 0x2a, 0x86, 0x48, 0x86, 0xf7, 0x0d, 0x01, 0x01, 0x01, 0x05, 0x00 });
        byte[] bits = new byte[key.Length + 1];
        key.CopyTo(bits, 1);
        string body = Convert.ToBase64String(Der(0x30, algorithm, Der(0x03, bits)), Base64FormattingOptions.InsertLineBreaks);
        return "-----BEGIN PUBLIC KEY-----\n" + body.Replace("\r\n", "\n") + "\n-----END PUBLIC KEY-----\n";
    }

    private static byte[] Unsigned(byte[] value)
    {
        if (value[0] < 0x80) return value;
        byte[] padded = new byte[value.Length + 1];
        value.CopyTo(padded, 1);
        return padded;
    }

    private static byte[] Der(byte tag, params byte[][] parts)
    {
        List<byte> body = new List<byte>();
        foreach (byte[] part in parts) body.AddRange(part);
        List<byte> all = new List<byte> { tag };
        if (body.Count < 0x80) all.Add((byte)body.Count);
        else if (body.Count < 0x100) all.AddRange(new byte[] { 0x81, (byte)body.Count });
        else all.AddRange(new byte[] { 0x82, (byte)(body.Count >> 8), (byte)body.Count });
        all.AddRange(body);
        return all.ToArray();
    }
}
