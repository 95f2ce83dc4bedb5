/// <summary>
/// Converters.ContestVoteTimerText parameter (cast to int): the smallest unit shown, in seconds.
/// </summary>
public enum ContestVoteTimerType
{
	Minute = 60,
}
