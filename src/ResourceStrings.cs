using System;

public sealed class ResourceStrings
{
    public static readonly string BxbProduct = "bxb";                               // CertificateDialog: 避险宝 제품
    public static readonly string SessionEncryptType = "SESSION";                   // 암호 방식: KeyExchange 세션 키
    public static readonly string ProxyRequestType = "proxy";                       // HostService.RequestType: 프록시 요청
    public static readonly string DatabaseTarget = "db";                            // PayloadParser 대상: 저장된 값으로 바꿈
    public static readonly string Aes256EncryptType = "AES256";                     // 암호 방식: AES-256
    public static readonly string Aes128EncryptType = "AES128";                     // 암호 방식: AES-128
    public static readonly string Aes128BatchEncryptType = "AES128B";               // 암호 방식: AES-128 키, 일괄 데이터
    public static readonly string VerifyRequestType = "verify";                     // DatabaseManager 요청 종류: 확인용 PIN 그림
}
