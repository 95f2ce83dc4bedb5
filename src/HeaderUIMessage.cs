/*
 * Four public flags for header elements, sent over the messenger; any flag left unset arrives as
 * false.
 */
using Cirrious.MvvmCross.Plugins.Messenger;

public class HeaderUIMessage : MvxMessage
{
	public bool ShowXP
	{
		get;
		set;
	}

	public bool ShowCoinGems
	{
		get;
		set;
	}

	public bool CanExpandSlotBar
	{
		get;
		set;
	}

	public bool ForceHideSlotBar
	{
		get;
		set;
	}

	public HeaderUIMessage(object sender)
		: base(sender)
	{
	}
}
