namespace SellaZo.Services
{
	/// <summary>
	/// Names of sound effects; the name (ToString) is what SoundService.PlaySoundEffect takes.
	/// </summary>
	public enum SoundName
	{
		Order,
	}
}
