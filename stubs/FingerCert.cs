using System;
using System.Windows.Forms;

namespace FingerCert
{
    public class FingerCert
    {
        public enum ProductType { 避险宝, 通行宝 }
        public string CertResult = string.Empty;
        public FingerCert(ProductType type, string argument) { }
        public DialogResult ShowDialog(Form owner) { throw new NotImplementedException(); }
        public void Close() { }
    }
}
