using System;
using System.IO;

namespace EvdaFen.Net.FileDownloader
{
	/// <summary>
	/// Downloads one URL into OutputStream. OnBeforeStart fires before the transfer (the place to
	/// open OutputStream), OnProgressChanged as bytes arrive, then either OnComplete or OnError.
	/// </summary>
	public interface IFileDownloader
	{
		event Action<IFileDownloader> OnBeforeStart;
		event Action<IFileDownloader> OnProgressChanged;
		event Action<IFileDownloader> OnComplete;
		event Action<IFileDownloader, Exception> OnError;

		Stream OutputStream { get; set; }
		States State { get; }
		long TotalLength { get; }
		long DownloadedLength { get; }

		/// <summary>DownloadedLength / TotalLength, 0 while the length is unknown.</summary>
		float Progress { get; }

		void Download();

		void Cancel();
	}
}
