namespace EvdaFen.WebService
{
    /// <summary>
    /// Where NewBundleUpdateService's check for update stands.
    /// </summary>
    public enum BundleUpdateProgressState
    {
        Idle,
        Start,
        Complete,
        Error
    }
}
