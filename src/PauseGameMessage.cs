/*
 * Carries nothing beyond the sender; the message type alone is the signal.
 */
using Cirrious.MvvmCross.Plugins.Messenger;

public class PauseGameMessage : MvxMessage
{
	public PauseGameMessage(object sender)
		: base(sender)
	{
	}
}
