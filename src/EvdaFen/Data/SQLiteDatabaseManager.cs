/*
 * Keeps a writable copy of a bundled SQLite database, opens it, and attaches extra database files
 * to the same connection. Connect and ResetAndConnect share one path. It copies the main file from
 * the application into secure document storage when the copy is missing or a reset is asked for,
 * and optionally copies each attachment. It then opens the connection through the subclass's
 * CreateConnection, attaches each attachment under a name built from its file name, and only then
 * publishes Connection and raises Connected. Disconnect works in reverse: it settles any open
 * transaction, detaches, closes, clears Connection and raises Disconnected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using EvdaFen;
using EvdaFen.IO;
using SQLite;
using UnityEngine;

namespace EvdaFen.Data
{
  public abstract class SQLiteDatabaseManager : ISQLiteDatabaseManager
  {
    public static LoadDatabaseFrom LoadDatabaseFrom;

    /// <summary>
    /// Static, so it applies to every manager; it decides both whether attachments are copied on
    /// connect and which path is attached afterwards.
    /// </summary>
    public static bool CopyAttachments;

    public event Action<ISQLiteConnection> Connected;

    public event Action Disconnected;

    public event Action<ISQLiteConnection> OnPrimaryDBConnected;

    private ISQLiteConnection _connection;

    public LoadDatabaseFrom From { get; set; }

    public string Name { get; set; }

    public IList<string> AttachmentNames { get; set; }

    public bool IsConnected
    {
      get { return Connection != null; }
    }

    public ISQLiteConnection Connection
    {
      get { return _connection; }
      set { _connection = value; }
    }

    public void Connect()
    {
      ConnectImpl(false);
    }

    public void ResetAndConnect()
    {
      ConnectImpl(true);
    }

    private void ConnectImpl(bool resetDatabase)
    {
      var sourcePath = GetSourcePath();
      var targetPath = GetTargetPath();
      try
      {
        // An existing user copy is kept unless resetting, so a normal Connect leaves the user's
        // database as it is.
        if (resetDatabase || ! File.Exists(targetPath))
          CopyFileFromApplication(Name, sourcePath, targetPath);
        // Attachments, unlike the main file, are copied with overwrite on every connect when
        // copying is enabled.
        if (CopyAttachments && AttachmentNames != null)
        {
          foreach (var attachmentName in AttachmentNames)
          {
            var attachmentSourcePath = GetAttachmentSourcePath(attachmentName);
            var attachmentTargetPath = GetAttachmentTargetPath(attachmentName);
            CopyFile(attachmentSourcePath, attachmentTargetPath);
          }
        }
      }
      catch (FileNotFoundException)
      {
        // A missing file after a copy reaches the caller; any other copy failure is only logged,
        // and Connect returns without setting Connection.
        throw;
      }
      catch (Exception e)
      {
        EvdaFenDebugTrace.TaggedError(GetType().Name, "{0}\n{1}", e.Message, e);
        return;
      }

      var connection = CreateConnection(targetPath);
      try
      {
      // Raised on the fresh connection before any attachment exists and before Connection is set,
      // so handlers see only the main database.
      if (OnPrimaryDBConnected != null)
        OnPrimaryDBConnected(connection);

      // Attach
      if (AttachmentNames != null)
      {
        foreach (var attachmentName in AttachmentNames)
        {
          // Attaches the copied file when attachments are copied, and otherwise the
          // streaming-assets file.
          var attachmentPath = CopyAttachments ? GetAttachmentTargetPath(attachmentName) : GetAttachmentSourcePath(attachmentName);
          var attachmentDatabaseName = GetAttachmentDatabaseName(attachmentName);
          // The path is passed as a bound parameter; the schema name cannot be bound, so it is
          // quoted as an identifier instead.
          connection.Execute(string.Format("ATTACH DATABASE ? AS {0}", QuoteIdentifier(attachmentDatabaseName)), attachmentPath);
        }
      }

      }
      catch
      {
        try
        {
          // A failure after opening closes the connection before rethrowing, so a half-attached
          // connection is not published.
          connection.Close();
        }
        catch (Exception ex)
        {
          EvdaFenDebugTrace.TaggedError(GetType().Name, "When close {0}", ex.Message, ex);
        }
        throw;
      }

      Connection = connection;
      if (Connected != null)
        Connected(connection);
    }

    protected abstract ISQLiteConnection CreateConnection(string path);
    

    private string GetSourcePath()
    {
      return StoragePath.Instance.GetApplicationStreamingAssetsPath(Name);
    }

    private string GetAttachmentSourcePath(string name)
    {
      return StoragePath.Instance.GetStreamingAssetsPath(name);
    }

    private string GetTargetPath()
    {
      return StoragePath.Instance.GetSecureDocumentPath(Name);
    }

    private string GetAttachmentTargetPath(string attachmentName)
    {
      return StoragePath.Instance.GetSecureDocumentPath(attachmentName);
    }

    /// <summary>
    /// Splits the file name on dots and upper-cases the first letter of each part, so user.cache.db
    /// becomes UserCacheDb. An empty part, as with a leading dot or two dots in a row, makes
    /// Substring(0, 1) throw ArgumentOutOfRangeException.
    /// </summary>
    protected string GetAttachmentDatabaseName(string attachmentName)
    {
      var builder = new StringBuilder();
      foreach (var part in attachmentName.Split('.'))
        builder.Append(part.Substring(0, 1).ToUpper()).Append(part.Substring(1));
      return builder.ToString();
    }

    private static string QuoteIdentifier(string identifier)
    {
      // SQL identifier quoting: wraps the name in double quotes and doubles any embedded quote, so
      // a"b becomes "a""b".
      return "\"" + identifier.Replace("\"", "\"\"") + "\"";
    }

    private void CopyFile(string source, string target)
    {
      File.Copy(source, target, overwrite: true);
      // A target that is still missing after the copy becomes a FileNotFoundException, which
      // ConnectImpl lets reach the caller.
      if (! File.Exists(target))
        throw new FileNotFoundException(string.Format("Copy {0} to {1} failed", source, target));
    }

    /// To recreate the source database
    private void CopyFileFromApplication(string name, string source, string target)
    {
      // Copies by database name rather than by source path; source appears only in the error
      // message.
      PlatformFileUtilities.Instance.CopyFile(name, target, 1);
      if (! File.Exists(target))
        throw new FileNotFoundException(string.Format("Copy {0} to {1} failed", source, target));
    }

    public void Disconnect()
    {
      if (! IsConnected)
        return;
      try
      {
        // A pending transaction is committed first; if that fails, it is rolled back and the
        // disconnect continues.
        if (Connection.IsInTransaction)
          Connection.Commit();
      }
      catch (Exception e)
      {
        EvdaFenDebugTrace.TaggedError(GetType().Name, "Commit {0}", e.Message, e);
        try
        {
          if (Connection.IsInTransaction)
            Connection.Rollback();
        }
        catch (Exception ex)
        {
          EvdaFenDebugTrace.TaggedError(GetType().Name, "Rollback {0}", ex.Message, ex);
        }
      }

      // Detach
      try
      {
        // Detach uses the same derived names as attach, so the two must stay in step; failures are
        // logged and closing still runs.
        if (AttachmentNames != null)
        {
          foreach (var attachmentName in AttachmentNames)
          {
            var attachmentDatabaseName = GetAttachmentDatabaseName(attachmentName);
            Connection.Execute(string.Format("DETACH DATABASE {0}", QuoteIdentifier(attachmentDatabaseName)));
          }
        }
      }
      catch (Exception e)
      {
        EvdaFenDebugTrace.TaggedError(GetType().Name, "When detach {0}", e.Message, e);
      }

      // Close
      try
      {
        Connection.Commit();
        Connection.Close();
      }
      catch (Exception e)
      {
        EvdaFenDebugTrace.TaggedError(GetType().Name, "When close {0}", e.Message, e);
      }

      // Connection is cleared and Disconnected is raised even if commit, detach or close failed.
      Connection = null;
      if (Disconnected != null)
        Disconnected();
    }

    /// <summary>
    /// Deletes only the main user copy, while Remove also deletes attachment copies; neither method
    /// disconnects first.
    /// </summary>
    public void RemoveUserDB()
    {
      var targetPath = GetTargetPath();
      if (File.Exists(targetPath))
        File.Delete(targetPath);
    }

    public void Remove()
    {
      var targetPath = GetTargetPath();
      if (File.Exists(targetPath))
        File.Delete(targetPath);
      if (AttachmentNames != null)
      {
        foreach (var attachmentName in AttachmentNames)
        {
          var attachmentTargetPath = GetAttachmentTargetPath(attachmentName);
          if (File.Exists(attachmentTargetPath))
            File.Delete(attachmentTargetPath);
        }
      }
    }

    /// <summary>
    /// Hook for subclasses; the base does nothing with the previous version numbers.
    /// </summary>
    public virtual void Upgrade(IList<int> previousVersion)
    {
    }
  }
}
