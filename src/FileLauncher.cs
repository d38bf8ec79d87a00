/*
 * Copies files from one folder into a folder under the current directory if the latter is missing,
 * then starts a process on a URL read from the given file. The outcome is returned as a status
 * string and recorded as three ValueMap entries: status, an empty field and a third value.
 */
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;

internal sealed class FileLauncher : ServiceBase
{
    public static string LaunchFile(string filePath, out ValueMap values)
    {
        values = new ValueMap();

        string publicDirectory = StringDecoder.GetString(94012863);
        string certDirectory = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), StringDecoder.GetString(94036860));

        System.IO.DirectoryInfo directory = new System.IO.DirectoryInfo(certDirectory);
        // Seeding runs only when the folder is first created; an existing folder gets no copies,
        // so later source changes are never picked up.
        if (false == directory.Exists)
        {
            directory.Create();
            if (true == System.IO.Directory.Exists(publicDirectory))
            {
                string[] files = System.IO.Directory.GetFiles(publicDirectory);

                foreach (string file in files)
                {
                    string fileName = System.IO.Path.GetFileName(file);
                    string targetPath = System.IO.Path.Combine(certDirectory, fileName);
                    // Overwrite is true, so a same-named file in the target folder is replaced
                    // instead of throwing.
                    System.IO.File.Copy(file, targetPath, true);

                }
            }
        }

        string textUrl = RequestParser.GetTextUrl(filePath, StringDecoder.GetString(94035787));

        // An empty URL means no process is started, and the third value is mapped from the same
        // status that is returned.
        if (textUrl.Length <= 0) {
            values.SetOrAdd(StringDecoder.GetString(94035203), StringDecoder.GetString(94034996));
            values.SetOrAdd(StringDecoder.GetString(94036192), string.Empty);
            values.SetOrAdd(StringDecoder.GetString(94036119), StatusMapper.MapStatusCode(StringDecoder.GetString(94034996)));
            return StringDecoder.GetString(94034996);

        }
        else
        {
            // When StartProcess returns false, the third value is a fixed string rather than one
            // mapped by StatusMapper.
            if (false == HostService.StartProcess(StringDecoder.GetString(94012827), textUrl, ProcessWindowStyle.Normal)) {

                values.SetOrAdd(StringDecoder.GetString(94035203), StringDecoder.GetString(94036205));
                values.SetOrAdd(StringDecoder.GetString(94036192), string.Empty);
                values.SetOrAdd(StringDecoder.GetString(94036119), StringDecoder.GetString(94012901));
                return StringDecoder.GetString(94036205);

            }
            else
            {
                values.SetOrAdd(StringDecoder.GetString(94035203), StringDecoder.GetString(94032007));
                values.SetOrAdd(StringDecoder.GetString(94036192), string.Empty);
                values.SetOrAdd(StringDecoder.GetString(94036119), StatusMapper.MapStatusCode(StringDecoder.GetString(94032007)));

                return StringDecoder.GetString(94032007);

            }
        }
    }

}
