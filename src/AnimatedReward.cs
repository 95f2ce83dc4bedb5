/*
 * Writes a signed amount to one of four labels and fires the matching animator trigger. It keeps a
 * callback that Callback runs later.
 */
using UnityEngine;

public class AnimatedReward : MonoBehaviour {
	private const string SHOW_COINS = "show_coins";
	private const string SHOW_XP = "show_xp";
	private const string SHOW_TIPS = "show_tips";
	private const string SHOW_GEMS = "show_gems";

	public UILabel CoinsLabel;
	public UILabel XpLabel;
	public UILabel TipsLabel;
	public UILabel GemsLabel;

	public Animator Animator;

	private System.Action _callback;

	public void ShowMoneyAnimation(int amount, string currency, System.Action callback = null)
	{
		// Each show call replaces the stored callback, so a callback pending from an earlier call
		// is dropped.
		_callback = callback;
		// The format puts a plus sign on zero and positive amounts and a minus sign on negatives.
		// For example, 25 with "coins" gives +25 coins, -3 gives -3 coins, and 0 gives +0 coins.
		CoinsLabel.text = string.Format("{0:+0;-0} {1}", amount, currency);
		Animator.SetTrigger(SHOW_COINS);
	}

	public void ShowGemAnimation(int amount, string currency, System.Action callback = null)
	{
		_callback = callback;
		GemsLabel.text = string.Format("{0:+0;-0} {1}", amount, currency);
		Animator.SetTrigger(SHOW_GEMS);
	}

	public void ShowExpAnimation(int amount, System.Action callback = null)
	{
		_callback = callback;
		XpLabel.text = string.Format("{0:+0;-0} {1}", amount, "exp");
		Animator.SetTrigger(SHOW_XP);
	}

	public void ShowTipsAnimation(int amount, System.Action callback = null)
	{
		_callback = callback;
		TipsLabel.text = string.Format("{0:+0;-0} {1}", amount, "tips");
		Animator.SetTrigger(SHOW_TIPS);
	}

	/// <summary>
	/// The stored callback is not cleared after it runs, so calling this twice runs it twice.
	/// </summary>
	public void Callback()
	{
		if (_callback != null)
		{
			_callback();
		}
	}
}
