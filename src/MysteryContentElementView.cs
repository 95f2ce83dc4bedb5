/*
 * Shows one mystery-set content cell: the open button and texture are bound to the view model, and
 * changes to MysterySetContent switch between the closed box sprite and the content texture
 * depending on whether the user has unlocked that content.
 */
using UnityEngine;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.CrossCore;

public class MysteryContentElementView : BaseCollectionViewCell<MysteryContentElementViewModel> {
	public UITexture ContentTexture;
	public UIButton OpenButton;
	public UISprite BoxSprite;

	protected override void Awake() {
		base.Awake();
		this.DelayBind(() => {
			var set = this.CreateBindingSet<MysteryContentElementView, MysteryContentElementViewModel>();
			set.Bind(OpenButton).To(vm => vm.OnOpenCommand);
			set.Bind(ContentTexture).To(vm => vm.Thumbnail);
			set.Apply();
			AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.MysterySetContent, (s, e) => this.OnMysteryContentStateChanged()));

			// Lets the view model load its content first, then syncs visibility once, since the
			// subscription only reacts to later changes.
			this.ViewModel.OnMysteryContentChanged();
			this.OnMysteryContentStateChanged();
		});
	}

	void OnMysteryContentStateChanged() {
		if (ViewModel.UserDataService.HasUserUnlockItem(ViewModel.MysterySetContent.ContentTypeName, ViewModel.MysterySetContent.ContentId)) {
			BoxSprite.gameObject.SetActive(false);
			ContentTexture.gameObject.SetActive(true);
		}
		else {
			BoxSprite.gameObject.SetActive(true);
			ContentTexture.gameObject.SetActive(false);
		}
	}
}
