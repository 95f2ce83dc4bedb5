/*
 * Drives the framework's storage and threading code through its singletons and real files under
 * StoragePath's folders, so the tests share state and rely on the collection running them one at a
 * time. The Preferences test closes and reopens the store, then overwrites an index page in the
 * file and expects the next open to rebuild it while keeping the values. The connect test builds a
 * database and an attachment in the streaming-assets folders and checks when the secure-documents
 * copy is kept or replaced. The dispatcher test queues work from pool threads, then advances
 * frames by hand to see when that work runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using EvdaFen.IO;
using EvdaFen.MeSocial;
using EvdaFen.Threading;
using SQLite;
using UnityEngine;
using Xunit;

// The framework's stores and dispatcher: PreferencesDB under Preferences, SQLiteDatabaseManager's
// connect under MeSocialDBConnection, and UIThreadDispatcher under the player loop.
[Collection("PlayerLoop")]
public class FrameworkTests
{
    /// <summary>
    /// Gives the full path of a file in the secure documents folder, where these stores keep their
    /// working copies.
    /// </summary>
    static string Secure(string name) { return StoragePath.Instance.GetSecureDocumentPath(name); }

    [Fact]
    public void PreferencesKeepValuesAcrossReopeningAndRebuildADamagedDatabase()
    {
        // Closing first lets the files be deleted and makes the next Preferences.Instance open a
        // fresh store.
        Preferences.Instance.Close();
        // File.Delete does nothing for a missing file, so leftovers of earlier runs are cleared
        // without checks.
        foreach (var name in new[] { "playerPrefs.db", "playerPrefs_crash.db", "playerPrefs-fix.db" })
            File.Delete(Secure(name));

        // Values survive closing and reopening; opening records the first launch.
        Preferences.Instance.SetString("name", "Ann");
        Preferences.Instance.SetInt("coins", 42);
        Preferences.Instance.SetArrayList("list", new ArrayList { "x" });
        Preferences.Instance.DeleteKey("coins");
        Preferences.Instance.Close();
        var reopened = Preferences.Instance;
        Assert.Equal("Ann", reopened.GetString("name"));
        Assert.False(reopened.HasKey("coins"));
        Assert.Equal(new ArrayList { "x" }, reopened.GetArrayList("list"));
        // Opening alone sets this; the test never writes it.
        Assert.NotNull(reopened.ApplicationPreferences.FirstInstalledDateTime);
        reopened.Close();

        // Empty the key index's page: the rows stay readable but integrity_check fails.
        int page, pageSize;
        using (var db = new SQLiteConnection(Secure("playerPrefs.db")))
        {
            // rootpage is 1-based, so the page starts (page - 1) * pageSize bytes into the file.
            page = (int)db.Query("SELECT rootpage FROM sqlite_master WHERE type = 'index'")[0][0];
            pageSize = (int)db.Query("PRAGMA page_size")[0][0];
        }
        using (var file = new FileStream(Secure("playerPrefs.db"), FileMode.Open))
        {
            var empty = new byte[pageSize];
            empty[0] = 0x0A; // index leaf, no cells
            // Bytes 5 and 6 hold, big-endian, where the cell content starts; setting them to the
            // page size marks the content area empty (4096 gives 0x10 then 0x00). The cell count
            // in bytes 3 and 4 stays 0.
            empty[5] = (byte)(pageSize >> 8);
            empty[6] = (byte)pageSize;
            file.Seek((long)(page - 1) * pageSize, SeekOrigin.Begin);
            file.Write(empty, 0, pageSize);
        }

        // The next open finds the damage, keeps the old file as playerPrefs_crash.db and rebuilds,
        // and the stored string comes through.
        var rebuilt = Preferences.Instance;
        Assert.Equal("Ann", rebuilt.GetString("name"));
        rebuilt.Close();
        Assert.True(File.Exists(Secure("playerPrefs_crash.db")));
        Assert.False(File.Exists(Secure("playerPrefs-fix.db")));
        using (var db = new SQLiteConnection(Secure("playerPrefs.db")))
            Assert.Equal("ok", db.Query("PRAGMA integrity_check")[0][0]);
    }

    [Fact]
    public void LastCloudBackupTimeReadsTheTimeOfTheLatestBackup()
    {
        // A second view over the shared Preferences store.
        var prefs = new ApplicationInternalPreferences(Preferences.Instance, EvdaFen.ApplicationDetails.CurrentDetails);
        prefs.LastCloudBackupDateTime = new DateTime(2020, 1, 2, 3, 4, 5);
        Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5), prefs.LastCloudBackupDateTime);
        // Writing again replaces the value, so the later time is the one read back.
        prefs.LastCloudBackupDateTime = new DateTime(2021, 6, 7, 8, 9, 10);
        Assert.Equal(new DateTime(2021, 6, 7, 8, 9, 10), prefs.LastCloudBackupDateTime);
    }

    [Fact]
    public void PermanentPreferencesReportTheLatestResetTime()
    {
        var permanent = Preferences.Instance.PermanentPreferences;
        permanent.ApplicationReset();
        var first = permanent.LastResetDateTime;
        // A pause so the second reset's time is later than the first's even on a coarse clock.
        Thread.Sleep(20);
        permanent.ApplicationReset();
        Assert.True(permanent.LastResetDateTime > first);
    }

    [Fact]
    public void ConnectCopiesTheDatabaseOnceAndAttachesItsAttachments()
    {
        // The names are made unique so runs don't meet each other's files; the finally block
        // deletes all three.
        var id = Guid.NewGuid().ToString("N");
        var name = "fw" + id + ".db";
        var attachment = "att" + id + ".db";
        Directory.CreateDirectory(StoragePath.Instance.ApplicationStreamingAssetsPath);
        // The source database goes under the application streaming-assets path, and the attachment
        // under the other streaming-assets path.
        using (var db = new SQLiteConnection(StoragePath.Instance.GetApplicationStreamingAssetsPath(name)))
            db.Execute("CREATE TABLE t (v INTEGER); INSERT INTO t VALUES (1);");
        using (var db = new SQLiteConnection(StoragePath.Instance.GetStreamingAssetsPath(attachment)))
            db.Execute("CREATE TABLE a (v INTEGER); INSERT INTO a VALUES (2);");
        var manager = new MeSocialDBConnection { Name = name, AttachmentNames = new List<string> { attachment } };
        try
        {
            ISQLiteConnection handed = null;
            // ConnectDB hands the callback the same connection it keeps in Connection.
            manager.ConnectDB(connection => handed = connection);
            Assert.Same(manager.Connection, handed);
            // The attachment is reached by the schema name the test expects for att<id>.db, which
            // is "Att<id>Db".
            Assert.Equal(2, (int)handed.Query("SELECT v FROM \"Att" + id + "Db\".a")[0][0]);
            // Changing the copy shows which file later connects open: a plain Connect still reads
            // 5, while ResetAndConnect reads the original 1.
            handed.Execute("UPDATE t SET v = 5");
            manager.Disconnect();
            Assert.False(manager.IsConnected);

            // The copy in the secure documents folder is kept on a plain connect, replaced on reset.
            manager.Connect();
            Assert.Equal(5, (int)manager.Connection.Query("SELECT v FROM t")[0][0]);
            manager.Disconnect();
            manager.ResetAndConnect();
            Assert.Equal(1, (int)manager.Connection.Query("SELECT v FROM t")[0][0]);
        }
        finally
        {
            // Disconnect runs here as well, so a failed assertion still releases the connection
            // before the files are deleted.
            manager.Disconnect();
            File.Delete(StoragePath.Instance.GetApplicationStreamingAssetsPath(name));
            File.Delete(StoragePath.Instance.GetStreamingAssetsPath(attachment));
            File.Delete(Secure(name));
        }
    }

    [Fact]
    public void DispatcherRunsQueuedWorkOnThePlayerLoopThread()
    {
        var dispatcher = UIThreadDispatcher.Instance;
        // The test thread is the one that runs the player loop, since it calls RunFrame itself.
        var loopThread = Thread.CurrentThread.ManagedThreadId;
        int ranOn = 0;
        var steps = new List<string>();

        // Each enqueue happens on a pool thread and is waited for, so the work is queued before
        // the checks; nothing runs until a frame.
        Task.Run(() => dispatcher.EnqueueOnMainThread(() => ranOn = Thread.CurrentThread.ManagedThreadId)).Wait();
        Task.Run(() => dispatcher.EnqueueOnMainThread(Routine(steps))).Wait();
        var removed = dispatcher.EnqueueOnMainThread(Routine(new List<string>()));
        // Removed before any frame, so its routine never starts.
        dispatcher.RemoveTaskFromMainThread(removed);
        Assert.Equal(0, ranOn);

        // One frame runs the queued action and starts Routine up to its 0.5 s wait, which adds
        // "start".
        PlayerLoop.RunFrame(0.1f);
        Assert.Equal(loopThread, ranOn);
        Assert.Equal(new[] { "start" }, steps);
        TestSetup.RunFrames(3, 0.1f);
        Assert.Equal(new[] { "start" }, steps); // 0.3 s of the 0.5 s wait
        // 0.3 + 0.3 = 0.6 s passes the wait, and the nested routine and the rest of Routine finish
        // within this frame.
        PlayerLoop.RunFrame(0.3f);
        Assert.Equal(new[] { "start", "nested", "end" }, steps);

        // On the loop's own thread the action runs at once.
        dispatcher.InvokeOrEnqueueOnMainThread(() => steps.Add("now"));
        // Index 3, because start, nested and end came first.
        Assert.Equal("now", steps[3]);
    }

    /// <summary>
    /// Yields a timed wait and then a nested enumerator, which the dispatcher runs to its end
    /// before Routine resumes.
    /// </summary>
    static IEnumerator Routine(List<string> steps)
    {
        steps.Add("start");
        yield return new ContinueAfterSeconds(0.5f);
        yield return Nested(steps);
        steps.Add("end");
    }

    /// <summary>
    /// Adds its step and ends on its first move.
    /// </summary>
    static IEnumerator Nested(List<string> steps)
    {
        steps.Add("nested");
        yield break;
    }
}
