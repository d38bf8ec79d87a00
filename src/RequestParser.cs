/*
 * Turns raw request text into ValueMap entries, and turns '$'-delimited response strings back into
 * ValueMap trees. ParseRequest and ParseRequestWithMethod pull a path and query out of a request.
 * The query parsers then walk its '&'-separated name=value pairs: they collect an id, options, a
 * title and a number, join the other pairs into one text string, and decrypt protected values with
 * keys from GetCipherKeys, the session key or the proxy key. The response parsers split on '$',
 * read a three-character code and unpack '^'-separated 'name|value' cells into rows. The static
 * proxyCipherKey is the only shared state: ParseEncryptedQuery replaces it and ParseDataResponse
 * reads it in proxy request mode, so ParseEncryptedQuery must run first. Parse methods return an
 * int status and fill an out ValueMap; ParseStatusResponse instead returns the numeric code it
 * read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public sealed class RequestParser {
    /// <summary>
    /// Null until the first ParseEncryptedQuery call, which replaces it with a key built from that
    /// call's query. ParseDataResponse reads it to encrypt protected cells when the request type is
    /// the proxy type. Because the field is static, every caller and thread shares it, so a
    /// response is encrypted with the key from whichever ParseEncryptedQuery ran last.
    /// </summary>
    private static ProxyCipherKey proxyCipherKey;

    /// <summary>
    /// Splits a raw request into method, path, query and several header values. Returns 0 with
    /// result filled, 1 when the path is empty, 2 when the query is empty, and 3 for an
    /// unrecognised method or any exception; result stays null for every nonzero status. Only the
    /// two methods matched in the isPost and isGet branches are parsed. In proxy mode the data
    /// parameter is also decrypted, but only to count items for the result and for logging.
    /// </summary>
    public static int ParseRequest(string request, out ValueMap result) {
        int status = 0;
        result = null;
        // Trim runs outside the try, so a null request throws to the caller instead of producing
        // status 3. The StringDecoder token is stripped from the whole text first, so every later
        // split and GetBetween works on the cleaned string.
        request = request.Trim();
        request = request.Replace(StringDecoder.GetString(94043467), string.Empty);
        string path = string.Empty;
        string query = string.Empty;
        string host = string.Empty;
        string userAgent = string.Empty;
        string referer = string.Empty;
        string origin = string.Empty;
        string contentType = string.Empty;
        string connection = string.Empty;
        string contentLength = string.Empty;
        string itemCount = string.Empty;
        string data = string.Empty;
        try {
            string text = request;
            // words[0] is taken as the method, and the POST branch reads words[1] as the request
            // target. A request with no space therefore fails there and ends as status 3.
            string[] words = text.Split(new char[] { ' ' });
            // parts[1] is treated as the body: the text after the first match of the decoded
            // pattern. When the pattern does not occur, parts has one element and the POST
            // branch's parts[1] throws, giving status 3.
            string[] parts = System.Text.RegularExpressions.Regex.Split(text, StringDecoder.GetString(94043608));
            string method = words[0].ToUpper();
            bool isPost = method.CompareTo(StringDecoder.GetString(94043591)) == 0;
            if (isPost) {
                // Drops the first character of the target; for example, '/sign?a=1' becomes
                // 'sign?a=1'.
                path = words[1].Substring(1, (words[1].Length - 1));
                bool hasQuery = path.Contains(StringDecoder.GetString(94043647));
                if (hasQuery) {
                    // Splits at the first '?'. For 'sign?a=1' the query becomes 'a=1' plus the
                    // decoded separator that JsonToQuery also appends after every pair, and the
                    // path becomes 'sign'.
                    int queryStart = (path.IndexOf('?') + 1);
                    query = (path.Substring(queryStart, (path.Length - queryStart)) + StringDecoder.GetString(94034969));
                    path = path.Substring(0, (queryStart - 1));
                }
                // A non-empty body replaces or extends the URL query; with an empty body the URL
                // query stands alone.
                bool hasBody = parts[1].Length > 0;
                if (hasBody) {
                    try {
                        // On success the converted body overwrites the query taken from the URL,
                        // so URL parameters survive only when the body cannot be converted (see
                        // the catch).
                        query = JsonToQuery(parts[1]);
                        // Both decoded tokens are removed everywhere in the converted text,
                        // including inside values.
                        query = query.Replace(StringDecoder.GetString(94035041), string.Empty);
                        query = query.Replace(StringDecoder.GetString(94035049), string.Empty);
                        // JsonToQuery ends every pair with its separator, so a trailing '&' is
                        // trimmed. An empty conversion, for example body '{}', makes query[Length
                        // - 1] throw, which drops into the catch and keeps '{}' as raw text.
                        bool endsWithAmpersand = (query[query.Length - 1] == '&');
                        if (endsWithAmpersand) {
                            query = query.Substring(0, (query.Length - 1));
                        }
                    } catch (System.Exception) {
                        // Any failure, from invalid JSON to an empty conversion, keeps the raw
                        // body: appended after the URL query when there is one, otherwise used
                        // alone.
                        bool hasQueryText = query.Length > 0;
                        if (hasQueryText) {
                            query += parts[1];
                        } else {
                            query = parts[1];
                        }
                    }
                }
            } else {
                // This branch takes both path and query from the whole request with GetBetween,
                // starting at the first occurrence of each decoded start token. A start token
                // present without its end token makes GetBetween throw, which becomes status 3.
                bool isGet = method.CompareTo(StringDecoder.GetString(94043602)) == 0;
                if (isGet) {
                    path = GetBetween(request, StringDecoder.GetString(94043639), StringDecoder.GetString(94043647));
                    query = GetBetween(request, StringDecoder.GetString(94043647), StringDecoder.GetString(94035041));
                } else {
                    // Status 3 is set without leaving the try, so the header extraction below
                    // still runs. The checks after the try then leave result null.
                    status = 0x03;
                    bool logMethod = (HostService.GetVerboseLog() && HostService.GetProxyMode());
                    if (logMethod) {
                        HostService.WriteLogFile(string.Format(StringDecoder.GetString(94014868), method));
                    }
                }
            }
            // Decryption happens only in proxy mode and only for a recognised method. It never
            // changes path or query, so the result still carries the query as received.
            bool decodeData = (HostService.GetProxyMode() && !(status == 0x03));
            if (decodeData) {
                string encryptType = string.Empty;
                string plainText = string.Empty;
                // The encrypt type and the key selection both read fields of the query just built,
                // so a POST body converted from JSON supplies them.
                encryptType = GetEncryptType(query);
                // GetParameter returns the raw data value (empty when absent). NormalizeEncoding
                // rewrites it into one consistent URL-encoded form before it is decoded again
                // below.
                data = NormalizeEncoding(GetParameter(query, StringDecoder.GetString(94035946)));
                string key;
                string iv;
                // Key and IV come from configuration, chosen by encrypt type and by marker strings
                // found anywhere in the query; unsupported types get empty strings.
                GetCipherKeys(encryptType, query, out key, out iv);
                // Only the two types checked below are decrypted. Any other type leaves plainText
                // as the URL-decoded data, which is still counted and logged. If decryption
                // throws, the outer catch sets status 3.
                plainText = System.Web.HttpUtility.UrlDecode(data);
                bool isAes256 = encryptType == ResourceStrings.Aes256EncryptType;
                if (isAes256) {
                    plainText = StringCipher.DecryptWithKeyAndIv256(key, iv, plainText);
                } else {
                    bool isAes128 = encryptType == ResourceStrings.Aes128EncryptType;
                    if (isAes128) {
                        plainText = StringCipher.DecryptWithKeyAndIv128(key, iv, plainText);
                    }
                }
                // Counts occurrences of a decoded token in the upper-cased plaintext. Split yields
                // one more piece than there are matches, so two matches give three pieces and
                // itemCount "2"; no match gives "0". Outside proxy mode itemCount stays empty.
                itemCount = System.Convert.ToString((plainText.ToUpper().Split(new string[] { StringDecoder.GetString(94014933) }, System.StringSplitOptions.None).Length - 1));
                // The plaintext is logged only in legacy mode, independent of the verbose flag
                // that gates the other log lines here.
                bool logData = HostService.GetLegacyMode();
                if (logData) {
                    HostService.WriteLogFile(string.Format(StringDecoder.GetString(94013989), plainText));
                }
            }
            // Each header value is the text between its decoded name and the first decoded line
            // end after it. A missing header yields an empty string, but a name found without a
            // later line end throws and turns the whole request into status 3. These lines run for
            // the unrecognised-method case too.
            host = GetBetween(request, StringDecoder.GetString(94013960), StringDecoder.GetString(94035049));
            userAgent = GetBetween(request, StringDecoder.GetString(94013973), StringDecoder.GetString(94035049));
            referer = GetBetween(request, StringDecoder.GetString(94014056), StringDecoder.GetString(94035049));
            origin = GetBetween(request, StringDecoder.GetString(94014079), StringDecoder.GetString(94035049));
            contentType = GetBetween(request, StringDecoder.GetString(94014030), StringDecoder.GetString(94035049));
            connection = GetBetween(request, StringDecoder.GetString(94014041), StringDecoder.GetString(94035049));
            contentLength = GetBetween(request, StringDecoder.GetString(94014129), StringDecoder.GetString(94035049));
        } catch (System.Exception ex) {
            status = 0x03;
            bool logError = (HostService.GetVerboseLog() && HostService.GetProxyMode());
            if (logError) {
                HostService.WriteLogFile(string.Format(StringDecoder.GetString(94014089), ex.ToString()));
                HostService.WriteLogFile(string.Format(StringDecoder.GetString(94014156), path));
                HostService.WriteLogFile(string.Format(StringDecoder.GetString(94014246), query));
                HostService.WriteLogFile(string.Format(StringDecoder.GetString(94014266), host));
                HostService.WriteLogFile(string.Format(StringDecoder.GetString(94014217), userAgent));
                HostService.WriteLogFile(string.Format(StringDecoder.GetString(94014310), referer));
                HostService.WriteLogFile(string.Format(StringDecoder.GetString(94014334), origin));
                HostService.WriteLogFile(string.Format(StringDecoder.GetString(94014291), contentType));
                HostService.WriteLogFile(string.Format(StringDecoder.GetString(94014372), connection));
                HostService.WriteLogFile(string.Format(StringDecoder.GetString(94014372), contentLength));
            }
        }
        // Status 3 leaves result null. Otherwise an empty path is checked before an empty query,
        // so a request lacking both returns 1.
        bool failed = (status == 0x03);
        if (failed) {
        } else {
            bool noPath = string.IsNullOrEmpty(path);
            if (noPath) {
                status = 0x01;
            } else {
                bool noQuery = string.IsNullOrEmpty(query);
                if (noQuery) {
                    status = 0x02;
                } else {
                    // All ten entries are strings. Headers that were not found and, outside proxy
                    // mode, the item count are added as empty strings rather than left out.
                    result = new ValueMap();
                    result.Add(StringDecoder.GetString(94041557), path);
                    result.Add(StringDecoder.GetString(94040687), query);
                    result.Add(StringDecoder.GetString(94014337), host);
                    result.Add(StringDecoder.GetString(94014348), userAgent);
                    result.Add(StringDecoder.GetString(94019403), referer);
                    result.Add(StringDecoder.GetString(94019419), origin);
                    result.Add(StringDecoder.GetString(94014365), contentType);
                    result.Add(StringDecoder.GetString(94014446), connection);
                    result.Add(StringDecoder.GetString(94014403), contentLength);
                    result.Add(StringDecoder.GetString(94037531), itemCount);
                }
            }
        }
        return status;
    }

    /// <summary>
    /// Like ParseRequest, but the caller supplies the method and only path and query are returned.
    /// The request is split on '?', so parts[1] is the text between the first and second '?'; a
    /// request without '?' throws on parts[1] and returns 3. Statuses: 4 for an unrecognised
    /// method, 3 for any exception, then 1 for an empty path and 2 for an empty query. Result is
    /// filled only for 0.
    /// </summary>
    public static int ParseRequestWithMethod(string request, string method, out ValueMap result) {
        int status = 0;
        result = null;
        request = request.Trim();
        // Trim and the token removal sit outside the try, so a null request throws to the caller.
        request = request.Replace(StringDecoder.GetString(94043467), string.Empty);
        string[] parts = request.Split(new char[] { '?' });
        string path = string.Empty;
        string query = string.Empty;
        try {
            // The path is read with GetBetween before the method is checked, so it is taken the
            // same way for every method. A start token without its end token throws and gives
            // status 3.
            path = GetBetween(request, StringDecoder.GetString(94043639), StringDecoder.GetString(94043647));
            // Uses ==, an ordinal comparison, after ToUpper; a null method throws inside the try
            // and returns 3.
            bool isPost = method.ToUpper() == StringDecoder.GetString(94043591);
            if (isPost) {
                // When the check passes, the segment before the first '&' plus the decoded
                // separator starts the query, and parts[1] is cut to the segment between the first
                // and second '&'. Later segments are dropped, so 'a=1&{...}&b=2' leaves prefix
                // 'a=1' and body '{...}'.
                bool hasSeparator = parts[1].Contains(StringDecoder.GetString(94034969));
                if (hasSeparator) {
                    query = parts[1].Split(new char[] { '&' })[0] + StringDecoder.GetString(94034969);
                    parts[1] = parts[1].Split(new char[] { '&' })[1];
                }
                try {
                    // A successful conversion overwrites the prefix built above. The prefix is
                    // kept only when conversion fails and the catch appends the raw segment to it.
                    query = JsonToQuery(parts[1]);
                    query = query.Replace(StringDecoder.GetString(94035041), string.Empty);
                    query = query.Replace(StringDecoder.GetString(94035049), string.Empty);
                    // Same trailing-'&' trim as ParseRequest; an empty conversion throws here and
                    // falls back to the raw segment.
                    bool endsWithAmpersand = (query[query.Length - 1] == '&');
                    if (endsWithAmpersand) {
                        query = query.Substring(0, (query.Length - 1));
                    }
                } catch (System.Exception) {
                    bool hasQueryText = query.Length > 0;
                    if (hasQueryText) {
                        query += parts[1];
                    } else {
                        query = parts[1];
                    }
                }
            } else {
                bool isGet = method.ToUpper() == StringDecoder.GetString(94043602);
                if (isGet) {
                    // The query is only the text between the first and second '?': 'x?a=1?b' gives
                    // 'a=1'.
                    query = parts[1];
                } else {
                    status = 0x04;
                }
            }
        } catch (System.Exception ex) {
            status = 0x03;
            // Unlike ParseRequest, this logs under the error-log flag alone and records only the
            // exception text.
            bool logError = HostService.GetErrorLog();
            if (logError) {
                HostService.WriteLogFile(string.Format(StringDecoder.GetString(94014420), ex.ToString()));
            }
        }
        // Both 3 and 4 leave result null and skip the path and query checks.
        bool failed = ((status == 0x03) || (status == 0x04));
        if (failed) {
        } else {
            bool noPath = string.IsNullOrEmpty(path);
            if (noPath) {
                status = 0x01;
            } else {
                bool noQuery = string.IsNullOrEmpty(query);
                if (noQuery) {
                    status = 0x02;
                } else {
                    // Only path and query are returned; no header values are read here.
                    result = new ValueMap();
                    result.Add(StringDecoder.GetString(94041557), path);
                    result.Add(StringDecoder.GetString(94040687), query);
                }
            }
        }
        return status;
    }

    /// <summary>
    /// Returns the raw value of the first pair whose upper-cased name equals either of two decoded
    /// names. With no such pair it returns one decoded constant. If an exception occurs, such as a
    /// null query or a matching pair without '=', it returns another. The value is not URL-decoded,
    /// and only the text between the first and second '=' is returned.
    /// </summary>
    public static string GetEncryptType(string query) {
        string encryptType = string.Empty;
        try {
            string[] pairs = query.Split(new char[] { '&' });
            for (int index = 0; index < pairs.Length; index++) {
                string pair = pairs[index];
                string[] fields = pair.Split(new char[] { '=' });
                string name = fields[0].ToUpper();
                bool isTypeField = ((name.CompareTo(StringDecoder.GetString(94013501)) == 0) || (name.CompareTo(StringDecoder.GetString(94013459)) == 0));
                if (isTypeField) {
                    return fields[1];
                }
            }
            // The two fallback constants here are the same decoded values ParseStatusResponse uses
            // as codes in its failure entries.
            encryptType = StringDecoder.GetString(94042537);
        } catch (System.Exception) {
            encryptType = StringDecoder.GetString(94042498);
        }
        return encryptType;
    }

    /// <summary>
    /// Matches the name exactly, ignoring case; the first match wins and its value is returned raw,
    /// without URL-decoding. Only the text between the first and second '=' comes back, so 'k=ab=c'
    /// yields 'ab'. A missing parameter, a null query or parameterName, or a matching pair without
    /// '=' all give an empty string.
    /// </summary>
    public static string GetParameter(string query, string parameterName) {
        string value = string.Empty;
        try {
            string[] pairs = query.Split(new char[] { '&' });
            for (int index = 0; index < pairs.Length; index++) {
                string pair = pairs[index];
                string[] fields = pair.Split(new char[] { '=' });
                string name = fields[0].ToUpper();
                parameterName = parameterName.ToUpper();
                bool matches = name.CompareTo(parameterName) == 0;
                if (matches) {
                    return fields[1];
                }
            }
            value = string.Empty;
        } catch (System.Exception) {
            value = string.Empty;
        }
        return value;
    }

    /// <summary>
    /// Matches on a substring, not equality: the first pair whose upper-cased name contains the
    /// upper-cased part is used. key gets the name as written; name gets the upper-cased name with
    /// every occurrence of part removed, then lower-cased. For part 'enc_' and pair 'ENC_Title=x'
    /// the result is 'x', key 'ENC_Title' and name 'title'. The outs stay empty when nothing
    /// matches; a match without '=' sets them but returns an empty string.
    /// </summary>
    public static string FindParameter(string query, string part, out string key, out string name) {
        key = string.Empty;
        name = string.Empty;
        string value = string.Empty;
        try {
            string[] pairs = query.Split(new char[] { '&' });
            for (int index = 0; index < pairs.Length; index++) {
                string pair = pairs[index];
                string[] fields = pair.Split(new char[] { '=' });
                bool matches = fields[0].ToUpper().Contains(part.ToUpper());
                if (matches) {
                    key = fields[0];
                    name = fields[0].ToUpper().Replace(part.ToUpper(), string.Empty).ToLower();
                    return fields[1];
                }
            }
            value = string.Empty;
        } catch (System.Exception) {
            value = string.Empty;
        }
        return value;
    }

    /// <summary>
    /// Uses the same matching as FindParameter but collects every match into three parallel arrays
    /// in query order, so values[i], keys[i] and names[i] describe one pair. No match gives three
    /// empty arrays. An exception, including a matching pair without '=', returns null and leaves
    /// keys and names null.
    /// </summary>
    public static string[] FindParameters(string query, string part, out string[] keys, out string[] names) {
        keys = null;
        names = null;
        string[] values = null;
        try {
            string[] pairs = query.Split(new char[] { '&' });
            System.Collections.Generic.List<string> nameList = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<string> keyList = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<string> valueList = new System.Collections.Generic.List<string>();
            for (int index = 0; index < pairs.Length; index++) {
                string pair = pairs[index];
                string[] fields = pair.Split(new char[] { '=' });
                bool matches = fields[0].ToUpper().Contains(part.ToUpper());
                if (matches) {
                    keyList.Add(fields[0]);
                    nameList.Add(fields[0].ToUpper().Replace(part.ToUpper(), string.Empty).ToLower());
                    valueList.Add(fields[1]);
                }
            }
            values = valueList.ToArray();
            valueList.Clear();
            valueList = null;
            keys = keyList.ToArray();
            keyList.Clear();
            keyList = null;
            names = nameList.ToArray();
            nameList.Clear();
            nameList = null;
        } catch (System.Exception) {
            values = null;
        }
        return values;
    }

    /// <summary>
    /// Parses a plain query into one ValueMap; in proxy request type the whole job goes to
    /// ParseEncryptedQuery. Otherwise id, number, title and four options are pulled out. Every
    /// other pair, with title and number included but options and id not, is appended to text as
    /// name, decoded separator, value, decoded terminator. Returns 0, returns 2 when a pair throws
    /// (result may still hold what was gathered before), and returns 1 when no pair completed.
    /// </summary>
    public static int ParseQuery(string query, out ValueMap result) {
        int status = 0;
        result = null;
        int count = 0;
        string id = string.Empty;
        string encryptType = string.Empty;
        string text = string.Empty;
        string title = string.Empty;
        string option1 = string.Empty;
        string option2 = string.Empty;
        string option3 = string.Empty;
        string option4 = string.Empty;
        int number = -1;
        string value = string.Empty;
        // Only the session-key branch for protected fields below uses this encrypt type.
        encryptType = GetEncryptType(query);
        bool isProxyRequest = (HostService.RequestType == ResourceStrings.ProxyRequestType);
        if (isProxyRequest) {
            status = ParseEncryptedQuery(query, out result);
            return status;
        }
        try {
            string[] pairs = query.Split(new char[] { '&' });
            // count advances in the for-increment, which also runs after continue, so skipped
            // pairs count too; a pair that throws is not counted. An exception on the first pair
            // therefore leaves count 0, and status 2 becomes 1.
            for (int index = 0; index < pairs.Length; count++, index++) {
                string pair = pairs[index];
                string[] fields = pair.Split(new char[] { '=' });
                string name = fields[0].ToUpper();
                bool isId = name.CompareTo(StringDecoder.GetString(94037517)) == 0;
                if (isId) {
                    // The id is kept raw, without URL-decoding, and does not go into text.
                    id = fields[1];
                } else {
                    bool isNumber = name.CompareTo(StringDecoder.GetString(94013536)) == 0;
                    if (isNumber) {
                        // A non-integer value throws FormatException, caught below as status 2.
                        // The number pair is both stored and appended to text, with its value
                        // URL-decoded; number stays -1 when the pair is absent.
                        number = int.Parse(fields[1]);
                        text += fields[0];
                        text += StringDecoder.GetString(94035354);
                        text += System.Web.HttpUtility.UrlDecode(fields[1]);
                        text += StringDecoder.GetString(94042694);
                    } else {
                        // Names containing either decoded token are dropped entirely: they are
                        // neither stored nor added to text.
                        bool skip = (name.Contains(StringDecoder.GetString(94013554)) || name.Contains(StringDecoder.GetString(94013512)));
                        if (skip) {
                            continue;
                        }
                        // The four options are URL-decoded and kept out of text.
                        bool isOption1 = name.CompareTo(StringDecoder.GetString(94013601)) == 0;
                        if (isOption1) {
                            option1 = System.Web.HttpUtility.UrlDecode(fields[1]);
                        } else {
                            bool isOption2 = name.CompareTo(StringDecoder.GetString(94013613)) == 0;
                            if (isOption2) {
                                option2 = System.Web.HttpUtility.UrlDecode(fields[1]);
                            } else {
                                bool isOption3 = name.CompareTo(StringDecoder.GetString(94013625)) == 0;
                                if (isOption3) {
                                    option3 = System.Web.HttpUtility.UrlDecode(fields[1]);
                                } else {
                                    bool isOption4 = name.CompareTo(StringDecoder.GetString(94013583)) == 0;
                                    if (isOption4) {
                                        option4 = System.Web.HttpUtility.UrlDecode(fields[1]);
                                    } else {
                                        // The title is stored raw and then falls through to be
                                        // appended to text like any ordinary pair.
                                        bool isTitle = name.CompareTo(StringDecoder.GetString(94035718)) == 0;
                                        if (isTitle) {
                                            title = fields[1];
                                        }
                                        text += fields[0];
                                        text += StringDecoder.GetString(94035354);
                                        // This check compares the name as written,
                                        // case-sensitively, unlike the upper-cased comparisons
                                        // above, so a protected name in different case is treated
                                        // as ordinary.
                                        bool isProtected = ((fields[0] == StringDecoder.GetString(94034588)) || (fields[0] == StringDecoder.GetString(94042819)) || (fields[0] == StringDecoder.GetString(94034227)) || (fields[0] == StringDecoder.GetString(94013599)));
                                        if (isProtected) {
                                            // With the session encrypt type, the value is
                                            // URL-decoded, decrypted with KeyExchange.SessionKey
                                            // and URL-encoded again. Text therefore carries these
                                            // values encoded, while ordinary values are decoded.
                                            bool usesSessionKey = encryptType == ResourceStrings.SessionEncryptType;
                                            if (usesSessionKey) {
                                                value = System.Web.HttpUtility.UrlDecode(fields[1]);
                                                value = NativeCertBridge.DecryptWithKey(value, KeyExchange.SessionKey);
                                                bool isFirstProtected = fields[0] == StringDecoder.GetString(94034588);
                                                if (isFirstProtected) {
                                                    // Only for the first of the four protected names, a
                                                    // one-character decryption result is replaced by an
                                                    // empty value.
                                                    bool isSingleChar = value.Length == 1;
                                                    if (isSingleChar) {
                                                        value = string.Empty;
                                                    }
                                                }
                                                value = System.Web.HttpUtility.UrlEncode(value);
                                            } else {
                                                // Replacing the decoded token with its URL-encoded
                                                // form before UrlDecode makes the decode turn it
                                                // back into the same token, so it survives literally
                                                // while other escapes are decoded. NormalizeEncoding
                                                // uses the same step.
                                                fields[1] = fields[1].Replace(StringDecoder.GetString(94035910), System.Web.HttpUtility.UrlEncode(StringDecoder.GetString(94035910)));
                                                value = System.Web.HttpUtility.UrlDecode(fields[1]);
                                                // '^' and '|' are the cell and name/value delimiters
                                                // split on by the response parsers below. Swapping
                                                // in the fullwidth look-alikes keeps them out of
                                                // protected values.
                                                value = value.Replace('^', '＾');
                                                value = value.Replace('|', '｜');
                                            }
                                        } else {
                                            value = System.Web.HttpUtility.UrlDecode(fields[1]);
                                        }
                                        text += value;
                                        text += StringDecoder.GetString(94042694);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        } catch (System.Exception ex) {
            status = 0x02;
            bool logError = (HostService.GetVerboseLog() && HostService.GetProxyMode());
            if (logError) {
                HostService.WriteLogFile(string.Format(StringDecoder.GetString(94013682), ex.ToString()));
            }
        }
        // Eight entries are added; all but number are strings, and number is an int that is -1
        // when the query had none.
        bool hasItems = (count > 0);
        if (hasItems) {
            result = new ValueMap();
            result.Add(StringDecoder.GetString(94035062), id);
            result.Add(StringDecoder.GetString(94035068), text);
            result.Add(StringDecoder.GetString(94037777), title);
            result.Add(StringDecoder.GetString(94037228), option1);
            result.Add(StringDecoder.GetString(94037240), option2);
            result.Add(StringDecoder.GetString(94037134), option3);
            result.Add(StringDecoder.GetString(94037148), option4);
            result.Add(StringDecoder.GetString(94035018), number);
        } else {
            status = 0x01;
        }
        return status;
    }

    /// <summary>
    /// Builds count ValueMaps from one query whose encrypted data parameter holds a JSON object
    /// with a per-item list. Outer pairs and non-list data properties go into every item's text;
    /// fields from the n-th list record go only to item n, with that record's id, options and
    /// title. Returns 2 at once when the data name is absent or the list length differs from count,
    /// 2 after a caught exception, and 1 when no outer pair completed.
    /// </summary>
    public static int ParseBatchQuery(string query, int count, out ValueMap[] results) {
        int status = 0;
        results = null;
        int itemCount = 0;
        string encryptType = string.Empty;
        // The arrays are allocated before any try, so a negative count throws to the caller.
        string[] ids = new string[count];
        string[] texts = new string[count];
        string[] titles = new string[count];
        string[] options1 = new string[count];
        string[] options2 = new string[count];
        string[] options3 = new string[count];
        string[] options4 = new string[count];
        string key = string.Empty;
        string iv = string.Empty;
        int number = -1;
        string value = string.Empty;
        // A case-insensitive substring test on the whole query, so the data name found anywhere,
        // even inside a value, passes.
        bool noData = !query.ToUpper().Contains(StringDecoder.GetString(94035946));
        if (noData) {
            return 0x02;
        }
        encryptType = GetEncryptType(query);
        // Key and IV are chosen for the query's encrypt type; the data value below is decrypted
        // with the 256 variant using them.
        GetCipherKeys(encryptType, query, out key, out iv);
        try {
            string[] pairs = query.Split(new char[] { '&' });
            // itemCount counts outer pairs the same way count does in ParseQuery, including
            // skipped ones. It only decides between status 1 and building results; the count
            // argument sizes them.
            for (int index = 0; index < pairs.Length; itemCount++, index++) {
                string pair = pairs[index];
                string[] fields = pair.Split(new char[] { '=' });
                string name = fields[0].ToUpper();
                bool isNumber = name.CompareTo(StringDecoder.GetString(94013536)) == 0;
                if (isNumber) {
                    // The number is shared, so every result gets the same value (-1 when absent).
                    // Unlike in ParseQuery, it is not added to text.
                    number = int.Parse(fields[1]);
                } else {
                    bool skip = (name.Contains(StringDecoder.GetString(94013554)) || name.Contains(StringDecoder.GetString(94013512)));
                    if (skip) {
                        continue;
                    }
                    bool isData = name.CompareTo(StringDecoder.GetString(94035946)) == 0;
                    if (isData) {
                        // The data value is URL-decoded, decrypted and parsed as a JSON object.
                        // Its top-level properties are flattened into name, decoded joiner, value,
                        // separator; JToken.ToString gives the bare string for string values and
                        // JSON text for arrays or objects.
                        string json = System.Web.HttpUtility.UrlDecode(fields[1]);
                        json = StringCipher.DecryptWithKeyAndIv256(key, iv, json);
                        JObject data = JObject.Parse(json);
                        string dataQuery = string.Empty;
                        foreach (System.Collections.Generic.KeyValuePair<string, JToken> property in data) {
                            dataQuery += property.Key;
                            dataQuery += StringDecoder.GetString(94033506);
                            dataQuery += property.Value.ToString();
                            dataQuery += StringDecoder.GetString(94034969);
                        }
                        // The same two decoded tokens ParseRequest strips from a converted body
                        // are removed, then a trailing '&' is trimmed. An empty object makes the
                        // index throw, which ends as status 2.
                        dataQuery = dataQuery.Replace(StringDecoder.GetString(94035041), string.Empty);
                        dataQuery = dataQuery.Replace(StringDecoder.GetString(94035049), string.Empty);
                        bool endsWithAmpersand = (dataQuery[dataQuery.Length - 1] == '&');
                        if (endsWithAmpersand) {
                            dataQuery = dataQuery.Substring(0, (dataQuery.Length - 1));
                        }
                        string[] dataPairs = dataQuery.Split(new char[] { '&' });
                        for (int dataIndex = 0; dataIndex < dataPairs.Length; dataIndex++) {
                            string dataPair = dataPairs[dataIndex];
                            string[] dataFields = dataPair.Split(new char[] { '=' });
                            string dataName = dataFields[0].ToUpper();
                            // Only the property matching the decoded list name is split into
                            // per-item records. Every other data property is common to all items
                            // (else branch below).
                            bool isList = dataName.CompareTo(StringDecoder.GetString(94013759)) == 0;
                            if (isList) {
                                // Three decoded tokens are stripped from the list text before it
                                // is split on a decoded record separator. records.Length must
                                // equal count, so the caller's count has to match the list
                                // exactly.
                                string list = dataFields[1].Replace(StringDecoder.GetString(94015133), string.Empty).Replace(StringDecoder.GetString(94015205), string.Empty).Replace(StringDecoder.GetString(94013705), string.Empty);
                                string[] records = list.Split(new string[] { StringDecoder.GetString(94015213) }, System.StringSplitOptions.None);
                                bool countMismatch = !(records.Length == count);
                                if (countMismatch) {
                                    return 0x02;
                                }
                                for (int recordIndex = 0; recordIndex < records.Length; recordIndex++) {
                                    // Each record is rewritten into the outer query's shape: two
                                    // tokens removed, ':' turned into '=', a third token removed
                                    // and ',' turned into '&'. The record is then split into
                                    // name=value pairs as the outer loop does.
                                    records[recordIndex] = records[recordIndex].Replace(StringDecoder.GetString(94036038), string.Empty).Replace(StringDecoder.GetString(94013719), string.Empty);
                                    records[recordIndex] = records[recordIndex].Replace(':', '=').Replace(StringDecoder.GetString(94015226), string.Empty);
                                    records[recordIndex] = records[recordIndex].Replace(',', '&');
                                    string[] recordPairs = records[recordIndex].Split(new char[] { '&' });
                                    for (int recordPairIndex = 0; recordPairIndex < recordPairs.Length; recordPairIndex++) {
                                        string recordPair = recordPairs[recordPairIndex];
                                        string[] recordFields = recordPair.Split(new char[] { '=' });
                                        string recordName = recordFields[0].ToUpper();
                                        bool isId = recordName.CompareTo(StringDecoder.GetString(94037517)) == 0;
                                        if (isId) {
                                            // Record ids and options are stored raw, without
                                            // URL-decoding, and kept out of text.
                                            ids[recordIndex] = recordFields[1];
                                        } else {
                                            bool isOption1 = recordName.CompareTo(StringDecoder.GetString(94013601)) == 0;
                                            if (isOption1) {
                                                options1[recordIndex] = recordFields[1];
                                            } else {
                                                bool isOption2 = recordName.CompareTo(StringDecoder.GetString(94013613)) == 0;
                                                if (isOption2) {
                                                    options2[recordIndex] = recordFields[1];
                                                } else {
                                                    bool isOption3 = recordName.CompareTo(StringDecoder.GetString(94013625)) == 0;
                                                    if (isOption3) {
                                                        options3[recordIndex] = recordFields[1];
                                                    } else {
                                                        bool isOption4 = recordName.CompareTo(StringDecoder.GetString(94013583)) == 0;
                                                        if (isOption4) {
                                                            options4[recordIndex] = recordFields[1];
                                                        } else {
                                                            // For the marked field, the item's title is
                                                            // formatted from the URL-decoded outer title and
                                                            // this field's value. Only the first outer title
                                                            // pair is used; with no title pair the title stays
                                                            // null. The marked field then also falls through
                                                            // into text.
                                                            bool isMarked = recordName.CompareTo(StringDecoder.GetString(94014933)) == 0;
                                                            if (isMarked) {
                                                                for (int pairIndex = 0; pairIndex < pairs.Length; pairIndex++) {
                                                                    string[] outerFields = pairs[pairIndex].Split(new char[] { '=' });
                                                                    bool isTitle = outerFields[0].ToUpper().CompareTo(StringDecoder.GetString(94035718)) == 0;
                                                                    if (isTitle) {
                                                                        titles[recordIndex] = string.Format(StringDecoder.GetString(94013727), System.Web.HttpUtility.UrlDecode(outerFields[1]), recordFields[1]);
                                                                        break;
                                                                    }
                                                                }
                                                            }
                                                            // texts entries start null; C# string concatenation
                                                            // treats null as empty, so the first append simply
                                                            // starts the string.
                                                            texts[recordIndex] += recordFields[0];
                                                            texts[recordIndex] += StringDecoder.GetString(94035354);
                                                            // Protected values here are only URL-decoded and
                                                            // given fullwidth '^' and '|'; the batch path has no
                                                            // session-key decryption.
                                                            bool isProtected = ((recordFields[0] == StringDecoder.GetString(94034588)) || (recordFields[0] == StringDecoder.GetString(94042819)) || (recordFields[0] == StringDecoder.GetString(94034227)) || (recordFields[0] == StringDecoder.GetString(94013599)));
                                                            if (isProtected) {
                                                                value = System.Web.HttpUtility.UrlDecode(recordFields[1]);
                                                                value = value.Replace('^', '＾');
                                                                value = value.Replace('|', '｜');
                                                            } else {
                                                                value = System.Web.HttpUtility.UrlDecode(recordFields[1]);
                                                            }
                                                            texts[recordIndex] += value;
                                                            texts[recordIndex] += StringDecoder.GetString(94042694);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            } else {
                                // Non-list data properties go into every item's text, at their
                                // position relative to the list's record fields.
                                for (int itemIndex = 0; itemIndex < count; itemIndex++) {
                                    texts[itemIndex] += dataFields[0];
                                    texts[itemIndex] += StringDecoder.GetString(94035354);
                                    bool isProtected = ((dataFields[0] == StringDecoder.GetString(94034588)) || (dataFields[0] == StringDecoder.GetString(94042819)) || (dataFields[0] == StringDecoder.GetString(94034227)) || (dataFields[0] == StringDecoder.GetString(94013599)));
                                    if (isProtected) {
                                        value = System.Web.HttpUtility.UrlDecode(dataFields[1]);
                                        value = value.Replace('^', '＾');
                                        value = value.Replace('|', '｜');
                                    } else {
                                        value = System.Web.HttpUtility.UrlDecode(dataFields[1]);
                                    }
                                    texts[itemIndex] += value;
                                    texts[itemIndex] += StringDecoder.GetString(94042694);
                                }
                            }
                        }
                    } else {
                        // Outer pairs other than number, skipped names and data are likewise
                        // appended to every item. Each text thus holds common fields and its own
                        // record fields in the order they appear.
                        for (int itemIndex = 0; itemIndex < count; itemIndex++) {
                            texts[itemIndex] += fields[0];
                            texts[itemIndex] += StringDecoder.GetString(94035354);
                            bool isProtected = ((fields[0] == StringDecoder.GetString(94034588)) || (fields[0] == StringDecoder.GetString(94042819)) || (fields[0] == StringDecoder.GetString(94034227)) || (fields[0] == StringDecoder.GetString(94013599)));
                            if (isProtected) {
                                value = System.Web.HttpUtility.UrlDecode(fields[1]);
                                value = value.Replace('^', '＾');
                                value = value.Replace('|', '｜');
                            } else {
                                value = System.Web.HttpUtility.UrlDecode(fields[1]);
                            }
                            texts[itemIndex] += value;
                            texts[itemIndex] += StringDecoder.GetString(94042694);
                        }
                    }
                }
            }
        } catch (System.Exception ex) {
            // As in ParseQuery, status 2 stays even when results are built afterwards from what
            // was gathered before the exception.
            status = 0x02;
            bool logError = (HostService.GetVerboseLog() && HostService.GetProxyMode());
            if (logError) {
                HostService.WriteLogFile(string.Format(StringDecoder.GetString(94013682), ex.ToString()));
            }
        }
        // Each result carries id, text, title, four options and the shared number; entries never
        // set stay null.
        bool hasItems = (itemCount > 0);
        if (hasItems) {
            results = new ValueMap[count];
            for (int resultIndex = 0; resultIndex < count; resultIndex++) {
                results[resultIndex] = new ValueMap();
                results[resultIndex].Add(StringDecoder.GetString(94035062), ids[resultIndex]);
                results[resultIndex].Add(StringDecoder.GetString(94035068), texts[resultIndex]);
                results[resultIndex].Add(StringDecoder.GetString(94037777), titles[resultIndex]);
                results[resultIndex].Add(StringDecoder.GetString(94037228), options1[resultIndex]);
                results[resultIndex].Add(StringDecoder.GetString(94037240), options2[resultIndex]);
                results[resultIndex].Add(StringDecoder.GetString(94037134), options3[resultIndex]);
                results[resultIndex].Add(StringDecoder.GetString(94037148), options4[resultIndex]);
                results[resultIndex].Add(StringDecoder.GetString(94035018), number);
            }
        } else {
            status = 0x01;
        }
        return status;
    }

    /// <summary>
    /// Parses a query whose protected fields are encrypted with the proxy key, and replaces the
    /// static proxyCipherKey with one built from this query for ParseDataResponse. id and number
    /// are stored and every other pair goes into text. Protected values go through DecryptAuto
    /// without URL-decoding; other values are URL-decoded. Any exception returns 2 with result
    /// null.
    /// </summary>
    public static int ParseEncryptedQuery(string query, out ValueMap result) {
        int status = 0;
        result = null;
        int count = 0;
        string id = string.Empty;
        string encryptType = string.Empty;
        string text = string.Empty;
        string value = string.Empty;
        int number = -1;
        // The appended suffix is seen by GetEncryptType, the ProxyCipherKey constructor and the
        // pair loop alike.
        query += StringDecoder.GetString(94013801);
        encryptType = GetEncryptType(query);
        // The assignment comes before the try, so the key is replaced even when parsing later
        // fails.
        proxyCipherKey = new ProxyCipherKey(query);
        try {
            string[] pairs = query.Split(new char[] { '&' });
            for (int index = 0; index < pairs.Length; index++) {
                string pair = pairs[index];
                string[] fields = pair.Split(new char[] { '=' });
                string name = fields[0].ToUpper();
                bool isId = name.CompareTo(StringDecoder.GetString(94037517)) == 0;
                if (isId) {
                    id = fields[1];
                } else {
                    bool isNumber = name.CompareTo(StringDecoder.GetString(94013536)) == 0;
                    if (isNumber) {
                        number = int.Parse(fields[1]);
                    } else {
                        text += fields[0];
                        text += StringDecoder.GetString(94035354);
                        // This protected-name set differs from ParseQuery's in two names. One of
                        // those names is also among the two ParseDataResponse encrypts on the way
                        // back.
                        bool isProtected = ((fields[0] == StringDecoder.GetString(94034588)) || (fields[0] == StringDecoder.GetString(94034124)) || (fields[0] == StringDecoder.GetString(94034227)) || (fields[0] == StringDecoder.GetString(94013764)));
                        if (isProtected) {
                            // The raw value goes to DecryptAuto with the current proxy key, and
                            // the fullwidth replacements follow as in ParseQuery.
                            value = StringCipher.DecryptAuto(proxyCipherKey.GetKey(), fields[1]);
                            value = value.Replace('^', '＾');
                            value = value.Replace('|', '｜');
                        } else {
                            value = System.Web.HttpUtility.UrlDecode(fields[1]);
                        }
                        text += value;
                        text += StringDecoder.GetString(94042694);
                    }
                }
                // count rises once per completed pair; an exception returns before the checks
                // below.
                count++;
            }
        } catch (System.Exception) {
            return 0x02;
        }
        // The result has only id, text and number; title and options are not extracted here.
        bool hasItems = (count > 0);
        if (hasItems) {
            result = new ValueMap();
            result.Add(StringDecoder.GetString(94035062), id);
            result.Add(StringDecoder.GetString(94035068), text);
            result.Add(StringDecoder.GetString(94035018), number);
        } else {
            status = 0x01;
        }
        return status;
    }

    /// <summary>
    /// Parses one query whose encrypted fields are flagged by a decoded marker inside the field
    /// name. id, number, two options and the title are stored, with options and title raw. The
    /// title and every other pair go into text: flagged values are URL-decoded, decrypted with the
    /// 256 variant and the configured key and IV, and given fullwidth '^' and '|', and the marker
    /// is removed from the name. There is no proxy delegation and no skipped names. Any exception
    /// returns 2 with result null.
    /// </summary>
    public static int ParseCipherQuery(string query, out ValueMap result) {
        int status = 0;
        result = null;
        int count = 0;
        string id = string.Empty;
        string encryptType = string.Empty;
        string text = string.Empty;
        string title = string.Empty;
        string option1 = string.Empty;
        string option2 = string.Empty;
        string value = string.Empty;
        string key = string.Empty;
        string iv = string.Empty;
        int number = -1;
        encryptType = GetEncryptType(query);
        GetCipherKeys(encryptType, query, out key, out iv);
        try {
            string[] pairs = query.Split(new char[] { '&' });
            for (int index = 0; index < pairs.Length; index++) {
                string pair = pairs[index];
                string[] fields = pair.Split(new char[] { '=' });
                string name = fields[0].ToUpper();
                bool isId = name.CompareTo(StringDecoder.GetString(94037517)) == 0;
                if (isId) {
                    id = fields[1];
                } else {
                    bool isNumber = name.CompareTo(StringDecoder.GetString(94013536)) == 0;
                    if (isNumber) {
                        number = int.Parse(fields[1]);
                    } else {
                        bool isOption1 = name.CompareTo(StringDecoder.GetString(94013601)) == 0;
                        if (isOption1) {
                            option1 = fields[1];
                        } else {
                            bool isOption2 = name.CompareTo(StringDecoder.GetString(94013613)) == 0;
                            if (isOption2) {
                                option2 = fields[1];
                            } else {
                                bool isTitle = name.CompareTo(StringDecoder.GetString(94035718)) == 0;
                                if (isTitle) {
                                    title = fields[1];
                                }
                                // The marker test is case-sensitive on the name as written, and
                                // every occurrence of the marker is removed from the name written
                                // to text.
                                bool isEncrypted = fields[0].Contains(StringDecoder.GetString(94042292));
                                if (isEncrypted) {
                                    text += fields[0].Replace(StringDecoder.GetString(94042292), string.Empty);
                                    value = System.Web.HttpUtility.UrlDecode(fields[1]);
                                    value = StringCipher.DecryptWithKeyAndIv256(key, iv, value);
                                    value = value.Replace('^', '＾');
                                    value = value.Replace('|', '｜');
                                } else {
                                    text += fields[0];
                                    value = System.Web.HttpUtility.UrlDecode(fields[1]);
                                }
                                // The separator follows the name in both branches, giving the same
                                // name, separator, value, terminator layout as ParseQuery.
                                text += StringDecoder.GetString(94035354);
                                text += value;
                                text += StringDecoder.GetString(94042694);
                            }
                        }
                    }
                }
                count++;
            }
        } catch (System.Exception) {
            return 0x02;
        }
        bool hasItems = (count > 0);
        if (hasItems) {
            result = new ValueMap();
            result.Add(StringDecoder.GetString(94035062), id);
            result.Add(StringDecoder.GetString(94035068), text);
            result.Add(StringDecoder.GetString(94037777), title);
            result.Add(StringDecoder.GetString(94037228), option1);
            result.Add(StringDecoder.GetString(94037240), option2);
            result.Add(StringDecoder.GetString(94035018), number);
        } else {
            status = 0x01;
        }
        return status;
    }

    /// <summary>
    /// Batch form of ParseCipherQuery, built like ParseBatchQuery: the encrypted data parameter's
    /// list gives one record per item, and everything else goes into every item's text. It differs
    /// from ParseBatchQuery in several ways: no upfront check for the data name, no options and no
    /// skipped names. Marker-flagged fields are decrypted, and any exception returns 2 with results
    /// null.
    /// </summary>
    public static int ParseCipherBatchQuery(string query, int count, out ValueMap[] results) {
        int status = 0;
        results = null;
        int itemCount = 0;
        string encryptType = string.Empty;
        string[] ids = new string[count];
        string[] texts = new string[count];
        string[] titles = new string[count];
        string value = string.Empty;
        string key = string.Empty;
        string iv = string.Empty;
        int number = -1;
        encryptType = GetEncryptType(query);
        GetCipherKeys(encryptType, query, out key, out iv);
        try {
            string[] pairs = query.Split(new char[] { '&' });
            for (int index = 0; index < pairs.Length; index++) {
                string pair = pairs[index];
                string[] fields = pair.Split(new char[] { '=' });
                string name = fields[0].ToUpper();
                bool isNumber = name.CompareTo(StringDecoder.GetString(94013536)) == 0;
                if (isNumber) {
                    number = int.Parse(fields[1]);
                } else {
                    bool isData = name.CompareTo(StringDecoder.GetString(94035946)) == 0;
                    if (isData) {
                        string json = System.Web.HttpUtility.UrlDecode(fields[1]);
                        // The data value is decrypted with the 256 variant using the key and IV
                        // chosen by GetCipherKeys.
                        json = StringCipher.DecryptWithKeyAndIv256(key, iv, json);
                        JObject data = JObject.Parse(json);
                        string dataQuery = string.Empty;
                        foreach (System.Collections.Generic.KeyValuePair<string, JToken> property in data) {
                            dataQuery += property.Key;
                            dataQuery += StringDecoder.GetString(94033506);
                            dataQuery += property.Value.ToString();
                            dataQuery += StringDecoder.GetString(94034969);
                        }
                        dataQuery = dataQuery.Replace(StringDecoder.GetString(94035041), string.Empty);
                        dataQuery = dataQuery.Replace(StringDecoder.GetString(94035049), string.Empty);
                        bool endsWithAmpersand = (dataQuery[dataQuery.Length - 1] == '&');
                        if (endsWithAmpersand) {
                            dataQuery = dataQuery.Substring(0, (dataQuery.Length - 1));
                        }
                        string[] dataPairs = dataQuery.Split(new char[] { '&' });
                        for (int dataIndex = 0; dataIndex < dataPairs.Length; dataIndex++) {
                            string dataPair = dataPairs[dataIndex];
                            string[] dataFields = dataPair.Split(new char[] { '=' });
                            string dataName = dataFields[0].ToUpper();
                            bool isList = dataName.CompareTo(StringDecoder.GetString(94013759)) == 0;
                            if (isList) {
                                // Unlike ParseBatchQuery, the list text is URL-decoded first and
                                // only two tokens are stripped before it is split into records.
                                // The number of records must still equal count.
                                string list = System.Web.HttpUtility.UrlDecode(dataFields[1]);
                                list = list.Replace(StringDecoder.GetString(94015133), string.Empty).Replace(StringDecoder.GetString(94015205), string.Empty);
                                string[] records = list.Split(new string[] { StringDecoder.GetString(94015213) }, System.StringSplitOptions.None);
                                bool countMismatch = !(records.Length == count);
                                if (countMismatch) {
                                    return 0x02;
                                }
                                for (int recordIndex = 0; recordIndex < records.Length; recordIndex++) {
                                    records[recordIndex] = records[recordIndex].Replace(StringDecoder.GetString(94036038), string.Empty).Replace(StringDecoder.GetString(94013719), string.Empty);
                                    records[recordIndex] = records[recordIndex].Replace(':', '=').Replace(StringDecoder.GetString(94015226), string.Empty);
                                    records[recordIndex] = records[recordIndex].Replace(',', '&');
                                    string[] recordPairs = records[recordIndex].Split(new char[] { '&' });
                                    for (int recordPairIndex = 0; recordPairIndex < recordPairs.Length; recordPairIndex++) {
                                        string recordPair = recordPairs[recordPairIndex];
                                        string[] recordFields = recordPair.Split(new char[] { '=' });
                                        string recordName = recordFields[0].ToUpper();
                                        bool isId = recordName.CompareTo(StringDecoder.GetString(94037517)) == 0;
                                        if (isId) {
                                            ids[recordIndex] = recordFields[1];
                                        } else {
                                            // Builds the title as ParseBatchQuery does, from the
                                            // first outer title pair, URL-decoded, formatted with
                                            // this field's value. The field then also goes into
                                            // text.
                                            bool isMarked = recordName.CompareTo(StringDecoder.GetString(94014933)) == 0;
                                            if (isMarked) {
                                                for (int pairIndex = 0; pairIndex < pairs.Length; pairIndex++) {
                                                    string[] outerFields = pairs[pairIndex].Split(new char[] { '=' });
                                                    bool isTitle = outerFields[0].ToUpper().CompareTo(StringDecoder.GetString(94035718)) == 0;
                                                    if (isTitle) {
                                                        titles[recordIndex] = string.Format(StringDecoder.GetString(94013727), System.Web.HttpUtility.UrlDecode(outerFields[1]), recordFields[1]);
                                                        break;
                                                    }
                                                }
                                            }
                                            // Marker-flagged record fields are decrypted
                                            // individually, on top of the data value decryption
                                            // above.
                                            bool isEncrypted = recordFields[0].Contains(StringDecoder.GetString(94042292));
                                            if (isEncrypted) {
                                                texts[recordIndex] += recordFields[0].Replace(StringDecoder.GetString(94042292), string.Empty);
                                                value = System.Web.HttpUtility.UrlDecode(recordFields[1]);
                                                value = StringCipher.DecryptWithKeyAndIv256(key, iv, value);
                                                value = value.Replace('^', '＾');
                                                value = value.Replace('|', '｜');
                                            } else {
                                                texts[recordIndex] += recordFields[0];
                                                value = System.Web.HttpUtility.UrlDecode(recordFields[1]);
                                            }
                                            texts[recordIndex] += StringDecoder.GetString(94035354);
                                            texts[recordIndex] += value;
                                            texts[recordIndex] += StringDecoder.GetString(94042694);
                                        }
                                    }
                                }
                            } else {
                                // Common data properties are appended to every item; a flagged one
                                // is decrypted once per item.
                                for (int itemIndex = 0; itemIndex < count; itemIndex++) {
                                    bool isEncrypted = dataFields[0].Contains(StringDecoder.GetString(94042292));
                                    if (isEncrypted) {
                                        texts[itemIndex] += dataFields[0].Replace(StringDecoder.GetString(94042292), string.Empty);
                                        value = System.Web.HttpUtility.UrlDecode(dataFields[1]);
                                        value = StringCipher.DecryptWithKeyAndIv256(key, iv, value);
                                        value = value.Replace('^', '＾');
                                        value = value.Replace('|', '｜');
                                    } else {
                                        texts[itemIndex] += dataFields[0];
                                        value = System.Web.HttpUtility.UrlDecode(dataFields[1]);
                                    }
                                    texts[itemIndex] += StringDecoder.GetString(94035354);
                                    texts[itemIndex] += value;
                                    texts[itemIndex] += StringDecoder.GetString(94042694);
                                }
                            }
                        }
                    } else {
                        for (int itemIndex = 0; itemIndex < count; itemIndex++) {
                            bool isEncrypted = fields[0].Contains(StringDecoder.GetString(94042292));
                            if (isEncrypted) {
                                texts[itemIndex] += fields[0].Replace(StringDecoder.GetString(94042292), string.Empty);
                                value = System.Web.HttpUtility.UrlDecode(fields[1]);
                                value = StringCipher.DecryptWithKeyAndIv256(key, iv, value);
                                value = value.Replace('^', '＾');
                                value = value.Replace('|', '｜');
                            } else {
                                texts[itemIndex] += fields[0];
                                value = System.Web.HttpUtility.UrlDecode(fields[1]);
                            }
                            texts[itemIndex] += StringDecoder.GetString(94035354);
                            texts[itemIndex] += value;
                            texts[itemIndex] += StringDecoder.GetString(94042694);
                        }
                    }
                }
                // itemCount counts completed outer pairs; only whether it is above zero matters.
                itemCount++;
            }
        } catch (System.Exception) {
            return 0x02;
        }
        bool hasItems = (itemCount > 0);
        if (hasItems) {
            results = new ValueMap[count];
            for (int resultIndex = 0; resultIndex < count; resultIndex++) {
                results[resultIndex] = new ValueMap();
                results[resultIndex].Add(StringDecoder.GetString(94035062), ids[resultIndex]);
                results[resultIndex].Add(StringDecoder.GetString(94035068), texts[resultIndex]);
                results[resultIndex].Add(StringDecoder.GetString(94037777), titles[resultIndex]);
                results[resultIndex].Add(StringDecoder.GetString(94035018), number);
            }
        } else {
            status = 0x01;
        }
        return status;
    }

    /// <summary>
    /// Reads a '$'-separated status response into one decoded list key holding a single entry with
    /// a code and a message. With two or more segments, the code is the first three characters of
    /// parts[1] (or of parts[2] when parts[1] equals a decoded marker), the message is the rest,
    /// and that code is returned as an int. A response without '$' is matched against five known
    /// decoded values, possibly replaced, described by StatusMapper.MapStatusCode and returned with
    /// status 0.
    /// </summary>
    public static int ParseStatusResponse(string response, out ValueMap result) {
        int status = 0;
        result = null;
        // result is created before any splitting, so every branch that returns fills the same list
        // key.
        result = new ValueMap();
        string[] parts = response.Split(new char[] { '$' });
        bool noParts = (parts == null);
        if (noParts) {
            status = 0x01;
            ValueMap entry = new ValueMap();
            entry.Add(StringDecoder.GetString(94035213), StringDecoder.GetString(94042537));
            entry.Add(StringDecoder.GetString(94035229), StringDecoder.GetString(94013782));
            System.Collections.ArrayList entries = new System.Collections.ArrayList();
            entries.Add(entry);
            result.Add(StringDecoder.GetString(94037061), entries);
        } else {
            bool hasCode = (parts.Length >= 0x02);
            if (hasCode) {
                bool isMarker = (parts[1] == StringDecoder.GetString(94013863));
                if (isMarker) {
                    // The marker branch reads parts[2], so it needs at least three segments or it
                    // throws.
                    parts[1] = parts[2];
                }
                // For example, parts[1] '123done' gives code '123', message 'done' and a return
                // value of 123. A segment shorter than three characters, or a non-numeric code,
                // throws, and nothing here catches it.
                string code = parts[1].Substring(0, 0x03);
                string message = parts[1].Substring(0x03, (parts[1].Length - 0x03));
                ValueMap entry = new ValueMap();
                entry.Add(StringDecoder.GetString(94035213), code);
                entry.Add(StringDecoder.GetString(94035229), message);
                System.Collections.ArrayList entries = new System.Collections.ArrayList();
                entries.Add(entry);
                result.Add(StringDecoder.GetString(94037061), entries);
                status = int.Parse(code);
            } else {
                bool isSingle = (parts.Length == 1);
                if (isSingle) {
                    // Each match replaces the response with another decoded value; the fifth case
                    // also accepts any response containing a decoded substring. Unmatched
                    // responses pass through unchanged.
                    bool isCode1 = (response.CompareTo(StringDecoder.GetString(94035089)) == 0);
                    if (isCode1) {
                        response = StringDecoder.GetString(94035097);
                    } else {
                        bool isCode2 = (response.CompareTo(StringDecoder.GetString(94035175)) == 0);
                        if (isCode2) {
                            response = StringDecoder.GetString(94035183);
                        } else {
                            bool isCode3 = (response.CompareTo(StringDecoder.GetString(94035189)) == 0);
                            if (isCode3) {
                                response = StringDecoder.GetString(94013880);
                            } else {
                                bool isCode4 = (response.CompareTo(StringDecoder.GetString(94035147)) == 0);
                                if (isCode4) {
                                    response = StringDecoder.GetString(94035155);
                                } else {
                                    bool isCode5 = ((response.CompareTo(StringDecoder.GetString(94035123)) == 0) || (response.CompareTo(StringDecoder.GetString(94035128)) == 0) || response.Contains(StringDecoder.GetString(94013830)));
                                    if (isCode5) {
                                        response = StringDecoder.GetString(94035247);
                                    }
                                }
                            }
                        }
                    }
                    // The entry's code is the response itself, possibly replaced, and its message
                    // comes from StatusMapper; status stays 0 on this path.
                    ValueMap entry = new ValueMap();
                    entry.Add(StringDecoder.GetString(94035213), response);
                    entry.Add(StringDecoder.GetString(94035229), StatusMapper.MapStatusCode(response));
                    System.Collections.ArrayList entries = new System.Collections.ArrayList();
                    entries.Add(entry);
                    result.Add(StringDecoder.GetString(94037061), entries);
                } else {
                    status = 0x02;
                    ValueMap entry = new ValueMap();
                    entry.Add(StringDecoder.GetString(94035213), StringDecoder.GetString(94042498));
                    entry.Add(StringDecoder.GetString(94035229), StringDecoder.GetString(94013836));
                    System.Collections.ArrayList entries = new System.Collections.ArrayList();
                    entries.Add(entry);
                    result.Add(StringDecoder.GetString(94037061), entries);
                }
            }
        }
        System.Array.Clear(parts, 0, parts.Length);
        return status;
    }

    /// <summary>
    /// Reads a '$'-separated data response in which parts[2] starts with a three-character code.
    /// For the decoded success code, either a table is unpacked from parts[4] onward into rowCount
    /// rows, or the rest of parts[2] is read as one row. A table needs the response to contain a
    /// decoded marker and have more than four segments. Any other code stores the rest of parts[2]
    /// as a message. Fewer than three segments return 2 with result null.
    /// </summary>
    public static int ParseDataResponse(string response, out ValueMap result) {
        int status = 0;
        result = null;
        string[] parts = response.Split(new char[] { '$' });
        bool noParts = (parts == null);
        if (noParts) {
            status = 0x01;
        } else {
            bool hasData = (parts.Length >= 0x03);
            if (hasData) {
                // A parts[2] shorter than three characters throws; no handler covers it.
                string code = parts[2].Substring(0, 0x03);
                result = new ValueMap();
                result.Add(StringDecoder.GetString(94035203), code);
                bool isSuccess = code.CompareTo(StringDecoder.GetString(94032007)) == 0;
                if (isSuccess) {
                    bool isTable = ((response.IndexOf(StringDecoder.GetString(94043051)) > -1) && (parts.Length > 4));
                    if (isTable) {
                        string table = parts[4];
                        bool hasMore = parts.Length > 5;
                        if (hasMore) {
                            for (int index = 0; index < parts.Length - 5; index++) {
                                // parts[5] onward are appended to parts[4], each preceded by a
                                // decoded joiner, so the table text runs from parts[4] to the end.
                                table = table + StringDecoder.GetString(94043060) + parts[5 + index];
                            }
                        }
                        // The first '^' cell is a header: for 'T|3:2', the text after '|' and
                        // before ':' gives 3 columns and the text after ':' gives 2 rows. These
                        // parses sit outside the try, so a malformed header throws to the caller.
                        string[] cells = table.Split(new char[] { '^' });
                        string[] header = cells[0].Split(new char[] { ':' });
                        int columnCount = int.Parse(header[0].Split(new char[] { '|' })[1]);
                        int rowCount = int.Parse(header[1]);
                        object[] rows = new object[rowCount];
                        int cellIndex = 0;
                        ValueMap row = null;
                        try {
                            for (int index = 0; index < cells.Length; index++) {
                                string cell = cells[index];
                                // cellIndex 0 is the header, and data cell k (from 1) opens a row
                                // when (k-1) % columnCount is 0. The open row is stored when the
                                // next one starts. With 3 columns, rows start at cells 1, 4 and 7:
                                // at 4 the first row goes to rows[4/3-1] = rows[0], and at 7 the
                                // second goes to rows[1]. The last open row is stored after the
                                // loop at rows[rowCount-1].
                                bool isHeader = cellIndex == 0;
                                if (isHeader) {
                                    cellIndex++;
                                } else {
                                    bool isRowStart = (cellIndex - 0x01) % columnCount == 0;
                                    if (isRowStart) {
                                        bool hasPrevious = cellIndex > 0x02;
                                        if (hasPrevious) {
                                            rows[(cellIndex / columnCount) - 0x01] = row;
                                            row = null;
                                        }
                                        row = new ValueMap();
                                    }
                                    string[] fields = cell.Split(new char[] { '|' });
                                    string name = fields[0];
                                    string value = fields[1];
                                    // In proxy request type, values of two decoded names are
                                    // encrypted with the static proxy key, which is null until
                                    // ParseEncryptedQuery has run. Here any exception from that
                                    // returns 2.
                                    bool isProxyRequest = HostService.RequestType == ResourceStrings.ProxyRequestType;
                                    if (isProxyRequest) {
                                        bool isProtected = ((name == StringDecoder.GetString(94013764)) || (name == StringDecoder.GetString(94013853)));
                                        if (isProtected) {
                                            value = StringCipher.EncryptAuto(proxyCipherKey.GetKey(), value);
                                        }
                                    }
                                    row.Add(name, value);
                                    cellIndex++;
                                }
                            }
                        } catch (System.Exception) {
                            // Returning here leaves result holding only the code entry.
                            return 0x02;
                        }
                        bool hasRow = row != null;
                        if (hasRow) {
                            rows[rowCount - 0x01] = row;
                        }
                        // In the table form the row count is stored as a string, while the
                        // single-row form below stores the int 1.
                        result.Add(StringDecoder.GetString(94036119), StringDecoder.GetString(94011776));
                        result.Add(StringDecoder.GetString(94035453), rowCount.ToString());
                        result.Add(StringDecoder.GetString(94035308), rows);
                        System.Array.Clear(cells, 0, cells.Length);
                    } else {
                        // A single row: the rest of parts[2] after the code is split into '^'
                        // cells of 'name|value'. This loop has no handler, so a cell without '|'
                        // throws to the caller, and the proxy-key encryption has the same null-key
                        // precondition as above.
                        string record = parts[2].Substring(0x03, (parts[2].Length - 0x03));
                        ValueMap row = new ValueMap();
                        string[] cells = record.Split(new char[] { '^' });
                        for (int index = 0; index < cells.Length; index++) {
                            string cell = cells[index];
                            string[] fields = cell.Split(new char[] { '|' });
                            string name = fields[0];
                            string value = fields[1];
                            bool isProxyRequest = HostService.RequestType == ResourceStrings.ProxyRequestType;
                            if (isProxyRequest) {
                                bool isProtected = ((name == StringDecoder.GetString(94013764)) || (name == StringDecoder.GetString(94013853)));
                                if (isProtected) {
                                    value = StringCipher.EncryptAuto(proxyCipherKey.GetKey(), value);
                                }
                            }
                            row.Add(name, value);
                        }
                        object[] rows = new object[0x01];
                        rows[0x00] = row;
                        result.Add(StringDecoder.GetString(94036119), StringDecoder.GetString(94011776));
                        result.Add(StringDecoder.GetString(94035453), 1);
                        result.Add(StringDecoder.GetString(94035308), rows);
                    }
                } else {
                    // A non-success code stores the message under the same key that holds the
                    // success value in the branches above; status stays 0.
                    string message = parts[2].Substring(0x03, (parts[2].Length - 0x03));
                    result.Add(StringDecoder.GetString(94036119), message);
                }
            } else {
                // Fewer than three segments gives status 2, and result stays null.
                status = 0x02;
            }
        }
        System.Array.Clear(parts, 0, parts.Length);
        return status;
    }

    /// <summary>
    /// Splits a response into records on a decoded separator, dropping empty records. Each record
    /// is '$'-separated, with a name in parts[0] and a code at the start of parts[1]. For success
    /// records, the record is split on another decoded separator, the leading piece is skipped, and
    /// all tables are unpacked into one list of rows. Other records get the rest of parts[1] as
    /// their message. The result holds the record count and an object array of items.
    /// </summary>
    public static int ParseMultiResponse(string response, out ValueMap result) {
        int status = 0;
        result = null;
        string[] separators = new string[] { StringDecoder.GetString(94013939) };
        // With RemoveEmptyEntries an empty response gives zero records, so the result reports
        // count 0 and an empty items array with status 0.
        string[] records = response.Split(separators, System.StringSplitOptions.RemoveEmptyEntries);
        result = new ValueMap();
        object[] items = new object[records.Length];
        System.Collections.ArrayList rows = new System.Collections.ArrayList();
        ValueMap item = new ValueMap();
        for (int index = 0; index < records.Length; index++) {
            string record = records[index];
            string[] parts = record.Split(new char[] { '$' });
            bool noParts = (parts == null);
            if (noParts) {
                // Early returns of 1 or 2 leave result as an empty map without count or items.
                return 0x01;
            }
            bool tooShort = parts.Length < 0x02;
            if (tooShort) {
                return 0x02;
            }
            string name = parts[0];
            // A parts[1] shorter than three characters throws; only the cell loop has a handler.
            string code = parts[1].Substring(0, 0x03);
            item = new ValueMap();
            bool isSuccess = code.CompareTo(StringDecoder.GetString(94032007)) == 0;
            if (isSuccess) {
                bool isTable = ((record.IndexOf(StringDecoder.GetString(94043051)) > -1) && (parts.Length > 3));
                // rows is replaced for each success record, so rows never carry over between
                // records; all tables inside one record go into the same list.
                rows = new System.Collections.ArrayList();
                if (isTable) {
                    string[] tableSeparators = new string[] { StringDecoder.GetString(94035323) };
                    string[] tables = record.Split(tableSeparators, System.StringSplitOptions.RemoveEmptyEntries);
                    // tables[0] is the text before the first table separator and is skipped. The
                    // header's row count is not read here, because rows grow in an ArrayList.
                    for (int tableIndex = 0x01; tableIndex < tables.Length; tableIndex++) {
                        string table = tables[tableIndex];
                        string[] cells = table.Split(new char[] { '^' });
                        string[] header = cells[0].Split(new char[] { ':' });
                        int columnCount = int.Parse(header[0].Split(new char[] { '|' })[1]);
                        int cellIndex = 0;
                        ValueMap row = null;
                        try {
                            for (int cellPosition = 0; cellPosition < cells.Length; cellPosition++) {
                                string cell = cells[cellPosition];
                                bool isHeader = cellIndex == 0;
                                if (isHeader) {
                                    cellIndex++;
                                } else {
                                    // Uses the same row-boundary arithmetic as ParseDataResponse,
                                    // except that finished rows are appended in order instead of
                                    // placed by index.
                                    bool isRowStart = (cellIndex - 0x01) % columnCount == 0;
                                    if (isRowStart) {
                                        bool hasPrevious = cellIndex > 0x02;
                                        if (hasPrevious) {
                                            rows.Add(row);
                                            row = null;
                                        }
                                        row = new ValueMap();
                                    }
                                    string[] fields = cell.Split(new char[] { '|' });
                                    string fieldName = fields[0];
                                    string fieldValue = fields[1];
                                    row.Add(fieldName, fieldValue);
                                    cellIndex++;
                                }
                            }
                        } catch (System.Exception) {
                            // A bad cell ends the whole parse with 2, and items gathered so far
                            // are not added to result.
                            return 0x02;
                        }
                        bool hasRow = row != null;
                        if (hasRow) {
                            rows.Add(row);
                        }
                    }
                }
                // Success items always have an empty message and a rows list, which is empty when
                // the record had no table.
                item.Add(StringDecoder.GetString(94035213), code);
                item.Add(StringDecoder.GetString(94035229), string.Empty);
                item.Add(StringDecoder.GetString(94013898), name);
                item.Add(StringDecoder.GetString(94037115), rows);
            } else {
                // Failure items carry the rest of parts[1] as message and have no rows key.
                string message = parts[1].Substring(0x03, (parts[1].Length - 0x03));
                item.Add(StringDecoder.GetString(94035213), code);
                item.Add(StringDecoder.GetString(94035229), message);
                item.Add(StringDecoder.GetString(94013898), name);
            }
            items[index] = item;
        }
        // The count equals the items array length, and every slot is filled because each iteration
        // either sets it or returns.
        result.Add(StringDecoder.GetString(94035453), records.Length);
        result.Add(StringDecoder.GetString(94035308), items);
        return status;
    }

    /// <summary>
    /// Parses records and tables the same way as ParseMultiResponse, but puts the items array under
    /// the decoded list key ParseStatusResponse uses, with no count entry. On a short record or a
    /// bad cell, that key instead holds a one-entry list with the same fallback code and message
    /// ParseStatusResponse uses, so callers find a status entry either way. The return is 2 in
    /// those cases.
    /// </summary>
    public static int ParseMultiStatusResponse(string response, out ValueMap result) {
        int status = 0;
        result = null;
        string[] separators = new string[] { StringDecoder.GetString(94013939) };
        string[] records = response.Split(separators, System.StringSplitOptions.RemoveEmptyEntries);
        result = new ValueMap();
        object[] items = new object[records.Length];
        System.Collections.ArrayList rows = new System.Collections.ArrayList();
        ValueMap item = new ValueMap();
        for (int index = 0; index < records.Length; index++) {
            string record = records[index];
            string[] parts = record.Split(new char[] { '$' });
            bool noParts = (parts == null);
            if (noParts) {
                item = new ValueMap();
                item.Add(StringDecoder.GetString(94035213), StringDecoder.GetString(94042537));
                item.Add(StringDecoder.GetString(94035229), StringDecoder.GetString(94013782));
                System.Collections.ArrayList entries = new System.Collections.ArrayList();
                entries.Add(item);
                result.Add(StringDecoder.GetString(94037061), entries);
                return 0x01;
            }
            bool tooShort = parts.Length < 0x02;
            if (tooShort) {
                item = new ValueMap();
                item.Add(StringDecoder.GetString(94035213), StringDecoder.GetString(94042498));
                item.Add(StringDecoder.GetString(94035229), StringDecoder.GetString(94013836));
                System.Collections.ArrayList entries = new System.Collections.ArrayList();
                entries.Add(item);
                result.Add(StringDecoder.GetString(94037061), entries);
                return 0x02;
            }
            string name = parts[0];
            string code = parts[1].Substring(0, 0x03);
            item = new ValueMap();
            bool isSuccess = code.CompareTo(StringDecoder.GetString(94032007)) == 0;
            if (isSuccess) {
                bool isTable = ((record.IndexOf(StringDecoder.GetString(94043051)) > -1) && (parts.Length > 3));
                rows = new System.Collections.ArrayList();
                if (isTable) {
                    string[] tableSeparators = new string[] { StringDecoder.GetString(94035323) };
                    string[] tables = record.Split(tableSeparators, System.StringSplitOptions.RemoveEmptyEntries);
                    for (int tableIndex = 0x01; tableIndex < tables.Length; tableIndex++) {
                        string table = tables[tableIndex];
                        string[] cells = table.Split(new char[] { '^' });
                        string[] header = cells[0].Split(new char[] { ':' });
                        int columnCount = int.Parse(header[0].Split(new char[] { '|' })[1]);
                        int cellIndex = 0;
                        ValueMap row = null;
                        try {
                            for (int cellPosition = 0; cellPosition < cells.Length; cellPosition++) {
                                string cell = cells[cellPosition];
                                bool isHeader = cellIndex == 0;
                                if (isHeader) {
                                    cellIndex++;
                                } else {
                                    bool isRowStart = (cellIndex - 0x01) % columnCount == 0;
                                    if (isRowStart) {
                                        bool hasPrevious = cellIndex > 0x02;
                                        if (hasPrevious) {
                                            rows.Add(row);
                                            row = null;
                                        }
                                        row = new ValueMap();
                                    }
                                    string[] fields = cell.Split(new char[] { '|' });
                                    string fieldName = fields[0];
                                    string fieldValue = fields[1];
                                    row.Add(fieldName, fieldValue);
                                    cellIndex++;
                                }
                            }
                        } catch (System.Exception) {
                            // The item here is the fresh one created for the failing record, so it
                            // holds only the fallback code and message.
                            item.Add(StringDecoder.GetString(94035213), StringDecoder.GetString(94042498));
                            item.Add(StringDecoder.GetString(94035229), StringDecoder.GetString(94013836));
                            System.Collections.ArrayList entries = new System.Collections.ArrayList();
                            entries.Add(item);
                            result.Add(StringDecoder.GetString(94037061), entries);
                            return 0x02;
                        }
                        bool hasRow = row != null;
                        if (hasRow) {
                            rows.Add(row);
                        }
                    }
                }
                item.Add(StringDecoder.GetString(94013898), name);
                item.Add(StringDecoder.GetString(94035213), code);
                item.Add(StringDecoder.GetString(94035229), string.Empty);
                item.Add(StringDecoder.GetString(94037115), rows);
            } else {
                string message = parts[1].Substring(0x03, (parts[1].Length - 0x03));
                item.Add(StringDecoder.GetString(94013898), name);
                item.Add(StringDecoder.GetString(94035213), code);
                item.Add(StringDecoder.GetString(94035229), message);
            }
            items[index] = item;
        }
        result.Add(StringDecoder.GetString(94037061), items);
        return status;
    }

    /// <summary>
    /// Like ParseMultiResponse, except that a record containing a decoded nesting marker has its
    /// tables read in pairs. The last row of the first table of each pair becomes a parent, and all
    /// rows of the next table are attached to it under a decoded key before the parent is added to
    /// rows. Records without the marker are read flat, exactly as ParseMultiResponse does.
    /// </summary>
    public static int ParseNestedResponse(string response, out ValueMap result) {
        int status = 0;
        result = null;
        string[] separators = new string[] { StringDecoder.GetString(94013939) };
        string[] records = response.Split(separators, System.StringSplitOptions.RemoveEmptyEntries);
        result = new ValueMap();
        object[] items = new object[records.Length];
        System.Collections.ArrayList rows = new System.Collections.ArrayList();
        System.Collections.ArrayList groupRows = new System.Collections.ArrayList();
        ValueMap item = new ValueMap();
        for (int index = 0; index < records.Length; index++) {
            string record = records[index];
            string[] parts = record.Split(new char[] { '$' });
            bool noParts = (parts == null);
            if (noParts) {
                return 0x01;
            }
            bool tooShort = parts.Length < 0x02;
            if (tooShort) {
                return 0x02;
            }
            string name = parts[0];
            string code = parts[1].Substring(0, 0x03);
            item = new ValueMap();
            bool isSuccess = code.CompareTo(StringDecoder.GetString(94032007)) == 0;
            if (isSuccess) {
                bool isTable = ((record.IndexOf(StringDecoder.GetString(94043051)) > -1) && (parts.Length > 3));
                rows = new System.Collections.ArrayList();
                if (isTable) {
                    string[] tableSeparators = new string[] { StringDecoder.GetString(94035323) };
                    string[] tables = record.Split(tableSeparators, System.StringSplitOptions.RemoveEmptyEntries);
                    // parentRow and hasParent live per record, so pairing restarts with each
                    // record; the marker is checked once on the whole record text.
                    ValueMap parentRow = new ValueMap();
                    bool isNested = false;
                    bool hasParent = false;
                    bool containsNestedMarker = record.Contains(StringDecoder.GetString(94013910));
                    if (containsNestedMarker) {
                        isNested = true;
                    }
                    for (int tableIndex = 0x01; tableIndex < tables.Length; tableIndex++) {
                        string table = tables[tableIndex];
                        // groupRows is new for every table, so a child list holds only the rows of
                        // the table right after its parent.
                        groupRows = new System.Collections.ArrayList();
                        string[] cells = table.Split(new char[] { '^' });
                        string[] header = cells[0].Split(new char[] { ':' });
                        int columnCount = int.Parse(header[0].Split(new char[] { '|' })[1]);
                        int cellIndex = 0;
                        ValueMap row = null;
                        try {
                            bool isFlat = !isNested;
                            if (isFlat) {
                                for (int cellPosition = 0; cellPosition < cells.Length; cellPosition++) {
                                    string cell = cells[cellPosition];
                                    bool isHeader = cellIndex == 0;
                                    if (isHeader) {
                                        cellIndex++;
                                    } else {
                                        bool isRowStart = (cellIndex - 0x01) % columnCount == 0;
                                        if (isRowStart) {
                                            bool hasPrevious = cellIndex > 0x02;
                                            if (hasPrevious) {
                                                rows.Add(row);
                                                row = null;
                                            }
                                            row = new ValueMap();
                                        }
                                        string[] fields = cell.Split(new char[] { '|' });
                                        string fieldName = fields[0];
                                        string fieldValue = fields[1];
                                        row.Add(fieldName, fieldValue);
                                        cellIndex++;
                                    }
                                }
                                bool hasRow = row != null;
                                if (hasRow) {
                                    rows.Add(row);
                                }
                            } else {
                                for (int cellPosition = 0; cellPosition < cells.Length; cellPosition++) {
                                    string cell = cells[cellPosition];
                                    bool isHeader = cellIndex == 0;
                                    if (isHeader) {
                                        cellIndex++;
                                    } else {
                                        bool isRowStart = (cellIndex - 0x01) % columnCount == 0;
                                        if (isRowStart) {
                                            bool hasPrevious = cellIndex > 0x02;
                                            if (hasPrevious) {
                                                // In nested mode, finished rows go to groupRows, not
                                                // rows; only the pairing step below adds to rows.
                                                groupRows.Add(row);
                                                row = null;
                                            }
                                            row = new ValueMap();
                                        }
                                        string[] fields = cell.Split(new char[] { '|' });
                                        string fieldName = fields[0];
                                        string fieldValue = fields[1];
                                        row.Add(fieldName, fieldValue);
                                        cellIndex++;
                                    }
                                }
                                bool hasRow = row != null;
                                if (hasRow) {
                                    // When no parent is pending, the table's last row becomes the
                                    // parent and its earlier rows are dropped with groupRows. When
                                    // a parent is pending, this table's rows, last included,
                                    // become its children and the parent is added. Tables P (1
                                    // row) then C (3 rows) give one row P carrying a 3-row child
                                    // list. A parent table with no following table adds nothing.
                                    if (isNested) {
                                        if (hasParent) {
                                            groupRows.Add(row);
                                            parentRow.Add(StringDecoder.GetString(94025250), groupRows);
                                            rows.Add(parentRow);
                                            hasParent = false;
                                        } else {
                                            parentRow = row;
                                            hasParent = true;
                                        }
                                    }
                                }
                            }
                        } catch (System.Exception) {
                            // A bad cell in either mode returns 2, leaving result without its
                            // count and items.
                            return 0x02;
                        }
                    }
                }
                item.Add(StringDecoder.GetString(94035213), code);
                item.Add(StringDecoder.GetString(94035229), string.Empty);
                item.Add(StringDecoder.GetString(94013898), name);
                item.Add(StringDecoder.GetString(94037115), rows);
            } else {
                string message = parts[1].Substring(0x03, (parts[1].Length - 0x03));
                item.Add(StringDecoder.GetString(94035213), code);
                item.Add(StringDecoder.GetString(94035229), message);
                item.Add(StringDecoder.GetString(94013898), name);
            }
            items[index] = item;
        }
        result.Add(StringDecoder.GetString(94035453), records.Length);
        result.Add(StringDecoder.GetString(94035308), items);
        return status;
    }

    /// <summary>
    /// Puts a value into one URL-encoded form. The decoded token is first replaced by its own
    /// encoding so UrlDecode restores it literally, then the whole string is decoded and
    /// re-encoded. When that token is absent, 'a%20b' and 'a b' both become 'a+b', since
    /// HttpUtility.UrlEncode writes a space as '+'. A null value throws.
    /// </summary>
    public static string NormalizeEncoding(string value) {
        string text = value.Replace(StringDecoder.GetString(94035910), System.Web.HttpUtility.UrlEncode(StringDecoder.GetString(94035910)));
        text = System.Web.HttpUtility.UrlDecode(text);
        return System.Web.HttpUtility.UrlEncode(text);
    }

    /// <summary>
    /// Flattens JSON into name, decoded joiner, normalized value and separator, with the separator
    /// after every pair including the last. Text starting with a decoded token is parsed as an
    /// array, and each object element's properties are emitted in turn, so names can repeat and
    /// non-object elements are ignored. Anything else is parsed as one object. Only top-level
    /// properties are read; a nested value is written as its JSON text. Parse errors are rethrown
    /// to the caller's catch.
    /// </summary>
    public static string JsonToQuery(string json) {
        string query = string.Empty;
        try {
            bool isArray = json.StartsWith(StringDecoder.GetString(94015133));
            if (isArray) {
                JArray array = JArray.Parse(json);
                foreach (JObject element in array.Children<JObject>()) {
                    foreach (System.Collections.Generic.KeyValuePair<string, JToken> property in element) {
                        query += property.Key;
                        query += StringDecoder.GetString(94033506);
                        query += NormalizeEncoding(property.Value.ToString());
                        query += StringDecoder.GetString(94034969);
                    }
                }
            } else {
                JObject element = JObject.Parse(json);
                foreach (System.Collections.Generic.KeyValuePair<string, JToken> property in element) {
                    query += property.Key;
                    query += StringDecoder.GetString(94033506);
                    query += NormalizeEncoding(property.Value.ToString());
                    query += StringDecoder.GetString(94034969);
                }
            }
        } catch (System.Exception ex) {
            throw ex;
        }
        return query;
    }

    /// <summary>
    /// Returns the text after the first occurrence of start up to the first occurrence of end after
    /// it; 'k[abc]z' with '[' and ']' gives 'abc'. Null or empty arguments and a missing start give
    /// an empty string. A start with no later end makes Substring throw
    /// ArgumentOutOfRangeException, which the request parsers turn into status 3.
    /// </summary>
    public static string GetBetween(string text, string start, string end) {
        bool missing = (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(start) || string.IsNullOrEmpty(end));
        string value;
        if (missing) {
            value = string.Empty;
        } else {
            int startIndex = text.IndexOf(start);
            bool notFound = startIndex < 0;
            if (notFound) {
                value = string.Empty;
            } else {
                startIndex += start.Length;
                // The search for end begins after start, so an end string that overlaps or
                // precedes start is not matched.
                int endIndex = text.IndexOf(end, startIndex);
                value = text.Substring(startIndex, (endIndex - startIndex));
            }
        }
        return value;
    }

    /// <summary>
    /// Picks a configuration entry pair for key and IV by encrypt type and by whether decoded
    /// marker strings occur in the query: two choices for the 256 type, four for the two 128 types.
    /// Both values are then passed through HostService.ReadIniList with a list read from the ini.
    /// Unsupported types leave key and IV empty.
    /// </summary>
    public static void GetCipherKeys(string encryptType, string query, out string key, out string iv) {
        key = string.Empty;
        iv = string.Empty;
        bool isSupported = ((encryptType == ResourceStrings.Aes256EncryptType) || (encryptType == ResourceStrings.Aes128EncryptType) || (encryptType == ResourceStrings.Aes128BatchEncryptType));
        if (isSupported) {
            bool isAes256 = (encryptType == ResourceStrings.Aes256EncryptType);
            if (isAes256) {
                // A substring test over the whole query, so the marker counts whether it appears
                // in a name or a value.
                bool hasMarker = query.Contains(StringDecoder.GetString(94025267));
                if (hasMarker) {
                    key = HostService.ReadConfigValue(Aes256Settings.CipherSection, Aes256Settings.CipherKeyName, Aes256Settings.KeyWithMarker);
                    iv = HostService.ReadConfigValue(Aes256Settings.CipherSection, Aes256Settings.CipherKeyName, Aes256Settings.IvWithMarker);
                } else {
                    key = HostService.ReadConfigValue(Aes256Settings.CipherSection, Aes256Settings.CipherKeyName, Aes256Settings.KeyDefault);
                    iv = HostService.ReadConfigValue(Aes256Settings.CipherSection, Aes256Settings.CipherKeyName, Aes256Settings.IvDefault);
                }
            } else {
                bool usesAes128Key = ((encryptType == ResourceStrings.Aes128EncryptType) || (encryptType == ResourceStrings.Aes128BatchEncryptType));
                if (usesAes128Key) {
                    bool hasMarker = query.Contains(StringDecoder.GetString(94025267));
                    if (hasMarker) {
                        // The 128 types also check a second marker, and the four combinations
                        // select four different settings.
                        bool hasSecondMarker = query.Contains(StringDecoder.GetString(94025276));
                        if (hasSecondMarker) {
                            key = HostService.ReadConfigValue(Aes128Settings.CipherSection, Aes128Settings.CipherKeyName, Aes128Settings.KeyWithBothMarkers);
                            iv = HostService.ReadConfigValue(Aes128Settings.CipherSection, Aes128Settings.CipherKeyName, Aes128Settings.IvWithBothMarkers);
                        } else {
                            key = HostService.ReadConfigValue(Aes128Settings.CipherSection, Aes128Settings.CipherKeyName, Aes128Settings.KeyWithMarker);
                            iv = HostService.ReadConfigValue(Aes128Settings.CipherSection, Aes128Settings.CipherKeyName, Aes128Settings.IvWithMarker);
                        }
                    } else {
                        bool hasSecondMarker = query.Contains(StringDecoder.GetString(94025276));
                        if (hasSecondMarker) {
                            key = HostService.ReadConfigValue(Aes128Settings.CipherSection, Aes128Settings.CipherKeyName, Aes128Settings.KeyWithSecondMarker);
                            iv = HostService.ReadConfigValue(Aes128Settings.CipherSection, Aes128Settings.CipherKeyName, Aes128Settings.IvWithSecondMarker);
                        } else {
                            key = HostService.ReadConfigValue(Aes128Settings.CipherSection, Aes128Settings.CipherKeyName, Aes128Settings.KeyDefault);
                            iv = HostService.ReadConfigValue(Aes128Settings.CipherSection, Aes128Settings.CipherKeyName, Aes128Settings.IvDefault);
                        }
                    }
                }
            }
            // The ini value is read with the same decoded string as section and key. It is applied
            // to whichever key and IV pair was chosen above.
            string keyList = HostService.ReadIniValue(StringDecoder.GetString(94025235), StringDecoder.GetString(94025235));
            key = HostService.ReadIniList(keyList, key);
            iv = HostService.ReadIniList(keyList, iv);
        }
    }

    // 앱 폴더의 텍스트 파일 URL (파일이 없으면 빈 문자열)
    public static string GetTextUrl(string path, string extension) {
        // ChangeExtension replaces any existing extension, so 'doc/a.txt' with 'html' looks for
        // doc/a.html under the certificate directory. A rooted path makes Path.Combine return it
        // unchanged, so the directory applies only to relative paths. The result is a file URI
        // from Uri.AbsoluteUri.
        string file = System.IO.Path.ChangeExtension(System.IO.Path.Combine(CertFileHelper.GetCertDirectory(), path), extension);
        if (!System.IO.File.Exists(file)) {
            return string.Empty;
        }
        return new System.Uri(file).AbsoluteUri;
    }
}
