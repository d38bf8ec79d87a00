using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

internal sealed class PayloadParser : ServiceBase
{
    public readonly string FirstToken = StringDecoder.GetString(94043501);

    public readonly string SecondToken = StringDecoder.GetString(94043518);

    public static int ParseRequest(string request, string protocol, string verb, out int itemCount, out ValueMap header, out ValueMap indexMap, out List<ValueMap> items)
    {
        itemCount = 0;
        header = null;
        indexMap = null;
        items = null;
        request = request.Trim();
        request = request.Replace(StringDecoder.GetString(94043467), string.Empty);
        string target = string.Empty;
        string command = string.Empty;
        string code = string.Empty;
        string serial = string.Empty;
        string payload = string.Empty;
        string extra1 = string.Empty;
        string extra2 = string.Empty;
        string suffix = string.Empty;
        string option = string.Empty;
        bool isKnownCode = false;
        bool isFlat = false;
        object data = null;
        int result;
        try
        {
            result = SplitRequest(request, protocol, verb, out payload, out command, out target, out extra1, out extra2, out suffix, out option);
            if (result != 0)
            {
                return result;
            }
            string commandUpper = command.ToUpper();
            if (commandUpper == StringDecoder.GetString(94040997)
                || commandUpper == StringDecoder.GetString(94041016)
                || commandUpper == StringDecoder.GetString(94040969)
                || commandUpper == StringDecoder.GetString(94041058)
                || commandUpper == StringDecoder.GetString(94041074))
            {
                ParseObjectPayload(payload, out data);
            }
            else if (commandUpper == StringDecoder.GetString(94040819))
            {
                isKnownCode = TryGetKnownCode(payload, out code);
                if (isKnownCode)
                {
                    BuildCommandMessage(payload, target, code, out serial, out data, out header);
                }
                else
                {
                    ParseItemList(payload, target, out itemCount, out data, out indexMap, out items);
                }
            }
            else if (commandUpper == StringDecoder.GetString(94040774)
                || commandUpper == StringDecoder.GetString(94040872)
                || commandUpper == StringDecoder.GetString(94040896)
                || commandUpper == StringDecoder.GetString(94040789)
                || commandUpper == StringDecoder.GetString(94040918)
                || commandUpper == StringDecoder.GetString(94041030)
                || commandUpper == StringDecoder.GetString(94041044)
                || commandUpper == StringDecoder.GetString(94040114)
                || commandUpper == StringDecoder.GetString(94040074)
                || commandUpper == StringDecoder.GetString(94040941)
                || commandUpper == StringDecoder.GetString(94040894)
                || commandUpper == StringDecoder.GetString(94040857))
            {
                ParseFlatPayload(payload, out data);
                isFlat = true;
            }
            else
            {
                result = 1;
            }
        }
        catch (Exception ex)
        {
            result = 3;
            if (HostService.GetErrorLog())
            {
                HostService.WriteLogFile(string.Format(StringDecoder.GetString(94043475), verb, ex.ToString()));
            }
        }
        if (result != 3)
        {
            if (string.IsNullOrEmpty(command))
            {
                result = 1;
            }
            else if (string.IsNullOrEmpty(payload))
            {
                result = 2;
            }
            else
            {
                if (extra1.Length == 0)
                {
                    extra1 = StringDecoder.GetString(94035161);
                }
                header = new ValueMap
                {
                    {
                        StringDecoder.GetString(94040578),
                        target
                    },
                    {
                        StringDecoder.GetString(94041557),
                        command
                    },
                    {
                        StringDecoder.GetString(94040627),
                        code
                    },
                    {
                        StringDecoder.GetString(94040615),
                        serial
                    },
                    {
                        StringDecoder.GetString(94040687),
                        data
                    },
                    {
                        StringDecoder.GetString(94040595),
                        isKnownCode
                    },
                    {
                        StringDecoder.GetString(94040604),
                        isFlat
                    },
                    {
                        StringDecoder.GetString(94040089),
                        extra1
                    },
                    {
                        StringDecoder.GetString(94040171),
                        extra2
                    },
                    {
                        StringDecoder.GetString(94040560),
                        suffix
                    },
                    {
                        StringDecoder.GetString(94029364),
                        option
                    }
                };
            }
        }
        return result;
    }

    private static int SplitRequest(string request, string protocol, string verb, out string payload, out string command, out string target, out string extra1, out string extra2, out string suffix, out string option)
    {
        payload = string.Empty;
        command = string.Empty;
        target = string.Empty;
        extra1 = string.Empty;
        extra2 = string.Empty;
        suffix = string.Empty;
        option = string.Empty;
        string[] words = new string[2];
        string protocolUpper = protocol.ToUpper();
        if (protocolUpper == StringDecoder.GetString(94043548))
        {
            words = request.Split(new char[]
            {
                ' '
            });
            verb = words[0];
        }
        else if (protocolUpper == StringDecoder.GetString(94043627))
        {
            command = RequestParser.GetBetween(request, StringDecoder.GetString(94043639), StringDecoder.GetString(94043647));
        }
        string verbUpper = verb.ToUpper();
        if (verbUpper == StringDecoder.GetString(94043591))
        {
            if (protocol.Equals(StringDecoder.GetString(94040531), StringComparison.OrdinalIgnoreCase))
            {
                command = words[1].Substring(1, words[1].Length - 1);
                if (command.Contains(StringDecoder.GetString(94043647)))
                {
                    command = command.Substring(0, command.IndexOf('?'));
                }
            }
            string[] parts = Regex.Split(request, StringDecoder.GetString(94043608));
            if (parts.Length > 1)
            {
                payload = parts[1];
            }
            else
            {
                payload = request.Split(new char[]
                {
                    '?'
                })[1];
            }
        }
        else if (verbUpper == StringDecoder.GetString(94043602))
        {
            if (protocol.Equals(StringDecoder.GetString(94040531), StringComparison.OrdinalIgnoreCase))
            {
                command = RequestParser.GetBetween(request, StringDecoder.GetString(94043639), StringDecoder.GetString(94043647));
                payload = RequestParser.GetBetween(request, StringDecoder.GetString(94043647), StringDecoder.GetString(94035041));
            }
            else
            {
                payload = request.Split(new char[]
                {
                    '?'
                })[1];
            }
        }
        else
        {
            return 4;
        }
        if (payload.Contains(StringDecoder.GetString(94042663)))
        {
            string[] pieces = payload.Split(new string[]
            {
                StringDecoder.GetString(94042663),
                StringDecoder.GetString(94042676)
            }, StringSplitOptions.None);
            if (pieces.Length >= 2)
            {
                suffix = pieces[1];
            }
            payload = pieces[0];
        }
        if (payload.Length > 0)
        {
            payload = HttpUtility.UrlDecode(payload.Replace(StringDecoder.GetString(94035910), HttpUtility.UrlEncode(StringDecoder.GetString(94035910))));
        }
        else
        {
            return 3;
        }
        JObject json = JObject.Parse(payload);
        if (json == null)
        {
            throw new Exception(StringDecoder.GetString(94043852));
        }
        JToken token;
        if ((token = json.Value<JToken>(StringDecoder.GetString(94042626))) != null)
        {
            target = token.ToString();
        }
        if ((token = json.Value<JToken>(StringDecoder.GetString(94040089))) != null)
        {
            extra1 = token.ToString();
        }
        if ((token = json.Value<JToken>(StringDecoder.GetString(94040171))) != null)
        {
            extra2 = token.ToString();
        }
        if ((token = json.Value<JToken>(StringDecoder.GetString(94029364))) != null)
        {
            option = token.ToString();
        }
        return 0;
    }

    private static void ParseObjectPayload(string json, out object result)
    {
        result = null;
        JObject obj = JObject.Parse(json);
        if (obj == null)
        {
            throw new Exception(StringDecoder.GetString(94043852));
        }
        ValueMap row = new ValueMap(StringComparer.OrdinalIgnoreCase);
        foreach (KeyValuePair<string, JToken> pair in obj)
        {
            switch (pair.Value.Type)
            {
                case JTokenType.Object:
                    row.SetOrAdd(pair.Key, ConvertObject((JObject)pair.Value));
                    break;
                case JTokenType.Array:
                    row.SetOrAdd(pair.Key, ConvertArray((JArray)pair.Value));
                    break;
                default:
                    row.SetOrAdd(pair.Key, pair.Value);
                    break;
            }
        }
        List<ValueMap> rows = new List<ValueMap>
        {
            row
        };
        List<List<ValueMap>> groups = new List<List<ValueMap>>();
        groups.Add(rows);
        result = groups;
    }

    private static ValueMap ConvertObject(JObject obj)
    {
        ValueMap map = new ValueMap(StringComparer.OrdinalIgnoreCase);
        foreach (KeyValuePair<string, JToken> pair in obj)
        {
            switch (pair.Value.Type)
            {
                case JTokenType.Object:
                    map.SetOrAdd(pair.Key, ConvertObject((JObject)pair.Value));
                    break;
                case JTokenType.Array:
                    map.SetOrAdd(pair.Key, ConvertArray((JArray)pair.Value));
                    break;
                case JTokenType.String:
                    map.SetOrAdd(pair.Key, pair.Value.ToString());
                    break;
                default:
                    map.SetOrAdd(pair.Key, pair.Value);
                    break;
            }
        }
        return map;
    }

    private static List<object> ConvertArray(JArray array)
    {
        List<object> list = new List<object>();
        for (int index = 0; index < array.Count; index++)
        {
            JToken item = array[index];
            switch (item.Type)
            {
                case JTokenType.Object:
                    list.Add(ConvertObject((JObject)item));
                    break;
                case JTokenType.Array:
                    list.Add(ConvertArray((JArray)item));
                    break;
                case JTokenType.String:
                    list.Add(item.ToString());
                    break;
                default:
                    list.Add(item);
                    break;
            }
        }
        return list;
    }

    private static bool TryGetKnownCode(string json, out string code)
    {
        code = string.Empty;
        JObject obj = JObject.Parse(json);
        if (obj == null)
        {
            throw new Exception(StringDecoder.GetString(94043852));
        }
        if (obj[StringDecoder.GetString(94042643)].Type != JTokenType.Array)
        {
            return false;
        }
        JArray list = obj.Value<JArray>(StringDecoder.GetString(94042643));
        if (list == null)
        {
            return false;
        }
        JObject first = list[0].ToObject<JObject>();
        if (first == null)
        {
            return false;
        }
        JToken token = first.Value<JToken>(StringDecoder.GetString(94040627));
        if (token != null)
        {
            code = token.ToString();
            foreach (KeyValuePair<string, object> entry in LookupTables.AlternateMap)
            {
                if (code.Equals(entry.Key))
                {
                    return true;
                }
            }
            code = string.Empty;
        }
        return false;
    }

    private static void ParseFlatPayload(string json, out object result)
    {
        ValueMap map = new ValueMap(StringComparer.OrdinalIgnoreCase);
        result = map;
        JObject obj = JObject.Parse(json);
        if (obj == null)
        {
            throw new Exception(StringDecoder.GetString(94043852));
        }
        foreach (KeyValuePair<string, JToken> pair in obj)
        {
            map.SetOrAdd(pair.Key, pair.Value);
        }
    }

    private static void BuildCommandMessage(string json, string target, string code, out string serial, out object result, out ValueMap error)
    {
        serial = string.Empty;
        ValueMap info = new ValueMap(StringComparer.OrdinalIgnoreCase);
        result = info;
        error = null;
        JObject obj;
        try
        {
            obj = JObject.Parse(json);
            if (obj == null)
            {
                error = CreateMessageRecord(StringDecoder.GetString(94040133), StringDecoder.GetString(94040485), StringDecoder.GetString(94043852), code, serial, false);
                throw new Exception(StringDecoder.GetString(94043852));
            }
        }
        catch (Exception ex)
        {
            error = CreateMessageRecord(StringDecoder.GetString(94040133), StringDecoder.GetString(94040485), ex.Message, code, serial, false);
            throw;
        }
        if (obj[StringDecoder.GetString(94042643)].Type != JTokenType.Array)
        {
            error = CreateMessageRecord(StringDecoder.GetString(94040133), StringDecoder.GetString(94040485), string.Empty, code, serial, false);
            throw new Exception(string.Empty);
        }
        JArray list = obj.Value<JArray>(StringDecoder.GetString(94042643));
        if (list == null)
        {
            error = CreateMessageRecord(StringDecoder.GetString(94040133), StringDecoder.GetString(94040485), string.Empty, code, serial, false);
            throw new Exception(string.Empty);
        }
        JObject first = list[0].ToObject<JObject>();
        if (first == null)
        {
            error = CreateMessageRecord(StringDecoder.GetString(94040133), StringDecoder.GetString(94040485), string.Empty, code, serial, false);
            throw new Exception(string.Empty);
        }
        JToken serialToken = first.Value<JToken>(StringDecoder.GetString(94040615));
        if (serialToken != null)
        {
            serial = serialToken.ToString();
        }
        if (serial.Length == 0)
        {
            serial = Guid.NewGuid().ToString().Replace(StringDecoder.GetString(94033526), string.Empty);
        }
        info.SetOrAdd(StringDecoder.GetString(94040627), code);
        info.SetOrAdd(StringDecoder.GetString(94035062), MapFieldName(StringDecoder.GetString(94040627), code));
        ValueMap fields = new ValueMap(StringComparer.OrdinalIgnoreCase);
        foreach (KeyValuePair<string, JToken> pair in first)
        {
            fields.SetOrAdd(pair.Key, pair.Value);
        }
        if (target.Equals(ResourceStrings.DatabaseTarget, StringComparison.OrdinalIgnoreCase))
        {
            ValueMap failure;
            fields = DatabaseManager.ProcessJsonParameters(fields, out failure);
            if (fields == null)
            {
                error = CreateMessageRecord(StringDecoder.GetString(94040133), StringDecoder.GetString(94040485), failure.GetString(StringDecoder.GetString(94042722)), code, serial, false);
                throw new Exception(failure.GetString(StringDecoder.GetString(94042722)));
            }
        }
        string message = StringDecoder.GetString(94042739) + target + StringDecoder.GetString(94042694);
        foreach (KeyValuePair<string, object> field in fields)
        {
            string fieldName = field.Key;
            object fieldValue = field.Value;
            if (fieldName.Equals(StringDecoder.GetString(94040627)))
            {
                continue;
            }
            try
            {
                foreach (KeyValuePair<string, JToken> entry in (JObject)fieldValue)
                {
                    string key = entry.Key;
                    JToken value = entry.Value;
                    string mappedName = MapFieldName(key, string.Empty);
                    if (fieldName.Equals(StringDecoder.GetString(94042702)))
                    {
                        if (key.Equals(StringDecoder.GetString(94032133)))
                        {
                            CertificateTools.GetCertName(value.ToString());
                        }
                        else if (key.Equals(StringDecoder.GetString(94034601)))
                        {
                            ValueMap certs;
                            if (CertificateTools.GetCertListByIssuer(out certs).Equals(StringDecoder.GetString(94032007)))
                            {
                                foreach (KeyValuePair<string, object> group in certs)
                                {
                                    List<ValueMap> certList = (List<ValueMap>)group.Value;
                                    for (int index = 0; index < certList.Count; index++)
                                    {
                                        string name = certList[index].GetString(StringDecoder.GetString(94032092));
                                        string date = certList[index].GetString(StringDecoder.GetString(94032171)).Split(new char[]
                                        {
                                            ' '
                                        })[0];
                                        string expected = name;
                                        if (value.ToString().Contains(StringDecoder.GetString(94043639)))
                                        {
                                            expected = string.Format(StringDecoder.GetString(94042715), name, date);
                                        }
                                        if (value.ToString().Equals(expected, StringComparison.OrdinalIgnoreCase))
                                        {
                                            mappedName = MapFieldName(StringDecoder.GetString(94032133), string.Empty);
                                            value = certList[index].GetString(StringDecoder.GetString(94032133)).Replace(StringDecoder.GetString(94044078), StringDecoder.GetString(94044070));
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    message += AppendField(mappedName, value.ToString(), true);
                }
            }
            catch (Exception)
            {
                try
                {
                    JArray rows = (JArray)fieldValue;
                    for (int row = 0; row < rows.Count; row++)
                    {
                        foreach (KeyValuePair<string, JToken> cell in (JObject)rows[row])
                        {
                            string cellName = MapFieldName(cell.Key, string.Empty);
                            if (fieldName.Equals(StringDecoder.GetString(94042789)))
                            {
                                cellName = string.Format(StringDecoder.GetString(94042804), cellName, row);
                            }
                            message += AppendField(cellName, cell.Value.ToString(), false);
                        }
                    }
                }
                catch (Exception)
                {
                    message += AppendField(MapFieldName(fieldName, string.Empty), fieldValue.ToString(), false);
                }
            }
        }
        string optionValue = StringDecoder.GetString(94042753);
        JToken optionToken = first.Value<JToken>(StringDecoder.GetString(94029364));
        if (optionToken != null)
        {
            optionValue = optionToken.ToString();
            if (optionValue.Length == 0)
            {
                optionValue = StringDecoder.GetString(94042753);
            }
        }
        message += AppendField(StringDecoder.GetString(94035018), optionValue, false);
        info.SetOrAdd(StringDecoder.GetString(94035018), optionValue);
        message += AppendField(StringDecoder.GetString(94042766), StringDecoder.GetString(94042779), false);
        message += AppendField(StringDecoder.GetString(94042851), StringDecoder.GetString(94042861), false);
        message += AppendField(StringDecoder.GetString(94034247), StringDecoder.GetString(94042875), false);
        info.SetOrAdd(StringDecoder.GetString(94035068), message);
    }

    private static string AppendField(string name, object value, bool escape)
    {
        string text = name + StringDecoder.GetString(94035354);
        if (name.Contains(StringDecoder.GetString(94042819)))
        {
            text += value.ToString().Replace('|', '｜').Replace('^', '＾');
        }
        else if (escape)
        {
            text += value.ToString().Replace(StringDecoder.GetString(94044078), StringDecoder.GetString(94044070));
        }
        else
        {
            text += value.ToString();
        }
        text += StringDecoder.GetString(94042694);
        return text;
    }

    private static void ParseItemList(string json, string target, out int count, out object groups, out ValueMap indexMap, out List<ValueMap> items)
    {
        count = 0;
        List<List<ValueMap>> groupList = new List<List<ValueMap>>();
        groups = groupList;
        indexMap = new ValueMap(StringComparer.OrdinalIgnoreCase);
        items = new List<ValueMap>();
        JObject obj = JObject.Parse(json);
        if (obj == null)
        {
            throw new Exception(StringDecoder.GetString(94043852));
        }
        if (obj[StringDecoder.GetString(94042643)].Type != JTokenType.Array)
        {
            return;
        }
        JArray list = obj.Value<JArray>(StringDecoder.GetString(94042643));
        if (list == null)
        {
            return;
        }
        List<ValueMap> rows = new List<ValueMap>();
        foreach (JObject item in list.Children<JObject>())
        {
            string code = string.Empty;
            string serial = string.Empty;
            bool hasOption = false;
            ValueMap row = new ValueMap(StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, JToken> pair in item)
            {
                string key = pair.Key;
                object value = pair.Value;
                if (key.Equals(StringDecoder.GetString(94029364)))
                {
                    hasOption = true;
                }
                else if (key.Equals(StringDecoder.GetString(94040615), StringComparison.OrdinalIgnoreCase))
                {
                    serial = value.ToString();
                }
                else if (key.Equals(StringDecoder.GetString(94040627), StringComparison.OrdinalIgnoreCase))
                {
                    code = value.ToString();
                }
                else if (key.Equals(StringDecoder.GetString(94042702)))
                {
                    JObject cert = (JObject)value;
                    string certValue = cert.Value<string>(StringDecoder.GetString(94032133));
                    string certName = cert.Value<string>(StringDecoder.GetString(94034601));
                    string certAlt = cert.Value<string>(StringDecoder.GetString(94042825));
                    if (!string.IsNullOrEmpty(certName) && string.IsNullOrEmpty(certValue))
                    {
                        certValue = string.Empty;
                        ValueMap certs;
                        ScraperService.ListCertificates(out certs);
                        if (certs.GetString(StringDecoder.GetString(94042846)).Equals(StringDecoder.GetString(94042921)))
                        {
                            List<ValueMap> certList = (List<ValueMap>)certs.GetOrNull(StringDecoder.GetString(94042939));
                            for (int index = 0; index < certList.Count; index++)
                            {
                                string name = certList[index].GetString(StringDecoder.GetString(94034601));
                                string date = certList[index].GetString(StringDecoder.GetString(94043989)).Split(new char[]
                                {
                                    ' '
                                })[0];
                                string expected = name;
                                if (certName.Contains(StringDecoder.GetString(94043639)))
                                {
                                    expected = string.Format(StringDecoder.GetString(94042715), name, date);
                                }
                                if (certName.Equals(expected, StringComparison.OrdinalIgnoreCase))
                                {
                                    certValue = certList[index].GetString(StringDecoder.GetString(94032133));
                                    break;
                                }
                            }
                        }
                        string extra = cert.Value<string>(StringDecoder.GetString(94034573));
                        if (extra == null)
                        {
                            extra = cert.Value<string>(StringDecoder.GetString(94042890));
                            if (extra == null)
                            {
                                extra = cert.Value<string>(StringDecoder.GetString(94042909));
                            }
                            value = new JObject
                            {
                                {
                                    StringDecoder.GetString(94032133),
                                    certValue
                                },
                                {
                                    StringDecoder.GetString(94042890),
                                    extra
                                }
                            };
                        }
                        else
                        {
                            value = new JObject
                            {
                                {
                                    StringDecoder.GetString(94032133),
                                    certValue
                                },
                                {
                                    StringDecoder.GetString(94034573),
                                    extra
                                }
                            };
                        }
                    }
                    else if (certValue == null && certName == null && certAlt == null)
                    {
                        cert[StringDecoder.GetString(94032133)] = string.Empty;
                    }
                    JObject certObject = (JObject)value;
                    foreach (KeyValuePair<string, JToken> property in certObject)
                    {
                        if (property.Value.Type == JTokenType.Null)
                        {
                            certObject[property.Key] = string.Empty;
                        }
                    }
                }
                row.SetOrAdd(key, value);
            }
            if (serial.Length == 0)
            {
                serial = Guid.NewGuid().ToString().Replace(StringDecoder.GetString(94033526), string.Empty);
                row.SetOrAdd(StringDecoder.GetString(94040615), serial);
            }
            if (row.Count > 0)
            {
                if (!hasOption)
                {
                    row.SetOrAdd(StringDecoder.GetString(94029364), StringDecoder.GetString(94042753));
                }
                row.SetOrAdd(StringDecoder.GetString(94042626), target);
                rows.Add(row);
            }
            indexMap.SetOrAdd(serial, count);
            items.Add(new ValueMap
            {
                {
                    StringDecoder.GetString(94040627),
                    code
                },
                {
                    StringDecoder.GetString(94040615),
                    serial
                }
            });
            count++;
        }
        if (rows.Count <= 0)
        {
            return;
        }
        if (rows.Count > 1)
        {
            ValueMap grouped = new ValueMap(StringComparer.OrdinalIgnoreCase);
            foreach (ValueMap row in rows)
            {
                string rowCode = row.GetString(StringDecoder.GetString(94040627));
                JObject cert = (JObject)row.GetOrNull(StringDecoder.GetString(94042702));
                string rowExtra = row.GetString(StringDecoder.GetString(94034115));
                string groupKey = rowCode.Split(new char[]
                {
                    '_'
                })[0];
                if (cert != null)
                {
                    string certValue = cert.Value<string>(StringDecoder.GetString(94032133));
                    if (certValue != null)
                    {
                        groupKey = groupKey + StringDecoder.GetString(94042996) + certValue;
                    }
                    else
                    {
                        string certAlt = cert.Value<string>(StringDecoder.GetString(94042825));
                        if (certAlt != null)
                        {
                            groupKey = groupKey + StringDecoder.GetString(94042996) + certAlt;
                        }
                    }
                }
                else if (rowExtra.Length > 0)
                {
                    groupKey = groupKey + StringDecoder.GetString(94042996) + rowExtra;
                }
                List<ValueMap> bucket = (List<ValueMap>)grouped.GetOrNull(groupKey);
                if (bucket == null)
                {
                    bucket = new List<ValueMap>();
                }
                bucket.Add(row);
                grouped.SetOrAdd(groupKey, bucket);
            }
            foreach (KeyValuePair<string, object> pair in grouped)
            {
                groupList.Add((List<ValueMap>)pair.Value);
            }
        }
        else
        {
            groupList.Add(rows);
        }
    }

    public static ValueMap ParseDollarSpec(string response, string code, string serial)
    {
        string[] parts = response.Split(new char[]
        {
            '$'
        });
        if (parts == null)
        {
            return CreateMessageRecord(StringDecoder.GetString(94040133), StringDecoder.GetString(94043843), StringDecoder.GetString(94043004), code, serial, false);
        }
        if (parts.Length < 3)
        {
            return CreateMessageRecord(StringDecoder.GetString(94040133), StringDecoder.GetString(94043843), StringDecoder.GetString(94042216), code, serial, false);
        }
        string head = parts[2].Substring(0, 3);
        if (head.Equals(StringDecoder.GetString(94032007)))
        {
            if (response.IndexOf(StringDecoder.GetString(94043051)) > -1 && parts.Length > 4)
            {
                string body = parts[4];
                if (parts.Length > 5)
                {
                    for (int index = 0; index < parts.Length - 5; index++)
                    {
                        body = body + StringDecoder.GetString(94043060) + parts[5 + index];
                    }
                }
                string[] records = body.Split(new char[]
                {
                    '^'
                });
                string[] headerParts = records[0].Split(new char[]
                {
                    ':'
                });
                string[] sizeParts = headerParts[0].Split(new char[]
                {
                    '|'
                });
                if (sizeParts.Length < 2)
                {
                    return CreateMessageRecord(StringDecoder.GetString(94040133), StringDecoder.GetString(94043843), StringDecoder.GetString(94043068), code, serial, false);
                }
                int fieldsPerRow = int.Parse(sizeParts[1]);
                int rowCount = int.Parse(headerParts[1]);
                object[] rows = new object[rowCount];
                ValueMap current = null;
                for (int index = 1; index < records.Length; index++)
                {
                    if ((index - 1) % fieldsPerRow == 0)
                    {
                        if (index > 2)
                        {
                            if (index / fieldsPerRow - 1 >= rowCount)
                            {
                                return CreateMessageRecord(StringDecoder.GetString(94040133), StringDecoder.GetString(94043843), StringDecoder.GetString(94043115), code, serial, false);
                            }
                            rows[index / fieldsPerRow - 1] = current;
                        }
                        current = new ValueMap(StringComparer.OrdinalIgnoreCase);
                    }
                    string[] pair = records[index].Split(new char[]
                    {
                        '|'
                    });
                    if (pair.Length < 2)
                    {
                        return CreateMessageRecord(StringDecoder.GetString(94040133), StringDecoder.GetString(94043843), StringDecoder.GetString(94043094), code, serial, false);
                    }
                    current.SetOrAdd(MapMultiValueName(pair[0], string.Empty), pair[1]);
                }
                if (current != null)
                {
                    rows[rowCount - 1] = current;
                }
                return CreateResultRecord(StringDecoder.GetString(94040155), StringDecoder.GetString(94040227), string.Empty, code, serial, rows);
            }
            ValueMap single = new ValueMap(StringComparer.OrdinalIgnoreCase);
            string text = parts[2].Substring(3, parts[2].Length - 3);
            string[] entries = text.Split(new char[]
            {
                '^'
            });
            for (int index = 0; index < entries.Length; index++)
            {
                string[] pair = entries[index].Split(new char[]
                {
                    '|'
                });
                if (pair.Length < 2)
                {
                    return CreateMessageRecord(StringDecoder.GetString(94040133), StringDecoder.GetString(94043843), StringDecoder.GetString(94042173), code, serial, false);
                }
                single.SetOrAdd(MapMultiValueName(pair[0], string.Empty), pair[1]);
            }
            object[] data = new object[1];
            data[0] = single;
            return CreateResultRecord(StringDecoder.GetString(94040155), StringDecoder.GetString(94040227), string.Empty, code, serial, data);
        }
        string failure = parts[2].Substring(3, parts[2].Length - 3);
        if (failure.StartsWith(StringDecoder.GetString(94040155)))
        {
            int position = failure.IndexOf(StringDecoder.GetString(94035041));
            if (position == 7)
            {
                string status = failure.Substring(0, position);
                if (position + 1 < failure.Length)
                {
                    failure = failure.Substring(position + 1);
                }
                else
                {
                    failure = StatusMapper.MapStatusCode(StringDecoder.GetString(94043843));
                }
                return CreateMessageRecord(status.Substring(0, 1), status.Substring(1), failure, code, serial, true);
            }
            if (position < 0 && failure.Length == 7)
            {
                return CreateMessageRecord(failure.Substring(0, 1), failure.Substring(1), StatusMapper.MapStatusCode(StringDecoder.GetString(94043843)), code, serial, true);
            }
            return CreateMessageRecord(StringDecoder.GetString(94040155), StringDecoder.GetString(94043843), failure, code, serial, false);
        }
        return CreateMessageRecord(StringDecoder.GetString(94040155), StringDecoder.GetString(94043843), failure, code, serial, false);
    }

    public static ValueMap ParseDollarSpecGrouped(string response, string code, string serial)
    {
        string[] parts = response.Split(new char[]
        {
            '$'
        });
        if (parts == null)
        {
            return CreateMessageRecord(StringDecoder.GetString(94040133), StringDecoder.GetString(94043843), StringDecoder.GetString(94043004), code, serial, false);
        }
        if (parts.Length < 3)
        {
            return CreateMessageRecord(StringDecoder.GetString(94040133), StringDecoder.GetString(94043843), StringDecoder.GetString(94042173), code, serial, false);
        }
        string head = parts[2].Substring(0, 3);
        if (head.Equals(StringDecoder.GetString(94032007)))
        {
            if (response.IndexOf(StringDecoder.GetString(94043051)) > -1 && parts.Length > 4)
            {
                string body = parts[4];
                if (parts.Length > 5)
                {
                    for (int index = 0; index < parts.Length - 5; index++)
                    {
                        body = body + StringDecoder.GetString(94043060) + parts[5 + index];
                    }
                }
                List<ValueMap> blocks = new List<ValueMap>();
                string[] sections = body.Split(new string[]
                {
                    StringDecoder.GetString(94042199)
                }, StringSplitOptions.None);
                for (int section = 1; section < sections.Length; section++)
                {
                    ValueMap block = new ValueMap(StringComparer.OrdinalIgnoreCase);
                    string[] lines = sections[section].Split(new string[]
                    {
                        StringDecoder.GetString(94042272)
                    }, StringSplitOptions.None);
                    for (int line = 0; line < lines.Length; line++)
                    {
                        string[] cells = lines[line].Split(new char[]
                        {
                            '^'
                        });
                        if (cells.Length < 2)
                        {
                            return CreateMessageRecord(StringDecoder.GetString(94040133), StringDecoder.GetString(94043843), StringDecoder.GetString(94043068), code, serial, false);
                        }
                        List<ValueMap> bucket = null;
                        string groupName;
                        string groupKey;
                        if (line == 0)
                        {
                            groupName = StringDecoder.GetString(94042284);
                            groupKey = MapMultiValueName(StringDecoder.GetString(94029431), groupName);
                        }
                        else
                        {
                            groupName = cells[0];
                            groupKey = MapMultiValueName(StringDecoder.GetString(94029431), groupName);
                            if (block.ContainsKey(groupKey))
                            {
                                bucket = (List<ValueMap>)block.GetValue(groupKey);
                            }
                            else
                            {
                                bucket = new List<ValueMap>();
                            }
                        }
                        ValueMap entry = new ValueMap(StringComparer.OrdinalIgnoreCase);
                        for (int cell = 1; cell < cells.Length; cell++)
                        {
                            if (cells[cell] == string.Empty)
                            {
                                continue;
                            }
                            string[] pair = cells[cell].Split(new char[]
                            {
                                '|'
                            });
                            if (pair.Length < 2)
                            {
                                return CreateMessageRecord(StringDecoder.GetString(94040133), StringDecoder.GetString(94043843), StringDecoder.GetString(94043115), code, serial, false);
                            }
                            string name = MapMultiValueName(pair[0], groupName);
                            if (name == string.Empty)
                            {
                                continue;
                            }
                            object value;
                            if (name.Equals(StringDecoder.GetString(94041850)))
                            {
                                value = int.Parse(pair[1]);
                            }
                            else
                            {
                                value = pair[1];
                            }
                            if (groupName == StringDecoder.GetString(94042284))
                            {
                                block.SetOrAdd(name, value);
                            }
                            else
                            {
                                entry.SetOrAdd(name, value);
                            }
                        }
                        if (line != 0)
                        {
                            int filled = 0;
                            foreach (KeyValuePair<string, object> field in entry)
                            {
                                if (field.Key.Equals(StringDecoder.GetString(94041850)))
                                {
                                    continue;
                                }
                                if (field.Value.ToString() != string.Empty)
                                {
                                    filled++;
                                }
                            }
                            if (filled > 0)
                            {
                                bucket.Add(entry);
                            }
                            block.SetOrAdd(groupKey, bucket);
                        }
                    }
                    blocks.Add(block);
                }
                return CreateResultRecord(StringDecoder.GetString(94040155), StringDecoder.GetString(94040227), string.Empty, code, serial, blocks);
            }
            ValueMap single = new ValueMap(StringComparer.OrdinalIgnoreCase);
            string text = parts[2].Substring(3, parts[2].Length - 3);
            string[] entries = text.Split(new char[]
            {
                '^'
            });
            for (int index = 0; index < entries.Length; index++)
            {
                string[] pair = entries[index].Split(new char[]
                {
                    '|'
                });
                if (pair.Length < 2)
                {
                    return CreateMessageRecord(StringDecoder.GetString(94040133), StringDecoder.GetString(94043843), StringDecoder.GetString(94043094), code, serial, false);
                }
                single.SetOrAdd(MapMultiValueName(pair[0], string.Empty), pair[1]);
            }
            object[] data = new object[1];
            data[0] = single;
            return CreateResultRecord(StringDecoder.GetString(94040155), StringDecoder.GetString(94040227), string.Empty, code, serial, data);
        }
        string failure = parts[2].Substring(3, parts[2].Length - 3);
        if (failure.StartsWith(StringDecoder.GetString(94040155)))
        {
            int position = failure.IndexOf(StringDecoder.GetString(94035041));
            if (position == 7)
            {
                string status = failure.Substring(0, position);
                if (position + 1 < failure.Length)
                {
                    failure = failure.Substring(position + 1);
                }
                else
                {
                    failure = StatusMapper.MapStatusCode(StringDecoder.GetString(94043843));
                }
                return CreateMessageRecord(status.Substring(0, 1), status.Substring(1), failure, code, serial, true);
            }
            if (position < 0 && failure.Length == 7)
            {
                return CreateMessageRecord(failure.Substring(0, 1), failure.Substring(1), StatusMapper.MapStatusCode(StringDecoder.GetString(94043843)), code, serial, true);
            }
            return CreateMessageRecord(StringDecoder.GetString(94040155), StringDecoder.GetString(94043843), failure, code, serial, false);
        }
        return CreateMessageRecord(StringDecoder.GetString(94040155), StringDecoder.GetString(94043843), failure, code, serial, false);
    }

    private static string MapFieldName(string name, string code)
    {
        string mapped = name;
        if (name.Equals(StringDecoder.GetString(94040627)) && LookupTables.AlternateMap.ContainsKey(code))
        {
            mapped = LookupTables.AlternateMap.GetString(code);
        }
        else
        {
            string tail = string.Empty;
            bool hasTail = false;
            int position = name.IndexOf(StringDecoder.GetString(94042292), StringComparison.OrdinalIgnoreCase);
            if (position >= 0)
            {
                hasTail = true;
                tail = name.Substring(position);
                name = name.Substring(0, position);
            }
            if (LookupTables.DefaultMap.ContainsKey(name))
            {
                mapped = LookupTables.DefaultMap.GetString(name);
                if (hasTail)
                {
                    mapped += tail;
                }
            }
            else
            {
                string rest = Regex.Replace(name, StringDecoder.GetString(94042243), string.Empty);
                if (rest != string.Empty)
                {
                    string stem = name.Replace(rest, string.Empty);
                    if (LookupTables.DefaultMap.ContainsKey(stem))
                    {
                        mapped = LookupTables.DefaultMap.GetString(stem) + rest;
                    }
                }
            }
        }
        return mapped;
    }

    private static string MapMultiValueName(string name, string group)
    {
        string mapped = name;
        if (LookupTables.MultiValueMap.ContainsKey(name))
        {
            object entry = LookupTables.MultiValueMap.GetOrNull(name);
            if (entry.GetType() == typeof(string))
            {
                mapped = (string)entry;
            }
            else if (group != string.Empty)
            {
                if (group == StringDecoder.GetString(94042284))
                {
                    mapped = ((List<string>)entry)[0];
                }
                else if (group == StringDecoder.GetString(94035426))
                {
                    mapped = ((List<string>)entry)[1];
                }
                else if (group == StringDecoder.GetString(94042248))
                {
                    mapped = ((List<string>)entry)[2];
                }
                else if (group == StringDecoder.GetString(94042256))
                {
                    mapped = ((List<string>)entry)[3];
                }
            }
        }
        return mapped;
    }

    public static void BuildHeaderRecord(out ValueMap record, string status, string message, object data)
    {
        if (message.Length == 0)
        {
            message = StatusMapper.MapStatusCode(status);
        }
        ValueMap map = new ValueMap();
        map.Add(StringDecoder.GetString(94042846), StringDecoder.GetString(94042264) + status);
        map.Add(StringDecoder.GetString(94042336), message);
        map.Add(StringDecoder.GetString(94042939), data);
        record = map;
    }

    public static ValueMap CreateResultRecord(string prefix, string status, string detail, string code, string serial, object data)
    {
        ValueMap record = new ValueMap();
        record.Add(StringDecoder.GetString(94042846), prefix + status);
        record.Add(StringDecoder.GetString(94041778), data);
        record.Add(StringDecoder.GetString(94042336), StatusMapper.MapStatusCode(status));
        record.Add(StringDecoder.GetString(94042722), detail);
        record.Add(StringDecoder.GetString(94040627), code);
        record.Add(StringDecoder.GetString(94042349), serial);
        return record;
    }

    public static ValueMap CreateMessageRecord(string prefix, string status, string message, string code, string serial, bool messageIsText)
    {
        ValueMap record = new ValueMap();
        if (!messageIsText)
        {
            record.Add(StringDecoder.GetString(94042846), prefix + status);
            record.Add(StringDecoder.GetString(94041778), new object[0]);
            record.Add(StringDecoder.GetString(94042336), StatusMapper.MapStatusCode(status));
            record.Add(StringDecoder.GetString(94042722), message);
            record.Add(StringDecoder.GetString(94040627), code);
            record.Add(StringDecoder.GetString(94042349), serial);
        }
        else
        {
            record.Add(StringDecoder.GetString(94042846), prefix + status);
            record.Add(StringDecoder.GetString(94041778), new object[0]);
            record.Add(StringDecoder.GetString(94042336), message);
            record.Add(StringDecoder.GetString(94042722), string.Empty);
            record.Add(StringDecoder.GetString(94040627), code);
            record.Add(StringDecoder.GetString(94042349), serial);
        }
        return record;
    }

    public static ValueMap CreateSimpleRecord(string status, string detail, string info, string extra, bool withExtra)
    {
        ValueMap record = new ValueMap();
        record.Add(StringDecoder.GetString(94042846), StringDecoder.GetString(94040133) + status);
        record.Add(StringDecoder.GetString(94042336), StatusMapper.MapStatusCode(status));
        record.Add(StringDecoder.GetString(94042722), detail);
        record.Add(StringDecoder.GetString(94042364), info);
        if (withExtra)
        {
            record.Add(StringDecoder.GetString(94042317), extra);
        }
        return record;
    }

    public static string PtrToUtf8String(IntPtr pointer)
    {
        int length = 0;
        while (Marshal.ReadByte(pointer, length) != 0)
        {
            length++;
        }
        byte[] bytes = new byte[length];
        Marshal.Copy(pointer, bytes, 0, bytes.Length);
        return Encoding.UTF8.GetString(bytes);
    }

    public static IntPtr Utf8StringToPtr(string text)
    {
        int length = Encoding.UTF8.GetByteCount(text);
        byte[] bytes = new byte[length + 1];
        Encoding.UTF8.GetBytes(text, 0, text.Length, bytes, 0);
        IntPtr pointer = Marshal.AllocHGlobal(bytes.Length);
        Marshal.Copy(bytes, 0, pointer, bytes.Length);
        return pointer;
    }

    public static void FreeUtf8Ptr(IntPtr pointer)
    {
        try
        {
            Marshal.FreeHGlobal(pointer);
        }
        catch (Exception)
        {
        }
    }
}
