using Xunit;

public class LookupTablesTests
{
    // 静态构造函数建表: 任一表内键重复时 Add 会抛出, 所有使用 LookupTables 的功能都会失败。
    [Fact]
    public void TablesBuildWithUniqueKeys()
    {
        Assert.NotEmpty(LookupTables.DefaultMap);
        // CertificateDialog 只转发含"失败"或"正在打开摄像头..."的提示。
        Assert.Contains(LookupTables.ExtraMap.Values, v => v.ToString().Contains("失败"));
        Assert.Contains(LookupTables.ExtraMap.Values, v => v.ToString().Contains("正在打开摄像头..."));
    }
}
