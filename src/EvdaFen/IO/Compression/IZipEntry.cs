using System.IO;

namespace EvdaFen.IO.Compression
{
	/// <summary>
	/// One entry of an IZipFile.
	/// </summary>
	public interface IZipEntry
	{
		string FileName { get; }

		bool IsDirectory { get; }

		long CompressedSize { get; }

		long UncompressedSize { get; }

		/// <summary>
		/// Writes the entry under baseDirectory.
		/// </summary>
		void Extract(string baseDirectory);

		/// <summary>
		/// Writes the entry's bytes to stream.
		/// </summary>
		void Extract(Stream stream);

		Stream OpenReader();
	}
}
