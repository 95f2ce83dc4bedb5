using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Http
{
	/// <summary>
	/// Reads one HTTP/1.x reply from a stream: the status line, the headers, then the body, which
	/// is chunked, Content-Length long, or everything up to the end of the stream. The body is kept
	/// in bytes, or written to an output stream when one is given.
	/// </summary>
	public class Response
	{
		public int status;
		public int BufferSize = 32 * 1024;

		/// <summary>
		/// Body bytes read from this reply.
		/// </summary>
		public int Downloaded;

		/// <summary>
		/// The body's length from Content-Length, 0 when the reply gives none.
		/// </summary>
		public int ContentLength;

		/// <summary>
		/// The whole resource's length: the total of a Content-Range, else ContentLength.
		/// </summary>
		public int TotalLength;

		public event Action<Response> OnHeadersReceived;
		public event Action<Response> OnProgress;

		/// <summary>
		/// Hears a failure to read the reply; without it the failure is thrown.
		/// </summary>
		public Action<Exception> OnReadFailure;

		private readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly MemoryStream body = new MemoryStream();
		private volatile bool cancelled;

		public byte[] bytes
		{
			get { return body.ToArray(); }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		public Dictionary<string, string> GetHeaders()
		{
			return new Dictionary<string, string>(headers, StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Empty when the reply has no such header.
		/// </summary>
		public string GetHeader(string name)
		{
			string value;
			return headers.TryGetValue(name, out value) ? value : string.Empty;
		}

		/// <summary>
		/// Stops a read in progress after its current block.
		/// </summary>
		public void Cancel()
		{
			cancelled = true;
		}

		public void ReadFromStream(Stream input)
		{
			ReadFromStream(input, null);
		}

		public void ReadFromStream(Stream input, Stream output)
		{
			try
			{
				var statusLine = ReadLine(input).Split(' ');
				if (statusLine.Length < 2 || !statusLine[0].StartsWith("HTTP/"))
					throw new IOException("Bad status line");
				status = int.Parse(statusLine[1]);

				string line;
				while ((line = ReadLine(input)).Length > 0)
				{
					var colon = line.IndexOf(':');
					if (colon > 0)
						headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
				}
				int.TryParse(GetHeader("Content-Length"), out ContentLength);
				TotalLength = ContentLength;
				var range = GetHeader("Content-Range");
				int total;
				if (range.Contains("/") && int.TryParse(range.Substring(range.LastIndexOf('/') + 1), out total))
					TotalLength = total;
				if (OnHeadersReceived != null)
					OnHeadersReceived(this);

				var target = output ?? body;
				if (GetHeader("Transfer-Encoding").ToLowerInvariant().Contains("chunked"))
				{
					int size;
					while (!cancelled && (size = Convert.ToInt32(ReadLine(input).Split(';')[0].Trim(), 16)) > 0)
					{
						Copy(input, target, size);
						ReadLine(input);
					}
				}
				else
				{
					Copy(input, target, ContentLength > 0 ? ContentLength : int.MaxValue);
				}
			}
			catch (Exception e)
			{
				if (OnReadFailure == null)
					throw;
				OnReadFailure(e);
			}
		}

		/// <summary>
		/// Copies up to count bytes, fewer if the stream ends first.
		/// </summary>
		private void Copy(Stream input, Stream target, int count)
		{
			var buffer = new byte[BufferSize > 0 ? BufferSize : 32 * 1024];
			while (count > 0 && !cancelled)
			{
				var read = input.Read(buffer, 0, Math.Min(buffer.Length, count));
				if (read <= 0)
					break;
				target.Write(buffer, 0, read);
				Downloaded += read;
				count -= read;
				if (OnProgress != null)
					OnProgress(this);
			}
		}

		/// <summary>
		/// A line up to CRLF or LF, without it.
		/// </summary>
		private static string ReadLine(Stream input)
		{
			var line = new StringBuilder();
			int b;
			while ((b = input.ReadByte()) != -1 && b != '\n')
			{
				if (b != '\r')
					line.Append((char)b);
			}
			if (b == -1 && line.Length == 0)
				throw new EndOfStreamException();
			return line.ToString();
		}
	}
}
