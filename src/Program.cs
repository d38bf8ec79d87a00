using System;
using System.Windows.Forms;

static class Program
{
    /// <summary>
    /// 应用程序的主入口点
    /// </summary>
    [System.STAThreadAttribute()]
    static void Main(string[] args)
    {
        HostService.Main(args);
        return;
    }
}
