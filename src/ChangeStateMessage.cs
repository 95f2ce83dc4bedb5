using System;
using Cirrious.MvvmCross.Plugins.Messenger;
using SellaZo.Services;

/// <summary>
/// Asks the main menu to change to the state Param names; CallBack runs after it has handled the
/// message, also when the state stayed the same.
/// </summary>
public class ChangeStateMessage : MvxMessage
{
	public ChangeStateBaseParameter Param
	{
		get;
		private set;
	}

	public Action CallBack
	{
		get;
		private set;
	}

	public ChangeStateMessage(object sender, ChangeStateBaseParameter param, Action callBack = null)
		: base(sender)
	{
		Param = param;
		CallBack = callBack;
	}
}
