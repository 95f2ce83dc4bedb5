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
    }
}
