using System;
using System.Windows.Forms;

namespace CBMCert
{
    public class CBMCert
    {
        public string CertResult = string.Empty;
        public DialogResult ShowDialog(Form owner) { throw new NotImplementedException(); }
    }
}
