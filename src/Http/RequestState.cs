namespace Http
{
	/// <summary>
	/// Where a Request stands: queued, reading the reply, or finished either way.
	/// </summary>
	public enum RequestState
	{
		Waiting,
		Reading,
		Done,
	}
}
