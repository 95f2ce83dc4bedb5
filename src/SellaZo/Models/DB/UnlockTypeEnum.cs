namespace SellaZo.Models.DB
{
	/// <summary>
	/// Kind of an unlockable thing. UserUnlockItem.GetUnlockType and GetUnlockTypeEnum translate
	/// the eight stored kinds to and from their text; NotSpecified is the fallback both give.
	/// None and Undefined are the values of elements that name no kind at all.
	/// </summary>
	public enum UnlockTypeEnum
	{
		NotSpecified,
		Item,
		Furniture,
		Wallpaper,
		FloorTile,
		Prop,
		Pose,
		Occasion,
		Expression,
		None,
		Undefined,
	}
}
