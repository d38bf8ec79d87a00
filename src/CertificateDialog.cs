using FingerCert;
using CBMCert;
using System;
using System.Diagnostics;
using System.Windows.Forms;

internal sealed class CertificateDialog : ServiceBase
{
    public static FingerCert.FingerCert FingerCertificate = null;
    public static CBMCert.CBMCert CbmCertificate = null;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static string captionText = (@"高帅的二叉");
    private static readonly string violationMessage = (@"違規操作");

    public static string GetCaptionText()
    {
        return captionText;
    }

    public static void SetCaptionText(string value)
    {
        captionText = value;
    }

    public static string ShowCbmDialog(out ValueMap values)
    {
        values = new ValueMap();
        try
        {
            CbmCertificate = new CBMCert.CBMCert();
        }
        catch (Exception exception1)
        {
            Console.WriteLine(exception1.Message);
            throw;
        }
        string[] strArray;
        int num;
        Form owner = new Form { TopMost = true, WindowState = FormWindowState.Minimized, TopLevel = true };
        DialogResult result = CbmCertificate.ShowDialog(owner);
        owner.Dispose();
        switch (result)
        {
            case DialogResult.OK:
                strArray = CbmCertificate.CertResult.Split(new string[] { "|#|" }, StringSplitOptions.RemoveEmptyEntries);
                for (num = 0; num < strArray.Length; num++)
                {
                    switch (num)
                    {
                        case 0:
                            values.SetOrAdd(@"vehicleEngineSerial", strArray[num]);
                            break;
                        case 1:
                            values.SetOrAdd(@"vehicleManufacturerCode", strArray[num]);
                            break;
                        case 2:
                            values.SetOrAdd(@"vehicleModelCode", strArray[num]);
                            break;
                        case 3:
                            values.SetOrAdd(@"vehiclePatent", strArray[num]);
                            break;
                        case 4:
                            values.SetOrAdd(@"vehicleFinalSale", strArray[num]);
                            break;
                        case 5:
                            values.SetOrAdd(@"vehicleVin", strArray[num]);
                            break;
                        case 6:
                            if (strArray[num].Contains(@"两次"))
                            {
                                values.SetOrAdd(@"vertifyResult", @"1");
                            }
                            else if (strArray[num].Contains(@"一次"))
                            {
                                values.SetOrAdd(@"vertifyResult", @"0");
                            }
                            break;
                        case 7:
                            if (LookupTables.ExtraMap.GetOrNull(strArray[num]) != null)
                            {
                                string str = LookupTables.ExtraMap.GetOrNull(strArray[num]).ToString();
                                if (str.Contains(@"失败"))
                                {
                                    values.SetOrAdd(CertificateDialog.GetCaptionText(), str);
                                }
                                else if (str.Contains(@"正在打开摄像头..."))
                                {
                                    values.SetOrAdd(CertificateDialog.GetCaptionText(), str);
                                }
                                else
                                {
                                    values.SetOrAdd(CertificateDialog.GetCaptionText(), CertificateDialog.violationMessage);
                                }
                            }
                            else
                            {
                                values.SetOrAdd(CertificateDialog.GetCaptionText(), CertificateDialog.violationMessage);
                            }
                            break;
                        case 8:
                            values.SetOrAdd(@"imageBase64Str", strArray[num]);
                            break;
                    }
                }
                return @"f100";

            case DialogResult.Cancel:
                return @"关闭页面";
            case DialogResult.Retry:
                return @"已经退出人工智能识别页面";
            default:
                return @"错误操作且未知操作！";
        }
    }

    public static string ShowFingerDialog(out string firstField, out string secondField, out string thirdField, string productKind, string certArgument)
    {
        bool flag;
        firstField = string.Empty;
        secondField = string.Empty;
        thirdField = string.Empty;
        try
        {
            flag = productKind == ResourceStrings.BxbProduct;
            if (flag)
            {
                FingerCertificate = new FingerCert.FingerCert(FingerCert.FingerCert.ProductType.避险宝, null);
            }
            else
            {
                FingerCertificate = new FingerCert.FingerCert(FingerCert.FingerCert.ProductType.通行宝, certArgument);
            }
        }
        catch (Exception exception1)
        {
            Console.WriteLine(exception1.Message);
            throw;
        }

        Form owner = new Form { TopMost = true, WindowState = FormWindowState.Minimized,TopLevel = true };
        DialogResult result = FingerCertificate.ShowDialog(owner);
        owner.Dispose();
        switch (result)
        {
            case DialogResult.OK:
                string s4 = FingerCertificate.CertResult;
                string[] textArray1 = s4.Split(new string[] { "|#|" }, StringSplitOptions.RemoveEmptyEntries);
                firstField = textArray1[0];
                secondField = textArray1[1];
                flag = textArray1.Length > 2;
                if (flag)
                {
                    thirdField = textArray1[2];
                }
                secondField = secondField.Replace('^', '＾');
                secondField = secondField.Replace('|', '｜');
                break;

            case DialogResult.Cancel:
                return "关闭页面";

            case DialogResult.Retry:
                return "已经退出人工智能识别页面";

            default:
                return "错误操作且未知操作！";
        }
        return "f100";
    }

    public static void CloseFingerDialog()
    {
        bool flag = FingerCertificate != null;
        if (flag)
        {
            FingerCertificate.Close();
        }
    }
}
