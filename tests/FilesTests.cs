using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using LANNENIA.FileSelection;
using Xunit;

// 파일, 대화상자, 프로세스, 무결성 검사 (CertFileHelper, FileSelector, FileLauncher, CertificateDialog, AboutForm, IntegrityChecker)
[Collection("CurrentDirectory")]
public class FilesTests : TempFolderTests
{
    private string CertDir
    {
        get { return Directory.CreateDirectory(Path.Combine(dir, StringDecoder.GetString(94036860))).FullName; }
    }

    // 다른 스레드에서 열린 대화상자를 찾아 조작 (Xvfb 에서 실제 대화상자를 사용)
    private static Thread Drive(Func<Form, bool> match, Action<Form> act)
    {
        Thread thread = new Thread(() =>
        {
            for (int i = 0; i < 300; i++)
            {
                Thread.Sleep(100);
                Form form = null;
                try { form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f)); } catch (InvalidOperationException) { }
                if (form != null) { form.Invoke(new MethodInvoker(() => act(form))); return; }
            }
        });
        thread.IsBackground = true;
        thread.Start();
        return thread;
    }

    // Mono 의 파일 대화상자: 파일 이름 칸에 경로를 넣고 열기, 또는 취소
    private static Thread PickInFileDialog(string path)
    {
        return Drive(f => f.GetType().FullName.Contains("DialogForm"), f =>
        {
            if (path == null) { f.CancelButton.PerformClick(); return; }
            f.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            f.AcceptButton.PerformClick();
        });
    }

    private static Thread PickInList(int index)
    {
        return Drive(f => f.Controls.OfType<ListBox>().Any(), f =>
        {
            f.Controls.OfType<ListBox>().First().SelectedIndex = index;
            f.AcceptButton.PerformClick();
        });
    }

    [Fact]
    public void PackCertFile_ThenExportCertFile_RoundTripsThroughThePickedFile()
    {
        byte[] cert = Encoding.UTF8.GetBytes("certificate-bytes\u0001\u00ff");
        File.WriteAllBytes(Path.Combine(CertDir, "CERT0001"), cert);
        string packed;
        Assert.Equal(StringDecoder.GetString(94032007), CertFileHelper.PackCertFile("CERT0001", "backup", out packed));
        try
        {
            File.Delete(Path.Combine(CertDir, "CERT0001"));
            PickInFileDialog(packed);
            Assert.Equal(StringDecoder.GetString(94032007), CertFileHelper.ExportCertFile("CERT0001"));
            Assert.Equal(cert, File.ReadAllBytes(Path.Combine(CertDir, "CERT0001")));

            PickInFileDialog(packed);
            Assert.Equal(StringDecoder.GetString(94036903), CertFileHelper.ExportCertFile("OTHER001"));

            // 머리는 맞지만 본문이 Base64 가 아닌 파일: 오류 코드
            File.WriteAllText(packed, "CERT0001 not base64!");
            PickInFileDialog(packed);
            Assert.Equal(StringDecoder.GetString(94036811), CertFileHelper.ExportCertFile("CERT0001"));
        }
        finally
        {
            File.Delete(packed);
        }
    }

    [Fact]
    public void CertFileErrors_MissingCertAndCancelledPick()
    {
        string packed;
        Assert.Equal(StringDecoder.GetString(94036909), CertFileHelper.PackCertFile("NOCERT01", "backup", out packed));
        Assert.False(File.Exists(packed));
        PickInFileDialog(null);
        Assert.Equal(StringDecoder.GetString(94036956), CertFileHelper.ExportCertFile("CERT0001"));
    }

    [Fact]
    public void PickFiles_ReturnsChosenFilesAsJson_OrErrorWhenNoneChosen()
    {
        string file = Path.Combine(dir, "a.txt");
        File.WriteAllText(file, "12345");
        ValueMap parms = new ValueMap();
        parms.SetOrAdd(StringDecoder.GetString(94043501), StringDecoder.GetString(94026616));
        parms.SetOrAdd(StringDecoder.GetString(94043518), "Text|*.txt");
        ValueMap record;
        PickInFileDialog(file);
        Assert.Equal(StringDecoder.GetString(94032007), FileSelector.PickFiles(out record, parms));
        string json = Newtonsoft.Json.JsonConvert.SerializeObject(record);
        Assert.Contains("\"FileName\":\"a.txt\"", json);
        Assert.Contains("\"FileSize\":5", json);
        Assert.Contains(Newtonsoft.Json.JsonConvert.ToString(file), json);

        PickInFileDialog(null);
        Assert.Equal(StringDecoder.GetString(94036205), FileSelector.PickFiles(out record, parms));
    }

    [Fact]
    public void LaunchFile_StartsTheProgramWithTheFileUrl_AndReportsAMissingFile()
    {
        string marker = Path.Combine(dir, "opened.txt");
        string browser = Path.Combine(dir, "browser.sh");
        File.WriteAllText(browser, "#!/bin/sh\necho \"$1\" > '" + marker + "'\n");
        Process.Start("chmod", "+x " + browser).WaitForExit();
        Environment.SetEnvironmentVariable("BROWSER", browser);
        File.WriteAllText(Path.Combine(CertDir, "readme.txt"), "text");
        ValueMap result;
        try
        {
            Assert.Equal(StringDecoder.GetString(94032007), FileLauncher.LaunchFile("readme", out result));
            for (int i = 0; i < 100 && !File.Exists(marker); i++) Thread.Sleep(100);
            Assert.Equal(new Uri(Path.Combine(CertDir, "readme.txt")).AbsoluteUri, File.ReadAllText(marker).Trim());
        }
        finally
        {
            Environment.SetEnvironmentVariable("BROWSER", null);
        }
        Assert.Equal(StringDecoder.GetString(94034996), FileLauncher.LaunchFile("missing", out result));
        Assert.Equal(StringDecoder.GetString(94034996), result[StringDecoder.GetString(94035203)]);
    }

    [Fact]
    public void ShowCbmDialog_ReturnsTheChosenCertificateFields()
    {
        string folder = Directory.CreateDirectory(Path.Combine(dir, "cbm")).FullName;
        File.WriteAllText(HostService.IniPath, "[CBMCert]\nFolder=" + folder + "\n");
        File.WriteAllBytes(Path.Combine(folder, "car.png"), new byte[] { 1, 2, 3 });
        File.WriteAllText(Path.Combine(folder, "car.txt"), "vehicleEngineSerial=E1\nvehicleManufacturerCode=M2\nvehicleModelCode=C3\nvehiclePatent=P4\nvehicleFinalSale=S5\nvehicleVin=VIN6\nvertifyResult=验证两次\nstatus=nokey\nimage=car.png\n");
        ValueMap values;
        PickInList(0);
        Assert.Equal("f100", CertificateDialog.ShowCbmDialog(out values));
        Assert.Equal("E1", values["vehicleEngineSerial"]);
        Assert.Equal("VIN6", values["vehicleVin"]);
        Assert.Equal("1", values["vertifyResult"]);
        Assert.Equal("違規操作", values[CertificateDialog.GetMessageKey()]);
        Assert.Equal("AQID", values["imageBase64Str"]);
    }

    [Fact]
    public void ShowFingerDialog_ReturnsTheChosenSubject_AndCloseCancels()
    {
        string folder = Directory.CreateDirectory(Path.Combine(dir, "finger")).FullName;
        File.WriteAllText(HostService.IniPath, "[FingerCert]\nFolder=" + folder + "\n");
        string pfx = Path.Combine(folder, "me.pfx");
        Process.Start(new ProcessStartInfo("sh", "-c \"openssl req -x509 -newkey rsa:2048 -nodes -subj /CN=tester -keyout k.pem -out c.pem -days 2 2>/dev/null && openssl pkcs12 -export -inkey k.pem -in c.pem -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1 -passout pass: -out '" + pfx + "'\"") { UseShellExecute = false, WorkingDirectory = dir }).WaitForExit();
        string first, second, third;
        PickInList(0);
        Assert.Equal("f100", CertificateDialog.ShowFingerDialog(out first, out second, out third, ResourceStrings.BxbProduct + "x", "tsa-data"));
        Assert.Equal("CN=tester", first);

        Drive(f => f.Controls.OfType<ListBox>().Any(), f => CertificateDialog.CloseFingerDialog());
        Assert.Equal("关闭页面", CertificateDialog.ShowFingerDialog(out first, out second, out third, ResourceStrings.BxbProduct, null));
    }

    [Fact]
    public void AboutForm_OpensAndClosesWithOk()
    {
        bool shown = false;
        Drive(f => f is AboutForm, f => { shown = f.Controls.OfType<Button>().Any(); f.Controls.OfType<Button>().First().PerformClick(); });
        using (AboutForm form = new AboutForm())
        {
            Assert.Equal(DialogResult.OK, form.ShowDialog());
        }
        Assert.True(shown);
    }

    [Fact]
    public void IntegrityChecker_PassesOnWrittenManifest_FailsAfterAChange()
    {
        File.WriteAllText(Path.Combine(dir, "Lannenia.exe"), "program");
        File.WriteAllText(Path.Combine(dir, "lib.dll"), "library");
        Assert.False(IntegrityChecker.VerifyAllFiles());
        IntegrityChecker.WriteManifest(new[] { "Lannenia.exe", "lib.dll" });
        Assert.True(IntegrityChecker.VerifyAllFiles());
        Assert.True(IntegrityChecker.IsIntegrityValid("lib.dll"));
        File.AppendAllText(Path.Combine(dir, "lib.dll"), "!");
        Assert.False(IntegrityChecker.VerifyAllFiles());
        Assert.False(IntegrityChecker.IsIntegrityValid("lib.dll"));
        Assert.True(IntegrityChecker.IsIntegrityValid("Lannenia.exe"));
    }
}
