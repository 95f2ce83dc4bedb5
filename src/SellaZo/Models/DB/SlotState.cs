namespace SellaZo.Models.DB
{
	/// <summary>
	/// State of a display slot (UserSlot.SlotState, kept in memory only). UserSlot.IsEmpty counts
	/// None and Empty as empty.
	/// </summary>
	public enum SlotState
	{
		None,
		Empty,
		RequiresPurchasing,
		IsStocking,
		IsReady,
		IsFilled,
	}
}
