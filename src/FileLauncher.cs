using System.Text;
using System.Windows.Forms;
using System.Diagnostics;

internal sealed class FileLauncher : ServiceBase
{
    public static string LaunchFile(string strFilePath, out ValueMap dic_return)
    {
        dic_return = new ValueMap();

        string strPublicFilePath_ = StringDecoder.GetString(94012863);
        string strAppPath = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), StringDecoder.GetString(94036860));

        System.IO.DirectoryInfo diPath = new System.IO.DirectoryInfo(strAppPath);
        if (false == diPath.Exists)
        {
            diPath.Create();
            if (true == System.IO.Directory.Exists(strPublicFilePath_))
            {
                string[] _str = System.IO.Directory.GetFiles(strPublicFilePath_);

                foreach (string s in _str)
                {
                    string file_name = System.IO.Path.GetFileName(s);
                    string destFile = System.IO.Path.Combine(strAppPath, file_name);
                    System.IO.File.Copy(s, destFile, true);

                }
            }
        }

        string strTxtURL = RequestParser.GetTextUrl(strFilePath, StringDecoder.GetString(94035787));

        if (strTxtURL.Length <= 0) {
            dic_return.SetOrAdd(StringDecoder.GetString(94035203), StringDecoder.GetString(94034996));
            dic_return.SetOrAdd(StringDecoder.GetString(94036192), string.Empty);
            dic_return.SetOrAdd(StringDecoder.GetString(94036119), StatusMapper.MapStatusCode(StringDecoder.GetString(94034996)));
            return StringDecoder.GetString(94034996);

        }
        else
        {
            if (false == HostService.StartProcess(StringDecoder.GetString(94012827), strTxtURL, ProcessWindowStyle.Normal)) {

                dic_return.SetOrAdd(StringDecoder.GetString(94035203), StringDecoder.GetString(94036205));
                dic_return.SetOrAdd(StringDecoder.GetString(94036192), string.Empty);
                dic_return.SetOrAdd(StringDecoder.GetString(94036119), StringDecoder.GetString(94012901));
                return StringDecoder.GetString(94036205);

            }
            else
            {
                dic_return.SetOrAdd(StringDecoder.GetString(94035203), StringDecoder.GetString(94032007));
                dic_return.SetOrAdd(StringDecoder.GetString(94036192), string.Empty);
                dic_return.SetOrAdd(StringDecoder.GetString(94036119), StatusMapper.MapStatusCode(StringDecoder.GetString(94032007)));

                return StringDecoder.GetString(94032007);

            }
        }
    }

}
