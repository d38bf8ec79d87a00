using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

sealed class StringCipher {
	
	/// <summary>
    /// 加密（AES-256，直接使用密钥与初始化向量）
    /// </summary>
    /// <param name="key">加密秘钥</param>
    /// <param name="iv">初始化向量</param>
    /// <param name="originalString">明文</param>
    /// <returns>密文</returns>
    public static string EncryptWithKeyAndIv256(string key, string iv, string originalString)
    {
    	string result;
        using (var crypto = StringCipher.GenCrypto(key, iv, String.Empty, -1, String.Empty))
        {
            result = StringCipher.Encrypt(crypto, originalString, false);
        }
        return result;
    }

    /// <summary>
    /// 加密（使用自定义密码）
    /// </summary>
    /// <param name="customEncryptPwd">自定义密码</param>
    /// <param name="originalString">明文</param>
    /// <returns>密文</returns>
    public static string EncryptWithSalt(string customEncryptPwd, string originalString)
    {
    	string result;
        using (var crypto = StringCipher.GenCrypto(String.Empty, String.Empty, String.Empty, -1, customEncryptPwd))
        {
            result = StringCipher.Encrypt(crypto, originalString, false);
        }
        return result;
    }

    /// <summary>
    /// 加密（由密钥、盐和迭代次数派生密钥）
    /// </summary>
    /// <param name="key">加密秘钥</param>
    /// <param name="iv">初始化向量</param>
    /// <param name="salt">盐</param>
    /// <param name="iterations">迭代强度</param>
    /// <param name="originalString">原始字符串</param>
    /// <returns>密文</returns>
    public static string EncryptWithDerivedKey(string key, string iv, string salt, int iterations, string originalString)
    {
    	string result;
        using (var crypto = StringCipher.GenCrypto(key, iv, salt, iterations, String.Empty))
        {
            result = StringCipher.Encrypt(crypto, originalString, false);
        }
        return result;
    }

    /// <summary>
    /// 加密文件
    /// </summary>
    /// <param name="key">加密秘钥</param>
    /// <param name="iv">初始化向量</param>
    /// <param name="bytesToBeEncrypted">明文文件数据</param>
    /// <param name="outputFile">密文文件输出路径</param>
    public static void EncryptToFile(string key, string iv, byte[] bytesToBeEncrypted, string outputFile)
    {
    	using (var crypto = StringCipher.GenCrypto(key, iv, String.Empty, -1, String.Empty))
        {
            using (var fileStream = new FileStream(outputFile, FileMode.Create))
            {
            	try {
            		using (var encryptor = crypto.CreateEncryptor(crypto.Key, crypto.IV))
		            {
		                using (var cryptoStream = new CryptoStream(fileStream, encryptor, CryptoStreamMode.Write))
		                {
		                    cryptoStream.Write(bytesToBeEncrypted, 0, bytesToBeEncrypted.Length);
		                }
		            }
            	} catch (Exception) {
            		throw;
            	}
            }
        }
    }

    /// <summary>
    /// 解密（AES-256，直接使用密钥与初始化向量）
    /// </summary>
    /// <param name="key">加密秘钥</param>
    /// <param name="iv">初始化向量</param>
    /// <param name="cipherString">密文</param>
    /// <returns>明文</returns>
    public static string DecryptWithKeyAndIv256(string key, string iv, string cipherString)
    {
    	byte[] bytes;
        using (var crypto = StringCipher.GenCrypto(key, iv, String.Empty, -1, String.Empty))
        {
        	bytes = StringCipher.Decrypt(crypto, cipherString, false);
        }
        if (bytes == null)
            return String.Empty;
        return Encoding.UTF8.GetString(bytes);
    }

    /// <summary>
    /// 解密（使用自定义密码）
    /// </summary>
    /// <param name="customEncryptPwd">自定义密码</param>
    /// <param name="cipherString">密文</param>
    /// <returns>明文</returns>
    public static string DecryptWithSalt(string customEncryptPwd, string cipherString)
    {
    	byte[] bytes;
        using (var crypto = StringCipher.GenCrypto(String.Empty, String.Empty, String.Empty, -1, customEncryptPwd))
        {
        	bytes = StringCipher.Decrypt(crypto, cipherString, false);
        }
        if (bytes == null)
            return String.Empty;
        return Encoding.UTF8.GetString(bytes);
    }
    
    /// <summary>
    /// 解密（由密钥、盐和迭代次数派生密钥）
    /// </summary>
    /// <param name="key">加密秘钥</param>
    /// <param name="iv">初始化向量</param>
    /// <param name="salt">盐</param>
    /// <param name="iterations">迭代强度</param>
    /// <param name="cipherString">密文</param>
    /// <returns>明文</returns>
    public static string DecryptWithDerivedKey(string key, string iv, string salt, int iterations, string cipherString)
    {
    	byte[] bytes;
        using (var crypto = StringCipher.GenCrypto(key, iv, salt, iterations, String.Empty))
        {
        	bytes = StringCipher.Decrypt(crypto, cipherString, false);
        }
        if (bytes == null)
            return String.Empty;
        return Encoding.UTF8.GetString(bytes);
    }

    /// <summary>
    /// 解密字节数组
    /// </summary>
    /// <param name="key">加密秘钥</param>
    /// <param name="iv">初始化向量</param>
    /// <param name="bytesOfFile">密文数组</param>
    /// <returns>明文数组，失败时为null</returns>
    public static byte[] DecryptBytes(string key, string iv, byte[] bytesOfFile)
    {
    	using (var crypto = StringCipher.GenCrypto(key, iv, String.Empty, -1, String.Empty))
        {
            using (var ms = new MemoryStream())
            {
                try {
                	using (var decryptor = crypto.CreateDecryptor(crypto.Key, crypto.IV))
		            {
		                using (var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Write))
		                {
		                    cs.Write(bytesOfFile, 0, bytesOfFile.Length);
		                }
		            }
                } catch (Exception) {
                	return null;
                }
                return ms.ToArray();
            }
        }
    }

    /// <summary>
    /// 解密（预设密钥时按Hex处理）
    /// </summary>
    /// <param name="key">加密秘钥</param>
    /// <param name="cipherString">需解密的文本</param>
    /// <returns>明文</returns>
    public static string DecryptAuto(string key, string cipherString)
    {
        var isHex = false;
        var isPreset = key == StringDecoder.GetString(94012271) ||
                       key == StringDecoder.GetString(94012246);
        if (isPreset)
            isHex = true;
        byte[] bytes;
        using (RijndaelManaged crypto = StringCipher.GenCrypto(key, String.Empty, isHex))
        {
            bytes = StringCipher.Decrypt(crypto, cipherString, isHex);
            if (bytes == null)
                return String.Empty;
        }
        return Encoding.UTF8.GetString(bytes);
    }
    
    /// <summary>
    /// 解密（AES-128，直接使用密钥与初始化向量）
    /// </summary>
    /// <param name="key">加密秘钥</param>
    /// <param name="iv">初始化向量</param>
    /// <param name="cipherString">需解密的文本</param>
    /// <returns>明文</returns>
    public static string DecryptWithKeyAndIv128(string key, string iv, string cipherString)
    {
        byte[] bytes;
        using (RijndaelManaged crypto = StringCipher.GenCrypto(key, iv, false))
        {
            bytes = StringCipher.Decrypt(crypto, cipherString, false);
        }
        if (bytes == null)
            return String.Empty;
        return Encoding.UTF8.GetString(bytes);
    }

    /// <summary>
    /// 加密（预设密钥时输出Hex）
    /// </summary>
    /// <param name="key">加密秘钥</param>
    /// <param name="originalString">明文</param>
    /// <returns>密文</returns>
    public static string EncryptAuto(string key, string originalString)
    {
        var isHex = false;
        var isPreset = key == StringDecoder.GetString(94012271) ||
                       key == StringDecoder.GetString(94012246);
        if (isPreset)
            isHex = true;
        using (RijndaelManaged crypto = StringCipher.GenCrypto(key, String.Empty, isHex))
        {
            return StringCipher.Encrypt(crypto, originalString, isHex);
        }
    }

    /// <summary>
    /// 加密（AES-128，直接使用密钥与初始化向量）
    /// </summary>
    /// <param name="key">加密秘钥</param>
    /// <param name="iv">初始化向量</param>
    /// <param name="originalString">明文</param>
    /// <returns>密文</returns>
    public static string EncryptWithKeyAndIv128(string key, string iv, string originalString)
    {
        string result;
        using (RijndaelManaged crypto = StringCipher.GenCrypto(key, iv, false))
        {
            result = StringCipher.Encrypt(crypto, originalString, false);
        }
        return result;
    }

    /// <summary>
    /// 字符串转Hex
    /// </summary>
    /// <param name="hex">字符串</param>
    /// <returns>Hex对象</returns>
    public static byte[] HexToBytes(string hex)
    {
        int length;
        if (hex == null)
            return null;
        if ((length = hex.Length) % 2 == 1)
            return null;
        var outBytes = new byte[length / 2];
        try
        {
            for (var i = 0; i < length / 2; i++)
            {
                outBytes[i] = (byte) Int32.Parse(hex.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);
            }
        }
        catch (Exception)
        {
        }

        return outBytes;
    }
    
    /// <summary>
    /// Hex字符串转byte[]
    /// </summary>
    /// <param name="hexString">hex字符串</param>
    /// <returns>符合HEX规范的byte[]数组</returns>
    private static byte[] GetHexBytes(string hexString)
    {
        var byteResult = new byte[0];
        if (!String.IsNullOrEmpty(hexString) && hexString.Length % 2 == 0)
        {
            byteResult = System.Runtime.Remoting.Metadata.W3cXsd2001.SoapHexBinary.Parse(hexString).Value;
        }

        return byteResult;
    }

    /// <summary>
    /// 生成加密算法（AES-128）
    /// </summary>
    /// <param name="encryptKey">加密秘钥</param>
    /// <param name="iv">初始化向量</param>
    /// <param name="isHex">是否为hex</param>
    /// <returns>加密算法对象</returns>
    private static RijndaelManaged GenCrypto(string encryptKey, string iv, bool isHex)
    {
        var crypto = new RijndaelManaged
        {
            KeySize = 128,
            BlockSize = 128,
            Mode = CipherMode.CBC,
            Padding = PaddingMode.PKCS7
        };
        if (isHex)
        {
            crypto.Key = HexToBytes(encryptKey);
            crypto.IV = crypto.Key;
        }
        else
        {
            crypto.Key = Encoding.UTF8.GetBytes(encryptKey);
            if (iv == String.Empty)
                crypto.IV = new byte[16];
            else
                crypto.IV = Encoding.UTF8.GetBytes(iv);
        }

        return crypto;
    }

    /// <summary>
    /// 生成加密算法（AES-256）
    /// </summary>
    /// <param name="key">加密秘钥</param>
    /// <param name="iv">初始化向量</param>
    /// <param name="salt">盐</param>
    /// <param name="iterations">迭代强度，-1表示不使用</param>
    /// <param name="customEncryptPwd">自定义密码</param>
    /// <returns>加密算法对象</returns>
    private static RijndaelManaged GenCrypto(string key, string iv, string salt, int iterations, string customEncryptPwd)
    {
        var crypto = new RijndaelManaged
        {
            KeySize = 256,
            BlockSize = 128,
            Mode = CipherMode.CBC,
            Padding = PaddingMode.PKCS7
        };
        var useKeyAndIv = key != String.Empty && iv != String.Empty && salt == String.Empty &&
                          iterations == -1 && customEncryptPwd == String.Empty;
        if (useKeyAndIv)
        {
            crypto.Key = Encoding.UTF8.GetBytes(key);
            crypto.IV = Encoding.UTF8.GetBytes(iv);
        }
        else if (customEncryptPwd != String.Empty)
        {
            byte[] hashByte;
            using (var sha = new SHA256Managed())
            {
                hashByte = sha.ComputeHash(Encoding.UTF8.GetBytes(customEncryptPwd.Length.ToString()));
            }

            byte[] derivedKey;
            byte[] derivedIv;
            using (var rfc = new Rfc2898DeriveBytes(customEncryptPwd, hashByte))
            {
                derivedKey = rfc.GetBytes(crypto.KeySize / 8);
                derivedIv = rfc.GetBytes(crypto.BlockSize / 8);
            }

            crypto.Key = derivedKey;
            crypto.IV = derivedIv;
        }
        else if (key != String.Empty && iv != String.Empty && salt != String.Empty && iterations > -1)
        {
            byte[] keyBytes = Encoding.UTF8.GetBytes(key);
            byte[] ivBytes = Encoding.UTF8.GetBytes(iv);
            byte[] saltBytes = Encoding.UTF8.GetBytes(salt);
            byte[] derivedKey;
            using (var rfc = new Rfc2898DeriveBytes(keyBytes, saltBytes, iterations))
            {
                derivedKey = rfc.GetBytes(crypto.KeySize / 8);
            }

            crypto.Key = derivedKey;
            crypto.IV = ivBytes;
        }
        else if (key != String.Empty && iv == String.Empty && salt == String.Empty &&
                 iterations == -1 && customEncryptPwd == String.Empty)
        {
            crypto.Key = Encoding.UTF8.GetBytes(key);
            crypto.IV = new byte[16];
        }

        return crypto;
    }

    /// <summary>
    /// 明文字符串加密
    /// </summary>
    /// <param name="crypto">加密算法对象</param>
    /// <param name="originalString">明文</param>
    /// <param name="isHex">是否输出Hex</param>
    /// <returns>密文</returns>
    private static string Encrypt(RijndaelManaged crypto, string originalString, bool isHex)
    {
        byte[] encryptedBytes;
        using (var ms = new MemoryStream())
        {
            try
            {
                using (var encryptor = crypto.CreateEncryptor(crypto.Key, crypto.IV))
                {
                    using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                    {
                        var plainBytes = Encoding.UTF8.GetBytes(originalString);
                        cs.Write(plainBytes, 0, plainBytes.Length);
                    }
                }
            }
            catch (Exception)
            {
                return String.Empty;
            }

            encryptedBytes = ms.ToArray();
        }

        if (isHex)
        {
            var hex = String.Empty;
            foreach (var b in encryptedBytes)
            {
                hex += String.Format(StringDecoder.GetString(94032013), b);
            }

            return hex.ToLower();
        }

        return Convert.ToBase64String(encryptedBytes);
    }

    /// <summary>
    /// 解密成字节
    /// </summary>
    /// <param name="crypto">加密算法对象</param>
    /// <param name="cipherString">密文</param>
    /// <param name="isHex">是否为Hex</param>
    /// <returns>明文字节，失败时为null</returns>
    private static byte[] Decrypt(RijndaelManaged crypto, string cipherString, bool isHex)
    {
        using (var ms = new MemoryStream())
        {
            try
            {
                using (var decryptor = crypto.CreateDecryptor(crypto.Key, crypto.IV))
                {
                    using (var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Write))
                    {
                        byte[] cipherBytes = null;
                        if (isHex)
                            cipherBytes = GetHexBytes(cipherString);
                        else
                            cipherBytes = Convert.FromBase64String(cipherString);
                        cs.Write(cipherBytes, 0, cipherBytes.Length);
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }

            return ms.ToArray();
        }
    }
    
}
