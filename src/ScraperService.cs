using System;
using System.Collections.Generic;

public sealed class ScraperService
{
    // 사용자 인증서 목록을 머리 기록(BuildHeaderRecord) 모양으로: 목록 항목은 {이름, 만료일, 값}
    public static string ListCertificates(out ValueMap result)
    {
        ValueMap groups;
        string code = CertificateTools.GetCertListByIssuer(out groups);
        List<ValueMap> list = new List<ValueMap>();
        foreach (KeyValuePair<string, object> group in groups)
        {
            foreach (ValueMap cert in (List<ValueMap>)group.Value)
            {
                list.Add(new ValueMap
                {
                    { StringDecoder.GetString(94034601), cert.GetString(StringDecoder.GetString(94032092)) },
                    { StringDecoder.GetString(94043989), cert.GetString(StringDecoder.GetString(94032171)) },
                    { StringDecoder.GetString(94032133), cert.GetString(StringDecoder.GetString(94032133)) }
                });
            }
        }
        PayloadParser.BuildHeaderRecord(out result, StringDecoder.GetString(94040227), StringDecoder.GetString(94011776), list);
        return code;
    }
}
