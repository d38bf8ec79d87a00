using System;
using System.Security.Cryptography;
using System.Text;

//============================================================================================
// StringCipher.EncryptAuto 가 보낸 값(AES-128 CBC)을 푼다. isHex: 키와 값이 16진 문자열(IV = 키).
// DecryptAuto 와 달리 잘못된 입력에서 예외를 던진다 (CertFileHelper.TryDecodeValue 가 오류값으로 바꾼다).
public sealed class CryptoService
{
    public static string Decrypt(string data, string key, bool isHex)
    {
        using (RijndaelManaged aes = new RijndaelManaged { Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7 })
        {
            byte[] keyBytes = isHex ? StringCipher.HexToBytes(key) : Encoding.UTF8.GetBytes(key);
            byte[] bytes = isHex ? StringCipher.HexToBytes(data) : Convert.FromBase64String(data);
            using (ICryptoTransform transform = aes.CreateDecryptor(keyBytes, isHex ? keyBytes : new byte[16]))
            {
                return Encoding.UTF8.GetString(transform.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }
    }
}
