namespace EvdaFen.Net
{
	/// <summary>
	/// How web requests retry: after RetryDelay seconds, at most MaxRetries times.
	/// </summary>
	public static class HttpRequestControl
	{
		public static float RetryDelay;

		public static int MaxRetries;
	}
}
