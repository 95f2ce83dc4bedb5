/*
 * Has no payload beyond the sender; receiving this type is the whole signal.
 */
using Cirrious.MvvmCross.Plugins.Messenger;

public class ResumeGameMessage : MvxMessage
{
	public ResumeGameMessage(object sender)
		: base(sender)
	{
	}
}
