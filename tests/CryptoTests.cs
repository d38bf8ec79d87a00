using System;
using System.IO;
using System.Reflection;
using System.Web;
using Newtonsoft.Json;
using Xunit;

public class CryptoTests
{
    // StringCipher 와 CertFileHelper 는 internal 이라 리플렉션으로 부른다.
    private static T Call<T>(string type, string method, params object[] args)
    {
        return (T)typeof(KeyExchange).Assembly.GetType(type).GetMethod(method, BindingFlags.Public | BindingFlags.Static).Invoke(null, args);
    }

    [Fact]
    public void Base64Cipher_RoundTripsAnyLength()
    {
        Base64Cipher cipher = new Base64Cipher();
        cipher.Run("MDEyMzQ1Njc4OWFiY2RlZg==");
        foreach (string text in new[] { "", "a", "12345678" })
        {
            string encrypted = cipher.Encrypt(text);
            if (text.Length > 0) Assert.NotEqual(text, encrypted);
            Assert.Equal(text, cipher.Decrypt(encrypted));
        }
        Assert.Equal(8, Convert.FromBase64String(cipher.Encrypt("12345678")).Length);
    }

    [Fact]
    public void KeyExchange_SessionKeyAndBodyRoundTripThroughBTWCert()
    {
        HostService.SessionId = "session-1";
        HostService.Origin = "target-1";
        ValueMap keyInfo;
        Assert.Equal(StringDecoder.GetString(94032007), KeyExchange.BeginExchange(out keyInfo));
        string key = KeyExchange.SessionKey;
        ValueMap keyReply = JsonConvert.DeserializeObject<ValueMap>(KeyExchange.BuildResponseBody(string.Empty, StringDecoder.GetString(94018544), string.Empty, keyInfo));
        // 받는 쪽: target 용으로 암호화된 세션 키를 푼다.
        string sent = HttpUtility.UrlDecode(keyReply.GetString(StringDecoder.GetString(94013289)));
        Assert.Equal(key, NativeCertBridge.DecryptWithKitEx(sent, string.Empty, HostService.Origin));

        string keyId = keyReply.GetString(StringDecoder.GetString(94018494));
        Assert.Equal(StringDecoder.GetString(94013268), KeyExchange.ConsumeKey("keyId=" + StringDecoder.GetString(94013252)));
        HostService.SessionId = "session-2";
        Assert.Equal(StringDecoder.GetString(94013346), KeyExchange.ConsumeKey("keyId=" + keyId));
        HostService.SessionId = "session-1";
        KeyExchange.SessionKey = string.Empty;
        Assert.Equal(StringDecoder.GetString(94032007), KeyExchange.ConsumeKey("keyId=" + keyId));
        Assert.Equal(key, KeyExchange.SessionKey);
        Assert.Equal(StringDecoder.GetString(94013346), KeyExchange.ConsumeKey("keyId=" + keyId));

        // 응답 본문: 새 세션 키로 암호화되고, 그 키는 target 용으로 함께 간다.
        ValueMap values = new ValueMap();
        values.Add("name", "홍길동");
        ValueMap reply = JsonConvert.DeserializeObject<ValueMap>(KeyExchange.BuildResponseBody(string.Empty, "DATA", string.Empty, values));
        string sessionKey = NativeCertBridge.DecryptWithKitEx(HttpUtility.UrlDecode(reply.GetString(StringDecoder.GetString(94013289))), string.Empty, HostService.Origin);
        string body = NativeCertBridge.DecryptWithKey(reply.GetString(StringDecoder.GetString(94013306)), sessionKey);
        Assert.Equal("홍길동", JsonConvert.DeserializeObject<ValueMap>(body).GetString("name"));
    }

    [Fact]
    public void StringCipher_AutoRoundTripsWithHexAndTextKeys()
    {
        string text = "평문 text 123";
        string key16 = "0123456789abcdef";
        foreach (string key in new[] { StringDecoder.GetString(94012246), key16 })
        {
            Assert.Equal(text, Call<string>("StringCipher", "DecryptAuto", key, Call<string>("StringCipher", "EncryptAuto", key, text)));
        }
        string hex = Call<string>("StringCipher", "EncryptAuto", StringDecoder.GetString(94012246), text);
        Assert.Equal(hex.ToLower(), hex);
    }
}
