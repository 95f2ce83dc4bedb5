/*
 * Wraps the dictionary held under a response's "PollRequest" key in a PJPoll.
 */
using System.Collections;

public class Poll
{
	private PJPoll pollRequest;

	public Poll(IDictionary res)
	{
		pollRequest = new PJPoll((IDictionary)res["PollRequest"]);
	}

	public virtual PJPoll PollRequest
	{
		get
		{
			return pollRequest;
		}
		set
		{
			pollRequest = value;
		}
	}
}
