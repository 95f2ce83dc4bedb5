/// <summary>
/// Fixed ids the game checks against.
/// </summary>
public static class Constants
{
	/// <summary>
	/// The player's own staff character, the one whose look can be changed.
	/// </summary>
	public const int SM_CHARACTERID = 1;
}
