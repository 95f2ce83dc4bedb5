namespace SellaZo.Models.DB
{
	/// <summary>
	/// What a mystery box holds: a currency amount (by tier), xp, a ticket, or an unlockable item
	/// of one kind. MysteryBoxRewardType maps its stored names onto these.
	/// </summary>
	public enum MysteryBoxTypeEnum
	{
		None,
		Item,
		Furniture,
		Wallpaper,
		FloorTile,
		Pose,
		Expression,
		LowCash,
		MediumCash,
		HighCash,
		LowGem,
		HighGem,
		Ticket,
		XP,
	}
}
