namespace EvdaFen
{
	/// <summary>
	/// How much EvdaFenDebugTrace writes to the log.
	/// </summary>
	public enum EvdaFenDebugTraceModes
	{
		All,
		ErrorsOnly,
		None,
	}
}
