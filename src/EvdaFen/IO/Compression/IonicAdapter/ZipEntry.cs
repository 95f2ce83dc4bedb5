using System.IO;

namespace EvdaFen.IO.Compression.IonicAdapter
{
	/// <summary>
	/// IZipEntry over a DotNetZip entry.
	/// </summary>
	public class ZipEntry : IZipEntry
	{
		private readonly Ionic.Zip.ZipEntry zipEntry;

		public ZipEntry(Ionic.Zip.ZipEntry zipEntry)
		{
			this.zipEntry = zipEntry;
		}

		public string FileName { get { return zipEntry.FileName; } }

		public bool IsDirectory { get { return zipEntry.IsDirectory; } }

		public long CompressedSize { get { return zipEntry.CompressedSize; } }

		public long UncompressedSize { get { return zipEntry.UncompressedSize; } }

		/// <summary>
		/// An existing file is replaced.
		/// </summary>
		public void Extract(string baseDirectory)
		{
			zipEntry.Extract(baseDirectory, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
		}

		public void Extract(Stream stream)
		{
			zipEntry.Extract(stream);
		}

		public Stream OpenReader()
		{
			return zipEntry.OpenReader();
		}
	}
}
