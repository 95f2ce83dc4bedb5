namespace EvdaFen.WebService
{
    /// <summary>
    /// The bundle server's check-for-update call. The server is not reachable here: every check
    /// fails as when the device is offline.
    /// </summary>
    public class GeneralBundleUpdateServiceWebService
    {
        /// <summary>How the app names itself to the server.</summary>
        public enum RequestMethods
        {
            AppCode
        }

        /// <summary>Asks the server for the current packing list; false when it cannot be reached.</summary>
        public bool CheckForUpdate(string id, CheckForUpdateSettings settings, string containerName)
        {
            return false;
        }
    }
}
