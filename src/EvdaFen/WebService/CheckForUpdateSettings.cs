namespace EvdaFen.WebService
{
    /// <summary>
    /// What the check for update asks the bundle server for.
    /// </summary>
    public class CheckForUpdateSettings
    {
        public BundleUpdateService.ImageQuality ImageQuality { get; set; }
        public string Platform { get; set; }
        public BundleUpdateService.TextureQuality TextureQuality { get; set; }
        public BundleUpdateService.VersionHashMode VersionHashMode { get; set; }
        public bool IgnoreMinorVersion { get; set; }
        public GeneralBundleUpdateServiceWebService.RequestMethods RequestMethod { get; set; }
    }
}
