namespace SellaZo.Services
{
	/// <summary>
	/// What happened to a piece of furniture, carried by FurnitureUpdatedMessage.
	/// </summary>
	public enum FurnitureUpdateType
	{
		Buy,
		Place,
		CancelBuild,
		Remove,
	}
}
