/*
 * Moves certificate files between a certificate folder under the current directory and text files
 * the user picks. ExportCertFile gets a path from PickCertFile, whose dialog runs on its own STA
 * thread via ShowDialogOnSta. It checks that the file starts with the certificate name,
 * Base64-decodes the rest and writes the bytes into the folder. PackCertFile reverses this into a
 * timestamped text file in the documents folder. Outcomes are reported as StringDecoder status
 * strings rather than exceptions.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Web;
using System.Threading;

/// <summary>
/// 파일처리 클래스
/// </summary>
internal sealed class CertFileHelper : ServiceBase
{
    #region Fields

    private static readonly string CertFolderName = StringDecoder.GetString(94036860);

    #endregion Fields

    #region Static Methods

    /// <summary>
    /// Returns the URL-decoded plain text, or a fixed status string if CryptoService.Decrypt
    /// throws, so callers must tell that value apart from real output.
    /// </summary>
    public static string TryDecodeValue(string data, string key)
    {
        string decoded = string.Empty;
        try
        {
            decoded = CryptoService.Decrypt(data, key, true);
        }
        catch (Exception)
        {
            return StringDecoder.GetString(94036811);
        }
        return HttpUtility.UrlDecode(decoded);
    }

    /// <summary>
    /// Writes the user's chosen certificate to certName in the certificate folder, overwriting any
    /// existing file. Returns the success status, PickCertFile's own status, or a failure status
    /// for a header mismatch, a missing file, an I/O error or bad Base64.
    /// </summary>
    public static string ExportCertFile(string certName)
    {
        string content = string.Empty;
        string header = string.Empty;
        string targetPath = string.Format(StringDecoder.GetString(94036817), GetCertDirectory(), certName);
        Console.WriteLine(StringDecoder.GetString(94035089));
        string selectedPath = PickCertFile();
        Console.WriteLine(StringDecoder.GetString(94035175));
        byte[] data;
        // A three-character result is taken as a status from PickCertFile rather than a path, and
        // is passed straight back to the caller.
        bool isErrorCode = selectedPath.Length == 3;
        string result;
        if (isErrorCode)
        {
            result = selectedPath;
        }
        else
        {
            data = null;
            try
            {
                FileInfo info = new FileInfo(selectedPath);
                if (info.Exists)
                {
                    data = File.ReadAllBytes(selectedPath);
                    content = Encoding.Default.GetString(data).TrimStart('\uFEFF'); // Mono: Encoding.Default 는 BOM 을 붙임
                    // The first eight characters must equal certName. A file starting "ABCDEFGH"
                    // matches only certName "ABCDEFGH", so a name of another length matches only
                    // when the whole file is that short.
                    header = Left(content, 8);
                    if (header != certName)
                    {
                        return StringDecoder.GetString(94036903);
                    }
                    // Replace removes every occurrence of the header text, not only the prefix.
                    // Convert.FromBase64String ignores whitespace such as a trailing line break,
                    // and invalid text raises the FormatException caught below.
                    content = content.Replace(header, string.Empty);
                    data = Convert.FromBase64String(content);
                }
                else
                {
                    return StringDecoder.GetString(94036909);
                }
                // A missing certificate folder raises DirectoryNotFoundException, a subtype of
                // IOException, so it ends in the failure status.
                File.WriteAllBytes(targetPath, data);
            }
            catch (IOException)
            {
                return StringDecoder.GetString(94036811);
            }
            catch (FormatException)
            {
                return StringDecoder.GetString(94036811);
            }
            result = StringDecoder.GetString(94032007);
        }
        return result;
    }

    //======================================================================
    public static string PackCertFile(string certName, string fileName, out string outputPath)
    {
        // outputPath is assigned before the try block, so the caller receives it even when packing
        // fails.
        string certPath = string.Format(StringDecoder.GetString(94036817), GetCertDirectory(), certName);
        string pathFormat = StringDecoder.GetString(94036923);
        string documentsPath = GetDocumentsPath();
        outputPath = string.Format(pathFormat, documentsPath, fileName, DateTime.Now.ToString(StringDecoder.GetString(94036877)));
        byte[] data = null;
        try
        {
            FileInfo info = new FileInfo(certPath);
            if (info.Exists)
            {
                data = File.ReadAllBytes(certPath);
            }
            else
            {
                return StringDecoder.GetString(94036909);
            }
            // ExportCertFile expects such text to begin with the eight-character name followed by
            // Base64.
            string content = string.Format(StringDecoder.GetString(94042804), certName, Convert.ToBase64String(data));
            WriteTextFile(outputPath, content);
        }
        catch (IOException)
        {
            return StringDecoder.GetString(94036811);
        }
        return StringDecoder.GetString(94032007);
    }

    /// <summary>
    /// Creates or truncates the file and writes the content plus a line break in Encoding.Default,
    /// the encoding ExportCertFile reads with.
    /// </summary>
    private static void WriteTextFile(string path, string content)
    {
        using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
        using (StreamWriter writer = new StreamWriter(stream, Encoding.Default))
        {
            writer.WriteLine(content);
            writer.Flush();
            writer.Close();
            stream.Close();
        }
    }

    //======================================================================
    //  인증서 경로 
    internal static string GetCertDirectory()
    {
        return string.Format(StringDecoder.GetString(94032839), Directory.GetCurrentDirectory(), CertFolderName);
    }

    //======================================================================
    private static string GetDocumentsPath()
    {
        return string.Format(StringDecoder.GetString(94036892), Environment.GetFolderPath(Environment.SpecialFolder.Personal));
    }

    //======================================================================
    private static string Right(string text, int length)
    {
        if (length > text.Length)
        {
            length = text.Length;
        }
        return text.Substring(text.Length - length, length);
    }

    //======================================================================
    private static string Left(string text, int length)
    {
        // Clamps length to the text, so Left("abc", 8) returns "abc"; length must not be negative,
        // or Substring throws.
        if (length > text.Length)
        {
            length = text.Length;
        }
        return text.Substring(0, length);
    }

    //======================================================================
    public static string PickCertFile()
    {
        string result;
        try
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.InitializeLifetimeService();
            dialog.Filter = StringDecoder.GetString(94036970);
            dialog.Title = StringDecoder.GetString(94036935);
            // WinForms file dialogs need a single-threaded apartment, so the dialog goes through
            // ShowDialogOnSta instead of running on a calling thread that may be MTA.
            DialogResult dialogResult = ShowDialogOnSta(dialog);
            if (dialogResult == DialogResult.OK)
            {
                result = dialog.FileName;
            }
            else
            {
                result = StringDecoder.GetString(94036956);
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
            result = StringDecoder.GetString(94036811);
        }
        return result;
    }

    //======================================================================
    public static DialogResult ShowDialogOnSta(FileDialog dialog)
    {
        // Blocks the caller in Join until the dialog closes, then returns the outcome
        // FileDialogRunner recorded. The catch covers only creating and starting the thread, and
        // any error there is just printed.
        FileDialogRunner runner = new FileDialogRunner();
        try
        {
            runner.Dialog = dialog;
            Thread thread = new Thread(runner.ShowFileDialog);
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
        }
        return runner.DialogOutcome;
    }

    #endregion Static Methods
}
