/// <summary>
/// Yielded from a routine run by UIThreadDispatcher: the routine goes on once this many seconds
/// of real time have passed.
/// </summary>
public class ContinueAfterSeconds
{
	public ContinueAfterSeconds(float seconds)
	{
		Seconds = seconds;
	}

	public float Seconds { get; private set; }
}
