using System.IO;

namespace EvdaFen.Net.FileDownloader
{
	/// <summary>
	/// The connection failed or broke off; trying again may succeed.
	/// </summary>
	public class HTTPRequestIOException : IOException
	{
		public HTTPRequestIOException(string message) : base(message)
		{
		}
	}
}
