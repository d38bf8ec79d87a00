using System;
using System.IO;

// 현재 폴더를 쓰는 테스트의 바탕: 테스트마다 새 임시 폴더를 현재 폴더로 삼고, 끝나면 되돌리고 지운다.
public abstract class TempFolderTests : IDisposable
{
    readonly string oldDir = Directory.GetCurrentDirectory();
    protected readonly string dir = Path.Combine(Path.GetTempPath(), "lannenia-test-" + Guid.NewGuid().ToString("N"));

    protected TempFolderTests()
    {
        Directory.CreateDirectory(dir);
        Directory.SetCurrentDirectory(dir);
    }

    public virtual void Dispose()
    {
        Directory.SetCurrentDirectory(oldDir);
        Directory.Delete(dir, true);
    }
}
