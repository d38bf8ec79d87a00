using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using LANNENIA.FileSelection;

/// <summary>
/// 文件操作。
/// </summary>
internal sealed class FileSelector : ServiceBase
{
    private static List<FileItem> files = new List<FileItem>();

    /// <summary>
    /// 弹出文件选择对话框。
    /// </summary>
    /// <param name="error">返回操作失败时的错误结果。</param>
    /// <param name="parms">输入参数字典容器。</param>
    /// <returns>操作结果字符串。</returns>
    public static string PickFiles(out ValueMap error, ValueMap parms)
    {
        if (files.Count > 0)
        {
            files.Clear();
        }
        string multiple = parms.GetString(StringDecoder.GetString(94043501));
        string filter = parms.GetString(StringDecoder.GetString(94043518));
        string result = string.Empty;
        bool allowMultiple = false;
        if (multiple.Equals(StringDecoder.GetString(94026616)))
        {
            allowMultiple = true;
        }
        else
        {
            allowMultiple = false;
        }

        //以自定义线程创建文件选择窗口。
        Thread td = new Thread(delegate () {
            FileSelector.ShowOpenDialog(allowMultiple, filter);
        });
        td.SetApartmentState(ApartmentState.STA);
        td.Start();
        td.Join(); //阻塞当前线程直到对话框关闭。

        ValueMap _error = new ValueMap();
        if (td.IsAlive)
        {
            td.Abort();
        }

        if (files.Count < 1)
        {
            string errstr = StringDecoder.GetString(94026560);
            PayloadParser.BuildHeaderRecord(out error, StringDecoder.GetString(94040184), errstr, _error);
            result = StringDecoder.GetString(94036205);
        }
        else
        {
            _error.SetOrAdd(StringDecoder.GetString(94026663), files.ToArray());
            PayloadParser.BuildHeaderRecord(out error, StringDecoder.GetString(94040227), string.Empty, _error);
            result = StringDecoder.GetString(94032007);
        }
        return result;
    }

    /// <summary>
    /// 调用文件选择对话框。
    /// </summary>
    /// <param name="multiselect">是否可以选择多个文件。</param>
    /// <param name="filter">选择文件的类型。</param>
    public static void ShowOpenDialog(bool multiselect, string filter)
    {
        try
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Title = StringDecoder.GetString(94026679);
                //可筛选的文件类型。
                ofd.Filter = filter;
                //允许选择多文件。
                ofd.Multiselect = multiselect;

                Form owner = new Form()
                {
                    TopMost = true,
                    WindowState = FormWindowState.Minimized,
                    TopLevel = true
                };
                DialogResult res = ofd.ShowDialog(owner);
                owner.Dispose();
                bool success = res == DialogResult.OK ? true : false;

                if (success)
                {
                    if (ofd.FileNames.Length != 0)
                    {
                        AddFiles(ofd.FileNames, ofd.SafeFileNames);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message);
        }
    }

    /// <summary>
    /// 向文件列表中添加文件项。
    /// </summary>
    /// <param name="fullnames">文件路径列表。</param>
    /// <param name="filenames">文件名列表。</param>
    private static void AddFiles(string[] fullnames, string[] filenames)
    {
        int len = fullnames.Length;
        for (int i = 0; i < len; i++)
        {
            if (System.IO.File.Exists(fullnames[i]))
            {
                System.IO.FileInfo file = new System.IO.FileInfo(fullnames[i]);
                files.Add(new FileItem(fullnames[i], filenames[i], file.Length));
            }
        }
    }
}
