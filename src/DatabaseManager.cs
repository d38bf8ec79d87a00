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
      string path = string.Format(StringDecoder.GetString(94032839), currentDirectory, StringDecoder.GetString(94023905));
      FileInfo fileInfo = new FileInfo(path);
      if (fileInfo.Exists && fileInfo.Length > 0L)
      {
        string backupDirectory = string.Format(StringDecoder.GetString(94023927), currentDirectory);
        DirectoryInfo directoryInfo = new DirectoryInfo(backupDirectory);
        if (!directoryInfo.Exists)
          directoryInfo.Create();
        string backupPath = string.Format(StringDecoder.GetString(94023876), backupDirectory, StringDecoder.GetString(94023905));
        fileInfo = new FileInfo(path);
        if (fileInfo.Exists && fileInfo.Length > 0L)
          File.Copy(path, backupPath, true);
      }
    }
    catch (Exception ex)
    {
      HostService.WriteConsoleLog(string.Format(StringDecoder.GetString(94040351), ex.ToString()));
    }
  }

  public static void RestoreDatabase()
  {
    try
    {
      string currentDirectory = Directory.GetCurrentDirectory();
      string path = string.Format(StringDecoder.GetString(94032839), currentDirectory, StringDecoder.GetString(94023905));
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
          HostService.WriteConsoleLog(string.Format(StringDecoder.GetString(94040351), StatusMapper.MapStatusCode(status)));
          return;
        }
        string backupDirectory = string.Format(StringDecoder.GetString(94023927), currentDirectory);
        DirectoryInfo directoryInfo = new DirectoryInfo(backupDirectory);
        if (!directoryInfo.Exists)
          directoryInfo.Create();
        string backupPath = string.Format(StringDecoder.GetString(94032839), backupDirectory, StringDecoder.GetString(94023905));
        fileInfo = new FileInfo(path);
        if (fileInfo.Exists && fileInfo.Length > 0L)
          File.Copy(path, backupPath, true);
      }
    }
    catch (Exception ex)
    {
      HostService.WriteConsoleLog(string.Format(StringDecoder.GetString(94040351), ex.ToString()));
    }
  }

  public static string ProbeDatabase()
  {
    string status = StringDecoder.GetString(94032007);
    try
    {
      string path = string.Format(StringDecoder.GetString(94032839), Directory.GetCurrentDirectory(), StringDecoder.GetString(94023905));
      FileInfo fileInfo = new FileInfo(path);
      if (fileInfo.Exists)
      {
        SQLiteConnection connection = DatabaseManager.OpenConnection(false);
        if (connection != null)
          DatabaseManager.CloseConnection(connection, false);
        else
          status = StringDecoder.GetString(94036205);
      }
    }
    catch (Exception ex)
    {
      status = ex.Message;
    }
    return status;
  }

  public static string RequestAuthorization(string queryString, out ValueMap MsgData, string tp)
  {
    MsgData = new ValueMap();
    DatabaseManager.EnsureStoredKey();
    string mode = HttpUtility.UrlDecode(RequestParser.GetParameter(queryString, StringDecoder.GetString(94023898)));
    string iter = HttpUtility.UrlDecode(RequestParser.GetParameter(queryString, StringDecoder.GetString(94023979)));
    if (mode == string.Empty || iter == string.Empty)
    {
      MsgData.Add(StringDecoder.GetString(94035203), StringDecoder.GetString(94034996));
      MsgData.Add(StringDecoder.GetString(94036119), StatusMapper.MapStatusCode(StringDecoder.GetString(94034996)));
      return StringDecoder.GetString(94034996);
    }
    int imageKind = 0;
    if (tp.Equals(ResourceStrings.VerifyRequestType))
      imageKind = 1;
    string pin = string.Empty;
    using (PinEntryForm pinEntryForm = new PinEntryForm(Convert.ToInt32(mode), imageKind))
    {
      if (pinEntryForm.RegisterWindow())
      {
        if (pinEntryForm.ShowDialog(new Form()
        {
          TopMost = true,
          WindowState = FormWindowState.Minimized,
          TopLevel = true
        }) != DialogResult.OK)
        {
          MsgData.Add(StringDecoder.GetString(94035203), StringDecoder.GetString(94024943));
          MsgData.Add(StringDecoder.GetString(94036119), (!(mode == StringDecoder.GetString(94035175)) ? StatusMapper.MapStatusCode(StringDecoder.GetString(94024943)) : StringDecoder.GetString(94023993)));
          return StringDecoder.GetString(94024943);
        }
        pin = pinEntryForm.GetPin();
      }
      else
      {
        MsgData.Add(StringDecoder.GetString(94035203), StringDecoder.GetString(94036205));
        MsgData.Add(StringDecoder.GetString(94036119), StatusMapper.MapStatusCode(StringDecoder.GetString(94036205)));
        return StringDecoder.GetString(94036205);
      }
    }
    if (iter.Length < 3)
      iter = iter.PadRight(3, '0');
    else if (iter.Length > 3)
      iter = iter.Remove(3);
    int iterations = Convert.ToInt32(iter);
    if (iterations > 0)
    {
      string passwd_Salt;
      string csInitVec;
      string customKdfSalt;
      string status = DatabaseManager.ReadStoredKey(out passwd_Salt, out csInitVec, out customKdfSalt, out bool _, false);
      if (passwd_Salt == string.Empty || csInitVec == string.Empty || customKdfSalt == string.Empty)
      {
        MsgData.Add(StringDecoder.GetString(94035203), status);
        MsgData.Add(StringDecoder.GetString(94036119), StatusMapper.MapStatusCode(status));
        return status;
      }
      string encrypted = StringCipher.EncryptWithDerivedKey(passwd_Salt, csInitVec, customKdfSalt, iterations, pin);
      if (!encrypted.Equals(string.Empty))
      {
        MsgData.Add(StringDecoder.GetString(94035203), StringDecoder.GetString(94032007));
        MsgData.Add(StringDecoder.GetString(94024036), encrypted);
        return StringDecoder.GetString(94032007);
      }
      MsgData.Add(StringDecoder.GetString(94035203), StringDecoder.GetString(94034996));
      MsgData.Add(StringDecoder.GetString(94036119), StatusMapper.MapStatusCode(StringDecoder.GetString(94034996)));
      return StringDecoder.GetString(94034996);
    }
    MsgData.Add(StringDecoder.GetString(94035203), StringDecoder.GetString(94034996));
    MsgData.Add(StringDecoder.GetString(94036119), StatusMapper.MapStatusCode(StringDecoder.GetString(94034996)));
    return StringDecoder.GetString(94034996);
  }

  public static string SaveEntry(string query, out ValueMap MsgData)
  {
    SQLiteConnection connection = null;
    MsgData = new ValueMap();
    try
    {
      connection = DatabaseManager.OpenConnection(false);
    }
    catch (Exception ex)
    {
      MsgData.Add(StringDecoder.GetString(94035203), StringDecoder.GetString(94024827));
      MsgData.Add(StringDecoder.GetString(94036119), ex.Message);
      return StringDecoder.GetString(94034996);
    }
    if (connection != null && connection.State == ConnectionState.Open)
    {
      string name = HttpUtility.UrlDecode(RequestParser.GetParameter(query, StringDecoder.GetString(94042364)));
      string value = HttpUtility.UrlDecode(RequestParser.FindParameter(query, StringDecoder.GetString(94042292), out string _, out string _));
      if (name == string.Empty || value == string.Empty)
      {
        DatabaseManager.CloseConnection(connection, false);
        MsgData.Add(StringDecoder.GetString(94035203), StringDecoder.GetString(94034996));
        MsgData.Add(StringDecoder.GetString(94036119), StatusMapper.MapStatusCode(StringDecoder.GetString(94034996)));
        return StringDecoder.GetString(94034996);
      }
      string dbSalt = DatabaseManager.CreateSalt();
      string storedValue = StringCipher.EncryptWithSalt(dbSalt, value) + StringDecoder.GetString(94042694) + dbSalt + StringDecoder.GetString(94042694) + DatabaseManager.ComputeSha256Hex(value);
      using (SQLiteCommand command = new SQLiteCommand(string.Format(StringDecoder.GetString(94024062), DatabaseManager.EscapeSqlLiteral(name), storedValue), connection))
      {
        try
        {
          command.ExecuteNonQuery();
        }
        catch (Exception ex)
        {
          MsgData.Add(StringDecoder.GetString(94035203), StringDecoder.GetString(94036205));
          MsgData.Add(StringDecoder.GetString(94036119), ex.Message);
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
      MsgData.Add(StringDecoder.GetString(94035203), StringDecoder.GetString(94024827));
      MsgData.Add(StringDecoder.GetString(94036119), StatusMapper.MapStatusCode(StringDecoder.GetString(94024827)));
      return StringDecoder.GetString(94024827);
    }
    MsgData.Add(StringDecoder.GetString(94035203), StringDecoder.GetString(94032007));
    return StringDecoder.GetString(94032007);
  }

  public static string LoadEntry(string query, out ValueMap MsgData)
  {
    SQLiteConnection connection = null;
    MsgData = new ValueMap();
    try
    {
      connection = DatabaseManager.OpenConnection(false);
    }
    catch (Exception ex)
    {
      MsgData.Add(StringDecoder.GetString(94035203), StringDecoder.GetString(94024827));
      MsgData.Add(StringDecoder.GetString(94036119), ex.Message);
      return StringDecoder.GetString(94034996);
    }
    if (connection != null && connection.State == ConnectionState.Open)
    {
      string name = HttpUtility.UrlDecode(RequestParser.GetParameter(query, StringDecoder.GetString(94042364)));
      if (name == string.Empty)
      {
        DatabaseManager.CloseConnection(connection, false);
        MsgData.Add(StringDecoder.GetString(94035203), StringDecoder.GetString(94034996));
        MsgData.Add(StringDecoder.GetString(94036119), StatusMapper.MapStatusCode(StringDecoder.GetString(94034996)));
        return StringDecoder.GetString(94034996);
      }
      SQLiteCommand command;
      SQLiteDataReader reader;
      try
      {
        command = new SQLiteCommand(string.Format(StringDecoder.GetString(94024080), DatabaseManager.EscapeSqlLiteral(name)), connection);
        reader = command.ExecuteReader();
        reader.Read();
      }
      catch (Exception ex)
      {
        DatabaseManager.CloseConnection(connection, false);
        MsgData.Add(StringDecoder.GetString(94035203), StringDecoder.GetString(94036205));
        MsgData.Add(StringDecoder.GetString(94036119), ex.Message);
        return StringDecoder.GetString(94036205);
      }
      string storedValue;
      if (reader.HasRows)
      {
        storedValue = reader[StringDecoder.GetString(94024139)].ToString();
        reader?.Dispose();
        command?.Dispose();
        DatabaseManager.CloseConnection(connection, false);
      }
      else
      {
        reader?.Dispose();
        command?.Dispose();
        DatabaseManager.CloseConnection(connection, false);
        MsgData.Add(StringDecoder.GetString(94035203), StringDecoder.GetString(94024881));
        MsgData.Add(StringDecoder.GetString(94036119), StatusMapper.MapStatusCode(StringDecoder.GetString(94024881)));
        return StringDecoder.GetString(94024881);
      }
      string[] parts = storedValue.Split('^');
      if (parts.Length != 3)
      {
        MsgData.Add(StringDecoder.GetString(94035203), StringDecoder.GetString(94024881));
        MsgData.Add(StringDecoder.GetString(94036119), StatusMapper.MapStatusCode(StringDecoder.GetString(94024881)));
        return StringDecoder.GetString(94024881);
      }
      string value = StringCipher.DecryptWithSalt(parts[1], parts[0]);
      string hash = DatabaseManager.ComputeSha256Hex(value);
      if (!parts[2].Equals(hash))
      {
        MsgData.Add(StringDecoder.GetString(94035203), StringDecoder.GetString(94024881));
        MsgData.Add(StringDecoder.GetString(94036119), StatusMapper.MapStatusCode(StringDecoder.GetString(94024881)));
        return StringDecoder.GetString(94024881);
      }
      MsgData.Add(StringDecoder.GetString(94035203), StringDecoder.GetString(94032007));
      MsgData.Add(StringDecoder.GetString(94024152), value);
      return StringDecoder.GetString(94032007);
    }
    DatabaseManager.CloseConnection(connection, false);
    MsgData.Add(StringDecoder.GetString(94035203), StringDecoder.GetString(94024827));
    MsgData.Add(StringDecoder.GetString(94036119), StatusMapper.MapStatusCode(StringDecoder.GetString(94024827)));
    return StringDecoder.GetString(94024827);
  }

  public static string ReencryptParameters(string queryString, out ValueMap MsgData)
  {
    MsgData = null;
    string[] values = RequestParser.FindParameters(queryString, StringDecoder.GetString(94042292), out string[] originalNames, out string[] newNames);
    if (values == null)
    {
      MsgData = new ValueMap();
      MsgData.Add(StringDecoder.GetString(94035203), StringDecoder.GetString(94034996));
      MsgData.Add(StringDecoder.GetString(94036119), StatusMapper.MapStatusCode(StringDecoder.GetString(94034996)));
      return StringDecoder.GetString(94034996);
    }
    if (values.Length == 0)
    {
      MsgData = new ValueMap();
      MsgData.Add(StringDecoder.GetString(94035203), StringDecoder.GetString(94034996));
      MsgData.Add(StringDecoder.GetString(94036119), StatusMapper.MapStatusCode(StringDecoder.GetString(94034996)));
      return StringDecoder.GetString(94034996);
    }
    for (int index = 0; index < values.Length; ++index)
    {
      string originalName = originalNames[index];
      string newName = newNames[index];
      string value = values[index];
      if (!value.Equals(string.Empty))
      {
        string oldValue = string.Format(StringDecoder.GetString(94018479), originalName, value);
        string encrypted = HttpUtility.UrlDecode(value);
        string iter = RequestParser.GetParameter(queryString, StringDecoder.GetString(94023979));
        if (iter.Length < 3)
          iter = iter.PadRight(3, '0');
        else if (iter.Length > 3)
          iter = iter.Remove(3);
        int iterations = Convert.ToInt32(iter);
        if (iterations > 0)
        {
          string passwd_Salt;
          string csInitVec;
          string customKdfSalt;
          string status = DatabaseManager.ReadStoredKey(out passwd_Salt, out csInitVec, out customKdfSalt, out bool _, false);
          if (!status.Equals(StringDecoder.GetString(94032007)))
          {
            MsgData = new ValueMap();
            MsgData.Add(StringDecoder.GetString(94035203), status);
            MsgData.Add(StringDecoder.GetString(94036119), StatusMapper.MapStatusCode(status));
            return status;
          }
          string decrypted = StringCipher.DecryptWithDerivedKey(passwd_Salt, csInitVec, customKdfSalt, iterations, encrypted);
          if (!decrypted.Equals(string.Empty))
          {
            string newValue = string.Format(StringDecoder.GetString(94018479), newName, HttpUtility.UrlEncode(decrypted));
            queryString = queryString.Replace(oldValue, newValue);
          }
          else
          {
            MsgData = new ValueMap();
            MsgData.Add(StringDecoder.GetString(94035203), StringDecoder.GetString(94034996));
            MsgData.Add(StringDecoder.GetString(94036119), StatusMapper.MapStatusCode(StringDecoder.GetString(94034996)));
            queryString = StringDecoder.GetString(94034996);
          }
        }
        else
        {
          MsgData = new ValueMap();
          MsgData.Add(StringDecoder.GetString(94035203), StringDecoder.GetString(94034996));
          MsgData.Add(StringDecoder.GetString(94036119), StatusMapper.MapStatusCode(StringDecoder.GetString(94034996)));
          queryString = StringDecoder.GetString(94034996);
        }
      }
      else
      {
        MsgData = new ValueMap();
        MsgData.Add(StringDecoder.GetString(94035203), StringDecoder.GetString(94034996));
        MsgData.Add(StringDecoder.GetString(94036119), StatusMapper.MapStatusCode(StringDecoder.GetString(94034996)));
        queryString = StringDecoder.GetString(94034996);
      }
    }
    return queryString;
  }

  private static string GenerateRandomString(int length)
  {
    char[] characters = StringDecoder.GetString(94027310).ToCharArray();
    string result = string.Empty;
    using (RNGCryptoServiceProvider random = new RNGCryptoServiceProvider())
    {
      byte[] buffer = new byte[4];
      for (int index = 0; index < length; ++index)
      {
        random.GetBytes(buffer);
        int range = characters.Length - 1;
        int charIndex = range > 0 ? (int) (BitConverter.ToUInt32(buffer, 0) % (uint) range) : 0;
        result += characters[charIndex].ToString();
      }
    }
    return result;
  }

  private static string EnsureStoredKey()
  {
    try
    {
      DatabaseManager.ReadStoredKey(out string passwd_Salt, out string csInitVec, out string customKdfSalt, out bool isNewFile, false);
      if (isNewFile)
      {
        passwd_Salt = DatabaseManager.GenerateRandomString(32);
        Thread.Sleep(100);
        csInitVec = DatabaseManager.GenerateRandomString(16);
        Thread.Sleep(100);
        customKdfSalt = DatabaseManager.GenerateRandomString(32);
        if (passwd_Salt == string.Empty || csInitVec == string.Empty || customKdfSalt == string.Empty)
          return StringDecoder.GetString(94024895);
        string separator = StringDecoder.GetString(94042694);
        string storedKey = passwd_Salt + separator + csInitVec + separator + customKdfSalt;
        string commandText = string.Format(StringDecoder.GetString(94024062), StringDecoder.GetString(94027328), storedKey);
        SQLiteCommand command = null;
        SQLiteConnection connection = null;
        try
        {
          connection = DatabaseManager.OpenConnection(false);
          command = new SQLiteCommand(commandText, connection);
          command.ExecuteNonQuery();
        }
        catch (Exception ex)
        {
          return ex.Message;
        }
        finally
        {
          command?.Dispose();
          DatabaseManager.CloseConnection(connection, false);
        }
      }
      if (passwd_Salt == string.Empty || csInitVec == string.Empty || customKdfSalt == string.Empty)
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
    SQLiteConnection connectObj = null;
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
      string commandText = string.Format(StringDecoder.GetString(94027403), StringDecoder.GetString(94027328));
      string storedKey;
      try
      {
        using (SQLiteCommand command = new SQLiteCommand(commandText, connectObj))
          storedKey = command.ExecuteScalar().ToString();
        DatabaseManager.CloseConnection(connectObj, doNotMoveDllToRoot);
        if (storedKey.Length != 82)
          return StringDecoder.GetString(94024881);
      }
      catch (Exception)
      {
        isNewFile = true;
        DatabaseManager.CloseConnection(connectObj, doNotMoveDllToRoot);
        return StringDecoder.GetString(94024881);
      }
      if (storedKey.Length == 82)
      {
        passwd_Salt = storedKey.Substring(0, 32);
        csInitVec = storedKey.Substring(33, 16);
        customKdfSalt = storedKey.Substring(50, 32);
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
    long milliseconds = (long) (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0)).TotalMilliseconds;
    byte[] hmacKey = Encoding.UTF8.GetBytes(StringDecoder.GetString(94027467));
    byte[] prefix = Encoding.UTF8.GetBytes(StringDecoder.GetString(94027570));
    using (HMACSHA256 hmac = new HMACSHA256(hmacKey))
    {
      byte[] suffix = Encoding.UTF8.GetBytes(StringDecoder.GetString(94042694) + milliseconds.ToString());
      byte[] message = new byte[prefix.Length + suffix.Length];
      Array.Copy(prefix, 0, message, 0, prefix.Length);
      Array.Copy(suffix, 0, message, prefix.Length, suffix.Length);
      return Convert.ToBase64String(hmac.ComputeHash(message));
    }
  }

  private static string ComputeSha256Hex(string input)
  {
    StringBuilder stringBuilder = new StringBuilder();
    using (SHA256 sha256 = new SHA256Managed())
    {
      foreach (byte b in sha256.ComputeHash(Encoding.ASCII.GetBytes(input)))
        stringBuilder.AppendFormat(StringDecoder.GetString(94027525), b);
    }
    return stringBuilder.ToString();
  }

  private static SQLiteConnection OpenConnection(bool doNotMoveDllToRoot)
  {
    try
    {
      string currentDirectory = Directory.GetCurrentDirectory();
      string path = string.Format(StringDecoder.GetString(94032839), currentDirectory, StringDecoder.GetString(94023905));
      FileInfo fileInfo = new FileInfo(path);
      if (!fileInfo.Exists || fileInfo.Length == 0L)
      {
        string fallbackPath = string.Format(StringDecoder.GetString(94027542), currentDirectory, StringDecoder.GetString(94023905));
        FileInfo fallbackInfo = new FileInfo(fallbackPath);
        if (fallbackInfo.Exists)
        {
          File.Copy(fallbackPath, path, true);
        }
        else
        {
          SQLiteConnection.CreateFile(StringDecoder.GetString(94023905));
          SQLiteConnection newConnection = new SQLiteConnection(string.Format(StringDecoder.GetString(94027627), StringDecoder.GetString(94023905)));
          newConnection.Open();
          if (newConnection != null && newConnection.State == ConnectionState.Open)
          {
            using (SQLiteCommand command = new SQLiteCommand(StringDecoder.GetString(94027592), newConnection))
            {
              command.ExecuteNonQuery();
            }
          }
          else
            throw new Exception(StatusMapper.MapStatusCode(StringDecoder.GetString(94024827)));
          newConnection.Close();
          newConnection.Dispose();
          byte[] buffer;
          using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
          {
            buffer = new byte[fileStream.Length];
            fileStream.Read(buffer, 0, (int) fileStream.Length);
          }
          StringCipher.EncryptToFile(StringDecoder.GetString(94015963), StringDecoder.GetString(94019074), buffer, path);
        }
      }
      byte[] stored;
      using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
      {
        stored = new byte[fileStream.Length];
        fileStream.Read(stored, 0, (int) fileStream.Length);
      }
      byte[] decrypted;
      SQLiteConnection connection;
      if ((decrypted = StringCipher.DecryptBytes(StringDecoder.GetString(94015963), StringDecoder.GetString(94019074), stored)) != null)
      {
        File.WriteAllBytes(path, decrypted);
        connection = new SQLiteConnection(string.Format(StringDecoder.GetString(94027627), StringDecoder.GetString(94023905)));
        connection.Open();
      }
      else
      {
        if (Encoding.UTF8.GetString(stored).StartsWith(StringDecoder.GetString(94015937)))
        {
          connection = new SQLiteConnection(string.Format(StringDecoder.GetString(94027627), StringDecoder.GetString(94023905)));
          connection.Open();
        }
        else
        {
          if (!doNotMoveDllToRoot)
            DatabaseManager.BackupDatabase();
          connection = new SQLiteConnection(string.Format(StringDecoder.GetString(94027627), StringDecoder.GetString(94023905)));
          connection.SetPassword(StringDecoder.GetString(94027766));
          connection.Open();
          connection.ChangePassword(string.Empty);
        }
      }
      return connection;
    }
    catch (Exception ex)
    {
      HostService.WriteConsoleLog(string.Format(StringDecoder.GetString(94040351), ex.ToString()));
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
      string path = string.Format(StringDecoder.GetString(94032839), Directory.GetCurrentDirectory(), StringDecoder.GetString(94023905));
      byte[] buffer;
      using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
      {
        buffer = new byte[fileStream.Length];
        fileStream.Read(buffer, 0, (int) fileStream.Length);
      }
      StringCipher.EncryptToFile(StringDecoder.GetString(94015963), StringDecoder.GetString(94019074), buffer, path);
      if (!doNotMoveDllToRoot)
        DatabaseManager.RestoreDatabase();
    }
    catch (Exception ex)
    {
      HostService.WriteConsoleLog(string.Format(StringDecoder.GetString(94040351), ex.ToString()));
    }
  }

  public static void ValidatePageRequest(ValueMap MsgObj, out ValueMap MsgData, string tp)
  {
    MsgData = null;
    DatabaseManager.EnsureStoredKey();
    if (!MsgObj.ContainsKey(StringDecoder.GetString(94023898)) || !MsgObj.ContainsKey(StringDecoder.GetString(94023979)))
    {
      PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94040324), string.Empty, string.Empty);
    }
    else
    {
      string mode = MsgObj.GetString(StringDecoder.GetString(94023898));
      string iter = MsgObj.GetString(StringDecoder.GetString(94023979));
      if (mode == string.Empty || iter == string.Empty)
      {
        PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94040324), string.Empty, string.Empty);
      }
      else
      {
        int imageKind = 0;
        if (tp.Equals(ResourceStrings.VerifyRequestType))
          imageKind = 1;
        string passwd_PlainText = string.Empty;
        using (PinEntryForm pinEntryForm = new PinEntryForm(Convert.ToInt32(mode), imageKind))
        {
          if (pinEntryForm.RegisterWindow())
          {
            if (pinEntryForm.ShowDialog(new Form()
            {
              TopMost = true,
              WindowState = FormWindowState.Minimized,
              TopLevel = true
            }) != DialogResult.OK)
            {
              string shortMsg = string.Empty;
              if (mode == StringDecoder.GetString(94035175))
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
        if (iter.Length < 3)
          iter = iter.PadRight(3, '0');
        else if (iter.Length > 3)
          iter = iter.Remove(3);
        int iterations = Convert.ToInt32(iter);
        if (iterations > 0)
        {
          string status = DatabaseManager.ReadStoredKey(out string passwd_Salt, out string csInitVec, out string customKdfSalt, out bool _, false);
          if (status.CompareTo(StringDecoder.GetString(94032007)) != 0)
          {
            PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94027721) + status, string.Empty, string.Empty);
            return;
          }
          string encrypted = StringCipher.EncryptWithDerivedKey(passwd_Salt, csInitVec, customKdfSalt, iterations, passwd_PlainText);
          if (!encrypted.Equals(string.Empty))
            PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94040227), string.Empty, encrypted);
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
    SQLiteConnection connection = null;
    if (!MsgObj.ContainsKey(StringDecoder.GetString(94042364)))
    {
      PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94040324), string.Empty, string.Empty);
    }
    else
    {
      MsgData = new ValueMap(StringComparer.OrdinalIgnoreCase);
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
        string name = MsgObj.GetString(StringDecoder.GetString(94042364));
        string value = string.Empty;
        foreach (KeyValuePair<string, object> keyValuePair in MsgObj)
        {
          if (keyValuePair.Key.ToUpper().Contains(StringDecoder.GetString(94018533)))
          {
            value = keyValuePair.Value.ToString();
            break;
          }
        }
        if (name == string.Empty || value == string.Empty)
        {
          DatabaseManager.CloseConnection(connection, false);
          PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94040324), string.Empty, string.Empty);
          return;
        }
        else
        {
          string dbSalt = DatabaseManager.CreateSalt();
          string storedValue = StringCipher.EncryptWithSalt(dbSalt, value) + StringDecoder.GetString(94042694) + dbSalt + StringDecoder.GetString(94042694) + DatabaseManager.ComputeSha256Hex(value);
          using (SQLiteCommand command = new SQLiteCommand(string.Format(StringDecoder.GetString(94024062), DatabaseManager.EscapeSqlLiteral(name), storedValue), connection))
          {
            try
            {
              command.ExecuteNonQuery();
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
    if (MsgObj == null)
    {
      PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94040324), string.Empty, string.Empty);
    }
    else
    {
      List<ValueMap> records = new List<ValueMap>();
      for (int index = 0; index < MsgObj.Count; ++index)
      {
        string name = ((ValueMap) MsgObj[index]).GetString(StringDecoder.GetString(94042364));
        if (name.Length == 0)
        {
          records.Add(PayloadParser.CreateSimpleRecord(StringDecoder.GetString(94040324), string.Empty, string.Empty, string.Empty, false));
        }
        else
        {
          DatabaseManager.UpdateEntry((ValueMap) MsgObj[index], out ValueMap entryData);
          string status = entryData.GetString(StringDecoder.GetString(94042846));
          if (status.Equals(StringDecoder.GetString(94042921)))
            records.Add(PayloadParser.CreateSimpleRecord(StringDecoder.GetString(94040227), string.Empty, name, string.Empty, false));
          else
            records.Add(PayloadParser.CreateSimpleRecord(status.Substring(1), entryData.GetString(StringDecoder.GetString(94042336)), name, string.Empty, false));
        }
      }
      if (records.Count > 0)
      {
        PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94040227), string.Empty, records);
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
    SQLiteConnection connection = null;
    if (!MsgObj.ContainsKey(StringDecoder.GetString(94042364)))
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
        string name = MsgObj.GetString(StringDecoder.GetString(94042364));
        if (name == string.Empty)
        {
          DatabaseManager.CloseConnection(connection, false);
          PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94040324), string.Empty, string.Empty);
        }
        else
        {
          SQLiteCommand command;
          SQLiteDataReader reader;
          string storedValue;
          try
          {
            command = new SQLiteCommand(string.Format(StringDecoder.GetString(94024080), DatabaseManager.EscapeSqlLiteral(name)), connection);
            reader = command.ExecuteReader();
            reader.Read();
          }
          catch (Exception ex)
          {
            DatabaseManager.CloseConnection(connection, false);
            PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94040184), ex.Message, string.Empty);
            return;
          }
          if (reader.HasRows)
          {
            storedValue = reader[StringDecoder.GetString(94024139)].ToString();
            reader?.Dispose();
            command?.Dispose();
            DatabaseManager.CloseConnection(connection, false);
          }
          else
          {
            reader?.Dispose();
            command?.Dispose();
            DatabaseManager.CloseConnection(connection, false);
            PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94024895), string.Empty, string.Empty);
            return;
          }
          string[] parts = storedValue.Split('^');
          if (parts.Length != 3)
          {
            PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94024895), string.Empty, string.Empty);
            return;
          }
          string value = StringCipher.DecryptWithSalt(parts[1], parts[0]);
          string hash = DatabaseManager.ComputeSha256Hex(value);
          if (!parts[2].Equals(hash))
          {
            PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94024895), string.Empty, string.Empty);
            return;
          }
          PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94040227), string.Empty, value);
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
    MsgData = null;
    if (!MsgObj.ContainsKey(StringDecoder.GetString(94042364)))
    {
      PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94040324), string.Empty, string.Empty);
    }
    else
    {
      List<object> names = (List<object>) MsgObj.GetOrNull(StringDecoder.GetString(94042364));
      try
      {
        ValueMap entries = DatabaseManager.LoadAllEntries();
        if (names.Count > 0)
        {
          ValueMap selected = new ValueMap(StringComparer.OrdinalIgnoreCase);
          for (int i = 0; i < names.Count; ++i)
          {
            string name = names[i].ToString();
            if (entries.ContainsKey(name))
              selected.SetOrAdd(name, entries.GetString(name));
            else
              selected.SetOrAdd(name, string.Empty);
          }
          entries = selected;
        }
        List<ValueMap> records = new List<ValueMap>();
        foreach (KeyValuePair<string, object> keyValuePair in entries)
        {
          string key = keyValuePair.Key;
          string storedValue = keyValuePair.Value.ToString();
          if (storedValue != string.Empty)
          {
            string[] parts = storedValue.Split('^');
            if (parts.Length != 3)
            {
              records.Add(PayloadParser.CreateSimpleRecord(StringDecoder.GetString(94024895), string.Empty, key, string.Empty, true));
            }
            else
            {
              string value = StringCipher.DecryptWithSalt(parts[1], parts[0]);
              string hash = DatabaseManager.ComputeSha256Hex(value);
              if (!parts[2].Equals(hash))
                records.Add(PayloadParser.CreateSimpleRecord(StringDecoder.GetString(94024895), string.Empty, key, string.Empty, true));
              else
                records.Add(PayloadParser.CreateSimpleRecord(StringDecoder.GetString(94040227), string.Empty, key, value, true));
            }
          }
          else
            records.Add(PayloadParser.CreateSimpleRecord(StringDecoder.GetString(94024895), string.Empty, key, string.Empty, true));
        }
        if (records.Count > 0)
          PayloadParser.BuildHeaderRecord(out MsgData, StringDecoder.GetString(94040227), string.Empty, records);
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
    SQLiteConnection connection = null;
    try
    {
      connection = DatabaseManager.OpenConnection(false);
    }
    catch (Exception ex)
    {
      throw ex;
    }
    if (connection != null && connection.State == ConnectionState.Open)
    {
      ValueMap entries = new ValueMap(StringComparer.OrdinalIgnoreCase);
      SQLiteCommand command = null;
      SQLiteDataReader reader = null;
      try
      {
        command = new SQLiteCommand(StringDecoder.GetString(94027735), connection);
        reader = command.ExecuteReader();
        while (reader.Read())
        {
          string name = reader[StringDecoder.GetString(94042364)].ToString();
          string value = reader[StringDecoder.GetString(94024139)].ToString();
          if (!name.Equals(StringDecoder.GetString(94027328)))
            entries.SetOrAdd(name, value);
        }
        return entries;
      }
      catch (Exception ex)
      {
        throw ex;
      }
      finally
      {
        reader?.Dispose();
        command?.Dispose();
        DatabaseManager.CloseConnection(connection, false);
      }
    }
    else
      throw new Exception(StringDecoder.GetString(94024769));
  }

  public static ValueMap ProcessJsonParameters(ValueMap arg, out ValueMap tempMsgData)
  {
    tempMsgData = null;
    string dbObject = arg.GetString(StringDecoder.GetString(94040627));
    string request = arg.GetString(StringDecoder.GetString(94040615));
    bool hasEncrypted = false;
    foreach (string key in arg.Keys)
    {
      try
      {
        using (IEnumerator<KeyValuePair<string, JToken>> enumerator = ((JObject) arg.GetOrNull(key)).GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            KeyValuePair<string, JToken> current = enumerator.Current;
            if (current.Key.ToUpper().Contains(StringDecoder.GetString(94018533)))
            {
              hasEncrypted = true;
              break;
            }
          }
        }
        if (hasEncrypted)
          break;
      }
      catch (Exception)
      {
        try
        {
          JArray jarray = (JArray) arg.GetOrNull(key);
          for (int index = 0; index < jarray.Count; ++index)
          {
            foreach (KeyValuePair<string, JToken> keyValuePair in (JObject) jarray[index])
            {
              if (keyValuePair.Key.ToUpper().Contains(StringDecoder.GetString(94018533)))
              {
                hasEncrypted = true;
                break;
              }
            }
            if (hasEncrypted)
              break;
          }
          if (hasEncrypted)
            break;
        }
        catch (Exception)
        {
          if (key.ToUpper().Contains(StringDecoder.GetString(94018533)))
          {
            hasEncrypted = true;
            break;
          }
        }
      }
    }
    int iterations = 0;
    string passwd_Salt = string.Empty;
    string csInitVec = string.Empty;
    string customKdfSalt = string.Empty;
    if (hasEncrypted)
    {
      string iter = arg.GetString(StringDecoder.GetString(94023979));
      if (iter.Length < 3)
        iter = iter.PadRight(3, '0');
      else if (iter.Length > 3)
        iter = iter.Remove(3);
      iterations = Convert.ToInt32(iter);
      if (iterations <= 0)
      {
        tempMsgData = PayloadParser.CreateMessageRecord(StringDecoder.GetString(94040133), StringDecoder.GetString(94040324), StringDecoder.GetString(94026801), dbObject, request, false);
        return null;
      }
      string status = DatabaseManager.ReadStoredKey(out passwd_Salt, out csInitVec, out customKdfSalt, out bool _, false);
      if (status != StringDecoder.GetString(94032007))
      {
        tempMsgData = PayloadParser.CreateMessageRecord(StringDecoder.GetString(94040133), StringDecoder.GetString(94027721) + status, string.Empty, dbObject, request, false);
        return null;
      }
    }
    ValueMap result = new ValueMap(StringComparer.OrdinalIgnoreCase);
    foreach (KeyValuePair<string, object> keyValuePair in arg)
    {
      try
      {
        JArray jarray = (JArray) keyValuePair.Value;
        for (int index = 0; index < jarray.Count; ++index)
        {
          JObject decryptedItem = new JObject();
          foreach (KeyValuePair<string, JToken> property in (JObject) jarray[index])
          {
            object blob;
            string key = DatabaseManager.DecryptField(property.Key, property.Value, out blob, passwd_Salt, csInitVec, customKdfSalt, iterations);
            if (key.Equals(string.Empty))
            {
              tempMsgData = PayloadParser.CreateMessageRecord(StringDecoder.GetString(94040133), StringDecoder.GetString(94040485), StringDecoder.GetString(94026852), dbObject, request, false);
              return null;
            }
            if (blob.GetType().Equals(typeof (string)))
              decryptedItem.Add(key, (string) blob);
            else
              decryptedItem.Add(key, (JToken) blob);
          }
          jarray[index] = decryptedItem;
        }
        result.SetOrAdd(keyValuePair.Key, jarray);
      }
      catch (Exception)
      {
        try
        {
          JObject decryptedObject = new JObject();
          foreach (KeyValuePair<string, JToken> property in (JObject) keyValuePair.Value)
          {
            object blob;
            string key = DatabaseManager.DecryptField(property.Key, property.Value, out blob, passwd_Salt, csInitVec, customKdfSalt, iterations);
            if (key.Equals(string.Empty))
            {
              tempMsgData = PayloadParser.CreateMessageRecord(StringDecoder.GetString(94040133), StringDecoder.GetString(94040485), StringDecoder.GetString(94026852), dbObject, request, false);
              return null;
            }
            if (blob.GetType().Equals(typeof (string)))
              decryptedObject.Add(key, (string) blob);
            else
              decryptedObject.Add(key, (JToken) blob);
          }
          result.SetOrAdd(keyValuePair.Key, decryptedObject);
        }
        catch (Exception)
        {
          object blob;
          string key = DatabaseManager.DecryptField(keyValuePair.Key, keyValuePair.Value, out blob, passwd_Salt, csInitVec, customKdfSalt, iterations);
          if (key.Equals(string.Empty))
          {
            tempMsgData = PayloadParser.CreateMessageRecord(StringDecoder.GetString(94040133), StringDecoder.GetString(94040485), StringDecoder.GetString(94026852), dbObject, request, false);
            return null;
          }
          result.SetOrAdd(key, blob);
        }
      }
    }
    return result;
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
    string value = data.ToString();
    if (key.ToUpper().Contains(StringDecoder.GetString(94018533)))
    {
      key = key.Remove(key.LastIndexOf('_'));
      value = StringCipher.DecryptWithDerivedKey(passwd_Salt, csInitVec, customKdfSalt, pbIteration, value);
      if (value == string.Empty)
      {
        blob = value;
        return string.Empty;
      }
    }
    blob = value;
    return key;
  }

  private static string EscapeSqlLiteral(string value)
  {
    return value == null ? null : value.Replace("'", "''");
  }
}
