using System;
using System.Collections.Generic;
using System.Web;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

public sealed class ActivationHandler : ServiceBase
{
    public static readonly string ServerUrl         = StringDecoder.GetString(94013372);
    public static readonly string ActivationPath    = StringDecoder.GetString(94013327);
    public static readonly string LicensePath       = StringDecoder.GetString(94013342);
    public static readonly string ProductIdentifier = StringDecoder.GetString(94013417);

    public static bool IsJsonResponse = false;
    public static bool IsSessionOpen = false;

    // 認証
    public static string HandleQuery(string QueryOfGONSTART, string QueryOfGONEND)
    {
        bool IsOK;

        //////
        //////  FingerCert機能
        //////

        Dictionary<string, string> ParameterSets = QueryStringParser.ParseQueryString(QueryOfGONEND);

        string UKEupHash = string.Empty;
        string UKEupSIG = string.Empty;
        string UKElocSIg = string.Empty;

        IsOK = ParameterSets.TryGetValue(StringDecoder.GetString(94013432), out UKEupHash)
            && ParameterSets.TryGetValue(StringDecoder.GetString(94013385), out UKEupSIG);

        if (IsOK)   // チャレンジされたHashと署名を取得
        {
            IsSessionOpen = false;
            NativeDocumentApi.TerminateConnection();
            string FingerReceive = string.Empty;
            try
            {
                int CollectIterator;
                NativeDocumentApi.GetEncryptionPublicKey(HttpUtility.UrlDecode(UKEupSIG), out CollectIterator);
                int ReceiveCarolTime = NativeDocumentApi.InitWrappedKey(HttpUtility.UrlDecode(UKEupSIG), CollectIterator, HttpUtility.UrlDecode(UKEupHash), out FingerReceive);
                IsOK = (ReceiveCarolTime != 0);
            }
            catch (Exception )
            {
                return StringDecoder.GetString(94013396);
            }

            if (!IsOK)
            {
                return StringDecoder.GetString(94013396);
            }
            return string.Format(StringDecoder.GetString(94012450), HttpUtility.UrlEncode(FingerReceive));
        }
        else if (ParameterSets.TryGetValue(StringDecoder.GetString(94012464), out UKEupHash))
        {
            string cert2 = string.Empty;
            IntPtr strhsh1c2 = IntPtr.Zero;
            IntPtr strsgn1c2 = IntPtr.Zero;
            try
            { 
                // 資格証
                IsOK = ParameterSets.TryGetValue(StringDecoder.GetString(94012476), out UKElocSIg);
                if (IsOK)
                {
                    if(NativeDocumentApi.SetEncryptedValue(StringDecoder.GetString(94012427), HttpUtility.UrlDecode(UKElocSIg))==0){ return StringDecoder.GetString(94012437); }
                    if(NativeDocumentApi.GetPlainValue(StringDecoder.GetString(94012427), out strhsh1c2)==0){ return StringDecoder.GetString(94012515); }
                    cert2 = Marshal.PtrToStringAnsi(strhsh1c2);
                }
                // ハッシュ
                if (NativeDocumentApi.SetEncryptedValue(StringDecoder.GetString(94012521), HttpUtility.UrlDecode(UKEupHash)) == 0) { return StringDecoder.GetString(94012437); }
                if (NativeDocumentApi.GetPlainValue(StringDecoder.GetString(94012521), out strsgn1c2) == 0) { return StringDecoder.GetString(94012515); }
                UKEupHash = Marshal.PtrToStringAnsi(strsgn1c2);
            }
            catch (Exception ) { return StringDecoder.GetString(94012437); }

            if (UKEupHash == string.Empty)
            {
                return StringDecoder.GetString(94012437);
            }
            string opid = null;
            string request = null;
            string pem = null;
            try
            {
                if (!ParameterSets.TryGetValue(StringDecoder.GetString(94035062), out opid) || !ParameterSets.TryGetValue(StringDecoder.GetString(94035018), out pem))
                {
                    return StringDecoder.GetString(94012538);
                }
                UKEupHash = HttpUtility.UrlDecode(UKEupHash);
            }
            catch(Exception _e)
            {
                System.Console.WriteLine(StringDecoder.GetString(94012480), _e.Message);
                return StringDecoder.GetString(94012493);
            }
            string msg = string.Empty;
            string ho = string.Empty;
            string sig = string.Empty;
            string OrgStr = string.Empty;

            if (UKEupHash.Contains(StringDecoder.GetString(94012507)))
            {
                IsJsonResponse = true;
            }
            else if (opid == ScrapeProcessor.NoModuleOpid)
            {
                if (ScrapeProcessor.ParseScrapeOptions(UKEupHash) == StringDecoder.GetString(94032007))
                {
                    IsJsonResponse = ScrapeProcessor.NeedsTsaSignature;
                }
                else
                {
                    return StringDecoder.GetString(94012493);
                }
            }
            else
            {
                IsJsonResponse = false;
            }
            if (IsJsonResponse)
            {
                if (!IsSessionOpen)
                {
                    try
                    {
                        ValueMap WEbData = new ValueMap();
                        WEbData =  Newtonsoft.Json.JsonConvert.DeserializeObject<ValueMap>(UKEupHash);
                        string tsaAddr = WEbData.GetString(ScrapeProcessor.TsaAddressKey);
                        OrgStr = CertificateDialog.ShowFingerDialog(out msg, out ho, out sig, QueryOfGONSTART, tsaAddr);
                        if (OrgStr != "f100")
                        {
                            return OrgStr;
                        }
                    }
                    catch (Exception _e)
                    {
                        System.Console.WriteLine(_e.Message);
                        return StringDecoder.GetString(94012592);
                    }
                }
                else
                {
                    IntPtr strmsgc = IntPtr.Zero;
                    if(NativeDocumentApi.GetPlainValue(StringDecoder.GetString(94012606), out strmsgc) == 0) { return StringDecoder.GetString(94012553); }
                    if(NativeDocumentApi.GetPlainValue(StringDecoder.GetString(94012567), out strhsh1c2) == 0) { return StringDecoder.GetString(94012553); }
                    if(NativeDocumentApi.GetPlainValue(StringDecoder.GetString(94012641), out strsgn1c2) == 0) { return StringDecoder.GetString(94012553); }

                    msg = Marshal.PtrToStringAnsi(strmsgc);
                    ho = Marshal.PtrToStringAnsi(strhsh1c2);
                    sig = Marshal.PtrToStringAnsi(strsgn1c2);
                }
            }
            if (opid == ScrapeProcessor.NoModuleOpid)
            {
                string credstg = string.Empty;
                string pdf64str_visible = string.Empty;
                string pdf64str_infoble = string.Empty;
                ValueMap ures = new ValueMap();
                credstg = ScrapeProcessor.ExecuteTask(UKEupHash, cert2, msg, ho, sig, QueryOfGONSTART, out ures, out pdf64str_visible, out pdf64str_infoble);
                if (credstg == StringDecoder.GetString(94012656))
                {
                    return StringDecoder.GetString(94012656);
                }
                if (credstg != StringDecoder.GetString(94032007))
                {
                    IsSessionOpen = false;
                    ScrapeProcessor.BuildResultRecord(null, credstg, QueryOfGONSTART, sig, out ures);
                }
                else
                {
                    if(NativeDocumentApi.SetPlainValue(StringDecoder.GetString(94012606), msg) == 0) { return StringDecoder.GetString(94012670); }
                    if(NativeDocumentApi.SetPlainValue(StringDecoder.GetString(94012567), ho) == 0) { return StringDecoder.GetString(94012670); }
                    if(NativeDocumentApi.SetPlainValue(StringDecoder.GetString(94012641), sig) == 0) { return StringDecoder.GetString(94012670); }
                    IsSessionOpen = true;
                }

                credstg = JsonConvert.SerializeObject(ures);
                string encResult = string.Empty;
                string encVisible = string.Empty;
                string encInfo = string.Empty;
                IntPtr strresc = IntPtr.Zero;
                if (NativeDocumentApi.SetPlainValue(StringDecoder.GetString(94012612), credstg) == 0) { return StringDecoder.GetString(94012670); }
                if (NativeDocumentApi.GetEncryptedValue(StringDecoder.GetString(94012612), out strresc) == 0) { return StringDecoder.GetString(94012553); }
                encResult = Marshal.PtrToStringAnsi(strresc);
                if (pdf64str_visible != string.Empty && pdf64str_visible != null)
                {
                    IntPtr strvisc = IntPtr.Zero;
                    if (NativeDocumentApi.SetPlainValue(StringDecoder.GetString(94012624), pdf64str_visible) == 0) { return StringDecoder.GetString(94012670); }
                    if (NativeDocumentApi.GetEncryptedValue(StringDecoder.GetString(94012624), out strvisc) == 0) { return StringDecoder.GetString(94012553); }
                    encVisible = Marshal.PtrToStringAnsi(strvisc);
                }
                if (pdf64str_infoble != string.Empty && pdf64str_infoble != null)
                {
                    IntPtr strinfc = IntPtr.Zero;
                    if (NativeDocumentApi.SetPlainValue(StringDecoder.GetString(94012639), pdf64str_infoble) == 0) { return StringDecoder.GetString(94012670); }
                    if (NativeDocumentApi.GetEncryptedValue(StringDecoder.GetString(94012639), out strinfc) == 0) { return StringDecoder.GetString(94012553); }
                    encInfo = Marshal.PtrToStringAnsi(strinfc);
                }
                return string.Format(StringDecoder.GetString(94012715), HttpUtility.UrlEncode(encVisible), HttpUtility.UrlEncode(encInfo), HttpUtility.UrlEncode(encResult));
            }
            else
            {
                var resWebObj = new ValueMap();

                try
                {
                    resWebObj = JsonConvert.DeserializeObject<ValueMap>(UKEupHash);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(StringDecoder.GetString(94012480), ex.Message);
                    return StringDecoder.GetString(94012493);
                }
                request = JsonHelper.ToRequestString(resWebObj, StringDecoder.GetString(94035354), StringDecoder.GetString(94042694));
                request += string.Format(StringDecoder.GetString(94012686), msg);
                request += string.Format(StringDecoder.GetString(94012778), ho);
                request += string.Format(StringDecoder.GetString(94012737), QueryOfGONSTART);
                int number;
                if (!int.TryParse(pem, out number))
                {
                    return StringDecoder.GetString(94012493);
                }
                UKEupHash = NativeScraper.Scrape(opid, request, number);

                UKEupHash = UKEupHash.Replace('\'', '＇');
                ValueMap resObj = new ValueMap();

                if (UKEupHash.CompareTo(StringDecoder.GetString(94035089)) == 0)
                {
                    return StringDecoder.GetString(94035097);
                }
                else if (UKEupHash.CompareTo(StringDecoder.GetString(94035175)) == 0)
                {
                    return StringDecoder.GetString(94035183);
                }
                else if (UKEupHash.CompareTo(StringDecoder.GetString(94035189)) == 0)
                {
                    return StringDecoder.GetString(94035197);
                }
                else if (UKEupHash.CompareTo(StringDecoder.GetString(94035147)) == 0)
                {
                    return StringDecoder.GetString(94035155);
                }
                else if (UKEupHash.CompareTo(StringDecoder.GetString(94035161)) == 0)
                {
                    return StringDecoder.GetString(94035233);
                }
                else if (UKEupHash.CompareTo(StringDecoder.GetString(94035123)) == 0)
                {
                    return StringDecoder.GetString(94035247);
                }
                else
                {
                    Int32 res = RequestParser.ParseDataResponse(UKEupHash, out resObj);
                    if (resObj != null && res == 0)
                    {
                        resObj.Add(StringDecoder.GetString(94036192), opid);
                    }
                    else
                    {
                        return StringDecoder.GetString(94012493);
                    }

                    try
                    {
                        UKEupHash = JsonConvert.SerializeObject(resObj);
                        if (IsJsonResponse)
                        {
                            if (!IsSessionOpen)
                            {
                                if (UKEupHash.Contains(StringDecoder.GetString(94012760)))
                                {
                                    if(NativeDocumentApi.SetPlainValue(StringDecoder.GetString(94012606), msg) == 0) { return StringDecoder.GetString(94012670); }
                                    if(NativeDocumentApi.SetPlainValue(StringDecoder.GetString(94012567), ho) == 0) { return StringDecoder.GetString(94012670); }
                                    if(NativeDocumentApi.SetPlainValue(StringDecoder.GetString(94012641), sig) == 0) { return StringDecoder.GetString(94012670); }
                                    IsSessionOpen = true;
                                }
                            }
                        }
                        if (NativeDocumentApi.SetPlainValue(StringDecoder.GetString(94012624), UKEupHash) == 0) { return StringDecoder.GetString(94012670); }
                        string credstg = string.Empty;
                        IntPtr strhsh1c3 = IntPtr.Zero;
                        if (NativeDocumentApi.GetEncryptedValue(StringDecoder.GetString(94012624), out strhsh1c3) == 0) { return StringDecoder.GetString(94012553); }
                        credstg = Marshal.PtrToStringAnsi(strhsh1c3);
                        return string.Format(StringDecoder.GetString(94012844), HttpUtility.UrlEncode(credstg));
                    }
                    catch (Exception _e)
                    {
                        System.Console.WriteLine(StringDecoder.GetString(94012480), _e.Message);
                        return StringDecoder.GetString(94012592);
                    }
                }
            }
        }
        else
        {
            return StringDecoder.GetString(94012493);
        }
    }
}
