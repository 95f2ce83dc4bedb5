namespace EvdaFen.IO.Compression
{
	/// <summary>
	/// The point of an extraction an ExtractProgress event reports.
	/// </summary>
	public enum ZipProgressEventType
	{
		Extracting_BeforeExtractAll,
		Extracting_BeforeExtractEntry,
		Extracting_AfterExtractEntry,
		Extracting_AfterExtractAll,
	}
}
