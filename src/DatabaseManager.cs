using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;

internal sealed class DatabaseManager : ServiceBase
{
  public static void BackupDatabase()
  {
    try
    {
      string currentDirectory = Directory.GetCurrentDirectory();
      string path = string.Format(StringDecoder.GetString(94032839), (object) currentDirectory, (object) StringDecoder.GetString(94023905));
      FileInfo fileInfo = new FileInfo(path);
      if (fileInfo.Exists && fileInfo.Length > 0L)
      {
        string backupDirectory = string.Format(StringDecoder.GetString(94023927), (object) currentDirectory);
        DirectoryInfo directoryInfo = new DirectoryInfo(backupDirectory);
        if (!directoryInfo.Exists)
          directoryInfo.Create();
        string backupPath = string.Format(StringDecoder.GetString(94023876), (object) backupDirectory, (object) StringDecoder.GetString(94023905));
        fileInfo = new FileInfo(path);
        if (fileInfo.Exists && fileInfo.Length > 0L)
          File.Copy(path, backupPath, true);
      }
    }
    catch (Exception ex)
    {
      HostService.WriteConsoleLog(string.Format(StringDecoder.GetString(94040351), (object) ex.ToString()));
    }
  }

  public static void RestoreDatabase()
  {
    try
    {
      string currentDirectory = Directory.GetCurrentDirectory();
      string path = string.Format(StringDecoder.GetString(94032839), (object) currentDirectory, (object) StringDecoder.GetString(94023905));
      FileInfo fileInfo = new FileInfo(path);
      if (fileInfo.Exists && fileInfo.Length > 0L)
      {
        string passwd_Salt;
        string csInitVec;
        string customKdfSalt;
        bool isNewFile;
        string status = DatabaseManager.ReadStoredKey(out passwd_Salt, out csInitVec, out customKdfSalt, out isNewFile, true);
        if (passwd_Salt.Length != 32 || csInitVec.Length != 16 || customKdfSalt.Length != 32)
        {
          HostService.WriteConsoleLog(string.Format(StringDecoder.GetString(94040351), (object) StatusMapper.MapStatusCode(status)));
          return;
        }
        string backupDirectory = string.Format(StringDecoder.GetString(94023927), (object) currentDirectory);
        DirectoryInfo directoryInfo = new DirectoryInfo(backupDirectory);
        if (!directoryInfo.Exists)
          directoryInfo.Create();
        string backupPath = string.Format(StringDecoder.GetString(94032839), (object) backupDirectory, (object) StringDecoder.GetString(94023905));
        fileInfo = new FileInfo(path);
        if (fileInfo.Exists && fileInfo.Length > 0L)
          File.Copy(path, backupPath, true);
      }
    }
    catch (Exception ex)
    {
      HostService.WriteConsoleLog(string.Format(StringDecoder.GetString(94040351), (object) ex.ToString()));
    }
  }

  public static string ProbeDatabase()
  {
    string str = StringDecoder.GetString(94032007);
    try
    {
      string path = string.Format(StringDecoder.GetString(94032839), (object) Directory.GetCurrentDirectory(), (object) StringDecoder.GetString(94023905));
      FileInfo fileInfo = new FileInfo(path);
      if (fileInfo.Exists)
      {
        SQLiteConnection connection = DatabaseManager.OpenConnection(false);
        if (connection != null)
          DatabaseManager.CloseConnection(connection, false);
        else
          str = StringDecoder.GetString(94036205);
      }
    }
    catch (Exception ex)
    {
      str = ex.Message;
    }
    return str;
  }

  public static string RequestAuthorization(string queryString, out ValueMap MsgData, string tp)
  {
    MsgData = new ValueMap();
    DatabaseManager.EnsureStoredKey();
    string str1 = RequestParser.GetParameter(queryString, StringDecoder.GetString(94023898));
    string str2 = HttpUtility.UrlDecode(str1);
    string str3 = RequestParser.GetParameter(queryString, StringDecoder.GetString(94023979));
    string s = HttpUtility.UrlDecode(str3);
    if (str2 == string.Empty || s == string.Empty)
    {
      MsgData.Add(StringDecoder.GetString(94035203), (object) StringDecoder.GetString(94034996));
      MsgData.Add(StringDecoder.GetString(94036119), (object) StatusMapper.MapStatusCode(StringDecoder.GetString(94034996)));
      return StringDecoder.GetString(94034996);
    }
    int num = 0;
    if (tp.Equals(ResourceStrings.VerifyRequestType))
      num = 1;
    string empty2 = string.Empty;
    using (PinEntryForm pinEntryForm = new PinEntryForm(Convert.ToInt32(str2), num))
    {
      if (pinEntryForm.RegisterWindow())
      {
        if (pinEntryForm.ShowDialog((IWin32Window) new Form()
        {
          TopMost = true,
          WindowState = FormWindowState.Minimized,
          TopLevel = true
        }) != DialogResult.OK)
        {
          MsgData.Add(StringDecoder.GetString(94035203), (object) StringDecoder.GetString(94024943));
          MsgData.Add(StringDecoder.GetString(94036119), (object) (!(str2 == StringDecoder.GetString(94035175)) ? StatusMapper.MapStatusCode(StringDecoder.GetString(94024943)) : StringDecoder.GetString(94023993)));
          return StringDecoder.GetString(94024943);
        }
        empty2 = pinEntryForm.GetPin();
      }
      else
      {
        MsgData.Add(StringDecoder.GetString(94035203), (object) StringDecoder.GetString(94036205));
        MsgData.Add(StringDecoder.GetString(94036119), (object) StatusMapper.MapStatusCode(StringDecoder.GetString(94036205)));
        return StringDecoder.GetString(94036205);
      }
    }
    if (s.Length < 3)
      s = s.PadRight(3, '0');
    else if (s.Length > 3)
      s = s.Remove(3);
    int iterations = Convert.ToInt32(s);
    if (iterations > 0)
    {
      string passwd_Salt;
      string csInitVec;
      string customKdfSalt;
      string status = DatabaseManager.ReadStoredKey(out passwd_Salt, out csInitVec, out customKdfSalt, out bool _, false);
      if (passwd_Salt == string.Empty || csInitVec == string.Empty || customKdfSalt == string.Empty)
      {
        MsgData.Add(StringDecoder.GetString(94035203), (object) status);
        MsgData.Add(StringDecoder.GetString(94036119), (object) StatusMapper.MapStatusCode(status));
        return status;
      }
      string encrypted = StringCipher.EncryptWithDerivedKey(passwd_Salt, csInitVec, customKdfSalt, iterations, empty2);
      if (!encrypted.Equals(string.Empty))
      {
        MsgData.Add(StringDecoder.GetString(94035203), (object) StringDecoder.GetString(94032007));
        MsgData.Add(StringDecoder.GetString(94024036), (object) encrypted);
        return StringDecoder.GetString(94032007);
      }
      MsgData.Add(StringDecoder.GetString(94035203), (object) StringDecoder.GetString(94034996));
      MsgData.Add(StringDecoder.GetString(94036119), (object) StatusMapper.MapStatusCode(StringDecoder.GetString(94034996)));
      return StringDecoder.GetString(94034996);
    }
    MsgData.Add(StringDecoder.GetString(94035203), (object) StringDecoder.GetString(94034996));
    MsgData.Add(StringDecoder.GetString(94036119), (object) StatusMapper.MapStatusCode(StringDecoder.GetString(94034996)));
    return StringDecoder.GetString(94034996);
  }

  public static string SaveEntry(string query, out ValueMap MsgData)
  {
    SQLiteConnection connection = (SQLiteConnection) null;
    MsgData = new ValueMap();
    try
    {
      connection = DatabaseManager.OpenConnection(false);
    }
    catch (Exception ex)
    {
      MsgData.Add(StringDecoder.GetString(94035203), (object) StringDecoder.GetString(94024827));
      MsgData.Add(StringDecoder.GetString(94036119), (object) ex.Message);
      return StringDecoder.GetString(94034996);
    }
    if (connection != null && connection.State == ConnectionState.Open)
    {
      string s = HttpUtility.UrlDecode(RequestParser.GetParameter(query, StringDecoder.GetString(94042364)));
      string valueString = RequestParser.FindParameter(query, StringDecoder.GetString(94042292), out string _, out string _);
      string str = HttpUtility.UrlDecode(valueString);
      if (s == string.Empty || str == string.Empty)
      {
        DatabaseManager.CloseConnection(connection, false);
        MsgData.Add(StringDecoder.GetString(94035203), (object) StringDecoder.GetString(94034996));
        MsgData.Add(StringDecoder.GetString(94036119), (object) StatusMapper.MapStatusCode(StringDecoder.GetString(94034996)));
        return StringDecoder.GetString(94034996);
      }
      string dbSalt = DatabaseManager.CreateSalt();
      string hashString = StringCipher.EncryptWithSalt(dbSalt, str) + StringDecoder.GetString(94042694) + dbSalt + StringDecoder.GetString(94042694) + DatabaseManager.ComputeSha256Hex(str);
      using (SQLiteCommand sqLiteCommand = new SQLiteCommand(string.Format(StringDecoder.GetString(94024062), (object) DatabaseManager.EscapeSqlLiteral(s), (object) hashString), connection))
      {
        try
        {
          sqLiteCommand.ExecuteNonQuery();
        }
        catch (Exception ex)
        {
          MsgData.Add(StringDecoder.GetString(94035203), (object) StringDecoder.GetString(94036205));
          MsgData.Add(StringDecoder.GetString(94036119), (object) ex.Message);
          return StringDecoder.GetString(94036205);
        }
        finally
        {
          DatabaseManager.CloseConnection(connection, false);
        }
      }
    }
    else
    {
      DatabaseManager.CloseConnection(connection, false);
      MsgData.Add(StringDecoder.GetString(94035203), (object) StringDecoder.GetString(94024827));
      MsgData.Add(StringDecoder.GetString(94036119), (object) StatusMapper.MapStatusCode(StringDecoder.GetString(94024827)));
      return StringDecoder.GetString(94024827);
    }
    MsgData.Add(StringDecoder.GetString(94035203), (object) StringDecoder.GetString(94032007));
    return StringDecoder.GetString(94032007);
  }

  public static string LoadEntry(string query, out ValueMap MsgData)
  {
    SQLiteConnection connection = (SQLiteConnection) null;
    MsgData = new ValueMap();
    try
    {
      connection = DatabaseManager.OpenConnection(false);
    }
    catch (Exception ex)
    {
      MsgData.Add(StringDecoder.GetString(94035203), (object) StringDecoder.GetString(94024827));
      MsgData.Add(StringDecoder.GetString(94036119), (object) ex.Message);
      return StringDecoder.GetString(94034996);
    }
    if (connection != null && connection.State == ConnectionState.Open)
    {
      string str1 = HttpUtility.UrlDecode(RequestParser.GetParameter(query, StringDecoder.GetString(94042364)));
      if (str1 == string.Empty)
      {
        DatabaseManager.CloseConnection(connection, false);
        MsgData.Add(StringDecoder.GetString(94035203), (object) StringDecoder.GetString(94034996));
        MsgData.Add(StringDecoder.GetString(94036119), (object) StatusMapper.MapStatusCode(StringDecoder.GetString(94034996)));
        return StringDecoder.GetString(94034996);
      }
      SQLiteCommand sqLiteCommand;
      SQLiteDataReader sqLiteDataReader;
      try
      {
        sqLiteCommand = new SQLiteCommand(string.Format(StringDecoder.GetString(94024080), (object) DatabaseManager.EscapeSqlLiteral(str1)), connection);
        sqLiteDataReader = sqLiteCommand.ExecuteReader();
        sqLiteDataReader.Read();
      }
      catch (Exception ex)
      {
        DatabaseManager.CloseConnection(connection, false);
        MsgData.Add(StringDecoder.GetString(94035203), (object) StringDecoder.GetString(94036205));
        MsgData.Add(StringDecoder.GetString(94036119), (object) ex.Message);
        return StringDecoder.GetString(94036205);
      }
      string str2;
      if (sqLiteDataReader.HasRows)
      {
        str2 = sqLiteDataReader[StringDecoder.GetString(94024139)].ToString();
        sqLiteDataReader?.Dispose();
        sqLiteCommand?.Dispose();
        DatabaseManager.CloseConnection(connection, false);
      }
      else
      {
        sqLiteDataReader?.Dispose();
        sqLiteCommand?.Dispose();
        DatabaseManager.CloseConnection(connection, false);
        MsgData.Add(StringDecoder.GetString(94035203), (object) StringDecoder.GetString(94024881));
        MsgData.Add(StringDecoder.GetString(94036119), (object) StatusMapper.MapStatusCode(StringDecoder.GetString(94024881)));
        return StringDecoder.GetString(94024881);
      }
      string[] strArray = str2.Split('^');
      if (strArray.Length != 3)
      {
        MsgData.Add(StringDecoder.GetString(94035203), (object) StringDecoder.GetString(94024881));
        MsgData.Add(StringDecoder.GetString(94036119), (object) StatusMapper.MapStatusCode(StringDecoder.GetString(94024881)));
        return StringDecoder.GetString(94024881);
      }
      string str3 = StringCipher.DecryptWithSalt(strArray[1], strArray[0]);
      string str4 = DatabaseManager.ComputeSha256Hex(str3);
      if (!strArray[2].Equals(str4))
      {
        MsgData.Add(StringDecoder.GetString(94035203), (object) StringDecoder.GetString(94024881));
        MsgData.Add(StringDecoder.GetString(94036119), (object) StatusMapper.MapStatusCode(StringDecoder.GetString(94024881)));
        return StringDecoder.GetString(94024881);
      }
      str2 = str3;
      MsgData.Add(StringDecoder.GetString(94035203), (object) StringDecoder.GetString(94032007));
      MsgData.Add(StringDecoder.GetString(94024152), (object) str2);
      return StringDecoder.GetString(94032007);
    }
    DatabaseManager.CloseConnection(connection, false);
    MsgData.Add(StringDecoder.GetString(94035203), (object) StringDecoder.GetString(94024827));
    MsgData.Add(StringDecoder.GetString(94036119), (object) StatusMapper.MapStatusCode(StringDecoder.GetString(94024827)));
    return StringDecoder.GetString(94024827);
  }

  public static string ReencryptParameters(string queryString, out ValueMap MsgData)
  {
    MsgData = (ValueMap) null;
    string[] originalNames;
    string[] newNames;
    string[] coll = RequestParser.FindParameters(queryString, StringDecoder.GetString(94042292), out originalNames, out newNames);
    if (coll == null)
    {
      ValueMap MsgData1 = new ValueMap();
      MsgData1.Add(StringDecoder.GetString(94035203), (object) StringDecoder.GetString(94034996));
      MsgData1.Add(StringDecoder.GetString(94036119), (object) StatusMapper.MapStatusCode(StringDecoder.GetString(94034996)));
      MsgData = MsgData1;
      return StringDecoder.GetString(94034996);
    }
    if (coll.Length == 0)
    {
      ValueMap MsgData2 = new ValueMap();
      MsgData2.Add(StringDecoder.GetString(94035203), (object) StringDecoder.GetString(94034996));
      MsgData2.Add(StringDecoder.GetString(94036119), (object) StatusMapper.MapStatusCode(StringDecoder.GetString(94034996)));
      MsgData = MsgData2;
      return StringDecoder.GetString(94034996);
    }
    for (int index = 0; index < coll.Length; ++index)
    {
      string str1 = originalNames[index];
      string str2 = newNames[index];
      string vb = coll[index];
      if (!vb.Equals(string.Empty))
      {
        string oldValue = string.Format(StringDecoder.GetString(94018479), (object) str1, (object) vb);
        string s = HttpUtility.UrlDecode(vb);
        string valueString = RequestParser.GetParameter(queryString, StringDecoder.GetString(94023979));
        if (valueString.Length < 3)
          valueString = valueString.PadRight(3, '0');
        else if (valueString.Length > 3)
          valueString = valueString.Remove(3);
        int pbParamCount = Convert.ToInt32(valueString);
        if (pbParamCount > 0)
        {
          string passwd_Salt;
          string csInitVec;
          string customKdfSalt;
          string status = DatabaseManager.ReadStoredKey(out passwd_Salt, out csInitVec, out customKdfSalt, out bool _, false);
          if (!status.Equals(StringDecoder.GetString(94032007)))
          {
            MsgData = new ValueMap();
            MsgData.Add(StringDecoder.GetString(94035203), (object) status);
            MsgData.Add(StringDecoder.GetString(94036119), (object) StatusMapper.MapStatusCode(status));
            return status;
          }
          string str4 = StringCipher.DecryptWithDerivedKey(passwd_Salt, csInitVec, customKdfSalt, pbParamCount, s);
          if (!str4.Equals(string.Empty))
          {
            string newValue = string.Format(StringDecoder.GetString(94018479), (object) str2, (object) HttpUtility.UrlEncode(str4));
            queryString = queryString.Replace(oldValue, newValue);
          }
          else
          {
            ValueMap MsgData3 = new ValueMap();
            MsgData3.Add(StringDecoder.GetString(94035203), (object) StringDecoder.GetString(94034996));
            MsgData3.Add(StringDecoder.GetString(94036119), (object) StatusMapper.MapStatusCode(StringDecoder.GetString(94034996)));
            MsgData = MsgData3;
            queryString = StringDecoder.GetString(94034996);
          }
        }
        else
        {
          ValueMap MsgData4 = new ValueMap();
          MsgData4.Add(StringDecoder.GetString(94035203), (object) StringDecoder.GetString(94034996));
          MsgData4.Add(StringDecoder.GetString(94036119), (object) StatusMapper.MapStatusCode(StringDecoder.GetString(94034996)));
          MsgData = MsgData4;
          queryString = StringDecoder.GetString(94034996);
        }
      }
      else
      {
        ValueMap MsgData5 = new ValueMap();
        MsgData5.Add(StringDecoder.GetString(94035203), (object) StringDecoder.GetString(94034996));
        MsgData5.Add(StringDecoder.GetString(94036119), (object) StatusMapper.MapStatusCode(StringDecoder.GetString(94034996)));
        MsgData = MsgData5;
        queryString = StringDecoder.GetString(94034996);
      }
    }
    return queryString;
  }

  private static string GenerateRandomString(int length)
  {
    string str1 = StringDecoder.GetString(94027310);
    char[] chArray = str1.ToCharArray();
    string str2 = string.Empty;
    using (RNGCryptoServiceProvider random = new RNGCryptoServiceProvider())
    {
      byte[] buffer = new byte[4];
      for (int index = 0; index < length; ++index)
      {
        random.GetBytes(buffer);
        int range = chArray.Length - 1;
        int index1 = range > 0 ? (int) (BitConverter.ToUInt32(buffer, 0) % (uint) range) : 0;
        str2 += chArray[index1].ToString();
      }
    }
    return str2;
  }

  private static string EnsureStoredKey()
  {
    try
    {
      string str;
      string text;
      string str2;
      bool flag2;
      DatabaseManager.ReadStoredKey(out str, out text, out str2, out flag2, false);
      if (flag2)
      {
        str = DatabaseManager.GenerateRandomString(32);
        System.Threading.Thread.Sleep(100);
        text = DatabaseManager.GenerateRandomString(16);
        System.Threading.Thread.Sleep(100);
        str2 = DatabaseManager.GenerateRandomString(32);
        if (str == string.Empty || text == string.Empty || str2 == string.Empty)
          return StringDecoder.GetString(94024895);
        string str3 = StringDecoder.GetString(94042694);
        string hashString = str + str3 + text + str3 + str2;
        string queryString = string.Format(StringDecoder.GetString(94024062), (object) StringDecoder.GetString(94027328), (object) hashString);
        SQLiteCommand sqLiteCommand = (SQLiteCommand) null;
        SQLiteConnection connection = (SQLiteConnection) null;
        try
        {
          connection = DatabaseManager.OpenConnection(false);
          sqLiteCommand = new SQLiteCommand(queryString, connection);
          sqLiteCommand.ExecuteNonQuery();
        }
        catch (Exception ex)
        {
          return ex.Message;
        }
        finally
        {
          sqLiteCommand?.Dispose();
          DatabaseManager.CloseConnection(connection, false);
        }
      }
      if (str == string.Empty || text == string.Empty || str2 == string.Empty)
        return StringDecoder.GetString(94024895);
    }
    catch (Exception ex)
    {
      return ex.Message;
    }
    return StringDecoder.GetString(94032007);
  }

  public static string ReadStoredKey(
    out string passwd_Salt,
    out string csInitVec,
    out string customKdfSalt,
    out bool isNewFile,
    bool doNotMoveDllToRoot = false)
  {
    SQLiteConnection connectObj = (SQLiteConnection) null;
    passwd_Salt = string.Empty;
    csInitVec = string.Empty;
    customKdfSalt = string.Empty;
    isNewFile = false;
    try
    {
      connectObj = DatabaseManager.OpenConnection(doNotMoveDllToRoot);
    }
    catch (Exception)
    {
      return StringDecoder.GetString(94024827);
    }
    if (connectObj != null && connectObj.State == ConnectionState.Open)
    {
      string commandText = string.Format(StringDecoder.GetString(94027403), (object) StringDecoder.GetString(94027328));
      string obj;
      try
      {
        using (SQLiteCommand sqLiteCommand = new SQLiteCommand(commandText, connectObj))
          obj = sqLiteCommand.ExecuteScalar().ToString();
        DatabaseManager.CloseConnection(connectObj, doNotMoveDllToRoot);
        if (obj.Length != 82)
          return StringDecoder.GetString(94024881);
      }
      catch (Exception)
      {
        isNewFile = true;
        DatabaseManager.CloseConnection(connectObj, doNotMoveDllToRoot);
        return StringDecoder.GetString(94024881);
      }
      if (obj.Length == 82)
      {
        passwd_Salt = obj.Substring(0, 32);
        csInitVec = obj.Substring(33, 16);
        customKdfSalt = obj.Substring(50, 32);
      }
      else
        return StringDecoder.GetString(94024881);
    }
    else
    {
      DatabaseManager.CloseConnection(connectObj, doNotMoveDllToRoot);
      return StringDecoder.GetString(94024827);
    }
    return StringDecoder.GetString(94032007);
  }

  private static string CreateSalt()
  {
    DateTime utcNow = DateTime.UtcNow;
    TimeSpan timeSpan = utcNow - new DateTime(1970, 1, 1, 0, 0, 0);
    long num = (long) timeSpan.TotalMilliseconds;
    byte[] bytes1 = Encoding.UTF8.GetBytes(StringDecoder.GetString(94027467));
    byte[] bytes2 = Encoding.UTF8.GetBytes(StringDecoder.GetString(94027570));
    using (HMACSHA256 hmacshA256 = new HMACSHA256(bytes1))
    {
      byte[] bytes3 = Encoding.UTF8.GetBytes(StringDecoder.GetString(94042694) + num.ToString());
      byte[] numArray1 = new byte[bytes2.Length + bytes3.Length];
      Array.Copy((Array) bytes2, 0, (Array) numArray1, 0, bytes2.Length);
      Array.Copy((Array) bytes3, 0, (Array) numArray1, bytes2.Length, bytes3.Length);
      byte[] inArray = hmacshA256.ComputeHash(numArray1);
      return Convert.ToBase64String(inArray);
    }
  }

  private static string ComputeSha256Hex(string input)
  {
    StringBuilder stringBuilder = new StringBuilder();
    using (SHA256 shA256 = new SHA256Managed())
    {
      foreach (byte num in shA256.ComputeHash(Encoding.ASCII.GetBytes(input)))
        stringBuilder.AppendFormat(StringDecoder.GetString(94027525), (object) num);
    }
    return stringBuilder.ToString();
  }

  private static SQLiteConnection OpenConnection(bool doNotMoveDllToRoot)
  {
    try
    {
      string currentDirectory = Directory.GetCurrentDirectory();
      string str1 = string.Format(StringDecoder.GetString(94032839), (object) currentDirectory, (object) StringDecoder.GetString(94023905));
      FileInfo fileInfo = new FileInfo(str1);
      if (!fileInfo.Exists || fileInfo.Length == 0L)
      {
        string str3 = string.Format(StringDecoder.GetString(94027542), (object) currentDirectory, (object) StringDecoder.GetString(94023905));
        FileInfo fileInfo1 = new FileInfo(str3);
        if (fileInfo1.Exists)
        {
          File.Copy(str3, str1, true);
        }
        else
        {
          SQLiteConnection.CreateFile(StringDecoder.GetString(94023905));
          SQLiteConnection sqLiteConnection = new SQLiteConnection(string.Format(StringDecoder.GetString(94027627), (object) StringDecoder.GetString(94023905)));
          sqLiteConnection.Open();
          if (sqLiteConnection != null && sqLiteConnection.State == ConnectionState.Open)
          {
            using (SQLiteCommand sqLiteCommand = new SQLiteCommand(StringDecoder.GetString(94027592), sqLiteConnection))
            {
              sqLiteCommand.ExecuteNonQuery();
            }
          }
          else
            throw new Exception(StatusMapper.MapStatusCode(StringDecoder.GetString(94024827)));
          sqLiteConnection.Close();
          sqLiteConnection.Dispose();
          byte[] buffer;
          using (FileStream fileStream = new FileStream(str1, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
          {
            buffer = new byte[fileStream.Length];
            fileStream.Read(buffer, 0, (int) fileStream.Length);
          }
          StringCipher.EncryptToFile(StringDecoder.GetString(94015963), StringDecoder.GetString(94019074), buffer, str1);
        }
      }
      byte[] buffer1;
      using (FileStream fileStream = new FileStream(str1, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
      {
        buffer1 = new byte[fileStream.Length];
        fileStream.Read(buffer1, 0, (int) fileStream.Length);
      }
      byte[] numArray;
      SQLiteConnection sqLiteConnection1;
      bool flag;
      if ((numArray = StringCipher.DecryptBytes(StringDecoder.GetString(94015963), StringDecoder.GetString(94019074), buffer1)) != null)
      {
        File.WriteAllBytes(str1, numArray);
        sqLiteConnection1 = new SQLiteConnection(string.Format(StringDecoder.GetString(94027627), (object) StringDecoder.GetString(94023905)));
        sqLiteConnection1.Open();
      }
      else
      {
        flag = Encoding.UTF8.GetString(buffer1).StartsWith(StringDecoder.GetString(94015937));
        if (flag)
        {
          sqLiteConnection1 = new SQLiteConnection(string.Format(StringDecoder.GetString(94027627), (object) StringDecoder.GetString(94023905)));
          sqLiteConnection1.Open();
        }
        else
        {
          if (!doNotMoveDllToRoot)
            DatabaseManager.BackupDatabase();
          sqLiteConnection1 = new SQLiteConnection(string.Format(StringDecoder.GetString(94027627), (object) StringDecoder.GetString(94023905)));
          sqLiteConnection1.SetPassword(StringDecoder.GetString(94027766));
          sqLiteConnection1.Open();
          sqLiteConnection1.ChangePassword(string.Empty);
        }
      }
      return sqLiteConnection1;
    }
    catch (Exception ex)
    {
      HostService.WriteConsoleLog(string.Format(StringDecoder.GetString(94040351), (object) ex.ToString()));
      throw ex;
    }
  }

  private static void CloseConnection(SQLiteConnection connection, bool doNotMoveDllToRoot)
  {
    try
    {
      if (connection != null && connection.State == ConnectionState.Open)
      {
        connection.Close();
        connection.Dispose();
      }
      string str = string.Format(StringDecoder.GetString(94032839), (object) Directory.GetCurrentDirectory(), (object) StringDecoder.GetString(94023905));
      byte[] buffer;
      using (FileStream fileStream = new FileStream(str, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
      {
        buffer = new byte[fileStream.Length];
        fileStream.Read(buffer, 0, (int) fileStream.Length);
      }
      StringCipher.EncryptToFile(StringDecoder.GetString(94015963), StringDecoder.GetString(94019074), buffer, str);
      if (!doNotMoveDllToRoot)
        DatabaseManager.RestoreDatabase();
    }
    catch (Exception ex)
    {
      HostService.WriteConsoleLog(string.Format(StringDecoder.GetString(94040351), (object) ex.ToString()));
    }
  }

  public static void ValidatePageRequest(ValueMap MsgObj, out ValueMap MsgData, string tp)
  {
    MsgData = (ValueMap) null;
    DatabaseManager.EnsureStoredKey();
    bool flag = !MsgObj.ContainsKey(StringDecoder.GetString(94023898)) || !MsgObj.ContainsKey(StringDecoder.GetString(94023979));
    if (flag)
    {
      PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94040324), string.Empty, string.Empty);
    }
    else
    {
      string queryString1 = MsgObj.GetString(StringDecoder.GetString(94023898));
      string queryString2 = MsgObj.GetString(StringDecoder.GetString(94023979));
      if (queryString1 == string.Empty || queryString2 == string.Empty)
      {
        PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94040324), string.Empty, string.Empty);
      }
      else
      {
        int num = 0;
        if (tp.Equals(ResourceStrings.VerifyRequestType))
          num = 1;
        string passwd_PlainText = string.Empty;
        using (PinEntryForm pinEntryForm = new PinEntryForm(Convert.ToInt32(queryString1), num))
        {
          flag = pinEntryForm.RegisterWindow();
          if (flag)
          {
            if (pinEntryForm.ShowDialog((IWin32Window) new Form()
            {
              TopMost = true,
              WindowState = FormWindowState.Minimized,
              TopLevel = true
            }) != DialogResult.OK)
            {
              string shortMsg = string.Empty;
              if (queryString1 == StringDecoder.GetString(94035175))
                shortMsg = StringDecoder.GetString(94023993);
              PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94024949), shortMsg, string.Empty);
              return;
            }
            passwd_PlainText = pinEntryForm.GetPin();
          }
          else
          {
            PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94040184), string.Empty, string.Empty);
            return;
          }
        }
        if (queryString2.Length < 3)
          queryString2 = queryString2.PadRight(3, '0');
        else if (queryString2.Length > 3)
          queryString2 = queryString2.Remove(3);
        int iterations = Convert.ToInt32(queryString2);
        if (iterations > 0)
        {
          string passwd_Salt;
          string csInitVec;
          string customKdfSalt;
          bool isNewFile;
          string str = DatabaseManager.ReadStoredKey(out passwd_Salt, out csInitVec, out customKdfSalt, out isNewFile, false);
          if (str.CompareTo(StringDecoder.GetString(94032007)) != 0)
          {
            PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94027721) + str, string.Empty, string.Empty);
            return;
          }
          string str1 = StringCipher.EncryptWithDerivedKey(passwd_Salt, csInitVec, customKdfSalt, iterations, passwd_PlainText);
          if (!str1.Equals(string.Empty))
            PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94040227), string.Empty, str1);
          else
            PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94040485), string.Empty, string.Empty);
        }
        else
          PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94040485), string.Empty, string.Empty);
      }
    }
  }

  public static void UpdateEntry(ValueMap MsgObj, out ValueMap MsgData)
  {
    SQLiteConnection connection = (SQLiteConnection) null;
    bool flag = !MsgObj.ContainsKey(StringDecoder.GetString(94042364));
    if (flag)
    {
      PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94040324), string.Empty, string.Empty);
    }
    else
    {
      MsgData = new ValueMap((IEqualityComparer<string>) StringComparer.OrdinalIgnoreCase);
      try
      {
        connection = DatabaseManager.OpenConnection(false);
      }
      catch (Exception ex)
      {
        PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94024769), ex.Message, string.Empty);
        return;
      }
      if (connection != null && connection.State == ConnectionState.Open)
      {
        string str1 = MsgObj.GetString(StringDecoder.GetString(94042364));
        string str2 = string.Empty;
        foreach (KeyValuePair<string, object> keyValuePair in MsgObj)
        {
          if (keyValuePair.Key.ToUpper().Contains(StringDecoder.GetString(94018533)))
          {
            str2 = keyValuePair.Value.ToString();
            break;
          }
        }
        if (str1 == string.Empty || str2 == string.Empty)
        {
          DatabaseManager.CloseConnection(connection, false);
          PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94040324), string.Empty, string.Empty);
          return;
        }
        else
        {
          string dbSalt = DatabaseManager.CreateSalt();
          string hashString = StringCipher.EncryptWithSalt(dbSalt, str2) + StringDecoder.GetString(94042694) + dbSalt + StringDecoder.GetString(94042694) + DatabaseManager.ComputeSha256Hex(str2);
          using (SQLiteCommand sqLiteCommand = new SQLiteCommand(string.Format(StringDecoder.GetString(94024062), (object) DatabaseManager.EscapeSqlLiteral(str1), (object) hashString), connection))
          {
            try
            {
              sqLiteCommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
              PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94040184), ex.Message, string.Empty);
              return;
            }
            finally
            {
              DatabaseManager.CloseConnection(connection, false);
            }
          }
        }
      }
      else
      {
        DatabaseManager.CloseConnection(connection, false);
        PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94024769), string.Empty, string.Empty);
        return;
      }
      PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94040227), string.Empty, string.Empty);
    }
  }

  public static void BuildEntries(List<object> MsgObj, out ValueMap MsgData)
  {
    bool flag = MsgObj == null;
    if (flag)
    {
      PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94040324), string.Empty, string.Empty);
    }
    else
    {
      List<ValueMap> bnList = new List<ValueMap>();
      for (int index = 0; index < MsgObj.Count; ++index)
      {
        string str1 = ((ValueMap) MsgObj[index]).GetString(StringDecoder.GetString(94042364));
        if (str1.Length == 0)
        {
          bnList.Add(PayloadParser.CreateSimpleRecord(StringDecoder.GetString(94040324), string.Empty, string.Empty, string.Empty, false));
        }
        else
        {
          DatabaseManager.UpdateEntry((ValueMap) MsgObj[index], out ValueMap MsgData1);
          string str2 = MsgData1.GetString(StringDecoder.GetString(94042846));
          if (str2.Equals(StringDecoder.GetString(94042921)))
            bnList.Add(PayloadParser.CreateSimpleRecord(StringDecoder.GetString(94040227), string.Empty, str1, string.Empty, false));
          else
            bnList.Add(PayloadParser.CreateSimpleRecord(str2.Substring(1), MsgData1.GetString(StringDecoder.GetString(94042336)), str1, string.Empty, false));
        }
      }
      if (bnList.Count > 0)
      {
        PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94040227), string.Empty, bnList);
      }
      else
      {
        PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94040184), string.Empty, string.Empty);
        return;
      }
    }
  }

  public static void ReadEntry(ValueMap MsgObj, out ValueMap MsgData)
  {
    SQLiteConnection connection = (SQLiteConnection) null;
    bool flag = !MsgObj.ContainsKey(StringDecoder.GetString(94042364));
    if (flag)
    {
      PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94040324), string.Empty, string.Empty);
    }
    else
    {
      try
      {
        connection = DatabaseManager.OpenConnection(false);
      }
      catch (Exception ex)
      {
        PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94024769), ex.Message, string.Empty);
        return;
      }
      if (connection != null && connection.State == ConnectionState.Open)
      {
        string s = MsgObj.GetString(StringDecoder.GetString(94042364));
        if (s == string.Empty)
        {
          DatabaseManager.CloseConnection(connection, false);
          PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94040324), string.Empty, string.Empty);
        }
        else
        {
          SQLiteCommand sqLiteCommand;
          SQLiteDataReader sqLiteDataReader;
          string data;
          try
          {
            string queryString = string.Format(StringDecoder.GetString(94024080), (object) DatabaseManager.EscapeSqlLiteral(s));
            sqLiteCommand = new SQLiteCommand(queryString, connection);
            sqLiteDataReader = sqLiteCommand.ExecuteReader();
            sqLiteDataReader.Read();
          }
          catch (Exception ex)
          {
            DatabaseManager.CloseConnection(connection, false);
            PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94040184), ex.Message, string.Empty);
            return;
          }
          if (sqLiteDataReader.HasRows)
          {
            data = sqLiteDataReader[StringDecoder.GetString(94024139)].ToString();
            sqLiteDataReader?.Dispose();
            sqLiteCommand?.Dispose();
            DatabaseManager.CloseConnection(connection, false);
          }
          else
          {
            sqLiteDataReader?.Dispose();
            sqLiteCommand?.Dispose();
            DatabaseManager.CloseConnection(connection, false);
            PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94024895), string.Empty, string.Empty);
            return;
          }
          string[] strArray = data.Split('^');
          if (strArray.Length != 3)
          {
            PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94024895), string.Empty, string.Empty);
            return;
          }
          string str1 = StringCipher.DecryptWithSalt(strArray[1], strArray[0]);
          string str2 = DatabaseManager.ComputeSha256Hex(str1);
          if (!strArray[2].Equals(str2))
          {
            PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94024895), string.Empty, string.Empty);
            return;
          }
          data = str1;
          PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94040227), string.Empty, data);
        }
      }
      else
      {
        DatabaseManager.CloseConnection(connection, false);
        PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94024769), string.Empty, string.Empty);
        return;
      }
    }
  }

  public static void ReadAllEntries(ValueMap MsgObj, out ValueMap MsgData)
  {
    MsgData = (ValueMap) null;
    bool flag = !MsgObj.ContainsKey(StringDecoder.GetString(94042364));
    if (flag)
    {
      PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94040324), string.Empty, string.Empty);
    }
    else
    {
      List<object> valueList = (List<object>) MsgObj.GetOrNull(StringDecoder.GetString(94042364));
      try
      {
        ValueMap bnA = DatabaseManager.LoadAllEntries();
        flag = valueList.Count > 0;
        if (flag)
        {
          ValueMap bnB = new ValueMap((IEqualityComparer<string>) StringComparer.OrdinalIgnoreCase);
          for (int num = 0; num < valueList.Count; ++num)
          {
            string index = valueList[num].ToString();
            if (bnA.ContainsKey(index))
              bnB.SetOrAdd(index, bnA.GetString(index));
            else
              bnB.SetOrAdd(index, string.Empty);
          }
          bnA = bnB;
        }
        List<ValueMap> bnList = new List<ValueMap>();
        foreach (KeyValuePair<string, object> keyValuePair in bnA)
        {
          string key = keyValuePair.Key;
          string str1 = keyValuePair.Value.ToString();
          if (str1 != string.Empty)
          {
            string[] strArray = str1.Split('^');
            if (strArray.Length != 3)
            {
              bnList.Add(PayloadParser.CreateSimpleRecord(StringDecoder.GetString(94024895), string.Empty, key, string.Empty, true));
            }
            else
            {
              string str2 = StringCipher.DecryptWithSalt(strArray[1], strArray[0]);
              string str3 = DatabaseManager.ComputeSha256Hex(str2);
              if (!strArray[2].Equals(str3))
                bnList.Add(PayloadParser.CreateSimpleRecord(StringDecoder.GetString(94024895), string.Empty, key, string.Empty, true));
              else
                bnList.Add(PayloadParser.CreateSimpleRecord(StringDecoder.GetString(94040227), string.Empty, key, str2, true));
            }
          }
          else
            bnList.Add(PayloadParser.CreateSimpleRecord(StringDecoder.GetString(94024895), string.Empty, key, string.Empty, true));
        }
        if (bnList.Count > 0)
          PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94040227), string.Empty, bnList);
        else
          PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94024895), string.Empty, string.Empty);
      }
      catch (Exception)
      {
        PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94024769), string.Empty, string.Empty);
      }
    }
  }

  private static ValueMap LoadAllEntries()
  {
    SQLiteConnection c = (SQLiteConnection) null;
    try
    {
      c = DatabaseManager.OpenConnection(false);
    }
    catch (Exception ex)
    {
      throw ex;
    }
    if (c != null && c.State == ConnectionState.Open)
    {
      ValueMap bnx = new ValueMap((IEqualityComparer<string>) StringComparer.OrdinalIgnoreCase);
      SQLiteCommand sqLiteCommand = (SQLiteCommand) null;
      SQLiteDataReader sqLiteDataReader = (SQLiteDataReader) null;
      try
      {
        string commandText = StringDecoder.GetString(94027735);
        sqLiteCommand = new SQLiteCommand(commandText, c);
        sqLiteDataReader = sqLiteCommand.ExecuteReader();
        while (sqLiteDataReader.Read())
        {
          string str1 = sqLiteDataReader[StringDecoder.GetString(94042364)].ToString();
          string str2 = sqLiteDataReader[StringDecoder.GetString(94024139)].ToString();
          if (!str1.Equals(StringDecoder.GetString(94027328)))
            bnx.SetOrAdd(str1, str2);
        }
        return bnx;
      }
      catch (Exception ex)
      {
        throw ex;
      }
      finally
      {
        sqLiteDataReader?.Dispose();
        sqLiteCommand?.Dispose();
        DatabaseManager.CloseConnection(c, false);
      }
    }
    else
      throw new Exception(StringDecoder.GetString(94024769));
  }

  public static ValueMap ProcessJsonParameters(ValueMap arg, out ValueMap tempMsgData)
  {
    tempMsgData = (ValueMap) null;
    string dbObject = arg.GetString(StringDecoder.GetString(94040627));
    string request = arg.GetString(StringDecoder.GetString(94040615));
    bool flag1 = false;
    foreach (string key in arg.Keys)
    {
      string str = key;
      try
      {
        JObject jobject = (JObject) arg.GetOrNull(str);
        using (IEnumerator<KeyValuePair<string, JToken>> enumerator = jobject.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            KeyValuePair<string, JToken> current = enumerator.Current;
            if (current.Key.ToUpper().Contains(StringDecoder.GetString(94018533)))
            {
              flag1 = true;
              break;
            }
          }
        }
        if (flag1)
          break;
      }
      catch (Exception)
      {
        try
        {
          JArray jarray = (JArray) arg.GetOrNull(str);
          for (int index = 0; index < jarray.Count; ++index)
          {
            foreach (KeyValuePair<string, JToken> keyValuePair in (JObject) jarray[index])
            {
              if (keyValuePair.Key.ToUpper().Contains(StringDecoder.GetString(94018533)))
              {
                flag1 = true;
                break;
              }
            }
            if (flag1)
              break;
          }
          if (flag1)
            break;
        }
        catch (Exception)
        {
          bool flag3 = str.ToUpper().Contains(StringDecoder.GetString(94018533));
          if (flag3)
          {
            flag1 = true;
            break;
          }
        }
      }
    }
    int num1 = 0;
    string passwd_Salt = string.Empty;
    string csInitVec = string.Empty;
    string customKdfSalt = string.Empty;
    if (flag1)
    {
      string queryString = arg.GetString(StringDecoder.GetString(94023979));
      if (queryString.Length < 3)
        queryString = queryString.PadRight(3, '0');
      else if (queryString.Length > 3)
        queryString = queryString.Remove(3);
      num1 = Convert.ToInt32(queryString);
      if (num1 <= 0)
      {
        tempMsgData = PayloadParser.CreateMessageRecord(StringDecoder.GetString(94040133), StringDecoder.GetString(94040324), StringDecoder.GetString(94026801), dbObject, request, false);
        return (ValueMap) null;
      }
      string str = DatabaseManager.ReadStoredKey(out passwd_Salt, out csInitVec, out customKdfSalt, out bool _, false);
      if (str != StringDecoder.GetString(94032007))
      {
        tempMsgData = PayloadParser.CreateMessageRecord(StringDecoder.GetString(94040133), StringDecoder.GetString(94027721) + str, string.Empty, dbObject, request, false);
        return (ValueMap) null;
      }
    }
    ValueMap bnObj1 = new ValueMap((IEqualityComparer<string>) StringComparer.OrdinalIgnoreCase);
    foreach (KeyValuePair<string, object> keyValuePair in arg)
    {
      try
      {
        JArray jarray = (JArray) keyValuePair.Value;
        for (int index = 0; index < jarray.Count; ++index)
        {
          JObject bnObj2 = new JObject();
          foreach (KeyValuePair<string, JToken> property in (JObject) jarray[index])
          {
            object blob;
            string key = DatabaseManager.DecryptField(property.Key, property.Value, out blob, passwd_Salt, csInitVec, customKdfSalt, num1);
            if (key.Equals(string.Empty))
            {
              tempMsgData = PayloadParser.CreateMessageRecord(StringDecoder.GetString(94040133), StringDecoder.GetString(94040485), StringDecoder.GetString(94026852), dbObject, request, false);
              return (ValueMap) null;
            }
            if (blob.GetType().Equals(typeof (string)))
              bnObj2.Add(key, (JToken) (string) blob);
            else
              bnObj2.Add(key, (JToken) blob);
          }
          jarray[index] = (JToken) bnObj2;
        }
        bnObj1.SetOrAdd(keyValuePair.Key, (object) jarray);
      }
      catch (Exception)
      {
        try
        {
          JObject bnObj3 = new JObject();
          foreach (KeyValuePair<string, JToken> property in (JObject) keyValuePair.Value)
          {
            object blob;
            string key = DatabaseManager.DecryptField(property.Key, property.Value, out blob, passwd_Salt, csInitVec, customKdfSalt, num1);
            if (key.Equals(string.Empty))
            {
              tempMsgData = PayloadParser.CreateMessageRecord(StringDecoder.GetString(94040133), StringDecoder.GetString(94040485), StringDecoder.GetString(94026852), dbObject, request, false);
              return (ValueMap) null;
            }
            if (blob.GetType().Equals(typeof (string)))
              bnObj3.Add(key, (JToken) (string) blob);
            else
              bnObj3.Add(key, (JToken) blob);
          }
          bnObj1.SetOrAdd(keyValuePair.Key, (object) bnObj3);
        }
        catch (Exception)
        {
          object blob;
          string key = DatabaseManager.DecryptField(keyValuePair.Key, keyValuePair.Value, out blob, passwd_Salt, csInitVec, customKdfSalt, num1);
          if (key.Equals(string.Empty))
          {
            tempMsgData = PayloadParser.CreateMessageRecord(StringDecoder.GetString(94040133), StringDecoder.GetString(94040485), StringDecoder.GetString(94026852), dbObject, request, false);
            return (ValueMap) null;
          }
          bnObj1.SetOrAdd(key, blob);
        }
      }
    }
    return bnObj1;
  }

  private static string DecryptField(
    string key,
    object data,
    out object blob,
    string passwd_Salt,
    string csInitVec,
    string customKdfSalt,
    int pbIteration)
  {
    string str = data.ToString();
    if (key.ToUpper().Contains(StringDecoder.GetString(94018533)))
    {
      key = key.Remove(key.LastIndexOf('_'));
      str = StringCipher.DecryptWithDerivedKey(passwd_Salt, csInitVec, customKdfSalt, pbIteration, str.ToString());
      if (str == string.Empty)
      {
        blob = (object) str;
        return string.Empty;
      }
    }
    blob = (object) str;
    return key;
  }

  private static string EscapeSqlLiteral(string value)
  {
    return value == null ? null : value.Replace("'", "''");
  }
}
