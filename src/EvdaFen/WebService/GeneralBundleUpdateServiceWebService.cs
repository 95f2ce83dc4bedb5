using System.Collections;
using System.IO;
using EvdaFen.Net;
using EvdaFen.Net.FileDownloader;

namespace EvdaFen.WebService
{
    /// <summary>
    /// The bundle server's check-for-update call: asks the server at the current load location
    /// for the packing list of this app's version. No answer (offline) or an answer that is not
    /// a JSON object counts as not reached.
    /// </summary>
    public class GeneralBundleUpdateServiceWebService
    {
        /// <summary>How the app names itself to the server.</summary>
        public enum RequestMethods
        {
            AppCode
        }

        /// <summary>Asks the server for the current packing list; false when it cannot be reached.</summary>
        public bool CheckForUpdate(string id, CheckForUpdateSettings settings, string containerName, out Hashtable packingList)
        {
            packingList = null;
            var version = ApplicationDetails.CurrentDetails.GetApplicationVersion();
            var url = (HttpRequest.CurrentLoadLocation == HttpRequest.LoadLocation.CF ? "http://cdn.example/omg/" : "http://build.example:10001/Download/omg/")
                + string.Format("check_for_update?id={0}&container={1}&platform={2}&texture={3}&image={4}&version={5}.{6}",
                    id, containerName, settings.Platform, settings.TextureQuality, settings.ImageQuality, version[0], version[1]);
            using (var stream = new MemoryStream())
            {
                var downloader = new HTTPRequestFileDownloader(url, stream);
                downloader.SyncDownload();
                if (downloader.State != States.Complete)
                    return false;
                packingList = fastJSON.JSON.Parse(System.Text.Encoding.UTF8.GetString(stream.ToArray())) as Hashtable;
            }
            return packingList != null;
        }
    }
}
