// Stand-in for the vendor's certificate picker library CBMCert (CBMCert.dll, vehicle certificate recognition dialog).
// Lists the certificate files (*.txt, lines name=value) in the folder named by [CBMCert] Folder (default: CBMCert beside the program);
// the chosen one comes back in CertResult as its values joined by |#| in the order CertificateDialog reads them;
// "image" names a picture file in the same folder, returned as Base64.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace CBMCert
{
    public class CBMCert
    {
        private static readonly string[] FieldNames = { "vehicleEngineSerial", "vehicleManufacturerCode", "vehicleModelCode", "vehiclePatent", "vehicleFinalSale", "vehicleVin", "vertifyResult", "status", "image" };
        public string CertResult = string.Empty;

        public DialogResult ShowDialog(Form owner)
        {
            string folder = HostService.ReadIniValue("CBMCert", "Folder");
            folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder.Length > 0 ? folder : "CBMCert");
            ListBox list = new ListBox { Dock = DockStyle.Fill };
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder, "*.txt")) list.Items.Add(Path.GetFileName(file));
            }
            Button ok = new Button { Text = "确定", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Button cancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            Form dialog = new Form { Text = "CBMCert", AcceptButton = ok, CancelButton = cancel, StartPosition = FormStartPosition.CenterScreen, TopMost = true };
            dialog.Controls.AddRange(new Control[] { list, ok, cancel });
            DialogResult result = dialog.ShowDialog(owner);
            if (result != DialogResult.OK || list.SelectedItem == null) return result == DialogResult.OK ? DialogResult.Cancel : result;
            try
            {
                Dictionary<string, string> fields = new Dictionary<string, string>();
                foreach (string line in File.ReadAllLines(Path.Combine(folder, (string)list.SelectedItem)))
                {
                    int at = line.IndexOf('=');
                    if (at > 0) fields[line.Substring(0, at).Trim()] = line.Substring(at + 1).Trim();
                }
                string[] values = new string[FieldNames.Length];
                for (int i = 0; i < FieldNames.Length; i++)
                {
                    string value;
                    fields.TryGetValue(FieldNames[i], out value);
                    values[i] = value ?? string.Empty;
                }
                int last = values.Length - 1;
                if (values[last].Length > 0) values[last] = Convert.ToBase64String(File.ReadAllBytes(Path.Combine(folder, values[last])));
                CertResult = string.Join("|#|", values);
            }
            catch (IOException)
            {
                return DialogResult.Abort;
            }
            return DialogResult.OK;
        }
    }
}
