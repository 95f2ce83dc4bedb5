/*
 * Shows a quest's reward screen. MvvmCross bindings drive the collect button, the reward panel's
 * visibility and the unlock and character images, while the title and the four reward amounts are
 * copied into labels once at load. ViewDidLoad wires the bindings and two weak subscriptions,
 * fills the labels, hides every amount row whose value is zero or less, and asks the grid to
 * re-lay out. OnViewAppeared runs from ViewDidAppear and whenever ShowRewardPanel changes; a flag
 * makes its first run request the closing dialog, while later runs only shift the container.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Unity.Views;
using UnityEngine;

namespace Assets.Scripts.Mono.Views.UI
{
	[MvxUnityView("Views/UI/NewQuestRewardView")]
	public class QuestRewardView : BaseViewController<QuestRewardViewModel>
	{
		// For text
		public UILabel LabelQuestTitle;
		public UILabel LabelQuestRewardGems;
		public UILabel LabelQuestRewardCoins;
		public UILabel LabelQuestRewardExp;
		public UILabel LabelQuestRewardTickets;
		public UIGrid Grid;

		public UIButton BtnCollect;

		// for Non Character Textures
		public GameObject RewardPanel;
		public UISprite ImageUnlockBg;
		public UITexture TextureUnlock;
		public UISprite ImageUnlockBg2;
		public UISprite ImageUnlock;
		public UISprite IconBg;

		// for Character Textures
		public UITexture TextureCharacter;
		public UISprite ImageCharacter;
		public UIWidget Container;
		public UISprite ImageHidden;

		/// <summary>
		/// Cleared by the first OnViewAppeared call, so ShowClosingDialog is requested only once
		/// per view instance.
		/// </summary>
		private bool _firstTimeAppear = true;

		public override void Start ()
		{
			base.Start();
		}
		#region Life Cycle

		protected override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			var bindingSet = this.CreateBindingSet<QuestRewardView, QuestRewardViewModel>();
			bindingSet.Bind (BtnCollect).To (vm => vm.CollectCommand);
			bindingSet.Bind(RewardPanel.gameObject).For("active").To(vm => vm.ShowRewardPanel);

			bindingSet.Bind (TextureUnlock).To (vm => vm.UnlockTextureName);
			// The same texture name feeds both the texture and, through a converter, the active
			// state of its background sprite.
			bindingSet.Bind(ImageUnlockBg.gameObject).For("active").To(vm => vm.UnlockTextureName).WithConversion(Converters.NotNull);
			bindingSet.Bind(TextureCharacter).To (vm => vm.CharacterTextureName);
			bindingSet.Bind(ImageCharacter.gameObject).For("active").To(vm => vm.CharacterTextureName).WithConversion(Converters.IsNull);
			bindingSet.Bind(ImageHidden.gameObject).For("active").To(vm => vm.ShowHiddenImage);
			bindingSet.Bind (ImageUnlock).To (vm => vm.UnlockImageName);
			bindingSet.Bind(ImageUnlockBg2.gameObject).For("active").To(vm => vm.UnlockImageName).WithConversion(Converters.NotNull);
			bindingSet.Bind(IconBg.gameObject).For("active").To (vm => vm.IconBgEnabled);
			// Weak subscriptions react to later changes of these view-model properties without
			// keeping the view alive, and are registered through AddDisposable.
			AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.UpdateContent, UpdateContent));
			AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.ShowRewardPanel, OnShowRewardPanel));

			bindingSet.Apply ();

			// Hooked up before UpdateContent so that occasion textures get their custom layout
			// whenever the widget changes.
			TextureUnlock.onChange += onChange;

			// Called directly with null arguments to colour the background for the initial texture
			// name, because the subscription only fires on later changes.
			UpdateContent (null, null);

			// These labels are assigned once rather than bound, so later view-model changes to the
			// title or amounts do not reach them.
			LabelQuestTitle.text = ViewModel.QuestTitle;
			LabelQuestRewardCoins.text = ViewModel.RewardCoins;
			LabelQuestRewardExp.text = ViewModel.RewardXp;
			LabelQuestRewardGems.text = ViewModel.RewardGems;
			LabelQuestRewardTickets.text = ViewModel.RewardTickets;

			// int.Parse throws if the amount string is not an integer. An amount such as "0"
			// deactivates the label's parent row, so a quest paying 0 coins shows only its other
			// reward rows.
			if (int.Parse(ViewModel.RewardCoins) <= 0)
			{
				LabelQuestRewardCoins.transform.parent.gameObject.SetActive(false);
			}

			if (int.Parse(ViewModel.RewardXp) <= 0)
			{
				LabelQuestRewardExp.transform.parent.gameObject.SetActive(false);
			}

			if (int.Parse(ViewModel.RewardGems) <= 0)
			{
				LabelQuestRewardGems.transform.parent.gameObject.SetActive(false);
			}

			if (int.Parse(ViewModel.RewardTickets) <= 0)
			{
				LabelQuestRewardTickets.transform.parent.gameObject.SetActive(false);
			}

			// Makes the NGUI grid reposition its children on its next update, which closes the
			// gaps left by the hidden rows.
			Grid.repositionNow = true;
		}

		private void OnShowRewardPanel(object sender, PropertyChangedEventArgs e)
		{
			OnViewAppeared ();
		}

		/// <summary>
		/// Restyles only textures whose name contains "Occasions": free aspect ratio, pixel-perfect
		/// sizing, then a fixed tint, offset and 42x42 size, with MarkAsChanged so the widget
		/// redraws.
		/// </summary>
		private void onChange()
		{
			if (ViewModel.UnlockTextureName != null && ViewModel.UnlockTextureName.Contains("Occasions"))
			{
				TextureUnlock.keepAspectRatio = UIWidget.AspectRatioSource.Free;
				TextureUnlock.MakePixelPerfect();
				TextureUnlock.color = new Color(0.26f, 0.22f, 0.21f);
				TextureUnlock.gameObject.transform.localPosition = new Vector3(-0.5f, 3.7f, 0);
				TextureUnlock.width = 42;
				TextureUnlock.height = 42;
				TextureUnlock.MarkAsChanged();
			}
		}

		public override void ViewDidAppear (bool animated)
		{
			OnViewAppeared ();
			base.ViewDidAppear (animated);

		}

		/// <summary>
		/// On the first run, the container moves to x = -20 if no dialog is pending, and the
		/// closing dialog is then always requested. Later runs move it to x = -20 only when a
		/// dialog is pending; y and z are kept.
		/// </summary>
		private void OnViewAppeared()
		{
			if (_firstTimeAppear)
			{
				_firstTimeAppear = false;

				if (!ViewModel.HasDialogToShow)
				{
					var localPosition = Container.transform.localPosition;
					localPosition.x = -20f;
					Container.transform.localPosition = localPosition;
				}
				ViewModel.ShowClosingDialog ();
			}
			else if (ViewModel.HasDialogToShow)
			{
				var position = Container.transform.localPosition;
				position.x = -20;
				Container.transform.localPosition = position;
			}
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose (disposing);
		}

		/// <summary>
		/// Public so the weak subscription can call it. It picks the icon background colour from
		/// GameController for occasion textures and leaves the colour as it is for a null or any
		/// other name.
		/// </summary>
		public void UpdateContent(object sender, PropertyChangedEventArgs e)
		{
			if (ViewModel.UnlockTextureName != null && ViewModel.UnlockTextureName.Contains("Occasions"))
			{
				IconBg.color = GameController.Instance.GetOccasionBgColor(ViewModel.UnlockTextureName);
			}
		}
		#endregion
	}
}
