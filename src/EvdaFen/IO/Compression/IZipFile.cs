using System;
using System.Collections.Generic;

namespace EvdaFen.IO.Compression
{
	/// <summary>
	/// A zip archive opened for reading, whatever inflater reads it.
	/// </summary>
	public interface IZipFile : IDisposable
	{
		string Name { get; set; }

		int BufferSize { get; set; }

		ICollection<IZipEntry> Entries { get; }

		void ExtractAll(string basePath);

		event EventHandler<ExtractProgressEventArgs> ExtractProgress;
	}
}
