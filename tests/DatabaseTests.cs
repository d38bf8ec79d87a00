using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Xunit;

// DatabaseManager: 암호화된 SQLite 저장소와 PinEntryForm. 모두 현재 폴더(임시 폴더)의 데이터베이스 파일을 쓴다.
[Collection("CurrentDirectory")]
public class DatabaseTests : TempFolderTests
{
    static readonly Type Db = typeof(PinEntryForm).Assembly.GetType("DatabaseManager");

    static string S(int id) { return StringDecoder.GetString(id); }
    string DbFile { get { return Path.Combine(dir, S(94023905)); } }

    static object Call(string name, params object[] args)
    {
        return Db.GetMethod(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, args);
    }

    // 쿼리 문자열로 부르는 항목: 상태 코드와 MsgData
    static string Query(string name, string query, out ValueMap data, string tp = null)
    {
        object[] args = tp == null ? new object[] { query, null } : new object[] { query, null, tp };
        string status = (string)Call(name, args);
        data = (ValueMap)args[1];
        return status;
    }

    // ValueMap 으로 부르는 항목: 결과 레코드
    static ValueMap Record(string name, object msgObj)
    {
        object[] args = { msgObj, null };
        Call(name, args);
        return (ValueMap)args[1];
    }

    static ValueMap Named(string key, object value = null)
    {
        ValueMap map = new ValueMap(StringComparer.OrdinalIgnoreCase);
        map.Add(S(94042364), key);
        if (value != null)
            map.Add("secret" + S(94018533), value);
        return map;
    }

    static ValueMap AllOf(params object[] keys)
    {
        ValueMap map = new ValueMap(StringComparer.OrdinalIgnoreCase);
        map.Add(S(94042364), keys.ToList());
        return map;
    }

    static string Save(string key, string value)
    {
        ValueMap data;
        return Query("SaveEntry", S(94042364) + "=" + key + "&secret" + S(94042292) + "=" + HttpUtility.UrlEncode(value), out data);
    }

    static string Load(string key)
    {
        ValueMap data;
        string status = Query("LoadEntry", S(94042364) + "=" + key, out data);
        return status == S(94032007) ? data.GetString(S(94024152)) : "status " + status;
    }

    [Fact]
    public void FirstRequestCreatesEncryptedEmptyDatabase()
    {
        Assert.False(File.Exists(DbFile));
        ValueMap all = Record("ReadAllEntries", AllOf());
        Assert.True(File.Exists(DbFile));
        Assert.Equal(S(94042264) + S(94024895), all.GetString(S(94042846)));
        Assert.False(Encoding.UTF8.GetString(File.ReadAllBytes(DbFile)).StartsWith(S(94015937)));
        Assert.Equal(S(94032007), Call("ProbeDatabase"));
    }

    [Fact]
    public void SavedEntryComesBackFromLoadReadAndReadAll()
    {
        Assert.Equal(S(94032007), Save("alpha", "first value"));
        Assert.Equal("first value", Load("alpha"));
        Assert.Equal("status " + S(94024881), Load("gamma"));

        ValueMap read = Record("ReadEntry", Named("alpha"));
        Assert.Equal(S(94042264) + S(94040227), read.GetString(S(94042846)));
        Assert.Equal("first value", read.GetString(S(94042939)));

        ValueMap all = Record("ReadAllEntries", AllOf("alpha", "gamma"));
        List<ValueMap> rows = (List<ValueMap>)all[S(94042939)];
        Assert.Equal(2, rows.Count);
        Assert.Equal("first value", rows.Single(r => r.GetString(S(94042364)) == "alpha").GetString(S(94042317)));
        Assert.Equal(S(94040133) + S(94024895), rows.Single(r => r.GetString(S(94042364)) == "gamma").GetString(S(94042846)));
    }

    [Fact]
    public void UpdateEntryReplacesTheValue()
    {
        Save("alpha", "old");
        ValueMap result = Record("UpdateEntry", Named("alpha", "new"));
        Assert.Equal(S(94042264) + S(94040227), result.GetString(S(94042846)));
        Assert.Equal("new", Load("alpha"));
    }

    [Fact]
    public void RequestMissingAFieldGetsMissingFieldStatus()
    {
        ValueMap data;
        Assert.Equal(S(94034996), Query("RequestAuthorization", S(94023898) + "=0", out data, string.Empty));
        Assert.Equal(S(94034996), data.GetString(S(94035203)));
        Assert.Equal(S(94034996), Query("SaveEntry", S(94042364) + "=alpha", out data));
    }

    [Fact]
    public void BackupRestoreAndProbeWorkOnTheFile()
    {
        Call("EnsureStoredKey");
        Save("alpha", "kept");
        string backup = Path.Combine(dir, "Backup", S(94023905));
        Assert.True(File.Exists(backup));   // RestoreDatabase after each close
        File.Delete(backup);
        Call("BackupDatabase");
        Assert.Equal(File.ReadAllBytes(DbFile), File.ReadAllBytes(backup));

        File.Delete(DbFile);
        Assert.Equal("kept", Load("alpha"));   // 새 파일은 백업에서 되살린다
        Assert.Equal(S(94032007), Call("ProbeDatabase"));
        File.WriteAllBytes(DbFile, Encoding.ASCII.GetBytes("not a database, not encrypted!!!"));
        Assert.NotEqual(S(94032007), Call("ProbeDatabase"));
    }

    // 대화상자를 실제로 띄우고, 타이머가 칸을 채워 버튼을 누른다. 메시지 상자가 뜨면 그 글을 모아 닫는다.
    static T Typing<T>(Queue<string> pins, List<string> messages, Func<T> call)
    {
        // 두 타이머: 하나는 대화상자를 채우고 누르며, 다른 하나는 그 사이에 뜬 메시지 상자를 읽고 닫는다
        Timer boxes = new Timer { Interval = 100 };
        boxes.Tick += (s, e) =>
        {
            Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name.Contains("MessageBox") && f.Visible);
            if (box == null)
                return;
            messages.Add(string.Join("|", box.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                .Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(box))));
            box.Close();
        };
        Timer timer = new Timer { Interval = 300 };
        timer.Tick += (s, e) =>
        {
            PinEntryForm form = Application.OpenForms.OfType<PinEntryForm>().FirstOrDefault(f => f.Visible);
            if (form == null)
                return;
            if (pins.Count == 0)
            {
                ((Button)form.Controls["button2"]).PerformClick();
                return;
            }
            form.Controls["txtAuth"].Text = pins.Dequeue();
            ((Button)form.Controls["button1"]).PerformClick();
        };
        boxes.Start();
        timer.Start();
        try
        {
            return call();
        }
        finally
        {
            timer.Dispose();
            boxes.Dispose();
        }
    }

    static string Authorize(string mode, Queue<string> pins, List<string> messages, out ValueMap data)
    {
        ValueMap result = null;
        string status = Typing(pins, messages, () => Query("RequestAuthorization", S(94023898) + "=" + mode + "&" + S(94023979) + "=5", out result, string.Empty));
        data = result;
        return status;
    }

    [Fact]
    public void TypedPinComesBackEncryptedWithTheStoredKey()
    {
        ValueMap data;
        List<string> messages = new List<string>();
        Assert.Equal(S(94032007), Authorize("0", new Queue<string>(new[] { "pin-0042" }), messages, out data));
        Assert.Empty(messages);
        string encrypted = data.GetString(S(94024036));
        Assert.NotEqual("pin-0042", encrypted);

        // 같은 저장 키로 풀린다: ReencryptParameters 가 pin_enc 를 pin 으로 바꾼다
        string query = (string)Call("ReencryptParameters", "pin" + S(94042292) + "=" + HttpUtility.UrlEncode(encrypted) + "&" + S(94023979) + "=5", null);
        Assert.StartsWith("pin=pin-0042&", query);
    }

    [Fact]
    public void NewPinFormTakesTheDriverResponsesAfresh()
    {
        // 보안 키보드 드라이버의 응답: 폼마다 세 칸을 처음부터 채운다
        IntPtr text = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi("abc");
        try
        {
            using (new PinEntryForm(0, 1))
            {
                for (int i = 0; i < 3; i++)
                    PinEntryForm.HandleResponse(IntPtr.Zero, text, 3, text, 3, text, 3);
            }
            using (new PinEntryForm(0, 1))
            {
                PinEntryForm.HandleResponse(IntPtr.Zero, text, 3, text, 3, text, 3);
                Assert.Equal("abc", PinEntryForm.responses[0]);
            }
        }
        finally
        {
            System.Runtime.InteropServices.Marshal.FreeHGlobal(text);
        }
    }

    [Fact]
    public void EmptyOrWrongLengthPinShowsTheFormMessage()
    {
        ValueMap data;
        List<string> messages = new List<string>();
        Assert.Equal(S(94024943), Authorize("0", new Queue<string>(new[] { "" }), messages, out data));
        Assert.Contains(messages, m => m.Contains("秘钥为空！"));

        messages.Clear();
        Assert.Equal(S(94032007), Authorize("1", new Queue<string>(new[] { "12", "1234" }), messages, out data));
        Assert.Contains(messages, m => m.Contains("错误提示：秘钥位数不符！"));
    }

    [Fact]
    public void ValidatePageGivesTheTypedPinEncryptedWithTheStoredKey()
    {
        List<string> messages = new List<string>();
        string answer = Typing(new Queue<string>(new[] { "pin-0042" }), messages, () => HostService.HandleRequest(HostServiceTests.Post("VALIDATEPAGE", "{\"mode\":\"0\",\"iter\":\"5\"}")));
        string encrypted = JObject.Parse(HostServiceTests.Body(answer))[S(94042939)].ToString();
        string query = (string)Call("ReencryptParameters", "pin" + S(94042292) + "=" + HttpUtility.UrlEncode(encrypted) + "&" + S(94023979) + "=5", null);
        Assert.StartsWith("pin=pin-0042&", query);
    }

    [Fact]
    public void BuildEntriesStoresEachNamedEntryAndGives534ForAnEmptyName()
    {
        string answer = HostServiceTests.Body(HostService.HandleRequest(HostServiceTests.Post("BUILDENTRIES", "{\"list\":[{\"name\":\"alpha\",\"secret_ENC\":\"first\"},{\"name\":\"\"}]}")));
        Assert.Equal("first", Load("alpha"));
        Assert.Equal(S(94040133) + S(94040324), (string)JObject.Parse(answer)[S(94042939)][1][S(94042846)]);
    }
}
