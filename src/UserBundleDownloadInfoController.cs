/*
 * The player's bundle download history, kept in its own SQLite file (Init opens or creates it).
 * A bundle without a record reads as a record with an empty status, so callers can compare its
 * Status without a null check.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SellaZo.Models.DB;
using SQLite;

public class UserBundleDownloadInfoController
{
    public enum UserBundleHistoryStatus
    {
        Downloaded,
        Outdated,
        Queued,
        Downloading
    }

    private static UserBundleDownloadInfoController _instance;
    /// <summary>
    /// Every public method except the Instance getter takes this lock before touching the
    /// connection, so Init cannot swap the connection while a query is using it.
    /// </summary>
    private readonly object _lock = new object();
    /// <summary>
    /// Stays null until Init runs. Until then, reads return an empty result or a blank record, and
    /// writes do nothing.
    /// </summary>
    private SQLiteConnection _connection;

    public static UserBundleDownloadInfoController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new UserBundleDownloadInfoController();
            }
            return _instance;
        }
    }

    /// <summary>True when the history file already existed when Init opened it.</summary>
    public bool IsDBCreatedBefore { get; private set; }

    public void Init(string dbPath)
    {
        lock (_lock)
        {
            // Checked before the connection opens, because the Create flag makes the file exist
            // afterwards.
            IsDBCreatedBefore = File.Exists(dbPath);
            // ReadWrite with Create opens the file or creates it. FullMutex puts SQLite in
            // serialized mode, so one connection can be used from several threads.
            _connection = new SQLiteConnection(dbPath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex);
            // Makes sure the table exists before any query runs against it.
            _connection.CreateTable<UserBundleDownloadInfo>();
        }
    }

    public UserBundleDownloadInfo GetUserBundleDownloadInfoByBundleInfoName(string bundleInfoName)
    {
        lock (_lock)
        {
            UserBundleDownloadInfo info = null;
            if (_connection != null)
            {
                info = _connection.Table<UserBundleDownloadInfo>().Where(x => x.BundleInfoName == bundleInfoName).FirstOrDefault();
            }
            // Blank Md5 and Status let callers compare these fields directly.
            return info ?? new UserBundleDownloadInfo { BundleInfoName = bundleInfoName, Md5 = string.Empty, Status = string.Empty };
        }
    }

    public Dictionary<string, UserBundleDownloadInfo> GetUserBundleDownloadInfoDict()
    {
        lock (_lock)
        {
            if (_connection == null)
            {
                return new Dictionary<string, UserBundleDownloadInfo>();
            }
            // ToList runs the query first, so the dictionary is built in memory, keyed by
            // BundleInfoName.
            return _connection.Table<UserBundleDownloadInfo>().ToList().ToDictionary(x => x.BundleInfoName);
        }
    }

    public List<string> GetDownloadedFileNameByFileNames()
    {
        // Status is stored as the enum member's name. It is computed outside the lambda so the
        // query compares against a fixed string.
        string downloaded = UserBundleHistoryStatus.Downloaded.ToString();
        lock (_lock)
        {
            if (_connection == null)
            {
                return new List<string>();
            }
            // The Where runs in SQL. After the first ToList, the name projection runs in memory.
            return _connection.Table<UserBundleDownloadInfo>().Where(x => x.Status == downloaded).ToList().Select(x => x.BundleInfoName).ToList();
        }
    }

    public void UpdateRecord(string bundleInfoName, string md5, UserBundleHistoryStatus status)
    {
        lock (_lock)
        {
            if (_connection == null)
            {
                return;
            }
            // OR REPLACE turns a key conflict into an overwrite, so a repeated call updates the
            // bundle's md5 and status instead of failing.
            _connection.Insert(new UserBundleDownloadInfo { BundleInfoName = bundleInfoName, Md5 = md5, Status = status.ToString() }, "OR REPLACE");
        }
    }

    public void RemoveRecord(string bundleInfoName)
    {
        lock (_lock)
        {
            if (_connection == null)
            {
                return;
            }
            _connection.Delete<UserBundleDownloadInfo>(bundleInfoName);
        }
    }

    public void RunQueries(List<string> queries)
    {
        lock (_lock)
        {
            if (_connection == null)
            {
                return;
            }
            // Every query commits together, or the whole batch rolls back when one throws.
            _connection.RunInTransaction(() =>
            {
                foreach (string query in queries)
                {
                    _connection.Execute(query);
                }
            });
        }
    }
}
