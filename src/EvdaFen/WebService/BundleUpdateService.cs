using System;
using System.IO;
using EvdaFen.IO;

namespace EvdaFen.WebService
{
    /// <summary>
    /// The bundle update service's settings. GameController carries the version hash mode in the
    /// inspector and hands it to OmgBundleUpdateService when the update starts.
    /// </summary>
    public partial class BundleUpdateService
    {
        /// <summary>Which version hash names the bundle folder on the server.</summary>
        public enum VersionHashMode
        {
            Default,
        }

        /// <summary>The texture compression the bundles are built with.</summary>
        public enum TextureQuality
        {
            hd_pvretc1,
        }

        /// <summary>The scale of the UI images the bundles carry.</summary>
        public enum ImageQuality
        {
            _2x,
        }

        /// <summary>Seconds one bundle's extraction may take; fewer cores get longer.</summary>
        public static int ExtractTimeout = 30;

        /// <summary>Free bytes on the drive the downloaded bundles are stored on.</summary>
        public static long DiskSpaceAvailable
        {
            get
            {
                var root = Path.GetPathRoot(Path.GetFullPath(StoragePath.Instance.SecureDocumentPath));
                return new DriveInfo(root).AvailableFreeSpace;
            }
        }
    }
}
