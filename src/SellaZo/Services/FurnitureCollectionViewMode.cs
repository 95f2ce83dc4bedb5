namespace SellaZo.Services
{
	/// <summary>
	/// Mode of the furniture list and of the furniture in the boutique, carried by
	/// FurnitureCollectionViewChangeModeMessage.
	/// </summary>
	public enum FurnitureCollectionViewMode
	{
		None,
		Normal,
		Build,
		Move,
		Stock,
	}
}
