/*
 * One row of the player's bundle download history: the bundle file's name, the md5 it was
 * downloaded with, and its status (a UserBundleDownloadInfoController.UserBundleHistoryStatus name).
 */
using SQLite;

namespace SellaZo.Models.DB
{
    [Table("UserBundleDownloadInfo")]
    public class UserBundleDownloadInfo
    {
        [PrimaryKey, Column("bundle_info_name")]
        public string BundleInfoName { get; set; }

        [Column("md5")]
        public string Md5 { get; set; }

        [Column("status")]
        public string Status { get; set; }
    }
}
