namespace SellaZo.Services
{
	/// <summary>
	/// Mode of the characters in the boutique, carried by CharacterCollectionViewChangeModeMessage.
	/// </summary>
	public enum CharacterCollectionViewMode
	{
		Normal,
		Move,
		Assist,
		Advice,
	}
}
