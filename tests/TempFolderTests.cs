using System;
using System.IO;

// 현재 폴더를 쓰는 테스트의 바탕: 테스트마다 새 임시 폴더를 현재 폴더로 삼고, 끝나면 되돌리고 지운다.
// 설정 파일도 그 폴더의 Lannenia.ini: 테스트의 요청이 보내는 Origin 을 받는다.
public abstract class TempFolderTests : IDisposable
{
    readonly string oldDir = Directory.GetCurrentDirectory();
    readonly string oldIni = HostService.IniPath;
    protected readonly string dir = Path.Combine(Path.GetTempPath(), "lannenia-test-" + Guid.NewGuid().ToString("N"));

    protected TempFolderTests()
    {
        Directory.CreateDirectory(dir);
        Directory.SetCurrentDirectory(dir);
        HostService.IniPath = Path.Combine(dir, "Lannenia.ini");
        File.WriteAllText(HostService.IniPath, "[Server]\nOrigins=https://site.test\n");
    }

    public void Dispose()
    {
        HostService.IniPath = oldIni;
        Directory.SetCurrentDirectory(oldDir);
        Directory.Delete(dir, true);
    }
}
