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

    public static bool NeedsTsaSignature = false;
    public static bool IsSessionOpen = false;

    // 認証
    public static string HandleQuery(string target, string query)
    {
        bool ok;

        //////
        //////  FingerCert機能
        //////

        Dictionary<string, string> parameters = QueryStringParser.ParseQueryString(query);

        string data = string.Empty;
        string signature = string.Empty;
        string encryptedCert = string.Empty;

        ok = parameters.TryGetValue(StringDecoder.GetString(94013432), out data)
            && parameters.TryGetValue(StringDecoder.GetString(94013385), out signature);

        if (ok)   // チャレンジされたHashと署名を取得
        {
            IsSessionOpen = false;
            NativeDocumentApi.TerminateConnection();
            string wrappedKey = string.Empty;
            try
            {
                int publicKeySize;
                NativeDocumentApi.GetEncryptionPublicKey(HttpUtility.UrlDecode(signature), out publicKeySize);
                int returnCode = NativeDocumentApi.InitWrappedKey(HttpUtility.UrlDecode(signature), publicKeySize, HttpUtility.UrlDecode(data), out wrappedKey);
                ok = (returnCode != 0);
            }
            catch (Exception )
            {
                return StringDecoder.GetString(94013396);
            }

            if (!ok)
            {
                return StringDecoder.GetString(94013396);
            }
            return string.Format(StringDecoder.GetString(94012450), HttpUtility.UrlEncode(wrappedKey));
        }
        else if (parameters.TryGetValue(StringDecoder.GetString(94012464), out data))
        {
            string cert = string.Empty;
            IntPtr plainPtr = IntPtr.Zero;
            IntPtr dataPtr = IntPtr.Zero;
            try
            { 
                // 資格証
                ok = parameters.TryGetValue(StringDecoder.GetString(94012476), out encryptedCert);
                if (ok)
                {
                    if(NativeDocumentApi.SetEncryptedValue(StringDecoder.GetString(94012427), HttpUtility.UrlDecode(encryptedCert))==0){ return StringDecoder.GetString(94012437); }
                    if(NativeDocumentApi.GetPlainValue(StringDecoder.GetString(94012427), out plainPtr)==0){ return StringDecoder.GetString(94012515); }
                    cert = Marshal.PtrToStringAnsi(plainPtr);
                }
                // ハッシュ
                if (NativeDocumentApi.SetEncryptedValue(StringDecoder.GetString(94012521), HttpUtility.UrlDecode(data)) == 0) { return StringDecoder.GetString(94012437); }
                if (NativeDocumentApi.GetPlainValue(StringDecoder.GetString(94012521), out dataPtr) == 0) { return StringDecoder.GetString(94012515); }
                data = Marshal.PtrToStringAnsi(dataPtr);
            }
            catch (Exception ) { return StringDecoder.GetString(94012437); }

            if (data == string.Empty)
            {
                return StringDecoder.GetString(94012437);
            }
            string opid = null;
            string request = null;
            string timeoutText = null;
            try
            {
                if (!parameters.TryGetValue(StringDecoder.GetString(94035062), out opid) || !parameters.TryGetValue(StringDecoder.GetString(94035018), out timeoutText))
                {
                    return StringDecoder.GetString(94012538);
                }
                data = HttpUtility.UrlDecode(data);
            }
            catch(Exception ex)
            {
                System.Console.WriteLine(StringDecoder.GetString(94012480), ex.Message);
                return StringDecoder.GetString(94012493);
            }
            string msg = string.Empty;
            string ho = string.Empty;
            string sig = string.Empty;
            string dialogStatus = string.Empty;

            if (data.Contains(StringDecoder.GetString(94012507)))
            {
                NeedsTsaSignature = true;
            }
            else if (opid == ScrapeProcessor.NoModuleOpid)
            {
                if (ScrapeProcessor.ParseScrapeOptions(data) == StringDecoder.GetString(94032007))
                {
                    NeedsTsaSignature = ScrapeProcessor.NeedsTsaSignature;
                }
                else
                {
                    return StringDecoder.GetString(94012493);
                }
            }
            else
            {
                NeedsTsaSignature = false;
            }
            if (NeedsTsaSignature)
            {
                if (!IsSessionOpen)
                {
                    try
                    {
                        ValueMap task = JsonConvert.DeserializeObject<ValueMap>(data);
                        string tsaAddr = task.GetString(ScrapeProcessor.TsaAddressKey);
                        dialogStatus = CertificateDialog.ShowFingerDialog(out msg, out ho, out sig, target, tsaAddr);
                        if (dialogStatus != "f100")
                        {
                            return dialogStatus;
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex.Message);
                        return StringDecoder.GetString(94012592);
                    }
                }
                else
                {
                    IntPtr msgPtr = IntPtr.Zero;
                    if(NativeDocumentApi.GetPlainValue(StringDecoder.GetString(94012606), out msgPtr) == 0) { return StringDecoder.GetString(94012553); }
                    if(NativeDocumentApi.GetPlainValue(StringDecoder.GetString(94012567), out plainPtr) == 0) { return StringDecoder.GetString(94012553); }
                    if(NativeDocumentApi.GetPlainValue(StringDecoder.GetString(94012641), out dataPtr) == 0) { return StringDecoder.GetString(94012553); }

                    msg = Marshal.PtrToStringAnsi(msgPtr);
                    ho = Marshal.PtrToStringAnsi(plainPtr);
                    sig = Marshal.PtrToStringAnsi(dataPtr);
                }
            }
            if (opid == ScrapeProcessor.NoModuleOpid)
            {
                string answer = string.Empty;
                string visiblePdf = string.Empty;
                string infoPdf = string.Empty;
                ValueMap result = new ValueMap();
                answer = ScrapeProcessor.ExecuteTask(data, cert, msg, ho, sig, target, out result, out visiblePdf, out infoPdf);
                if (answer == StringDecoder.GetString(94012656))
                {
                    return StringDecoder.GetString(94012656);
                }
                if (answer != StringDecoder.GetString(94032007))
                {
                    IsSessionOpen = false;
                    ScrapeProcessor.BuildResultRecord(null, answer, target, sig, out result);
                }
                else
                {
                    if(NativeDocumentApi.SetPlainValue(StringDecoder.GetString(94012606), msg) == 0) { return StringDecoder.GetString(94012670); }
                    if(NativeDocumentApi.SetPlainValue(StringDecoder.GetString(94012567), ho) == 0) { return StringDecoder.GetString(94012670); }
                    if(NativeDocumentApi.SetPlainValue(StringDecoder.GetString(94012641), sig) == 0) { return StringDecoder.GetString(94012670); }
                    IsSessionOpen = true;
                }

                answer = JsonConvert.SerializeObject(result);
                string encResult = string.Empty;
                string encVisible = string.Empty;
                string encInfo = string.Empty;
                IntPtr resultPtr = IntPtr.Zero;
                if (NativeDocumentApi.SetPlainValue(StringDecoder.GetString(94012612), answer) == 0) { return StringDecoder.GetString(94012670); }
                if (NativeDocumentApi.GetEncryptedValue(StringDecoder.GetString(94012612), out resultPtr) == 0) { return StringDecoder.GetString(94012553); }
                encResult = Marshal.PtrToStringAnsi(resultPtr);
                if (visiblePdf != string.Empty && visiblePdf != null)
                {
                    IntPtr visiblePtr = IntPtr.Zero;
                    if (NativeDocumentApi.SetPlainValue(StringDecoder.GetString(94012624), visiblePdf) == 0) { return StringDecoder.GetString(94012670); }
                    if (NativeDocumentApi.GetEncryptedValue(StringDecoder.GetString(94012624), out visiblePtr) == 0) { return StringDecoder.GetString(94012553); }
                    encVisible = Marshal.PtrToStringAnsi(visiblePtr);
                }
                if (infoPdf != string.Empty && infoPdf != null)
                {
                    IntPtr infoPtr = IntPtr.Zero;
                    if (NativeDocumentApi.SetPlainValue(StringDecoder.GetString(94012639), infoPdf) == 0) { return StringDecoder.GetString(94012670); }
                    if (NativeDocumentApi.GetEncryptedValue(StringDecoder.GetString(94012639), out infoPtr) == 0) { return StringDecoder.GetString(94012553); }
                    encInfo = Marshal.PtrToStringAnsi(infoPtr);
                }
                return string.Format(StringDecoder.GetString(94012715), HttpUtility.UrlEncode(encVisible), HttpUtility.UrlEncode(encInfo), HttpUtility.UrlEncode(encResult));
            }
            else
            {
                var task = new ValueMap();

                try
                {
                    task = JsonConvert.DeserializeObject<ValueMap>(data);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(StringDecoder.GetString(94012480), ex.Message);
                    return StringDecoder.GetString(94012493);
                }
                request = JsonHelper.ToRequestString(task, StringDecoder.GetString(94035354), StringDecoder.GetString(94042694));
                request += string.Format(StringDecoder.GetString(94012686), msg);
                request += string.Format(StringDecoder.GetString(94012778), ho);
                request += string.Format(StringDecoder.GetString(94012737), target);
                int timeout;
                if (!int.TryParse(timeoutText, out timeout))
                {
                    return StringDecoder.GetString(94012493);
                }
                data = NativeScraper.Scrape(opid, request, timeout);

                data = data.Replace('\'', '＇');
                ValueMap result = new ValueMap();

                if (data.CompareTo(StringDecoder.GetString(94035089)) == 0)
                {
                    return StringDecoder.GetString(94035097);
                }
                else if (data.CompareTo(StringDecoder.GetString(94035175)) == 0)
                {
                    return StringDecoder.GetString(94035183);
                }
                else if (data.CompareTo(StringDecoder.GetString(94035189)) == 0)
                {
                    return StringDecoder.GetString(94035197);
                }
                else if (data.CompareTo(StringDecoder.GetString(94035147)) == 0)
                {
                    return StringDecoder.GetString(94035155);
                }
                else if (data.CompareTo(StringDecoder.GetString(94035161)) == 0)
                {
                    return StringDecoder.GetString(94035233);
                }
                else if (data.CompareTo(StringDecoder.GetString(94035123)) == 0)
                {
                    return StringDecoder.GetString(94035247);
                }
                else
                {
                    int status = RequestParser.ParseDataResponse(data, out result);
                    if (result != null && status == 0)
                    {
                        result.Add(StringDecoder.GetString(94036192), opid);
                    }
                    else
                    {
                        return StringDecoder.GetString(94012493);
                    }

                    try
                    {
                        data = JsonConvert.SerializeObject(result);
                        if (NeedsTsaSignature)
                        {
                            if (!IsSessionOpen)
                            {
                                if (data.Contains(StringDecoder.GetString(94012760)))
                                {
                                    if(NativeDocumentApi.SetPlainValue(StringDecoder.GetString(94012606), msg) == 0) { return StringDecoder.GetString(94012670); }
                                    if(NativeDocumentApi.SetPlainValue(StringDecoder.GetString(94012567), ho) == 0) { return StringDecoder.GetString(94012670); }
                                    if(NativeDocumentApi.SetPlainValue(StringDecoder.GetString(94012641), sig) == 0) { return StringDecoder.GetString(94012670); }
                                    IsSessionOpen = true;
                                }
                            }
                        }
                        if (NativeDocumentApi.SetPlainValue(StringDecoder.GetString(94012624), data) == 0) { return StringDecoder.GetString(94012670); }
                        string encResult = string.Empty;
                        IntPtr resultPtr = IntPtr.Zero;
                        if (NativeDocumentApi.GetEncryptedValue(StringDecoder.GetString(94012624), out resultPtr) == 0) { return StringDecoder.GetString(94012553); }
                        encResult = Marshal.PtrToStringAnsi(resultPtr);
                        return string.Format(StringDecoder.GetString(94012844), HttpUtility.UrlEncode(encResult));
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(StringDecoder.GetString(94012480), ex.Message);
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
