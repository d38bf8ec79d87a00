/*
 * Shows one of two modal certificate dialogs from the FingerCert and CBMCert libraries and turns
 * the dialog's CertResult text into values for the caller. Each Show method creates the dialog,
 * keeps it in a public static field, and shows it over a throwaway minimized top-most owner form.
 * On OK it splits CertResult on "|#|" and returns "f100". Cancel, Retry and any other result each
 * return a fixed message. CloseFingerDialog acts on the instance left in FingerCertificate, so it
 * has an effect only after ShowFingerDialog has created one.
 */
using FingerCert;
using CBMCert;
using System;
using System.Diagnostics;
using System.Windows.Forms;

internal sealed class CertificateDialog : ServiceBase
{
    /// <summary>
    /// Holds the most recent finger dialog; it is replaced on every ShowFingerDialog call and read
    /// by CloseFingerDialog.
    /// </summary>
    public static FingerCert.FingerCert FingerCertificate = null;
    public static CBMCert.CBMCert CbmCertificate = null;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static string messageKey = (@"高帅的二叉");
    /// <summary>
    /// Fallback message stored when the field 7 lookup fails or gives an unrecognised message.
    /// </summary>
    private static readonly string violationMessage = (@"違規操作");

    public static string GetMessageKey()
    {
        return messageKey;
    }

    public static void SetMessageKey(string value)
    {
        messageKey = value;
    }

    /// <summary>
    /// values is assigned before anything can throw, so any non-OK return leaves it as an empty
    /// map; a construction failure is written to the console and rethrown.
    /// </summary>
    public static string ShowCbmDialog(out ValueMap values)
    {
        values = new ValueMap();
        try
        {
            CbmCertificate = new CBMCert.CBMCert();
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
            throw;
        }
        string[] fields;
        int index;
        // The owner is disposed as soon as the dialog returns.
        Form owner = new Form { TopMost = true, WindowState = FormWindowState.Minimized, TopLevel = true };
        DialogResult result = CbmCertificate.ShowDialog(owner);
        owner.Dispose();
        switch (result)
        {
            case DialogResult.OK:
                // RemoveEmptyEntries drops empty fields, so an empty field shifts every later
                // field down one position; indexes above 8 are ignored, and missing trailing
                // fields leave their keys unset.
                fields = CbmCertificate.CertResult.Split(new string[] { "|#|" }, StringSplitOptions.RemoveEmptyEntries);
                for (index = 0; index < fields.Length; index++)
                {
                    switch (index)
                    {
                        case 0:
                            values.SetOrAdd(@"vehicleEngineSerial", fields[index]);
                            break;
                        case 1:
                            values.SetOrAdd(@"vehicleManufacturerCode", fields[index]);
                            break;
                        case 2:
                            values.SetOrAdd(@"vehicleModelCode", fields[index]);
                            break;
                        case 3:
                            values.SetOrAdd(@"vehiclePatent", fields[index]);
                            break;
                        case 4:
                            values.SetOrAdd(@"vehicleFinalSale", fields[index]);
                            break;
                        case 5:
                            values.SetOrAdd(@"vehicleVin", fields[index]);
                            break;
                        case 6:
                            // "两次" is checked before "一次", so text containing both gives "1"; text
                            // containing neither leaves vertifyResult unset.
                            if (fields[index].Contains(@"两次"))
                            {
                                values.SetOrAdd(@"vertifyResult", @"1");
                            }
                            else if (fields[index].Contains(@"一次"))
                            {
                                values.SetOrAdd(@"vertifyResult", @"0");
                            }
                            break;
                        case 7:
                            // Field 7 is used as a lookup key into LookupTables.ExtraMap; only
                            // mapped messages containing "失败" or "正在打开摄像头..." are passed through,
                            // and anything else, including an unmapped key, becomes
                            // violationMessage.
                            if (LookupTables.ExtraMap.GetOrNull(fields[index]) != null)
                            {
                                string message = LookupTables.ExtraMap.GetOrNull(fields[index]).ToString();
                                if (message.Contains(@"失败"))
                                {
                                    values.SetOrAdd(CertificateDialog.GetMessageKey(), message);
                                }
                                else if (message.Contains(@"正在打开摄像头..."))
                                {
                                    values.SetOrAdd(CertificateDialog.GetMessageKey(), message);
                                }
                                else
                                {
                                    values.SetOrAdd(CertificateDialog.GetMessageKey(), CertificateDialog.violationMessage);
                                }
                            }
                            else
                            {
                                values.SetOrAdd(CertificateDialog.GetMessageKey(), CertificateDialog.violationMessage);
                            }
                            break;
                        case 8:
                            values.SetOrAdd(@"imageBase64Str", fields[index]);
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

    /// <summary>
    /// A productKind equal to ResourceStrings.BxbProduct selects 避险宝 with a null argument, and any
    /// other value selects 通行宝 with certArgument; all three out fields stay empty unless the dialog
    /// returns OK.
    /// </summary>
    public static string ShowFingerDialog(out string firstField, out string secondField, out string thirdField, string productKind, string certArgument)
    {
        firstField = string.Empty;
        secondField = string.Empty;
        thirdField = string.Empty;
        try
        {
            if (productKind == ResourceStrings.BxbProduct)
            {
                FingerCertificate = new FingerCert.FingerCert(FingerCert.FingerCert.ProductType.避险宝, null);
            }
            else
            {
                FingerCertificate = new FingerCert.FingerCert(FingerCert.FingerCert.ProductType.通行宝, certArgument);
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
            throw;
        }

        Form owner = new Form { TopMost = true, WindowState = FormWindowState.Minimized,TopLevel = true };
        DialogResult result = FingerCertificate.ShowDialog(owner);
        owner.Dispose();
        switch (result)
        {
            case DialogResult.OK:
                string[] fields = FingerCertificate.CertResult.Split(new string[] { "|#|" }, StringSplitOptions.RemoveEmptyEntries);
                firstField = fields[0];
                secondField = fields[1];
                // The third field is optional, so with only two fields thirdField keeps its empty
                // value.
                if (fields.Length > 2)
                {
                    thirdField = fields[2];
                }
                // The ASCII caret and pipe in the second field are replaced with their full-width
                // forms, so the returned text contains neither character.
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

    /// <summary>
    /// Does nothing when no finger dialog has been created yet.
    /// </summary>
    public static void CloseFingerDialog()
    {
        if (FingerCertificate != null)
        {
            FingerCertificate.Close();
        }
    }
}
