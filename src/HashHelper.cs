using System;
using System.Security.Cryptography;
using System.IO;
using System.Diagnostics;

// ハッシュ
public sealed class HashHelper
{
    public static String ComputeStreamHash(Stream file)
    {
        try
        {
            SHA256Managed engerCryptoService = new SHA256Managed();

            Byte[] hash = engerCryptoService.ComputeHash(file);
            string ret = BitConverter.ToString(hash).Replace(StringDecoder.GetString(94033526), String.Empty);

            return ret;
        }
        catch (Exception e)
        {
            Trace.WriteLine(e.ToString());
            return String.Empty;
        }
    }

    public static String ComputeBytesHash(byte[] data)
    {
        try
        {
            SHA256Managed engerCryptoService = new SHA256Managed();

            Byte[] hash = engerCryptoService.ComputeHash(data);
            string ret = BitConverter.ToString(hash).Replace(StringDecoder.GetString(94033526), String.Empty);

            return ret;
        }
        catch (Exception e)
        {
            Trace.WriteLine(e.ToString());
            return String.Empty;
        }
    }

    public static String ComputeFileHash(string filepath)
    {
        string HashString = string.Empty;
        try
        {
            using (var file = System.IO.File.OpenRead(filepath))
            {
                HashString = ComputeStreamHash(file);
            }
        }catch(Exception e)
        {
            Trace.WriteLine(e.ToString());
            HashString = string.Empty;
        }
        return HashString;
    }
}
