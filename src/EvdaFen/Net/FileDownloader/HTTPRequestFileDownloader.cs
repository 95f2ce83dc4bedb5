using System;
using System.IO;
using System.Threading;
using Server;

namespace EvdaFen.Net.FileDownloader
{
	/// <summary>
	/// Downloads a URL over HTTP into OutputStream (or, made with a target path and given no stream,
	/// into that file). There is no network here: the request goes to the local server stand-in
	/// when the setting LocalServer.Address points at this machine; otherwise it fails as when the
	/// device is offline (OnBeforeStart, then OnError with an HTTPRequestIOException inside an
	/// HTTPRequestFileDownloaderException; no bytes, status 0).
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

		private readonly string _targetPath;

		public HTTPRequestFileDownloader(string url, string targetPath)
		{
			Url = url;
			BufferSize = 4096;
			_targetPath = targetPath;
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
			var response = LocalServer.Send("GET", new Uri(Url));
			if (response == null || !response.IsSuccess)
			{
				State = States.Failed;
				HTTPStatusCode = response == null ? 0 : response.StatusCode;
				var cause = response == null ? (Exception)new HTTPRequestIOException("No network connection") : new IOException("HTTP " + response.StatusCode);
				if (OnError != null)
					OnError(this, new HTTPRequestFileDownloaderException(Url, cause));
				return;
			}
			HTTPStatusCode = response.StatusCode;
			TotalLength = response.Data.Length;
			var ownStream = OutputStream == null && !string.IsNullOrEmpty(_targetPath);
			try
			{
				if (ownStream)
				{
					var folder = Path.GetDirectoryName(Path.GetFullPath(_targetPath));
					Directory.CreateDirectory(folder);
					OutputStream = File.Create(_targetPath);
				}
				while (DownloadedLength < TotalLength && State == States.Downloading)
				{
					var count = (int)Math.Min(BufferSize, TotalLength - DownloadedLength);
					OutputStream.Write(response.Data, (int)DownloadedLength, count);
					DownloadedLength += count;
					if (OnProgressChanged != null)
						OnProgressChanged(this);
				}
			}
			catch (IOException e)
			{
				// The target file cannot be opened or written (another download holds it).
				State = States.Failed;
				if (OnError != null)
					OnError(this, new HTTPRequestFileDownloaderException(Url, e));
				return;
			}
			finally
			{
				if (ownStream && OutputStream != null)
					OutputStream.Close();
			}
			if (State == States.Cancelled)
				return;
			State = States.Complete;
			if (OnComplete != null)
				OnComplete(this);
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
