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
            SHA256Managed sha = new SHA256Managed();

            Byte[] hash = sha.ComputeHash(file);
            return BitConverter.ToString(hash).Replace(StringDecoder.GetString(94033526), String.Empty);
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
            SHA256Managed sha = new SHA256Managed();

            Byte[] hash = sha.ComputeHash(data);
            return BitConverter.ToString(hash).Replace(StringDecoder.GetString(94033526), String.Empty);
        }
        catch (Exception e)
        {
            Trace.WriteLine(e.ToString());
            return String.Empty;
        }
    }

    public static String ComputeFileHash(string filepath)
    {
        string hash = string.Empty;
        try
        {
            using (var file = System.IO.File.OpenRead(filepath))
            {
                hash = ComputeStreamHash(file);
            }
        }catch(Exception e)
        {
            Trace.WriteLine(e.ToString());
            hash = string.Empty;
        }
        return hash;
    }
}
