// Tests of the game's code that runs on the third-party stand-ins (thread pool, zip, JSON).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Amib.Threading;
using EvdaFen.IO;
using EvdaFen.IO.Compression;
using EvdaFen.Threading;
using UnityEngine;
using Xunit;

[Collection("PlayerLoop")]
public class ThirdPartyTests
{
    [Fact]
    public void ThreadServiceRunsQueuedWorkLogsItsExceptionsAndCancelsIt()
    {
        // Work items run on pool threads, so the handler uses the threaded log event and locks the
        // list before adding to it.
        var logged = new List<string>();
        Application.LogCallback onLog = (condition, stackTrace, type) =>
        {
            if (type == LogType.Exception) lock (logged) logged.Add(condition);
        };
        // Unhooked in finally, so that later tests do not add to this list.
        Application.logMessageReceivedThreaded += onLog;
        try
        {
            int ran = 0;
            var work = ThreadService.StartThread("work", () => Interlocked.Increment(ref ran));
            // The thrown exception does not reach WaitAll or the test; it is expected in the log
            // as an Exception entry.
            var failing = ThreadService.StartThread("failing", () => { throw new InvalidOperationException("work item failed"); });
            var started = new ManualResetEventSlim();
            bool sawCancel = false;
            // Loops until SmartThreadPool.IsWorkItemCanceled, read from inside the item, reports
            // that this item was canceled; sawCancel records that the loop ended.
            var endless = ThreadService.StartThread("endless", () =>
            {
                started.Set();
                while (!SmartThreadPool.IsWorkItemCanceled) Thread.Sleep(1);
                sawCancel = true;
            });
            // Waiting for started means the endless item is running, not still queued, when the
            // cancel comes.
            Assert.True(started.Wait(5000));
            SmartThreadPool.WaitAll(new[] { work, failing });

            ThreadService.CancelAllWork();
            // WaitAll runs on a task with a 5 s limit, so a cancel that never lands fails the test
            // instead of hanging it.
            Assert.True(Task.Run(() => SmartThreadPool.WaitAll(new[] { endless })).Wait(5000));

            Assert.Equal(1, ran);
            Assert.True(work.IsCompleted);
            Assert.Contains(logged, m => m.Contains("work item failed"));
            Assert.True(endless.IsCanceled);
            Assert.True(sawCancel);
        }
        finally
        {
            Application.logMessageReceivedThreaded -= onLog;
        }
    }

    [Fact]
    public void TinyInflaterZipExtractsTheStoredEntriesOfAZip()
    {
        var dir = Path.Combine(Path.GetTempPath(), "thirdparty-zip-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        try
        {
            var zipPath = Path.Combine(dir, "bundle.zip");
            // Seed 1 makes the 70000 random bytes the same on every run.
            var big = new byte[70000];
            new System.Random(1).NextBytes(big);
            using (var zip = new Ionic.Zip.ZipFile())
            {
                // CompressionLevel.None writes both entries stored rather than deflated.
                zip.CompressionLevel = Ionic.Zlib.CompressionLevel.None;
                zip.AddEntry("sub/a.txt", Encoding.UTF8.GetBytes("hello"));
                zip.AddEntry("b.bin", big);
                zip.Save(zipPath);
            }

            var outDir = Path.Combine(dir, "out");
            var events = new List<string>();
            // ZipFileFactory.Read with InflateMethod.TinyInflater reads the archive and lists both
            // entries.
            using (var zip = ZipFileFactory.Read(InflateMethod.TinyInflater, zipPath))
            {
                Assert.Equal(2, zip.Entries.Count);
                // EntriesExtracted counts the entries finished so far: 0 before the first entry, 1
                // after it, 2 after the second.
                zip.ExtractProgress += (sender, e) => events.Add(e.EventType + " " + e.EntriesExtracted);
                zip.ExtractAll(outDir);
            }

            // After each entry the handler hears that entry's event; the all-done event comes once.
            Assert.Equal(new[] { "Extracting_BeforeExtractAll 0", "Extracting_BeforeExtractEntry 0", "Extracting_AfterExtractEntry 1",
                "Extracting_BeforeExtractEntry 1", "Extracting_AfterExtractEntry 2", "Extracting_AfterExtractAll 0" }, events);

            // The entry name sub/a.txt becomes a subfolder of the output folder.
            Assert.Equal("hello", File.ReadAllText(Path.Combine(outDir, "sub", "a.txt")));
            Assert.Equal(big, File.ReadAllBytes(Path.Combine(outDir, "b.bin")));
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void PreferencesFileRoundTripsValuesThroughItsJsonFile()
    {
        // A unique name; the file is created in the secure document folder, which is where cleanup
        // deletes it.
        var name = "thirdparty-prefs-" + Guid.NewGuid().ToString("N") + ".txt";
        try
        {
            var prefs = new PreferencesFile();
            prefs.OpenOrCreate(name);
            prefs.SetInt("coins", 42);
            prefs.SetFloat("volume", 0.25f);
            // Quotes and a newline check that the JSON escaping round-trips.
            prefs.SetString("name", "Ann \"A\"\n");
            prefs.SetHashtable("table", new Hashtable { { "level", 3 } });
            // A bool in the list checks that non-string values come back with their type.
            prefs.SetArrayList("list", new ArrayList { "x", true });
            prefs.Save();

            // A second instance opens the saved file, so the values below come from disk.
            var again = new PreferencesFile();
            again.OpenOrCreate(name);
            Assert.Equal(42, again.GetInt("coins"));
            Assert.Equal(0.25f, again.GetFloat("volume"));
            Assert.Equal("Ann \"A\"\n", again.GetString("name"));
            // Convert.ToInt32 accepts whatever numeric type the JSON reader returns for 3.
            Assert.Equal(3, Convert.ToInt32(again.GetHashtable("table")["level"]));
            Assert.Equal(new ArrayList { "x", true }, again.GetArrayList("list"));
        }
        finally
        {
            File.Delete(StoragePath.Instance.GetSecureDocumentPath(name));
        }
    }
}
