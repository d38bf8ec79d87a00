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
    /// <param name="record">返回操作失败时的错误结果。</param>
    /// <param name="parameters">输入参数字典容器。</param>
    /// <returns>操作结果字符串。</returns>
    public static string PickFiles(out ValueMap record, ValueMap parameters)
    {
        if (files.Count > 0)
        {
            files.Clear();
        }
        string multiple = parameters.GetString(StringDecoder.GetString(94043501));
        string filter = parameters.GetString(StringDecoder.GetString(94043518));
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
        Thread thread = new Thread(delegate () {
            FileSelector.ShowOpenDialog(allowMultiple, filter);
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        thread.Join(); //阻塞当前线程直到对话框关闭。

        ValueMap data = new ValueMap();
        if (thread.IsAlive)
        {
            thread.Abort();
        }

        if (files.Count < 1)
        {
            PayloadParser.BuildHeaderRecord(out record, StringDecoder.GetString(94040184), StringDecoder.GetString(94026560), data);
            result = StringDecoder.GetString(94036205);
        }
        else
        {
            data.SetOrAdd(StringDecoder.GetString(94026663), files.ToArray());
            PayloadParser.BuildHeaderRecord(out record, StringDecoder.GetString(94040227), string.Empty, data);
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
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = StringDecoder.GetString(94026679);
                //可筛选的文件类型。
                dialog.Filter = filter;
                //允许选择多文件。
                dialog.Multiselect = multiselect;

                Form owner = new Form()
                {
                    TopMost = true,
                    WindowState = FormWindowState.Minimized,
                    TopLevel = true
                };
                DialogResult result = dialog.ShowDialog(owner);
                owner.Dispose();
                bool success = result == DialogResult.OK;

                if (success)
                {
                    if (dialog.FileNames.Length != 0)
                    {
                        AddFiles(dialog.FileNames, dialog.SafeFileNames);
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
    /// <param name="fullPaths">文件路径列表。</param>
    /// <param name="fileNames">文件名列表。</param>
    private static void AddFiles(string[] fullPaths, string[] fileNames)
    {
        int len = fullPaths.Length;
        for (int i = 0; i < len; i++)
        {
            if (System.IO.File.Exists(fullPaths[i]))
            {
                System.IO.FileInfo file = new System.IO.FileInfo(fullPaths[i]);
                files.Add(new FileItem(fullPaths[i], fileNames[i], file.Length));
            }
        }
    }
}
