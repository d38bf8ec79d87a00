// Stand-in for the vendor's certificate picker library FingerCert (FingerCert.dll, fingerprint-confirmed certificate dialog).
// Lists the certificate files (*.pfx, *.p12) in the folder named by [FingerCert] Folder (default: FingerCert beside the program);
// the chosen one comes back in CertResult as  subject|#|certificate (Base64)[|#|signature of the argument (Base64, SHA-256 RSA)].
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;

namespace FingerCert
{
    public class FingerCert
    {
        public enum ProductType { 避险宝, 通行宝 }
        public string CertResult = string.Empty;
        private readonly ProductType productType;
        private readonly string argument;
        private Form dialog;

        public FingerCert(ProductType type, string argument)
        {
            productType = type;
            this.argument = argument;
        }

        public DialogResult ShowDialog(Form owner)
        {
            string folder = HostService.ReadIniValue("FingerCert", "Folder");
            folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder.Length > 0 ? folder : "FingerCert");
            ListBox list = new ListBox { Dock = DockStyle.Fill };
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder))
                {
                    string ext = Path.GetExtension(file).ToLowerInvariant();
                    if (ext == ".pfx" || ext == ".p12") list.Items.Add(Path.GetFileName(file));
                }
            }
            Button ok = new Button { Text = "确定", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Button cancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            dialog = new Form { Text = productType.ToString(), AcceptButton = ok, CancelButton = cancel, StartPosition = FormStartPosition.CenterScreen, TopMost = true };
            dialog.Controls.AddRange(new Control[] { list, ok, cancel });
            DialogResult result = dialog.ShowDialog(owner);
            if (result != DialogResult.OK || list.SelectedItem == null) return result == DialogResult.OK ? DialogResult.Cancel : result;
            try
            {
                X509Certificate2 cert = new X509Certificate2(Path.Combine(folder, (string)list.SelectedItem), string.Empty, X509KeyStorageFlags.Exportable);
                CertResult = cert.Subject + "|#|" + Convert.ToBase64String(cert.RawData);
                if (argument != null)
                {
                    RSA key = (RSA)cert.PrivateKey;
                    CertResult += "|#|" + Convert.ToBase64String(key.SignData(Encoding.UTF8.GetBytes(argument), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
                }
            }
            catch (CryptographicException)
            {
                return DialogResult.Abort;
            }
            return DialogResult.OK;
        }

        public void Close()
        {
            Form form = dialog;
            if (form != null && form.IsHandleCreated) form.BeginInvoke(new MethodInvoker(form.Close));
        }
    }
}
