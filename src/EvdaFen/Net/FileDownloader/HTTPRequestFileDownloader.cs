using System;
using System.IO;
using System.Threading;

namespace EvdaFen.Net.FileDownloader
{
	/// <summary>
	/// Downloads a URL over HTTP into OutputStream. There is no network here: every download fails
	/// as when the device is offline (OnBeforeStart, then OnError with an
	/// HTTPRequestIOException inside an HTTPRequestFileDownloaderException; no bytes, status 0).
	/// </summary>
	public class HTTPRequestFileDownloader : IFileDownloader
	{
		public event Action<IFileDownloader> OnBeforeStart;
		public event Action<IFileDownloader> OnProgressChanged;
		public event Action<IFileDownloader> OnComplete;
		public event Action<IFileDownloader, Exception> OnError;

		public string Url { get; private set; }

		public Stream OutputStream { get; set; }
		public int BufferSize { get; set; }
		public int HTTPStatusCode { get; private set; }
		public States State { get; private set; }
		public long TotalLength { get; private set; }
		public long DownloadedLength { get; private set; }

		public float Progress
		{
			get { return TotalLength > 0 ? (float)DownloadedLength / TotalLength : 0f; }
		}

		public HTTPRequestFileDownloader(string url, Stream outputStream)
		{
			Url = url;
			OutputStream = outputStream;
			BufferSize = 4096;
		}

		public HTTPRequestFileDownloader(string url, string targetPath)
		{
			Url = url;
			BufferSize = 4096;
		}

		/// <summary>Set by FileDownloaderFactory: Download then runs on a pool thread.</summary>
		internal bool Threaded { get; set; }

		/// <summary>Runs the transfer on the calling thread, or on a pool thread when Threaded.</summary>
		public void Download()
		{
			if (Threaded)
				ThreadPool.QueueUserWorkItem(_ => SyncDownload());
			else
				SyncDownload();
		}

		/// <summary>Runs the transfer on the calling thread.</summary>
		public void SyncDownload()
		{
			if (State == States.Cancelled)
				return;
			State = States.Downloading;
			if (OnBeforeStart != null)
				OnBeforeStart(this);
			if (State == States.Cancelled)
				return;
			State = States.Failed;
			var error = new HTTPRequestFileDownloaderException(Url, new HTTPRequestIOException("No network connection"));
			if (OnError != null)
				OnError(this, error);
		}

		public void Cancel()
		{
			if (State == States.Idle || State == States.Downloading)
				State = States.Cancelled;
		}

		/// <summary>Ends the request; a download not finished yet counts as cancelled.</summary>
		public void Close()
		{
			Cancel();
		}
	}
}
