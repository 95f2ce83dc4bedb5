/*
 * Read access to the bundle-info database (SetupBundleInfoDb opens the file). Until a file is set
 * up every lookup answers empty.
 */
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace EvdaFen.IO
{
    /// <summary>
    /// Lazily created singleton around one connection; every read and the setup take _lock, and
    /// reads made before SetupBundleInfoDb return empty results instead of failing.
    /// </summary>
    public class BundleInfoDB
    {
        private static BundleInfoDB _instance;
        /// <summary>
        /// Serializes setup against reads, so no query runs on a connection while it is being
        /// closed and replaced.
        /// </summary>
        private readonly object _lock = new object();
        private SQLiteConnection _connection;

        public static BundleInfoDB Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new BundleInfoDB();
                }
                return _instance;
            }
        }

        public void SetupBundleInfoDb(string dbPath)
        {
            lock (_lock)
            {
                // Calling setup again closes the previous file first, so the instance always reads
                // from the most recently opened path.
                if (_connection != null)
                {
                    _connection.Close();
                }
                _connection = new SQLiteConnection(dbPath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.FullMutex);
            }
        }

        private List<BundleInfo> Select(System.Func<BundleInfo, bool> predicate)
        {
            lock (_lock)
            {
                if (_connection == null)
                {
                    return new List<BundleInfo>();
                }
                // The predicate is a plain delegate, so every row of bundle_info is loaded into
                // memory and filtered in managed code on each lookup.
                return _connection.Table<BundleInfo>().ToList().Where(predicate).ToList();
            }
        }

        /// <summary>An empty record (BundleInfoId 0) for a file not in the manifest.</summary>
        public BundleInfo GetBundleInfoByFileName(string fileName)
        {
            // When several rows share the file name, the first one from the table scan is
            // returned.
            return Select(x => x.FileName == fileName).FirstOrDefault() ?? new BundleInfo();
        }

        public List<BundleInfo> GetBundleInfoListByBundleName(string bundleName)
        {
            return Select(x => x.BundleName == bundleName);
        }

        public List<BundleInfo> GetBundleInfoListByBundleNames(List<string> bundleNames)
        {
            return Select(x => bundleNames.Contains(x.BundleName));
        }

        public List<BundleInfo> GetBundleInfosByTag(string tag)
        {
            return Select(x => x.Tag == tag);
        }

        public List<string> GetFileNamesByTags(List<string> tags)
        {
            // Only names are returned, in table order; two rows with the same file name give that
            // name twice.
            return Select(x => tags.Contains(x.Tag)).Select(x => x.FileName).ToList();
        }

        /// <summary>Runs each query and returns the first column of every row.</summary>
        public List<string> GetStringListByQuery(List<string> queries)
        {
            var result = new List<string>();
            lock (_lock)
            {
                if (_connection == null)
                {
                    // Before setup, an empty list is returned and the queries are not run.
                    return result;
                }
                foreach (string query in queries)
                {
                    foreach (object[] row in _connection.Query(query))
                    {
                        // Rows without columns or with a null first column are skipped; results of
                        // all queries are joined in order, and duplicates are kept.
                        if (row.Length > 0 && row[0] != null)
                        {
                            result.Add(row[0].ToString());
                        }
                    }
                }
            }
            return result;
        }
    }
}
