/*
 * Furniture popover that shows or hides its normal-action controls and plays reward animations
 * through AnimatedReward. Once DelayBind runs, it watches the parent's CanDoNormalAction and the
 * furniture's AttachmentId to toggle IsNormalMode. It binds the popover state, three buttons and
 * the sold-out thumbnail to the view model. When ShowRewardRequest changes, it picks which
 * animations to play. Subscriptions are registered through AddDisposable.
 */
using UnityEngine;
using Cirrious.MvvmCross.Unity.Views;
using System;
using SellaZo;

public class FurnitureActionPopover : BaseView<FurnitureViewModel> {
	public UIFollow Follow;
	public AnimatedActionPopover AnimatedActionPopover;
	public AnimatedReward AnimatedReward;
	public GameObject IsNormalMode;
	public UITexture SoldOutTexture;

	protected override void Awake ()
	{
		base.Awake();
		this.DelayBind(() =>{
			var set = this.CreateBindingSet<FurnitureActionPopover, FurnitureViewModel>();
			this.AddDisposable(this.ViewModel.Parent.WeakSubscribe(() => this.ViewModel.Parent.CanDoNormalAction, this.ShowHideActionPopover));
			this.AddDisposable(this.ViewModel.FurnitureNew.WeakSubscribe(()=>this.ViewModel.FurnitureNew.AttachmentId,this.ShowHideActionPopover));
			// Called once right away so IsNormalMode matches the current values before any change
			// notification arrives.
			this.ShowHideActionPopover(this, null);
			set.Bind(AnimatedActionPopover).For( v => v.State ).To(vm => vm.State);
			// All three buttons invoke the same ActionCommand.
			set.Bind(AnimatedActionPopover.CoinButton).To(vm => vm.ActionCommand);
			set.Bind(AnimatedActionPopover.CleanUpButton).To(vm => vm.ActionCommand);
			set.Bind(AnimatedActionPopover.SoldOutButton).To(vm => vm.ActionCommand);
			set.Bind(SoldOutTexture).To(vm => vm.SoldOutThumbnail);
			set.Apply();
			
			this.AddDisposable(this.ViewModel.WeakSubscribe(()=> this.ViewModel.ShowRewardRequest, this.ShowRewardAnimation));
		});
	}

	void ShowHideActionPopover(object sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
		// If any of these is null, IsNormalMode keeps its previous active state.
		if(ViewModel != null && ViewModel.Parent != null && ViewModel.FurnitureNew != null)
		{
			// Normal mode shows only when normal actions are allowed and AttachmentId is 0.
			if(ViewModel.Parent.CanDoNormalAction && ViewModel.FurnitureNew.AttachmentId == 0)
			{
				IsNormalMode.gameObject.SetActive(true);
			}
			else
			{
				IsNormalMode.gameObject.SetActive(false);
			}
		}
	}

	void ShowRewardAnimation(object sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
		var reward = this.ViewModel.ShowRewardRequest;

		// At most one currency animation plays: coin gain wins over coin cost, which wins over gem
		// cost. Costs are negated; coin cost 30 with gem cost 5 plays only ShowCoinsAnimation(-30,
		// false). XP is checked separately.
		if(reward.TotalCoinGain > 0)
		{
			ShowCoinsAnimation(reward.TotalCoinGain, reward.IsBonus);
		}
		else if(reward.TotalCoinCost > 0)
		{
			ShowCoinsAnimation(-reward.TotalCoinCost, false);
		}
		else if(reward.TotalGemCost > 0)
		{
			ShowGemAnimation(-reward.TotalGemCost, false);
		}

		if(reward.TotalXpGain > 0)
		{
			ShowXpAnimation(reward.TotalXpGain);
		}
	}

	public void ShowGemAnimation(int amount, bool isBonus = false, Action callback = null)
	{
		// The isBonus flag only selects the currency label passed on to AnimatedReward.
		var currency = isBonus ? "gems bonus" : "gems";

		ShowMoneyAnimation(amount, currency, callback);
	}
	
	public void ShowCoinsAnimation(int amount, bool isBonus = false, Action callback = null)
	{
		var currency = isBonus ? "cash bonus" : "cash";

		ShowMoneyAnimation(amount, currency, callback);
	}

	void ShowMoneyAnimation(int amount, string currency, Action callback = null)
	{
		AnimatedReward.ShowMoneyAnimation(amount, currency, callback);
	}
	
	public void ShowXpAnimation(int amount, Action callback = null)
	{
		AnimatedReward.ShowExpAnimation(amount, callback);
	}

	public void ShowTipsAnimation(int amount, Action callback = null)
	{
		AnimatedReward.ShowTipsAnimation(amount, callback);
	}

	/// <summary>
	/// These ContextMenu entries run the animations with fixed amounts from the component's editor
	/// menu.
	/// </summary>
	[ContextMenu("Test Xp Animation")]
	void TestXpAnimation()
	{
		ShowXpAnimation(1000);
	}

	[ContextMenu("Test Coins Animation")]
	void TestCoinsAnimation()
	{
		ShowCoinsAnimation(1000);
	}

	[ContextMenu("Test AI Buy Animations")]
	void TestAIBuyAnimations()
	{
		ShowCoinsAnimation(1000);
		ShowXpAnimation(1000);
	}

	[ContextMenu("Test Tips Animations")]
	void TestTipsAnimations()
	{
		ShowCoinsAnimation(50);
		ShowTipsAnimation(25);
	}
}
