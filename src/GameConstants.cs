/// <summary>
/// Fixed values the game checks against.
/// </summary>
public static class GameConstants
{
	/// <summary>
	/// The badge an item's sixth feature tag gives it in the shop lists: a new item, or a
	/// time-limited one.
	/// </summary>
	public static class PRODUCT_UI_DISPLAY_TAG
	{
		public const int AutoMaticUnlock = 116;
		public const int ExcutiveBoutique = 118;
	}
}
