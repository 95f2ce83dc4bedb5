/*
 * Holds only the sender; subscribers react to the message type itself.
 */
using Cirrious.MvvmCross.Plugins.Messenger;

public class RestartGameMessage : MvxMessage
{
	public RestartGameMessage(object sender)
		: base(sender)
	{
	}
}
