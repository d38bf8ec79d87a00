/*
 * Hands out single-use keys and encrypts HTTP response bodies. BeginExchange stores a native
 * random key in pendingKeys under a new GUID id. It returns the key encrypted for
 * HostService.Origin and the id encrypted under HostService.SessionId. ConsumeKey later takes that
 * encrypted id, loads the stored key into SessionKey and deletes the entry. BuildResponseBody
 * serializes values to JSON and, except for the key command, encrypts them with a freshly
 * generated SessionKey sent alongside. SessionKey is shared static state that each of these calls
 * can replace.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using Newtonsoft.Json;

//##################################################################################
//##################################################################################
//##################################################################################
public sealed class KeyExchange : ServiceBase
{
    public static string SessionKey = string.Empty;                         // 요청 쿠키
    /// <summary>
    /// Maps plain key ids to raw keys. BeginExchange creates it on first use, so ConsumeKey and
    /// GetPendingValue must cope with null until then.
    /// </summary>
    private static ValueMap pendingKeys = null;                             // 요청 쿠키 Table

    //======================================================================
    // HTTP 응답 메세지
    public static string BuildResponseBody(string request, string command, string status, ValueMap values)
    {
        string body = string.Empty;
        // For the key command, values must be the keyInfo filled by BeginExchange. Its id and
        // encoded key are read before Clear, then re-added under response names with the status,
        // and this JSON is sent without encryption.
        bool isKeyCommand = command.CompareTo(StringDecoder.GetString(94018544)) == 0;
        if (isKeyCommand)
        {
            string keyId = values.GetString(StringDecoder.GetString(94013244));
            string encodedKey = values.GetString(StringDecoder.GetString(94013207));
            values.Clear();
            values.Add(StringDecoder.GetString(94035203), status);
            values.Add(StringDecoder.GetString(94036119), string.Empty);
            values.Add(StringDecoder.GetString(94013289), encodedKey);
            values.Add(StringDecoder.GetString(94018494), keyId);
            body = Newtonsoft.Json.JsonConvert.SerializeObject(values);
        }
        else
        {
            bool hasValues = values != null;
            if (hasValues)
            {
                body = Newtonsoft.Json.JsonConvert.SerializeObject(values);
                // CreateEncodedKey must run before EncryptWithKey, because it replaces SessionKey.
                // The body is thus encrypted with the new key, which is paired in the response
                // with that key encrypted for Origin.
                string encodedSessionKey = CreateEncodedKey();
                body = NativeCertBridge.EncryptWithKey(body, SessionKey);
                values.Clear();
                values.Add(StringDecoder.GetString(94013306), body);
                values.Add(StringDecoder.GetString(94013289), encodedSessionKey);
                body = Newtonsoft.Json.JsonConvert.SerializeObject(values);
            }
            else
            {
                ValueMap response = new ValueMap();
                // The non-zero start value means that if ParseQuery throws, parsedOk is false and
                // resultCode stays empty.
                int parseResult = 99;
                string resultCode = string.Empty;
                string message = string.Empty;
                bool isResultCommand = command.CompareTo(StringDecoder.GetString(94037671)) == 0;
                if (isResultCommand)
                {
                    ValueMap parsed = null;
                    try
                    {
                        parseResult = RequestParser.ParseQuery(request, out parsed);
                    }
                    catch (Exception)
                    {
                    }
                    bool parsedOk = parseResult == 0;
                    if (parsedOk)
                    {
                        resultCode = parsed.GetString(StringDecoder.GetString(94035062));
                    }
                    // A matching result code sets message, and a code that matches none leaves
                    // message empty while resultCode is still returned.
                    bool isFirstCase = resultCode == StringDecoder.GetString(94035247) || resultCode == StringDecoder.GetString(94035123);
                    if (isFirstCase)
                    {
                        message = StringDecoder.GetString(94036219);
                    }
                    bool isSecondCase = resultCode == StringDecoder.GetString(94035197);
                    if (isSecondCase)
                    {
                        message = StringDecoder.GetString(94036228);
                    }
                    bool isThirdCase = resultCode == StringDecoder.GetString(94036335);

                    if (isThirdCase)
                    {
                        message = StringDecoder.GetString(94036341);
                    }
                }

                response.Add(StringDecoder.GetString(94035203), status);
                response.Add(StringDecoder.GetString(94036192), resultCode);
                response.Add(StringDecoder.GetString(94036119), message);
                body = Newtonsoft.Json.JsonConvert.SerializeObject(response);
                // As in the branch above, the status response is encrypted with the key
                // CreateEncodedKey has just placed in SessionKey.
                string encodedSessionKey = CreateEncodedKey();
                body = NativeCertBridge.EncryptWithKey(body, SessionKey);
                response.Clear();
                response.Add(StringDecoder.GetString(94013306), body);
                response.Add(StringDecoder.GetString(94013289), encodedSessionKey);
                body = Newtonsoft.Json.JsonConvert.SerializeObject(response);

            }
        }
        return body;
    }

    //======================================================================
    // 키 리턴
    public static string ConsumeKey(string request)
    {
        // Returns success, a status when the id parameter is absent, or another status when no
        // stored key matches. No match also covers a failed decryption, since DecryptWithSession
        // then yields an empty string and BeginExchange never stores an empty id.
        string success = StringDecoder.GetString(94032007);
        string keyId = RequestParser.GetParameter(request, StringDecoder.GetString(94018494));
        bool isMissing = keyId == string.Empty || keyId == StringDecoder.GetString(94013252);
        string result;

        if (isMissing)
        {
            pendingKeys?.Remove(keyId);
            result = StringDecoder.GetString(94013268);
        }
        else
        {
            keyId = HttpUtility.UrlDecode(keyId);
            keyId = DecryptWithSession(HostService.SessionId, keyId);
            // SessionKey is overwritten even when the lookup fails, leaving it empty.
            SessionKey = GetPendingValue(keyId);
            bool notFound = SessionKey == string.Empty;
            if (notFound)
            {
                result = StringDecoder.GetString(94013346);
            }
            else
            {
                // Reached only when a key was found, so pendingKeys exists here. Removing the
                // entry makes a second ConsumeKey with the same id take the not-found branch.
                pendingKeys.Remove(keyId);
                result = success;
            }
        }
        return result;
    }

    //======================================================================
    // 키 리턴
    public static string GetPendingValue(string keyId)
    {
        // Linear scan that returns empty when the table is null or empty, or when no key equals
        // keyId.
        string value = string.Empty;
        bool hasKeys = pendingKeys != null && pendingKeys.Count != 0;
        if (hasKeys)
        {
            foreach (string key in pendingKeys.Keys)
            {
                bool matches = keyId == key;
                if (matches)
                {
                    value = pendingKeys.GetString(keyId);
                }
            }
        }
        return value;
    }

    //======================================================================
    // 요청쿠기 가져옴
    public static string CreateEncodedKey()
    {
        // Replaces SessionKey with a new native random key and returns it encrypted for
        // HostService.Origin and URL-encoded. The raw key stays only in SessionKey.
        string encoded = string.Empty;
        SessionKey = NativeCertBridge.GenerateRandomKey();
        encoded = NativeCertBridge.EncryptWithKitEx(SessionKey, HostService.Origin);
        encoded = HttpUtility.UrlEncode(encoded);
        return encoded;
    }

    //======================================================================
    // 요청쿠기 가져옴
    public static string BeginExchange(out ValueMap keyInfo)
    {
        // Fills keyInfo with the encrypted, URL-encoded id and key on success. keyInfo is a new
        // map on every call and stays empty when any of the three failure statuses is returned.
        string success = StringDecoder.GetString(94032007);

        keyInfo = new ValueMap();
        bool needsTable = pendingKeys == null;
        if (needsTable)
        {
            pendingKeys = new ValueMap();
        }
        string randomKey = NativeCertBridge.GenerateRandomKey();
        // Empty or one-character results from the native call are rejected as unusable keys.
        bool invalidKey = randomKey == string.Empty || randomKey.Length == 1;
        string result;
        if (invalidKey)
        {
            result = StringDecoder.GetString(94013352);
        }
        else
        {
            SessionKey = randomKey;
            string keyId = Guid.NewGuid().ToString().Replace(StringDecoder.GetString(94033526), string.Empty);
            keyId = keyId.Replace(StringDecoder.GetString(94033526), string.Empty);
            {
                bool emptyId = keyId == string.Empty;
                if (emptyId)
                {
                    result = StringDecoder.GetString(94013268);
                }
                else
                {
                    pendingKeys.Add(keyId, randomKey);
                    randomKey = NativeCertBridge.EncryptWithKitEx(randomKey, HostService.Origin);
                    bool invalidEncrypted = randomKey == string.Empty || randomKey.Length == 1;
                    if (invalidEncrypted)
                    {
                        result = StringDecoder.GetString(94013366);
                    }
                    else
                    {
                        randomKey = HttpUtility.UrlEncode(randomKey);
                        // The id is encrypted under HostService.SessionId, the same key
                        // DecryptWithSession uses in ConsumeKey, so an id resolves only under that
                        // session id.
                        keyId = EncryptWithSession(HostService.SessionId, keyId);
                        keyId = HttpUtility.UrlEncode(keyId);
                        keyInfo.Add(StringDecoder.GetString(94013244), keyId);
                        keyInfo.Add(StringDecoder.GetString(94013207), randomKey);
                        result = success;
                    }
                }
            }
        }
        return result;
    }

    //============================================================================================
    // 데이터를 암호화된 데이터로 변환해서 리턴한다.
    private static string EncryptWithSession(string key, string data)
    {
        // Errors from SetKey or Encrypt are swallowed and leave an empty string.
        string output = string.Empty;
        KeyedBlockCipher cipher = new KeyedBlockCipher();
        cipher.SetAlternateMode(false);
        try
        {
            cipher.SetKey(key);
            output = cipher.Encrypt(data);
        }
        catch (Exception)
        {
        }
        return output;
    }

    //============================================================================================
    // 암호화된 데이터를  원본 데이터로 변환해서 리턴한다.
    private static string DecryptWithSession(string key, string data)
    {
        // Any failure returns an empty string, which ConsumeKey treats as an unknown id.
        string output = string.Empty;
        KeyedBlockCipher cipher = new KeyedBlockCipher();

        cipher.SetAlternateMode(false);

        try
        {
            cipher.SetKey(key);
            output = cipher.Decrypt(data);
        }
        catch (Exception)
        {
        }
        return output;
    }
}
