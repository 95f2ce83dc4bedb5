namespace EvdaFen.IO.Compression
{
	/// <summary>
	/// Which inflater ZipFileFactory uses: DotNetZip's zlib, or the native TinyInflater.
	/// </summary>
	public enum InflateMethod
	{
		ZLib,
		TinyInflater,
	}
}
