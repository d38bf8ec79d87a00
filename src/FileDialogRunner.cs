using System;
using System.Windows.Forms;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Lannenia.Tests")]

/// <summary>
/// STA 스레드에서 파일 대화상자를 띄우고 결과를 보관
/// </summary>
public sealed class FileDialogRunner
{
    public FileDialog Dialog;
    public DialogResult DialogOutcome;

    // 스레드 시작점: 대화상자를 띄우고 결과 저장
    public void ShowFileDialog()
    {
        DialogOutcome = Dialog.ShowDialog();
    }
}
