namespace SellaZo.Models.DB
{
	/// <summary>
	/// What a staff task sends the staff member to do at a shopper or a piece of furniture.
	/// </summary>
	public enum HandleActionType
	{
		Assist,
		Stock,
		CleanUp,
	}
}
