namespace EvdaFen.Net.FileDownloader
{
	/// <summary>
	/// Where a download stands; Complete, Failed and Cancelled are final.
	/// </summary>
	public enum States
	{
		Idle,
		Downloading,
		Complete,
		Failed,
		Cancelled,
	}
}
