using System;
using Newtonsoft.Json;

// 스크래퍼 모듈(opid) 없이 이 프로그램 안에서 스크래핑 작업을 돌린다.
public sealed class ScrapeProcessor
{
    // 모듈 없음을 뜻하는 opid 값
    public static readonly string NoModuleOpid = string.Empty;
    // TSA 주소를 담는 요청 JSON 키 (ActivationHandler 가 찾는 표시 "키" 의 이름)
    public static readonly string TsaAddressKey = StringDecoder.GetString(94012507).Trim('"');
    // 요청이 TSA 서명(지문 인증서 창)을 필요로 하는지
    public static bool NeedsTsaSignature;

    public static string ParseScrapeOptions(string json)
    {
        ValueMap task;
        try
        {
            task = JsonConvert.DeserializeObject<ValueMap>(json);
        }
        catch (Exception)
        {
            return StringDecoder.GetString(94012493);
        }
        if (task == null)
        {
            return StringDecoder.GetString(94012493);
        }
        NeedsTsaSignature = task.GetString(TsaAddressKey).Length > 0;
        return StringDecoder.GetString(94032007);
    }

    // 요청 JSON 과 서명된 메시지로 엔진에 작업을 맡기고 응답을 결과 표로 읽는다.
    public static string ExecuteTask(string request, string cert, string msg, string ho, string sig, string query, out ValueMap result, out string visiblePdf, out string infoPdf)
    {
        result = null;
        visiblePdf = string.Empty;
        infoPdf = string.Empty;
        string separator = StringDecoder.GetString(94035354);
        string joiner = StringDecoder.GetString(94042694);
        string text = JsonHelper.ToRequestString(JsonConvert.DeserializeObject<ValueMap>(request), separator, joiner);
        if (!string.IsNullOrEmpty(cert))
        {
            text += StringDecoder.GetString(94012427) + separator + cert + joiner;
        }
        text += string.Format(StringDecoder.GetString(94012686), msg);
        text += string.Format(StringDecoder.GetString(94012778), ho);
        text += string.Format(StringDecoder.GetString(94012737), query);
        string answer = NativeScraper.Scrape(NoModuleOpid, text, int.Parse(StringDecoder.GetString(94042753)));
        if (string.IsNullOrEmpty(answer))
        {
            return StringDecoder.GetString(94012656);
        }
        ValueMap data;
        if (RequestParser.ParseDataResponse(answer, out data) != 0 || data == null)
        {
            return answer;
        }
        data.Add(StringDecoder.GetString(94036192), NoModuleOpid);
        result = data;
        object[] rows = data.GetOrNull(StringDecoder.GetString(94035308)) as object[];
        ValueMap row = rows != null && rows.Length > 0 ? rows[0] as ValueMap : null;
        if (row != null)
        {
            visiblePdf = row.GetString(StringDecoder.GetString(94012624));
            infoPdf = row.GetString(StringDecoder.GetString(94012639));
        }
        return data.GetString(StringDecoder.GetString(94035203));
    }

    // 실패한 작업의 결과 기록 (PayloadParser.CreateResultRecord 와 같은 모양)
    public static void BuildResultRecord(object source, string code, string query, string sig, out ValueMap result)
    {
        result = PayloadParser.CreateResultRecord(StringDecoder.GetString(94040133), code, string.Empty, query, sig, source);
    }
}
