using EvdaFen;

/// <summary>
/// This app's details: its version, its code on the servers and its ad network ids. The one
/// instance is also ApplicationDetails.CurrentDetails.
/// </summary>
public class EvdaFenApplicationDetails : ApplicationDetails
{
	private static readonly EvdaFenApplicationDetails current = new EvdaFenApplicationDetails();

	public static new EvdaFenApplicationDetails CurrentDetails
	{
		get { return current; }
	}

	private EvdaFenApplicationDetails()
	{
		ApplicationVersion = "2.36.0";
		BuildVersion = "1";
		BundleVersionCode = 236;
		AppCode = "omg";
		AdmobInfo = new AdmobDetails { RewardedAdsId = "rewarded" };
		AdColonyInfo = new AdColonyDetails { V4VCGemsZoneId = "v4vc_gems", V4VCCoinsZoneId = "v4vc_coins" };
	}

	public string AppCode { get; private set; }

	public AdmobDetails AdmobInfo { get; private set; }

	public AdColonyDetails AdColonyInfo { get; private set; }

	public class AdmobDetails
	{
		public string RewardedAdsId;
	}

	/// <summary>
	/// The reward video zones, one paying gems and one coins.
	/// </summary>
	public class AdColonyDetails
	{
		public string V4VCGemsZoneId;
		public string V4VCCoinsZoneId;
	}
}
