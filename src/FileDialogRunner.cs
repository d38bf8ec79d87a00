using System;
using System.Windows.Forms;

public sealed class FileDialogRunner
{
    public FileDialog Dialog;
    public DialogResult DialogOutcome;
    public void ShowFileDialog() { throw new NotImplementedException(); }
}
