/*
 * One file of an asset bundle, as listed in the bundle-info database the bundle server sends:
 * the bundle it belongs to, the file's name, md5 and size, and the tag it is downloaded under.
 */
using SQLite;

namespace EvdaFen.IO
{
    [Table("bundle_info")]
    public class BundleInfo
    {
        [PrimaryKey, Column("bundle_info_id")]
        public int BundleInfoId { get; set; }

        [Column("bundle_name")]
        public string BundleName { get; set; }

        [Column("file_name")]
        public string FileName { get; set; }

        [Column("file_md5")]
        public string FileMd5 { get; set; }

        [Column("file_size")]
        public long FileSize { get; set; }

        [Column("tag")]
        public string Tag { get; set; }
    }
}
