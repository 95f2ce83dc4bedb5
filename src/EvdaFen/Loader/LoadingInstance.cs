namespace EvdaFen.Loader
{
	/// <summary>
	/// One load in progress; the game names it only in a using alias.
	/// </summary>
	public class LoadingInstance
	{
	}
}
