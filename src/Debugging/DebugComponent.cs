/*
 * A Unity component whose context-menu commands run test routines: preference writes, statistics
 * logging, copying and repairing SQLite files, inflating archives and downloading files. Several
 * commands queue work on one shared thread pool, which is built on first use. The component also
 * counts every log message Unity reports from any thread, and counts exceptions separately. Batch
 * download and verify runs set a shared counter to the file count and start a clock. Each finished
 * item calls DecCounter, which logs the elapsed seconds when the counter reaches zero.
 */
using System;
using UnityEngine;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Amib.Threading;
using SQLite;
using EvdaFen.IO;
using EvdaFen.Net.FileDownloader;
using EvdaFen.IO.Compression;
using Debug = UnityEngine.Debug;
namespace Debugging
{
    public class DebugComponent : MonoBehaviour {
        /// <summary>
        /// Playback states kept in the static _last and _current fields.
        /// </summary>
        public enum State {
            Stopped,
            Playing,
            Paused
        }

        /// <summary>
        /// How many iterations or queued work items each looped test command makes.
        /// </summary>
        public int LoopCount = 10;
        /// <summary>
        /// Bundle name that TestDownloader adds to both the local folder and the server base path.
        /// </summary>
        public string filename = "item-textures-hd_pvretc1-20.bun";
        /// <summary>
        /// When set, TestDownloader deletes the local copy before each download.
        /// </summary>
        public bool DoFileDelete;
        /// <summary>
        /// Reset in Awake and raised by HandleException, which Unity may call from worker threads
        /// as well as the main thread.
        /// </summary>
        public int ExceptionCount;
        public int MessageCount;
        /// <summary>
        /// Guards counter and end, which pool threads change through DecCounter.
        /// </summary>
        private object counterlock = new object();
        /// <summary>
        /// Number of outstanding items in a timed batch; DownloadAlot and
        /// TestDownloadedFilesThreaded set it to their file count.
        /// </summary>
        private int counter;
        /// <summary>
        /// Batch start time; DecCounter measures the elapsed time from here.
        /// </summary>
        private DateTime start = DateTime.Now;
        private DateTime end = DateTime.Now;
        private SmartThreadPool _stp;
        private static DebugComponent.State _last;
        private static DebugComponent.State _current;
        /// <summary>
        /// Set by whichever of the focus and pause callbacks fired last.
        /// </summary>
        private bool isPaused;
        /// <summary>
        /// Checked when each queued preferences item runs, so changing it after queuing still
        /// affects items not yet run.
        /// </summary>
        public bool DoPrefs;
        /// <summary>
        /// Created by TestDictionary and read by CheckDictionary, so CheckDictionary needs
        /// TestDictionary to have run first.
        /// </summary>
        private Dictionary<string, string> TestDict;

        public static event Action PlayModeChanged;

        /// <summary>
        /// Builds the pool on first access and returns the same pool after that. It uses one to
        /// eight worker threads and an idle timeout of 10000, and passes work-item exceptions to
        /// Debug.LogException.
        /// </summary>
        public SmartThreadPool STP {
            get {
                if (_stp == null) {
                    var stpsi = new STPStartInfo();
                    stpsi.IdleTimeout = 10000;
                    stpsi.MaxWorkerThreads = 8;
                    stpsi.MinWorkerThreads = 1;
                    stpsi.ThreadPriority = System.Threading.ThreadPriority.Normal;
                    _stp = new SmartThreadPool(stpsi); 
                    // Combining with the existing delegate keeps any handler already set instead
                    // of replacing it.
                    _stp.ExceptionDelegate = (_stp.ExceptionDelegate + Debug.LogException);
                }
                return _stp;
            }
        }

        /// <summary>
        /// Maps rows of the prefs_key_value table; key is the primary key, so an OR REPLACE insert
        /// overwrites the row with the same key.
        /// </summary>
        [Table("prefs_key_value")]
        private class PrefsKeyValue : IDataAccessObject {
            /// <summary>
            /// Starts StringValue as an empty string, so a new object never carries a null value.
            /// </summary>
            public PrefsKeyValue() {
                StringValue = String.Empty;
            }
            [PrimaryKey, Column("key")]
            public string Key { get; set; }
            [Column("string_value")]
            public string StringValue { get; set; }

        }

        private void Start() {
        }

        private void Awake() {
            ExceptionCount = 0;
            MessageCount = 0;
            // The threaded log callback receives messages from every thread, not only the main
            // one.
            Application.logMessageReceivedThreaded += HandleException;
        }

        private void Update() {
        }

        private void OnApplicationFocus(bool hasFocus) {
            isPaused = !hasFocus;
        }

        private void OnApplicationPause(bool pauseStatus) {
            isPaused = pauseStatus;
        }

        private void OnApplicationQuit() {
        }

        /// <summary>
        /// Counts every message in MessageCount; only LogType.Exception also raises ExceptionCount,
        /// and all other types leave it unchanged.
        /// </summary>
        void HandleException(string condition, string stackTrace, LogType type) {
            MessageCount++;
            switch (type) {
            case LogType.Exception:
                ExceptionCount++;
                break;
            case LogType.Error:
                break;
            case LogType.Assert:
                break;
            case LogType.Warning:
                break;
            case LogType.Log:
                break;
            }
        }

        [ContextMenu("Test Threaded Preferences")]
        public void TestThreadedPreferences() {
            // Each item writes key "Special:n" with value n. For example, LoopCount 3 writes
            // Special:0, Special:1 and Special:2.
            for (int i = 0; i < LoopCount; i++) {
                // A fresh local per pass gives each lambda its own index instead of the loop
                // variable's final value.
                int x = i;
                STP.QueueWorkItem(()=>{
                    if(DoPrefs) {
                        string key = "Special:" + x;
                        Console.WriteLine("Insert to preferences:" + key );
                        Preferences.Instance.SetString(key, x.ToString());
                    }
                });
            }

        }

        [ContextMenu("Test Preferences on pauseresume")]
        public void TestPreferencesPauseResume() {

        }

        [ContextMenu("Test stats logging")]
        public void TestThreadedStats() {
            // TryResolve leaves StatsService null when no service is registered; then nothing is
            // queued.
            SellaZo.Services.StatisticsService StatsService = null;
            Cirrious.CrossCore.Mvx.TryResolve(out StatsService);
            if(StatsService != null ) {
                UnityEngine.Debug.Log("Stats service ok!!");
                for (int i = 0; i < LoopCount; i++) {
                    int x = i;
                    STP.QueueWorkItem(()=>{
                        StatsService.LogLoadingStart();
                    });
                }
            }

        }

        /// <summary>
        /// Copies user.db into user-clone.db. It reads the schema and creates tables, then indexes,
        /// in one transaction. It then copies rows table by table, in batched multi-row inserts
        /// inside a second, timed transaction. Nothing happens when user.db is missing.
        /// </summary>
        [ContextMenu("Database Ops")]
        public void DBOps() {
            SQLiteOpenFlags flags = (SQLiteOpenFlags)0;
            // FullMutex makes SQLite serialize use of each connection across threads.
            flags = SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex;
            string dbPath = StoragePath.Instance.GetSecureDocumentPath("user.db");
            if(System.IO.File.Exists(dbPath)) {
                List<object[]> results = null;
                List<object []> indicies = new List<object[]>();
                List<object []> tables = new List<object []>();

                SQLiteConnection db = new SQLiteConnection(dbPath, flags, true);
                // Combines the persistent and temp schemas; each row holds type, name, sql and
                // tbl_name at indexes 0 to 3.
                results = db.Query("SELECT type,name,sql,tbl_name FROM sqlite_master UNION SELECT type,name,sql,tbl_name FROM sqlite_temp_master;");
                for(int i = 0; i < results.Count; i++) {
                    object []row = results[i];
                    // An automatic index (UNIQUE, non-integer primary key) has no sql: its table's
                    // CREATE statement makes it again.
                    if(row[0].ToString() == "index" && row[2] != null) {
                        indicies.Add(row);
                    }
                    else if(row[0].ToString() == "table" && row[3].ToString() != "sqlite_sequence"){
                        tables.Add(row);
                    }
                }

                dbPath = StoragePath.Instance.GetSecureDocumentPath("user-clone.db");
                // Removing any earlier clone lets the CREATE statements run against an empty file.
                File.Delete(dbPath);
                SQLiteConnection db2 = new SQLiteConnection(dbPath, flags, true);
                db2.BeginTransaction();
                // Tables are created before indexes, because each index's CREATE statement refers
                // to its table.
                for(int i = 0; i < tables.Count;i++) {
                    db2.Execute(tables[i][2].ToString());
                }
                for(int i = 0; i < indicies.Count;i++) {
                    db2.Execute(indicies[i][2].ToString());
                }
                db2.Commit();
                List<object[]> queryResults = null;
                Stopwatch sw = new Stopwatch();
                sw.Start();
                db2.BeginTransaction();

                for(int t = 0; t < tables.Count; t++) {
                    // table_info returns one row per column in declared order, with the name at
                    // index 1; SELECT * returns values in the same order, so they line up with the
                    // column list.
                    string str = string.Format("PRAGMA table_info({0});", tables[t][3]);
                    results = db.Query(str);
                    StringBuilder sbColumns = new StringBuilder();
                    // For a table t with columns a and b, this builds "INSERT OR REPLACE INTO t
                    // (a,b) VALUES ".
                    sbColumns.AppendFormat("INSERT OR REPLACE INTO {0} (",tables[t][3]);
                            for(int i = 0; i < results.Count;i++) {
                        sbColumns.Append(results[i][1].ToString());
                        if(i != results.Count - 1) {
                            sbColumns.Append(",");
                        }
                    }
                    sbColumns.Append(") VALUES ");
                    string str2 = string.Format("SELECT * from {0};",tables[t][3]);
                    queryResults = db.Query(str2);
                    if(queryResults.Count > 0) {
                        StringBuilder sb = new StringBuilder();
                        StringBuilder sb2 = new StringBuilder();
                        for(int i = 0; i < queryResults.Count;i++) {
                            // Each statement holds at most 500 row tuples. With 1200 rows, flushes
                            // happen at i=500 (rows 0-499) and i=1000 (rows 500-999), and the
                            // final flush sends rows 1000-1199. The i != 0 test prevents an empty
                            // flush at the start.
                            if (i % 500 == 0 && i != 0) {
                                sb.Length = 0;
                                sb.Append(sbColumns);
                                sb.Append(sb2);
                                db2.Execute(sb.ToString());
                                sb2.Length = 0;
                            }

                            // A comma goes only between tuples of one batch; the first tuple of
                            // each batch follows VALUES directly.
                            if(i != 0 && i % 500 != 0) {
                                sb2.Append(",");
                            }
                            object[] row = queryResults[i];
                            sb2.Append("(");
                            for(int j = 0; j < row.Length; j++ ) {
                                sb2.Append("'");
                                // Every value is written as a quoted string with inner single
                                // quotes doubled, so O'Brien becomes 'O''Brien'; a null value
                                // becomes '' because Convert.ToString returns an empty string for
                                // null.
                                sb2.Append(Convert.ToString(row[j]).Replace("'", "''"));
                                sb2.Append("'");
                                if(j != row.Length - 1) {
                                    sb2.Append(",");
                                }
                            }
                            sb2.Append(")");
                        }
                        // Sends the rows left after the last flush; the Count check above ensures
                        // there is at least one tuple.
                        sb.Length = 0;
                        sb.Append(sbColumns);
                        sb.Append(sb2);
                        db2.Execute(sb.ToString());
                    }
                }
                db2.Commit();
                sw.Stop();
                UnityEngine.Debug.Log("Time:" + sw.ElapsedMilliseconds);
            }
        }
        /// <summary>
        /// Opens playerPrefs-broken.db and runs an integrity check. If no result cell reads "ok",
        /// it reads every PrefsKeyValue row it can into memory and writes them to
        /// playerPrefs-fix.db. It then logs the read and write times.
        /// </summary>
        [ContextMenu("Test repair database")]
        public void TestRepairDatabase() {
            SQLiteOpenFlags flags = (SQLiteOpenFlags)0;
            flags = SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex;
            string dbPath = StoragePath.Instance.GetSecureDocumentPath("playerPrefs-broken.db");
            if(System.IO.File.Exists(dbPath)) {
                List<object[]> results = null;
                UnityEngine.Debug.Log("It exists!!");
                SQLiteConnection db = new SQLiteConnection(dbPath, flags);
                // integrity_check returns a single "ok" row for a sound file, otherwise rows that
                // describe each problem.
                results = db.Query("PRAGMA integrity_check;");
                bool isOK = false;
                List<PrefsKeyValue> originalList = new List<PrefsKeyValue>();
                try {
                    StringBuilder sb = new StringBuilder();
                    for(int i = 0; i < results.Count; i++) {
                        for(int j = 0; j < results[i].Length; j++) {
                            sb.Append("IC:" + results[i][j].ToString());
                            sb.Append("\n");
                            if(results[i][j].ToString() == "ok") {
                                isOK = true;
                            }
                        }
                    }
                    UnityEngine.Debug.Log("Ret:\n" + sb.ToString());
                    Stopwatch sw = new Stopwatch();
                    Stopwatch sw2 = new Stopwatch();
                    // sw times the read and sw2 the write; both log 0 when the check passed,
                    // because neither is started.
                    if(!isOK) {
                        sw.Start();
                        var q = db.Table<PrefsKeyValue>();
                        if(q != null) {
                            var enumerator = q.GetEnumerator();
                            int cnt = 0;
                            if(enumerator != null) {
                                while(enumerator.MoveNext()) {
                                    cnt++;
                                    var val = enumerator.Current;
                                    originalList.Add(val);
                                }
                            }

                        }
                        sw.Stop();
                    }

                    if(!isOK) {
                        sw2.Start();
                        flags = SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex;
                        dbPath = StoragePath.Instance.GetSecureDocumentPath("playerPrefs-fix.db");
                        SQLiteConnection db2 = new SQLiteConnection(dbPath, flags);
                        // CreateTable only adds the table when it is missing, so rows already in
                        // the fix file stay; rows with the same key are replaced by the OR REPLACE
                        // insert below.
                        db2.CreateTable<PrefsKeyValue>();
                        db2.BeginTransaction();
                        var q = db2.Table<PrefsKeyValue>();
                        for(int i = 0; i < originalList.Count; i++) {
                            PrefsKeyValue kv = null;
                            kv = originalList[i];
                            db2.Insert(kv,"OR REPLACE");
                        }
                        db2.Commit();
                        db2.Close();
                        sw2.Stop();
                    }
                    UnityEngine.Debug.Log("Fix time:" + sw.ElapsedMilliseconds + ":" + sw2.ElapsedMilliseconds);

                }
                catch(Exception e) {

                }

            }
        }

        /// <summary>
        /// Extracts every entry of each .bun file in a fixed relative folder into a memory stream
        /// and then discards the data. The run only shows whether inflation finishes, printing the
        /// count of files left after each one.
        /// </summary>
        [ContextMenu("Test TinyInflater")]
        public void TestTinyInflater() {
            string path = "224e1c1e";
            path = "Fucked";
            string[] dirs = Directory.GetFiles(path,"*.bun");

            Debug.Log("Num files:" + dirs.Length);
            // 128 * 1024 = 131072 bytes per read buffer.
            int BUFFER_SIZE = 128*1024;
            int dirsLeft = dirs.Length;
            try {
                for(int t = 0; t < dirs.Length;t++) {
                    string fileName = string.Empty;
                    fileName = dirs[t];
                    Console.WriteLine("Doing:" + fileName);
                    MemoryStream stream = new MemoryStream();
                    using (var AssetBundle = EvdaFen.IO.Compression.ZipFileFactory.Read(EvdaFen.IO.Compression.InflateMethod.TinyInflater, fileName))
                    {
                        AssetBundle.BufferSize = BUFFER_SIZE;
                        foreach (var entry in AssetBundle.Entries)
                        {
                            // Emptying the stream before each entry keeps only one entry's data in
                            // memory at a time.
                            stream.SetLength(0);
                            entry.Extract(stream);
                        }
                    }
                    dirsLeft--;
                    Console.WriteLine("Remaining:" + dirsLeft);
                }
            }
            catch(Exception e) {
                Debug.Log("Fucked!!!");
            }


        }

        /// <summary>
        /// One pool item runs LoopCount downloads one after another. Each deletes the local file
        /// first and waits on the monitor for OnComplete, then polls until a final state is
        /// reached.
        /// </summary>
        [ContextMenu("Test FileDownloader Threaded")]
        public void TestDownloaderThreaded() {
            STP.QueueWorkItem(()=>{
                for(int i = 0; i < LoopCount; i++) {

                    string fileLocation = "TestDownload/item-thumbnails-2x-14.bun";
                    object syncobject = new object();
                    System.IO.File.Delete(fileLocation);
                    string serverlocation = "http://downloads.example:10001/Download/omg/bundles/2.40/06d2a142/item-thumbnails-2x-14.bun";
                    var downloader = FileDownloaderFactory.Create(serverlocation, fileLocation);
                    downloader.OnError += (fd,ex) => {
                        Debug.Log("Exception happened in downloading the file:" +  ex.Message);
                    };
                    downloader.OnComplete += (fd) => {
                        lock(syncobject) {
                            Monitor.Pulse(syncobject);
                        }
                    };
                    // When OnComplete runs on another thread, it can only take the lock after Wait
                    // has released it, so its Pulse cannot arrive before the wait begins.
                    lock(syncobject) {
                        downloader.Download();
                        Monitor.Wait(syncobject);
                    }
                    // Polls every millisecond until the state is Complete, Failed or Cancelled.
                    while(downloader.State != States.Complete && downloader.State != States.Failed && downloader.State != States.Cancelled) {
                        Thread.Sleep(1);
                    }
                    UnityEngine.Debug.Log("Done:" + downloader.State);
                }
            });
        }

        /// <summary>
        /// Runs LoopCount downloads of the configured file on the calling thread; the state is
        /// logged right after Download returns, without waiting.
        /// </summary>
        [ContextMenu("Test FileDownloader")]
        public void TestDownloader() {
            string fileName = "item-thumbnails-2x-14.bun";
            // The inspector-set filename replaces the default name above.
            fileName = this.filename;
            for(int i = 0; i < LoopCount; i++) {

                string fileLocation = "TestDownload/" + fileName;
                object syncobject = new object();
                if(this.DoFileDelete)
                    System.IO.File.Delete(fileLocation);
                string serverlocation = "http://downloads.example:10001/Download/omg/bundles/2.40/06d2a142/" + fileName;
                var downloader = FileDownloaderFactory.Create(serverlocation, fileLocation);
                downloader.OnError += (fd,ex) => {
                    Console.WriteLine("FileDownloader error!!");
                    Debug.Log("Exception happened in downloading the file:" +  ex.Message);
                };
                downloader.OnProgressChanged += (fd) => {
                    Console.WriteLine("FileDownloader progress!!:" + downloader.TotalLength + ":" + downloader.DownloadedLength);
                    Debug.Log("Progress changed:" + downloader.DownloadedLength + ":" + downloader.TotalLength);
                };
                downloader.OnComplete += (fd) => {
                    Console.WriteLine("FileDownloader on complete");
                };

                Console.WriteLine("FileDownloader starting the download");
                downloader.Download();
                Console.WriteLine("FileDownloader waiting");
                UnityEngine.Debug.Log("Done:" + downloader.State);
            }
        }

        /// <summary>
        /// Decrements under counterlock; the call that reaches zero logs the seconds since start.
        /// With counter 3, the third call does the logging.
        /// </summary>
        private void DecCounter() {
            lock(this.counterlock) {
                counter--;
                if (counter == 0)
                {
                    end = DateTime.Now;
                    TimeSpan elapsed = end - start;
                    Debug.Log("Time:" + elapsed.TotalSeconds);
                }
            }
        }

        /// <summary>
        /// Downloads until the file completes or fails with an error judged not worth retrying,
        /// then calls DecCounter once. Socket, IO and HTTPRequestIOException errors, direct or
        /// wrapped in HTTPRequestFileDownloaderException, leave errorOut false. Any other error
        /// sets it. Every pass that does not end the loop waits 100 ms and retries with a new
        /// downloader, with no limit on retries.
        /// </summary>
        private void DownloadUrl(string URL, string target) {
            int retries = 0;
            bool errorOut = false;
            Exception lastException = null;

            while (true)
            {

                var fileDownloader = FileDownloaderFactory.Create(URL, target, false);
                fileDownloader.OnError += (fd, ex) =>
                {
                    lastException = ex;
                    if (ex is System.Net.Sockets.SocketException || ex is System.IO.IOException || ex is HTTPRequestIOException)
                    {
                    }
                    else if (ex is HTTPRequestFileDownloaderException)
                    {
                        if (ex.InnerException is System.Net.Sockets.SocketException || ex.InnerException is System.IO.IOException || ex.InnerException is HTTPRequestIOException)
                        { }
                        else errorOut = true;
                    }
                    else errorOut = true;
                };
                fileDownloader.OnComplete += (fd) => { };
                fileDownloader.Download();

                // The state is read right after Download returns and decides whether to stop.
                if (fileDownloader.State == States.Complete)
                {
                    if (retries > 0)
                    {
                    }
                    break;
                }
                else if (fileDownloader.State == States.Failed && errorOut == true)
                {
                    break;
                }
                retries++;
                Thread.Sleep(100);
            }
            DecCounter();
        }
        /// <summary>
        /// Uses the local 06d2a142 folder only for file names, downloading each name from the
        /// server into TestDownload on the pool. With no files, nothing is queued and no time is
        /// logged.
        /// </summary>
        [ContextMenu("Test Download a lot")]
        public void DownloadAlot() {
            string path = "06d2a142";
            string[] dirs = Directory.GetFiles(path,"*.bun");

            Debug.Log("Num files:" + dirs.Length);
            // The counter is set before anything is queued, so an early finisher cannot bring it
            // to zero too soon.
            this.counter = dirs.Length;
            start = DateTime.Now;
            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory("TestDownload");
            for(int i = 0; i < dirs.Length;i++) {
                string fn = Path.GetFileName(dirs[i]);
                STP.QueueWorkItem(()=>{
                    string target = "TestDownload/" + fn;

                    string serverlocation = "http://downloads.example:10001/Download/omg/bundles/2.40/06d2a142/" + fn;
                    DownloadUrl(serverlocation,target);
                });
            }
        }

        /// <summary>
        /// Skips empty files and otherwise extracts each entry into memory, logging any failure. It
        /// sleeps 10 ms per progress event and 2 ms per entry, which slows extraction. DecCounter
        /// runs after both the empty-file and the extraction paths.
        /// </summary>
        private void VerifyZip(string path) {
            var info = new FileInfo(path);
            if (info.Length > 0)
            {
                int BUFFER_SIZE = 128*1024;
                try {

                    MemoryStream stream = new MemoryStream();
                    using (var AssetBundle = EvdaFen.IO.Compression.ZipFileFactory.Read(EvdaFen.IO.Compression.InflateMethod.TinyInflater, path))
                    {
                        AssetBundle.ExtractProgress += (sender, progress) => {
                            Thread.Sleep(10);
                        };
                        AssetBundle.BufferSize = BUFFER_SIZE;
                        foreach(var entry in AssetBundle.Entries)
                        {
                            stream.SetLength(0);
                            entry.Extract(stream);
                            Thread.Sleep(2);
                        }
                    }
                }
                catch(Exception e) {
                    Debug.Log("Zip has problem!!!");
                }
            }
            DecCounter();
        }

        /// <summary>
        /// Verifies every downloaded bundle in parallel; the counter and clock are set first, so
        /// the time is logged when the last check ends.
        /// </summary>
        [ContextMenu("TestDownloaded Files Threaded")]
        public void TestDownloadedFilesThreaded() {
            string path = "TestDownload";
            string[] dirs = Directory.GetFiles(path,"*.bun");

            Debug.Log("Num files:" + dirs.Length);
            this.counter = dirs.Length;
            start = DateTime.Now;
            for(int i = 0; i < dirs.Length;i++) {
                string fn = Path.GetFileName(dirs[i]);
                STP.QueueWorkItem(()=>{
                    string target = "TestDownload/" + fn;
                    VerifyZip(target);

                });
            }
        }

        /// <summary>
        /// Verifies every downloaded bundle one after another on the calling thread.
        /// </summary>
        [ContextMenu("TestDownloaded Files")]
        public void TestDownloadedFiles() {
            string path = "TestDownload";
            string[] dirs = Directory.GetFiles(path,"*.bun");

            Debug.Log("Num files:" + dirs.Length);
            for(int i = 0; i < dirs.Length;i++) {
                string fn = Path.GetFileName(dirs[i]);
                string target = "TestDownload/" + fn;
                VerifyZip(target);
            }
            UnityEngine.Debug.Log("Done testing");
        }

        /// <summary>
        /// Verifies only the first file, so it needs at least one .bun file in TestDownload.
        /// </summary>
        [ContextMenu("Verify first zip")]
        public void VerifyFirstZip() {
            string path = "TestDownload";
            string[] dirs = Directory.GetFiles(path,"*.bun");

            Debug.Log("Num files:" + dirs.Length);
            int len = 1;
            for(int i = 0; i < len;i++) {
                string fn = Path.GetFileName(dirs[i]);
                string target = "TestDownload/" + fn;
                VerifyZip(target);
            }
            UnityEngine.Debug.Log("Done testing");

            
        }

        
        [ContextMenu("WeirdTesting")]
        public void WeirdTesting() {
            // Logs a message only when no active object with the DialogCamera tag is found.
            GameObject go = GameObject.FindGameObjectWithTag("DialogCamera");
            if(go != null) {
                
            } else {
                UnityEngine.Debug.Log("Lost it?!?!");
            }
        }

        [ContextMenu("Test Stats")]
        public void TestStats()
        {
            // Resolve is used rather than TryResolve, so the service must be registered.
            var ss = Cirrious.CrossCore.Mvx.Resolve<SellaZo.Services.StatisticsService>();
            for (int i = 0; i < LoopCount; i++)
            {
                int t = i;
                // Each item logs quest id 4000 plus its index; LoopCount 3 logs 4000, 4001 and
                // 4002.
                STP.QueueWorkItem(() =>
                {
                    ss.LogNewQuestAvailable(4000 + t);
                });
            }
        }

        [ContextMenu("Test Multithreaded dict")]
        public void TestDictionary() {
            // Replaces any earlier dictionary, then queues one add and one remove item per index;
            // whether an entry remains depends on which of its two items runs first.
            TestDict = new Dictionary<string, string>();
            for(int i = 0; i < LoopCount;i++) {
                int x = i;
                STP.QueueWorkItem(() => {
                    TestDict[x.ToString()] = x.ToString();
                    UnityEngine.Debug.Log("Added");
                });
                int y = i;
                STP.QueueWorkItem(() => {
                    if(TestDict.ContainsKey(y.ToString())) {
                        TestDict.Remove(y.ToString());
                        UnityEngine.Debug.Log("Removed");
                    }
                });
            }

        }

        [ContextMenu("Check Dictionary")]
        public void CheckDictionary() {
            // Logs how many entries remain after the queued add and remove items.
            UnityEngine.Debug.Log("Dict count:" + TestDict.Count);
        }

    }

}
