/*
 * Checks files in the current directory against SHA-512 checksums kept in an encrypted manifest.
 * WriteManifest hashes a list of names and stores "name,hash" entries joined by '^' through
 * WriteProtectedFile, and LoadManifest decrypts and splits that file again. IsIntegrityValid
 * checks one file and VerifyAllFiles checks every entry; both return false when the manifest is
 * missing or unreadable. Names must not contain ',' or '^', and every entry needs a comma, because
 * the separators are not escaped.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

/// <summary>
///  파일 체크섬 무결성 검사
/// </summary>
internal sealed class IntegrityChecker
{
    #region Static Methods

    /// <summary>
    /// Uses the first entry whose path equals fileName's path, and an unlisted file gives false.
    /// The two paths come from different StringDecoder formats, so they match only if both formats
    /// give the same text for a name.
    /// </summary>
    public static bool IsIntegrityValid(string fileName)
    {
        string[] entries = LoadManifest();
        bool hasEntries = entries != null;
        bool result = false;
        if (hasEntries)
        {
            for (int index = 0; index < entries.Length; index++)
            {
                string[] parts = entries[index].Split(new char[] { ',' });
                string listedPath = Directory.GetCurrentDirectory();
                listedPath = string.Format(StringDecoder.GetString(94032839), listedPath, parts[0]);
                string targetPath = Directory.GetCurrentDirectory();
                targetPath = string.Format(StringDecoder.GetString(94032205), targetPath, fileName);
                bool isTarget = targetPath.Equals(listedPath);
                if (isTarget)
                {
                    string hash = ComputeSha512(listedPath);
                    result = parts[1].Equals(hash);
                    break;
                }
            }
        }
        return result;
    }

    public static bool VerifyAllFiles()
    {
        string[] entries = LoadManifest();
        bool hasEntries = entries != null;
        if (!hasEntries)
        {
            return false;
        }
        for (int index = 0; index < entries.Length; index++)
        {
            string[] parts = entries[index].Split(new char[] { ',' });
            string path = Directory.GetCurrentDirectory();
            path = string.Format(StringDecoder.GetString(94032839), path, parts[0]);
            // A listed file that is missing hashes to an empty string, so it passes only if it was
            // also missing when the manifest was written.
            string hash = ComputeSha512(path);
            bool mismatch = !parts[1].Equals(hash);
            if (mismatch)
            {
                return false;
            }
        }
        return true;
    }

    //======================================================================
    // 파일 SHA512 체크섬 생성
    public static string ComputeSha512(string path)
    {
        bool missing = !File.Exists(path);
        if (missing)
        {
            return string.Empty;
        }
        using (FileStream stream = File.OpenRead(path))
        using (SHA512 sha = new SHA512CryptoServiceProvider())
        {
            byte[] hash = sha.ComputeHash(stream);
            // BitConverter.ToString gives uppercase hex pairs joined by hyphens, such as "0A-FF".
            // The manifest comparison is case-sensitive, so stored hashes must be in the same
            // form.
            return BitConverter.ToString(hash).Replace(StringDecoder.GetString(94033526), string.Empty);
        }
    }

    //======================================================================
    // checksum 문자열 암호화 및 저장 
    public static void WriteProtectedFile(string content)
    {
        string fileName = StringDecoder.GetString(94034461);
        string path = Directory.GetCurrentDirectory();
        path = string.Format(StringDecoder.GetString(94032839), path, fileName);
        // LoadManifest must pass the same two StringDecoder values to StringCipher.DecryptBytes to
        // read this file back.
        StringCipher.EncryptToFile(StringDecoder.GetString(94034543), StringDecoder.GetString(94034518), System.Text.Encoding.UTF8.GetBytes(content), path);
    }

    //======================================================================
    // 빌드 후 단계: 목록의 파일 체크섬을 암호화된 manifest 로 기록
    public static void WriteManifest(string[] fileNames)
    {
        string[] entries = new string[fileNames.Length];
        for (int index = 0; index < fileNames.Length; index++)
        {
            string path = string.Format(StringDecoder.GetString(94032839), Directory.GetCurrentDirectory(), fileNames[index]);
            entries[index] = fileNames[index] + "," + ComputeSha512(path);
        }
        // Entries keep the order of fileNames, and VerifyAllFiles stops at the first mismatch in
        // that order.
        WriteProtectedFile(string.Join("^", entries));
    }

    //======================================================================
    // 암호화된 checksum 문자열 복호화 
    public static string[] LoadManifest()
    {
        // Returns null for a missing file, for a null result from DecryptBytes, or for any
        // exception, so callers cannot tell these cases apart.
        string[] entries;
        try
        {
            string fileName = StringDecoder.GetString(94034461);
            string directory = Directory.GetCurrentDirectory();
            string path = string.Format(StringDecoder.GetString(94032839), directory, fileName);
            bool missing = !File.Exists(path);
            if (missing)
            {
                entries = null;
            }
            else
            {
                byte[] encrypted = File.ReadAllBytes(path);
                byte[] decrypted = StringCipher.DecryptBytes(StringDecoder.GetString(94034543), StringDecoder.GetString(94034518), encrypted);
                bool failed = decrypted == null;
                if (failed)
                {
                    entries = null;
                }
                else
                {
                    string text = System.Text.Encoding.UTF8.GetString(decrypted);
                    entries = text.Split(new char[] { '^' });
                }
            }
        }
        catch (Exception)
        {
            entries = null;
        }
        return entries;
    }

    #endregion Static Methods
}
