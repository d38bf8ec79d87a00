/*
 * Wraps entry points of a native certificate library for encryption, decryption, certificate
 * import and random key creation. Each public method calls one import and copies the returned ANSI
 * C string into a managed string with Marshal.PtrToStringAnsi. It then calls L_MemoryRelease and
 * returns the copy. The release must come after the copy, because the managed string is the only
 * result kept.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

//##################################################################################
//##################################################################################
//##################################################################################
public sealed class NativeCertBridge
{
    #region Methods

    /// <summary>
    /// With no CharSet given, DllImport marshals string arguments as ANSI, so characters outside
    /// the system code page may not survive the call.
    /// </summary>
    [DllImport("BTWCert.dll")]
    private static extern System.IntPtr L_DecryptWSKitE2E(string data, string key, string target);

    #endregion Methods

    #region Methods

    [DllImport("BTWCert.dll")]
    private static extern System.IntPtr L_ImportCert(string data, string key);

    #endregion Methods

    #region Methods

    /// <summary>
    /// Takes no pointer, and every wrapper calls it right after copying its result, so no wrapper
    /// may touch its pointer afterwards.
    /// </summary>
    [DllImport("BTWCert.dll")]
    private static extern void L_MemoryRelease();

    #endregion Methods

    #region Methods

    [DllImport("BTWCert.dll")]
    private static extern System.IntPtr L_getRandomKey();

    #endregion Methods

    #region Methods

    [DllImport("BTWCert.dll")]
    private static extern System.IntPtr L_EncryptWSKitE2E_ex(string data, string key);

    #endregion Methods

    #region Methods

    [DllImport("BTWCert.dll")]
    private static extern System.IntPtr L_DecryptWSKitE2E_ex(string data, string key, string target);

    #endregion Methods

    #region Methods

    [DllImport("BTWCert.dll")]
    private static extern System.IntPtr L_encrypt_ex(string data, string key);

    #endregion Methods

    #region Methods

    [DllImport("BTWCert.dll")]
    private static extern System.IntPtr L_decrypt_ex(string data, string key);

    #endregion Methods

    #region Methods

    //============================================================================================
    public static string DecryptWithKit(string data, string key, string target)
    {
        IntPtr pointer = L_DecryptWSKitE2E(data, key, target);
        // PtrToStringAnsi returns null for a null pointer, so callers can get null as well as
        // text.
        string text = Marshal.PtrToStringAnsi(pointer);
        // Must stay after the copy; swapping these two lines would read the buffer after
        // L_MemoryRelease.
        ReleaseNativeMemory();
        return text;
    }

    //======================================================================
    public static string ImportCertificate(string data, string key)
    {
        System.IntPtr pointer = L_ImportCert(data, key);
        string text = Marshal.PtrToStringAnsi(pointer);
        ReleaseNativeMemory();
        return text;
    }

    //======================================================================
    public static void ReleaseNativeMemory()
    {
        L_MemoryRelease();
    }

    //======================================================================
    //  업무상관련 고유키
    public static string GenerateRandomKey()
    {
        // KeyExchange rejects empty or one-character results from this call.
        System.IntPtr pointer = L_getRandomKey();
        string text = Marshal.PtrToStringAnsi(pointer);
        ReleaseNativeMemory();
        return text;
    }

    //============================================================================================
    public static string EncryptWithKitEx(string data, string key)
    {
        // KeyExchange passes HostService.Origin as key here and URL-encodes the result before
        // sending it.
        System.IntPtr pointer = L_EncryptWSKitE2E_ex(data, key);
        string text = Marshal.PtrToStringAnsi(pointer);
        ReleaseNativeMemory();
        return text;
    }

    //============================================================================================
    public static string DecryptWithKitEx(string data, string key, string target)
    {
        IntPtr pointer = L_DecryptWSKitE2E_ex(data, key, target);
        string text = Marshal.PtrToStringAnsi(pointer);
        ReleaseNativeMemory();
        return text;
    }

    //============================================================================================
    public static string EncryptWithKey(string data, string key)
    {
        // KeyExchange passes SessionKey here to encrypt serialized JSON response bodies.
        System.IntPtr pointer = L_encrypt_ex(data, key);
        string text = Marshal.PtrToStringAnsi(pointer);
        ReleaseNativeMemory();
        return text;
    }

    //============================================================================================
    public static string DecryptWithKey(string data, string key)
    {
        System.IntPtr pointer = L_decrypt_ex(data, key);
        string text = Marshal.PtrToStringAnsi(pointer);
        ReleaseNativeMemory();
        return text;
    }

    #endregion Methods
}
