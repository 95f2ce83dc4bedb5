// Stands in for the game's bundle server, behind the local server stand-in (LocalServer). It
// serves the bundles (zip files, ".bun") found in a folder, one sub-folder per download tag
// ("initial-bundle", "level-2", ...):
// - the packing list (JSON: version_hash, base_url, initial_file_size, size, files) at
//   .../omg/check_for_update?version=MAJOR.MINOR;
// - under base_url (.../omg/bundles/MAJOR.MINOR/VERSION_HASH/): bundle_info.bun, a zip holding
//   bundle_info.db (one bundle_info row per file in a bundle: bundle, file, md5, size, tag), and
//   each bundle by its name;
// - single files of the bundles under .../StreamingAssets/, .../omg/sources/ and, for the images
//   the game loads one by one (ResourcesManager), bundles.example/omg/;
// - each bundle by its name at the fixed build address the download tests fetch
//   (downloads.example:10001/Download/omg/bundles/2.40/06d2a142/).
// The version hash changes whenever a bundle changes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.IO.Compression;
using Microsoft.Data.Sqlite;

namespace Server
{
    public static class BundleServer
    {
        public const string BundleInfoName = "bundle_info.bun";
        private static string _folder;

        private class Bundle
        {
            public string Name, Tag, Path, Md5;
            public long Size;
        }

        /// <summary>Serves the bundles under folder from the bundle server's addresses.</summary>
        public static void Start(string folder)
        {
            _folder = folder;
            foreach (var host in new[] { "build.example:10001/Download/omg/", "cdn.example/omg/" })
            {
                LocalServer.Route(host + "check_for_update", PackingList);
                LocalServer.Route(host + "bundles/", BundleFile);
            }
            LocalServer.Route("build.example:10001/Projects/SellaZo/SellaZo/StreamingAssets/", SourceFile);
            LocalServer.Route("cdn.example/omg/sources/", SourceFile);
            LocalServer.Route("bundles.example/omg/", SourceFile);
            LocalServer.Route("downloads.example:10001/Download/omg/bundles/2.40/06d2a142/", NamedBundle);
        }

        private static List<Bundle> Bundles()
        {
            if (_folder == null || !Directory.Exists(_folder)) return new List<Bundle>();
            return Directory.GetFiles(_folder, "*.bun", SearchOption.AllDirectories).OrderBy(p => p, StringComparer.Ordinal)
                .Select(p => new Bundle { Name = System.IO.Path.GetFileName(p), Tag = new DirectoryInfo(System.IO.Path.GetDirectoryName(p)).Name, Path = p, Md5 = Md5(File.ReadAllBytes(p)), Size = new FileInfo(p).Length })
                .ToList();
        }

        private static string VersionHash(List<Bundle> bundles)
        {
            return Md5(Encoding.UTF8.GetBytes(string.Join(",", bundles.Select(b => b.Tag + "/" + b.Name + ":" + b.Md5)))).Substring(0, 8);
        }

        /// <summary>No bundle folder: the server has no packing list for this app.</summary>
        private static ServerResponse PackingList(ServerRequest request)
        {
            if (_folder == null || !Directory.Exists(_folder)) return ServerResponse.NotFound;
            var bundles = Bundles();
            string version;
            if (!request.Query.TryGetValue("version", out version)) version = "0.0";
            var baseUrl = "http://" + request.Url.Authority + request.Url.AbsolutePath.Replace("check_for_update", "bundles/") + version + "/" + VersionHash(bundles) + "/";
            var files = string.Join(",", bundles.Select(b => "{\"name\":\"" + b.Name + "\",\"md5\":\"" + b.Md5 + "\",\"size\":" + b.Size + ",\"tag\":\"" + b.Tag + "\"}"));
            var initial = bundles.Where(b => b.Tag == "initial-bundle").Sum(b => b.Size);
            return new ServerResponse("{\"version_hash\":\"" + VersionHash(bundles) + "\",\"base_url\":\"" + baseUrl + "\",\"initial_file_size\":" + initial
                + ",\"size\":" + bundles.Sum(b => b.Size) + ",\"files\":[{\"name\":\"" + BundleInfoName + "\"}" + (files.Length > 0 ? "," : "") + files + "]}");
        }

        /// <summary>VERSION/HASH/NAME: the bundle, or bundle_info.bun built from the bundles.</summary>
        private static ServerResponse BundleFile(ServerRequest request)
        {
            var parts = request.Path.Split('/');
            if (parts.Length != 3) return ServerResponse.NotFound;
            var bundles = Bundles();
            if (parts[1] != VersionHash(bundles)) return ServerResponse.NotFound;
            if (parts[2] == BundleInfoName) return new ServerResponse(200, BundleInfoZip(bundles));
            return BundleNamed(bundles, parts[2]);
        }

        /// <summary>A bundle by its name alone, whatever the version hash (a fixed build's address).</summary>
        private static ServerResponse NamedBundle(ServerRequest request)
        {
            return BundleNamed(Bundles(), request.Path);
        }

        private static ServerResponse BundleNamed(List<Bundle> bundles, string name)
        {
            var bundle = bundles.FirstOrDefault(b => b.Name == name);
            return bundle == null ? ServerResponse.NotFound : new ServerResponse(200, File.ReadAllBytes(bundle.Path));
        }

        /// <summary>One file out of the bundles, by its path inside them.</summary>
        private static ServerResponse SourceFile(ServerRequest request)
        {
            foreach (var bundle in Bundles())
                using (var zip = ZipFile.OpenRead(bundle.Path))
                {
                    var entry = zip.GetEntry(request.Path);
                    if (entry != null) return new ServerResponse(200, Content(entry));
                }
            return ServerResponse.NotFound;
        }

        private static byte[] BundleInfoZip(List<Bundle> bundles)
        {
            var dbPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "bundle_info-" + Guid.NewGuid().ToString("N") + ".db");
            try
            {
                using (var connection = new SqliteConnection("Data Source=" + dbPath + ";Pooling=False"))
                {
                    connection.Open();
                    var create = connection.CreateCommand();
                    create.CommandText = "CREATE TABLE bundle_info (bundle_info_id INTEGER PRIMARY KEY, bundle_name TEXT, file_name TEXT, file_md5 TEXT, file_size INTEGER, tag TEXT)";
                    create.ExecuteNonQuery();
                    var id = 0;
                    foreach (var bundle in bundles)
                        using (var zip = ZipFile.OpenRead(bundle.Path))
                            foreach (var entry in zip.Entries.Where(e => e.Name.Length > 0))
                            {
                                var content = Content(entry);
                                var insert = connection.CreateCommand();
                                insert.CommandText = "INSERT INTO bundle_info VALUES ($id, $bundle, $file, $md5, $size, $tag)";
                                insert.Parameters.AddWithValue("$id", ++id);
                                insert.Parameters.AddWithValue("$bundle", bundle.Name);
                                insert.Parameters.AddWithValue("$file", entry.FullName);
                                insert.Parameters.AddWithValue("$md5", Md5(content));
                                insert.Parameters.AddWithValue("$size", content.LongLength);
                                insert.Parameters.AddWithValue("$tag", bundle.Tag);
                                insert.ExecuteNonQuery();
                            }
                }
                using (var output = new MemoryStream())
                {
                    using (var zip = new ZipArchive(output, ZipArchiveMode.Create, true))
                    using (var entry = zip.CreateEntry("bundle_info.db").Open())
                    {
                        var db = File.ReadAllBytes(dbPath);
                        entry.Write(db, 0, db.Length);
                    }
                    return output.ToArray();
                }
            }
            finally
            {
                File.Delete(dbPath);
            }
        }

        private static byte[] Content(ZipArchiveEntry entry)
        {
            using (var input = entry.Open())
            using (var data = new MemoryStream())
            {
                input.CopyTo(data);
                return data.ToArray();
            }
        }

        private static string Md5(byte[] data)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(data)).Replace("-", "").ToLowerInvariant();
        }
    }
}
