namespace SellaZo.Models.DB
{
	/// <summary>
	/// Names of the A/B tests, as ABTestService.IsABTestEnable and GetUserTestGroup look them up.
	/// </summary>
	public static class ABTestGroup
	{
		public const string NUXInitCoin = "NUXInitCoin";
		public const string NuxInitGem = "NuxInitGem";
		public const string NUXFirstOrderTime = "NUXFirstOrderTime";
		public const string NUXNewYou = "NUXNewYou";
		public const string BundleLevel = "BundleLevel";
	}
}
