using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;

// 인증서 폴더 (CertFileHelper.GetCertDirectory) 의 인증서를 읽는다.
public sealed class CertificateTools
{
    // 인증서 값(폴더 안의 파일 이름)의 이름(주체 CN)
    public static string GetCertName(string cert)
    {
        try
        {
            return new X509Certificate2(Path.Combine(CertFileHelper.GetCertDirectory(), cert)).GetNameInfo(X509NameType.SimpleName, false);
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    // 발급자별 인증서 목록: 발급자 -> List<ValueMap>{이름, 만료일, 값}
    public static string GetCertListByIssuer(out ValueMap result)
    {
        result = new ValueMap();
        string folder = CertFileHelper.GetCertDirectory();
        foreach (string path in Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0])
        {
            X509Certificate2 cert;
            try
            {
                cert = new X509Certificate2(path);
            }
            catch (Exception)
            {
                continue;
            }
            string issuer = cert.GetNameInfo(X509NameType.SimpleName, true);
            if (!result.ContainsKey(issuer))
            {
                result.Add(issuer, new List<ValueMap>());
            }
            ((List<ValueMap>)result[issuer]).Add(new ValueMap
            {
                { StringDecoder.GetString(94032092), cert.GetNameInfo(X509NameType.SimpleName, false) },
                { StringDecoder.GetString(94032171), cert.NotAfter.ToString("yyyy-MM-dd HH:mm:ss") },
                { StringDecoder.GetString(94032133), Path.GetFileName(path) }
            });
        }
        return StringDecoder.GetString(94032007);
    }
}
