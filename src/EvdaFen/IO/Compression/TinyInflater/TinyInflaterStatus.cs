namespace EvdaFen.IO.Compression.TinyInflater
{
	/// <summary>
	/// What one native decompression step returns: below zero is an error, Done ends the stream.
	/// </summary>
	public enum TinyInflaterStatus
	{
		BadParam = -3,
		Adler32Mismatch = -2,
		Failed = -1,
		Done = 0,
		NeedsMoreInput = 1,
		HasMoreOutput = 2,
	}
}
