using System;

namespace EvdaFen.IO.Compression
{
	/// <summary>
	/// Progress of IZipFile.ExtractAll. A handler sets Cancel to stop after the current entry.
	/// </summary>
	public class ExtractProgressEventArgs : EventArgs
	{
		public ZipProgressEventType EventType { get; set; }

		public int EntriesExtracted { get; set; }

		public int EntriesTotal { get; set; }

		public bool Cancel { get; set; }
	}
}
