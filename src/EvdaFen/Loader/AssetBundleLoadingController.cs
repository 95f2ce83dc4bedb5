namespace EvdaFen.Loader
{
	/// <summary>
	/// Loads asset bundles; the game names it only in a using alias.
	/// </summary>
	public class AssetBundleLoadingController
	{
	}
}
