/*
 * Exposes functions from four unmanaged libraries (fClient.dll, fClient_finger.dll, OmniConn.dll
 * and OmniDoc.dll) to managed code through one static class. Each private extern declaration binds
 * one exported entry point, and a public static method forwards to it. The class has no fields, so
 * it keeps no state between calls, and it enforces no order in which the native functions are
 * called. Most wrappers pass arguments through unchanged. Some first turn a string into a UTF-16
 * byte array, and some catch any exception, print its message and return 0 or -1 instead of a
 * native result. Pointers that come back through out IntPtr parameters are handed to the caller as
 * they are; FreeMemory is the only release routine declared here.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// Every member is static and no instance state exists, so an instance would add nothing; sealed
/// prevents subclassing.
/// </summary>
public sealed class NativeDocumentApi
{
    /// <summary>
    /// The four trust-path imports name no CallingConvention and so use the platform default, while
    /// every OmniConn and OmniDoc import explicitly asks for Cdecl.
    /// </summary>
    [DllImport("fClient.dll", EntryPoint = "F_Contruct_TrustPath")]
    private static extern int NativeConstructTrustPath();

    /// <summary>
    /// Pairs with NativeConstructTrustPath but binds to a separate library, so each DLL is located
    /// and loaded on its own first call.
    /// </summary>
    [DllImport("fClient_finger.dll", EntryPoint = "F_Contruct_TrustPath_Finger")]
    private static extern int NativeConstructTrustPathFinger();

    [DllImport("fClient.dll", EntryPoint = "F_Destruct_TrustPath")]
    private static extern int NativeDestructTrustPath();

    [DllImport("fClient_finger.dll", EntryPoint = "F_Destruct_TrustPath_Finger")]
    private static extern int NativeDestructTrustPathFinger();

    /// <summary>
    /// No import in this class sets CharSet, so string parameters use the DllImport default of
    /// ANSI; the out string is built by the interop marshaller from the native string the function
    /// returns.
    /// </summary>
    [DllImport("OmniConn.dll", EntryPoint = "oc_init_wkey", CallingConvention = CallingConvention.Cdecl)]
    private static extern int NativeInitWrappedKey(string szServIPAddr, int nServPort, string szServURL, out string pEncAdd);

    [DllImport("OmniConn.dll", EntryPoint = "oc_set_plain", CallingConvention = CallingConvention.Cdecl)]
    private static extern int NativeSetPlainValue(string szKey, string szValue);

    /// <summary>
    /// Unlike InitWrappedKey's out string, the value comes back as a raw pointer, so reading it and
    /// any release are left to the caller.
    /// </summary>
    [DllImport("OmniConn.dll", EntryPoint = "oc_get_plain", CallingConvention = CallingConvention.Cdecl)]
    private static extern int NativeGetPlainValue(string szKey, out System.IntPtr pValue);

    [DllImport("OmniConn.dll", EntryPoint = "oc_set_encrypted", CallingConvention = CallingConvention.Cdecl)]
    private static extern int NativeSetEncryptedValue(string szKey, string szValue);

    [DllImport("OmniConn.dll", EntryPoint = "oc_get_encrypted", CallingConvention = CallingConvention.Cdecl)]
    private static extern int NativeGetEncryptedValue(string szKey, out System.IntPtr pValue);

    /// <summary>
    /// Declared void, so the wrapper has no status to pass on.
    /// </summary>
    [DllImport("OmniConn.dll", EntryPoint = "oc_term", CallingConvention = CallingConvention.Cdecl)]
    private static extern void NativeTerminateConnection();

    [DllImport("OmniConn.dll", EntryPoint = "oc_enc_pubkey", CallingConvention = CallingConvention.Cdecl)]
    private static extern int NativeGetEncryptionPublicKey(string szEncAdd, out int pnPubKeySize);

    [DllImport("OmniDoc.dll", EntryPoint = "OD_Set_License", CallingConvention = CallingConvention.Cdecl)]
    private static extern int NativeSetLicense(string p_szString);

    [DllImport("OmniDoc.dll", EntryPoint = "OD_Struct_Init", CallingConvention = CallingConvention.Cdecl)]
    private static extern int NativeStructInit(out System.IntPtr p_pOut, int p_nBufSize);

    /// <summary>
    /// The rrn argument goes in as a byte array rather than a string, so its encoding is chosen by
    /// the managed wrapper, while the remaining text arguments marshal as ANSI strings.
    /// </summary>
    [DllImport("OmniDoc.dll", EntryPoint = "OD_Check_RRN", CallingConvention = CallingConvention.Cdecl)]
    private static extern int NativeCheckRrn(byte[] p_sz1in_rrn,
    string p_sz1in_name, int p_nFormatMode, string p_sz1in_birthday, int p_n1in_sex, string p_sz1in_date, string p_sz1in_page, string p_sz1in_Addr);

    /// <summary>
    /// The four out values are filled by the native side, and p_struct is an opaque pointer passed
    /// through untouched.
    /// </summary>
    [DllImport("OmniDoc.dll", EntryPoint = "MW24_LoadCaptchaHex", CallingConvention = CallingConvention.Cdecl)]
    private static extern int NativeLoadCaptcha(out string p_strCapBase64, out int p_nSize, out string p_strKey, out string p_strCaptchaText, int p_nCaptchaMod, System.IntPtr p_struct);

    [DllImport("OmniDoc.dll", EntryPoint = "MW24_ReloadCaptchaHex", CallingConvention = CallingConvention.Cdecl)]
    private static extern int NativeReloadCaptcha(out string p_strCapBase64, out int p_nSize, int p_nCaptchaMod, System.IntPtr p_struct);

    [DllImport("OmniDoc.dll", EntryPoint = "MW24_LoadCaptchaAudioHex", CallingConvention = CallingConvention.Cdecl)]
    private static extern int NativeLoadCaptchaAudio(out string p_strCapBase64, out int p_nSize, int p_eCaptError, System.IntPtr p_struct);

    [DllImport("OmniDoc.dll", EntryPoint = "MW24_ReloadCaptchaAudioHex", CallingConvention = CallingConvention.Cdecl)]
    private static extern int NativeReloadCaptchaAudio(out string p_strCapBase64, out int p_nSize, int p_eCaptError, System.IntPtr p_struct);

    /// <summary>
    /// This is the only memory-release export declared in the class.
    /// </summary>
    [DllImport("OmniDoc.dll", EntryPoint = "OD_Mem_Free", CallingConvention = CallingConvention.Cdecl)]
    private static extern int NativeFreeMemory(System.IntPtr p_pMem);

    /// <summary>
    /// Seven of the fourteen parameters are outputs, covering the resolved type, subject DN,
    /// validity days, revocation code and two times.
    /// </summary>
    [DllImport("OmniDoc.dll", EntryPoint = "NTS_Check_Cert", CallingConvention = CallingConvention.Cdecl)]
    private static extern int NativeCheckCert(
    uint p_n1in_cert_type, out uint p_pn1out_cert_type, out string p_pszSubjectDN, out int p_pnValidDay, out uint p_pnRevocationCode, string p_sz1in_cert_file, string p_sz1in_sub_pass,
    string p_sz1in_user_rrn, string p_sz1in_user_nm, string p_sz1in_user_type, string p_sz1in_crl_url, string p_sz1in_ocsp_url, out int p_pn1out_check_time, out int p_pn1out_revok_time);

    /// <summary>
    /// Like the other OD_Struct imports, it takes an out pointer together with a buffer size in
    /// that order.
    /// </summary>
    [DllImport("OmniDoc.dll", EntryPoint = "OD_Struct_Set", CallingConvention = CallingConvention.Cdecl)]
    private static extern int NativeStructSet(out System.IntPtr p_pOut, int p_nBufSize, uint p_n1in_cert_type,
    string p_sz1in_cert_file, string p_sz1in_sub_pass, string p_sz1in_user_rrn, string p_sz1in_user_nm, string p_sz1in_user_type, string p_sz1in_crl_url, string p_sz1in_ocsp_url,
    string p_sz1in_challenge_rn, string p_sz1in_sign_val, string p_sz1in_sign_url, string p_sz1in_verify_url);

    /// <summary>
    /// The int[] is marshalled as a pointer to its first element, so the native side receives no
    /// separate element count.
    /// </summary>
    [DllImport("OmniDoc.dll", EntryPoint = "OD_Cert_Issue", CallingConvention = CallingConvention.Cdecl)]
    private static extern int NativeIssueCert(
    byte[] p_pCAPL, string p_sz1in_kmcert_password, int p_n1in_validDay, string p_sz1in_user_name,
    int p_n1in_cert_type, string p_sz1in_user_rrn, string p_sz1in_user_nm, string p_sz1in_crl_url, string p_sz1in_ocsp_url, int p_n1in_key_size, System.IntPtr p_struct, int[] p_childCertTypes,
    out System.IntPtr p_n1out_json, out System.IntPtr p_n1out_cert);

    [DllImport("OmniDoc.dll", EntryPoint = "OD_Struct_GetCert", CallingConvention = CallingConvention.Cdecl)]
    private static extern int NativeStructGetCert(out System.IntPtr p_pOut, int p_nBufSize, uint p_n1in_cert_type, out System.IntPtr p_sz1out_sign_cert, out int p_n1out_size);

    [DllImport("OmniDoc.dll", EntryPoint = "OD_Struct_Term", CallingConvention = CallingConvention.Cdecl)]
    private static extern int NativeStructTerm(out System.IntPtr p_pOut, int p_nBufSize);

    [DllImport("OmniDoc.dll", EntryPoint = "OD_Struct_GetJson", CallingConvention = CallingConvention.Cdecl)]
    private static extern int NativeStructGetJson(out System.IntPtr p_pOut, int p_nBufSize, uint p_n1in_cert_type, out System.IntPtr p_sz1out_sign_cert);

    /// <summary>
    /// Two int switches, p_nWithJSON and p_nEncType, are passed through, and the result arrives as
    /// a single native pointer.
    /// </summary>
    [DllImport("OmniDoc.dll", EntryPoint = "OD_CERT_Info", CallingConvention = CallingConvention.Cdecl)]
    private static extern int NativeCertInfo(string p_szCertPath,
    byte[] p_pCAPL, string p_szKmPass,
    int p_nWithJSON, int p_nEncType, out System.IntPtr p_ppCertInfo);

    [DllImport("OmniDoc.dll", EntryPoint = "OD_Logout", CallingConvention = CallingConvention.Cdecl)]
    private static extern int NativeLogout(string p_pCertInfo);

    /// <summary>
    /// The certificate and access token each travel with an explicit size argument, and six
    /// separate pointers come back.
    /// </summary>
    [DllImport("OmniDoc.dll", EntryPoint = "OD_Get_Address", CallingConvention = CallingConvention.Cdecl)]
    private static extern int NativeGetAddress(
    byte[] p_pCAPL, string p_pSignCert, int p_nSignCertSize,
    string p_szAccessToken, int p_nAccessTokenSize, string p_szApiId, string p_szClientId, string p_szClientSecret, string p_szUserId, out System.IntPtr p_ppRet_JSON,
    out System.IntPtr p_ppszAccessToken, out System.IntPtr p_ppszZipCode, out System.IntPtr p_ppszAddr1, out System.IntPtr p_ppszAddr2, out System.IntPtr p_ppszAddrDetail);

    [DllImport("OmniDoc.dll", EntryPoint = "OD_Parse_Address", CallingConvention = CallingConvention.Cdecl)]
    private static extern int NativeParseAddress(string p_szUserAddr, out System.IntPtr p_pSigunm_addr, out System.IntPtr p_pEub_myun_addr, out System.IntPtr p_pRoad_nm_addr, out System.IntPtr p_pLand_nm);

    [DllImport("OmniDoc.dll", EntryPoint = "OD_Cert_Validate", CallingConvention = CallingConvention.Cdecl)]
    private static extern int NativeValidateCert(
    byte[] p_pCAPL, string p_pSignCert, int p_nSignCertSize);

    [DllImport("OmniDoc.dll", EntryPoint = "OD_Get_SaupjangList_Ex", CallingConvention = CallingConvention.Cdecl)]
    private static extern int NativeGetSaupjangList(
    byte[] p_pCAPL, string p_pSignCert, int p_nSignCertSize,
    string p_szAccessToken, int p_nAccessTokenSize, string p_szApiId, string p_szClientId, string p_szClientSecret, string p_szUserId, out System.IntPtr p_ppRet_JSON,
    out System.IntPtr p_ppszJuminNoList, out System.IntPtr p_ppszBizNoList, out System.IntPtr p_ppszCompanyList);

    [DllImport("OmniDoc.dll", EntryPoint = "OD_Set_EnvValue", CallingConvention = CallingConvention.Cdecl)]
    private static extern int NativeSetEnvValue(string p_pEnvKey, string p_pEnvValue);

    /// <summary>
    /// Void like NativeTerminateConnection, so no result can be reported.
    /// </summary>
    [DllImport("OmniDoc.dll", EntryPoint = "OD_Set_ThreadMode", CallingConvention = CallingConvention.Cdecl)]
    private static extern void NativeSetThreadMode(int p_n1in);

    [DllImport("OmniDoc.dll", EntryPoint = "OD_Encrypt_Params", CallingConvention = CallingConvention.Cdecl)]
    private static extern int NativeEncryptParams(string p_szInJson, int p_eType, out System.IntPtr p_pszOutJson, out int p_pnOutJsonLen);

    [DllImport("OmniDoc.dll", EntryPoint = "OD_Check_Cert_Password", CallingConvention = CallingConvention.Cdecl)]
    private static extern int NativeCheckCertPassword(
    byte[] p_pCAPL, string p_szCertPath, int p_nCertPathSize, string p_szCertPass, int p_nCertPassSize, string p_szKMCertPass);

    [DllImport("OmniDoc.dll", EntryPoint = "SCOURT_CaptchaHex", CallingConvention = CallingConvention.Cdecl)]
    private static extern int NativeCaptchaHex(out string p_szCaptcha, out int p_pSize);

    [DllImport("OmniDoc.dll", EntryPoint = "SCOURT_CaptchaReloadHex", CallingConvention = CallingConvention.Cdecl)]
    private static extern int NativeCaptchaReloadHex(out string p_szCaptcha, out int p_pSize);

    /// <summary>
    /// Returns the native status as is; this wrapper has no catch, so load or binding exceptions
    /// reach the caller.
    /// </summary>
    public static int ConstructTrustPath()
    {
        return NativeConstructTrustPath();
    }

    public static int ConstructTrustPathFinger()
    {
        return NativeConstructTrustPathFinger();
    }

    public static int DestructTrustPath()
    {
        return NativeDestructTrustPath();
    }

    public static int DestructTrustPathFinger()
    {
        return NativeDestructTrustPathFinger();
    }

    /// <summary>
    /// No try block here either, so a failure to bind OmniConn.dll surfaces as an exception instead
    /// of a status code.
    /// </summary>
    public static int InitWrappedKey(string szServIPAddr, int nServPort, string szServURL, out string pEncAdd)
    {
        return NativeInitWrappedKey(szServIPAddr, nServPort, szServURL, out pEncAdd);
    }

    public static int SetPlainValue(string szKey, string szValue)
    {
        // The catch covers errors from the interop layer, such as DllNotFoundException or
        // EntryPointNotFoundException when the library or export cannot be bound. Only the message
        // is written to the console before the method falls through.
        try
        {
            return NativeSetPlainValue(szKey, szValue);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
        }
        // A caught exception ends here with 0, the same value the native function itself could
        // return, so the console line is the only other trace of the failure.
        return 0;
    }

    public static int GetPlainValue(string szKey, out System.IntPtr pValue)
    {
        // Assigned before the try because C# requires every out parameter to be set on all paths,
        // and the catch path returns without the native call having written it; after a failure
        // the caller sees IntPtr.Zero.
        pValue = System.IntPtr.Zero;
        try
        {
            return NativeGetPlainValue(szKey, out pValue);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
        }
        return 0;
    }

    public static int SetEncryptedValue(string szKey, string szValue)
    {
        try
        {
            return NativeSetEncryptedValue(szKey, szValue);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
        }
        return 0;
    }

    public static int GetEncryptedValue(string szKey, out System.IntPtr pValue)
    {
        // Preset for the same reason as in GetPlainValue, so the exception path hands back
        // IntPtr.Zero.
        pValue = System.IntPtr.Zero;
        try
        {
            return NativeGetEncryptedValue(szKey, out pValue);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
        }
        return 0;
    }

    public static void TerminateConnection()
    {
        NativeTerminateConnection();
    }

    public static int GetEncryptionPublicKey(string szEncAdd, out int pnPubKeySize)
    {
        // Preset so the exception path still assigns the out size, leaving it 0.
        pnPubKeySize = 0;
        try
        {
            return NativeGetEncryptionPublicKey(szEncAdd, out pnPubKeySize);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
        }
        return 0;
    }

    public static int SetLicense(string p_szString)
    {
        try
        {
            // The native status is returned unchanged; only an exception turns into 0.
            int returnCode = NativeSetLicense(p_szString);
            return returnCode;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
        }
        return 0;
    }

    /// <summary>
    /// Plain passthrough with no catch; the handle and buffer size follow the same pattern as the
    /// other Struct methods.
    /// </summary>
    public static int StructInit(out System.IntPtr p_pOut, int p_nBufSize)
    {
        return NativeStructInit(out p_pOut, p_nBufSize);
    }

    public static int CheckRrn(string p_sz1in_rrn, string p_sz1in_name, int p_nFormatMode, string p_sz1in_birthday, int p_n1in_sex, string p_sz1in_date, string p_sz1in_page, string p_sz1in_Addr)
    {
        // Encoded outside the try, so a null rrn throws ArgumentNullException from GetBytes
        // directly to the caller. Encoding.Unicode produces UTF-16 little-endian bytes with no
        // byte-order mark and no terminating zeros: "12" becomes four bytes, 31 00 32 00.
        byte[] rrnBytes = Encoding.Unicode.GetBytes(p_sz1in_rrn);
        try
        {
            return NativeCheckRrn(rrnBytes, p_sz1in_name, p_nFormatMode, p_sz1in_birthday, p_n1in_sex, p_sz1in_date, p_sz1in_page, p_sz1in_Addr);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
        }
        return 0;
    }

    public static int LoadCaptcha(out string p_strCapBase64, out int p_nSize, out string p_strKey, out string p_strCaptchaText, int p_nCaptchaMod, System.IntPtr p_struct)
    {
        // Passthrough with no catch; all four outputs, including the key and text, come back from
        // the native call.
        return NativeLoadCaptcha(out p_strCapBase64, out p_nSize, out p_strKey, out p_strCaptchaText, p_nCaptchaMod, p_struct);
    }

    /// <summary>
    /// The reload variant returns only the encoded data and its size, with no key or text.
    /// </summary>
    public static int ReloadCaptcha(out string p_strCapBase64, out int p_nSize, int p_nCaptchaMod, System.IntPtr p_struct)
    {
        return NativeReloadCaptcha(out p_strCapBase64, out p_nSize, p_nCaptchaMod, p_struct);
    }

    /// <summary>
    /// p_eCaptError is forwarded as a plain int.
    /// </summary>
    public static int LoadCaptchaAudio(out string p_strCapBase64, out int p_nSize, int p_eCaptError, System.IntPtr p_struct)
    {
        return NativeLoadCaptchaAudio(out p_strCapBase64, out p_nSize, p_eCaptError, p_struct);
    }

    public static int ReloadCaptchaAudio(out string p_strCapBase64, out int p_nSize, int p_eCaptError, System.IntPtr p_struct)
    {
        return NativeReloadCaptchaAudio(out p_strCapBase64, out p_nSize, p_eCaptError, p_struct);
    }

    /// <summary>
    /// Pure passthrough with no catch; every output is assigned by the native call.
    /// </summary>
    public static int CheckCert(uint p_n1in_cert_type, out uint p_pn1out_cert_type, out string p_pszSubjectDN, out int p_pnValidDay, out uint p_pnRevocationCode, string p_sz1in_cert_file, string p_sz1in_sub_pass, string p_sz1in_user_rrn, string p_sz1in_user_nm, string p_sz1in_user_type, string p_sz1in_crl_url, string p_sz1in_ocsp_url, out int p_pn1out_check_time, out int p_pn1out_revok_time)
    {
        return NativeCheckCert(p_n1in_cert_type, out p_pn1out_cert_type, out p_pszSubjectDN, out p_pnValidDay, out p_pnRevocationCode, p_sz1in_cert_file, p_sz1in_sub_pass, p_sz1in_user_rrn, p_sz1in_user_nm, p_sz1in_user_type, p_sz1in_crl_url, p_sz1in_ocsp_url, out p_pn1out_check_time, out p_pn1out_revok_time);
    }

    public static int StructSet(System.IntPtr p_pOut, int p_nBufSize, uint p_n1in_cert_type, string p_sz1in_cert_file, string p_sz1in_sub_pass, string p_sz1in_user_rrn, string p_sz1in_user_nm, string p_sz1in_user_type, string p_sz1in_crl_url, string p_sz1in_ocsp_url, string p_sz1in_challenge_rn, string p_sz1in_sign_val, string p_sz1in_sign_url, string p_sz1in_verify_url)
    {
        return NativeStructSet(out p_pOut, p_nBufSize, p_n1in_cert_type, p_sz1in_cert_file, p_sz1in_sub_pass, p_sz1in_user_rrn, p_sz1in_user_nm, p_sz1in_user_type, p_sz1in_crl_url, p_sz1in_ocsp_url, p_sz1in_challenge_rn, p_sz1in_sign_val, p_sz1in_sign_url, p_sz1in_verify_url);
    }

    /// <summary>
    /// The CAPL string is encoded to UTF-16 bytes outside any try, so a null value or a missing
    /// library reaches the caller as an exception, and both output pointers are returned raw.
    /// </summary>
    public static int IssueCert(string p_pCAPL, string p_sz1in_kmcert_password, int p_n1in_validDay, string p_sz1in_user_name, int p_n1in_cert_type, string p_sz1in_user_rrn, string p_sz1in_user_nm, string p_sz1in_crl_url, string p_sz1in_ocsp_url, int p_n1in_key_size, System.IntPtr p_struct, ref int[] p_childCertTypes, out System.IntPtr p_n1out_json, out System.IntPtr p_n1out_cert)
    {
        byte[] caplBytes = Encoding.Unicode.GetBytes(p_pCAPL);
        return NativeIssueCert(caplBytes, p_sz1in_kmcert_password, p_n1in_validDay, p_sz1in_user_name, p_n1in_cert_type, p_sz1in_user_rrn, p_sz1in_user_nm, p_sz1in_crl_url, p_sz1in_ocsp_url, p_n1in_key_size, p_struct, p_childCertTypes, out p_n1out_json, out p_n1out_cert);
    }

    /// <summary>
    /// Returns the certificate pointer together with its size as reported by the native side.
    /// </summary>
    public static int StructGetCert(out System.IntPtr p_pOut, int p_nBufSize, uint p_n1in_cert_type, out System.IntPtr p_sz1out_sign_cert, out int p_n1out_size)
    {
        return NativeStructGetCert(out p_pOut, p_nBufSize, p_n1in_cert_type, out p_sz1out_sign_cert, out p_n1out_size);
    }

    /// <summary>
    /// The wrapper is void, so the int status from OD_Struct_Term is discarded.
    /// </summary>
    public static void StructTerm(out System.IntPtr p_pOut, int p_nBufSize)
    {
        NativeStructTerm(out p_pOut, p_nBufSize);
    }

    /// <summary>
    /// Same shape as StructGetCert but with no size output for the returned pointer.
    /// </summary>
    public static int StructGetJson(out System.IntPtr p_pOut, int p_nBufSize, uint p_n1in_cert_type, out System.IntPtr p_sz1out_sign_cert)
    {
        return NativeStructGetJson(out p_pOut, p_nBufSize, p_n1in_cert_type, out p_sz1out_sign_cert);
    }

    /// <summary>
    /// IntPtr is passed by value, so the caller's variable still holds the old address after the
    /// call, and the native status is dropped.
    /// </summary>
    public static void FreeMemory(System.IntPtr p_pMem)
    {
        NativeFreeMemory(p_pMem);
    }

    /// <summary>
    /// Uses the same UTF-16 byte conversion for CAPL as the other OmniDoc wrappers, with no catch.
    /// </summary>
    public static int CertInfo(string p_szCertPath, string p_pCAPL, string p_szKmPass, int p_nWithJSON, int p_nEncType, out System.IntPtr p_ppCertInfo)
    {
        byte[] caplBytes = Encoding.Unicode.GetBytes(p_pCAPL);
        return NativeCertInfo(p_szCertPath, caplBytes, p_szKmPass, p_nWithJSON, p_nEncType, out p_ppCertInfo);
    }

    /// <summary>
    /// Takes the certificate info as a string and not as the pointer that CertInfo produces, so any
    /// conversion between the two is up to the caller.
    /// </summary>
    public static int Logout(string p_pCertInfo)
    {
        return NativeLogout(p_pCertInfo);
    }

    /// <summary>
    /// The size arguments are forwarded as given, and nothing here checks them against the string
    /// lengths; the six result pointers are neither read nor freed.
    /// </summary>
    public static int GetAddress(string p_pCAPL, string p_pSignCert, int p_nSignCertSize, string p_szAccessToken, int p_nAccessTokenSize, string p_szApiId, string p_szClientId, string p_szClientSecret, string p_szUserId, out System.IntPtr p_ppRet_JSON, out System.IntPtr p_ppszAccessToken, out System.IntPtr p_ppszZipCode, out System.IntPtr p_ppszAddr1, out System.IntPtr p_ppszAddr2, out System.IntPtr p_ppszAddrDetail)
    {
        byte[] caplBytes = Encoding.Unicode.GetBytes(p_pCAPL);
        return NativeGetAddress(caplBytes, p_pSignCert, p_nSignCertSize, p_szAccessToken, p_nAccessTokenSize, p_szApiId, p_szClientId, p_szClientSecret, p_szUserId, out p_ppRet_JSON, out p_ppszAccessToken, out p_ppszZipCode, out p_ppszAddr1, out p_ppszAddr2, out p_ppszAddrDetail);
    }

    /// <summary>
    /// One input string yields four separate output pointers, all returned unconverted.
    /// </summary>
    public static int ParseAddress(string p_szUserAddr, out System.IntPtr p_pSigunm_addr, out System.IntPtr p_pEub_myun_addr, out System.IntPtr p_pRoad_nm_addr, out System.IntPtr p_pLand_nm)
    {
        return NativeParseAddress(p_szUserAddr, out p_pSigunm_addr, out p_pEub_myun_addr, out p_pRoad_nm_addr, out p_pLand_nm);
    }

    /// <summary>
    /// The encoding happens before the try, so only the native call is guarded and a null CAPL
    /// still throws.
    /// </summary>
    public static int ValidateCert(string p_pCAPL, string p_pSignCert, int p_nSignCertSize)
    {
        byte[] caplBytes = Encoding.Unicode.GetBytes(p_pCAPL);
        try
        {
            return NativeValidateCert(caplBytes, p_pSignCert, p_nSignCertSize);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
        }
        // This wrapper and CheckCertPassword use -1 for a caught exception, while the other
        // catching wrappers use 0.
        return -1;
    }

    /// <summary>
    /// Same input layout as GetAddress, but it returns three list pointers plus the JSON pointer.
    /// </summary>
    public static int GetSaupjangList(string p_pCAPL, string p_pSignCert, int p_nSignCertSize, string p_szAccessToken, int p_nAccessTokenSize, string p_szApiId, string p_szClientId, string p_szClientSecret, string p_szUserId, out System.IntPtr p_ppRet_JSON, out System.IntPtr p_ppszJuminNoList, out System.IntPtr p_ppszBizNoList, out System.IntPtr p_ppszCompanyList)
    {
        byte[] caplBytes = Encoding.Unicode.GetBytes(p_pCAPL);
        return NativeGetSaupjangList(caplBytes, p_pSignCert, p_nSignCertSize, p_szAccessToken, p_nAccessTokenSize, p_szApiId, p_szClientId, p_szClientSecret, p_szUserId, out p_ppRet_JSON, out p_ppszJuminNoList, out p_ppszBizNoList, out p_ppszCompanyList);
    }

    /// <summary>
    /// No catch, so a failure to bind OmniDoc.dll surfaces as an exception.
    /// </summary>
    public static int SetEnvValue(string p_pEnvKey, string p_pEnvValue)
    {
        return NativeSetEnvValue(p_pEnvKey, p_pEnvValue);
    }

    /// <summary>
    /// Forwards the int unchanged; with a void native function, the caller gets no status back.
    /// </summary>
    public static void SetThreadMode(int p_n1in)
    {
        NativeSetThreadMode(p_n1in);
    }

    /// <summary>
    /// The output JSON pointer and its length are returned together, so the caller need not scan
    /// for a terminator.
    /// </summary>
    public static int EncryptParams(string p_szInJson, int p_eType, out System.IntPtr p_pszOutJson, out int p_pnOutJsonLen)
    {
        // Both outputs are preset because the catch path returns without the native call having
        // assigned them; after an exception the caller gets a zero pointer and a length of 0.
        p_pszOutJson = System.IntPtr.Zero;
        p_pnOutJsonLen = 0;
        try
        {
            return NativeEncryptParams(p_szInJson, p_eType, out p_pszOutJson, out p_pnOutJsonLen);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
        }
        return 0;
    }

    /// <summary>
    /// The path and password are each passed with an explicit size supplied by the caller, while
    /// the KM password goes without one.
    /// </summary>
    public static int CheckCertPassword(string p_pCAPL, string p_szCertPath, int p_nCertPathSize, string p_szCertPass, int p_nCertPassSize, string p_szKMCertPass)
    {
        byte[] caplBytes = Encoding.Unicode.GetBytes(p_pCAPL);
        try
        {
            return NativeCheckCertPassword(caplBytes, p_szCertPath, p_nCertPathSize, p_szCertPass, p_nCertPassSize, p_szKMCertPass);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
        }
        // Returns -1 when an exception is caught, matching ValidateCert.
        return -1;
    }

    /// <summary>
    /// Unlike LoadCaptcha, this variant takes no struct pointer or mode and returns only the data
    /// and its size.
    /// </summary>
    public static int CaptchaHex(out string p_szCaptcha, out int p_pSize)
    {
        return NativeCaptchaHex(out p_szCaptcha, out p_pSize);
    }

    /// <summary>
    /// Same shape as CaptchaHex, bound to the reload export.
    /// </summary>
    public static int CaptchaReloadHex(out string p_szCaptcha, out int p_pSize)
    {
        return NativeCaptchaReloadHex(out p_szCaptcha, out p_pSize);
    }
}
