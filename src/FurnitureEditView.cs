/*
 * Drives a world-overlay panel for one piece of furniture from a FurnitureViewModel. All setup
 * runs in a DelayBind callback in Awake. That callback binds visibility, colors, labels and
 * commands to view-model properties, hooks the FurnitureView wall-attachment event and the remove
 * and close clicks, and fills the info text once. OnDestroy undoes the event and click hooks.
 * Removal goes through RemoveFurniture, which can also remove the attached furniture's view model
 * and can ask for confirmation first when an item is still on sale. The info text is rebuilt
 * whenever the view model raises UpdateInfo.
 */
using System;
using UnityEngine;
using SellaZo.Services;
using SellaZo.Models.DB;
using Models = SellaZo.Models;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.MvvmCross.Binding.BindingContext;
using EvdaFen.Threading;

[MvxUnityView("Views/WorldOverlay/FurnitureEditView")]
public class FurnitureEditView : BaseView<FurnitureViewModel>
{
	public UIFollow Follow;

	public GameObject HighlightedView;

	public UIProgressBar ProgressBar;

	public GameObject SelectedView;

	public UIButton RemoveButton;

	public UIButton RotateButton;

	public GameObject ColorVariationView;

	/// <summary>
	/// Paired by index with ColorVariations; the binding loop indexes both arrays with the same i,
	/// so ColorVariations needs at least as many entries as this array.
	/// </summary>
	public UIButton[] ColorVariationButtons;

	public UISprite[] ColorVariations;

	public UILabel SelectedColorLabel;

	public GameObject FurnitureHints;

	public UILabel FurnitureHintsNameLabel;

	public GameObject NotIsIntersect;

    public UISprite ImageDisplaySellCategorySprite;

    public UIButton PlaceButton;

    public UIButton CancelButton;

    public UIButton CloseButton;

    public UIButton BuyButton;

    public GameObject FurnitureNameBubble;

    public UIButton PaintBucketButton;

    public UIButton FlipButton;

    public UIButton StickerUpButton;

    public UIButton StickerDownButton;

    public UILabel FurnitureNameLabel;

    public UIButton InfoButton;

    public GameObject InfoContainer;

    public UILabel InfoText;

    /// <summary>
    /// May be left unassigned; every use checks it with Unity's implicit bool first.
    /// </summary>
    public FurnitureView FurnitureView;

    protected override void Awake()
    {
        base.Awake();

        // Everything inside runs only once the view model is available, so the code here reads
        // ViewModel without null checks.
        this.DelayBind(() =>
        {
            var set = this.CreateBindingSet<FurnitureEditView, FurnitureViewModel>();

            // The color label and paint bucket only make sense with a choice of colors; with one
            // color the bucket is hidden and the label is never bound.
            if (ViewModel.FurnitureNew.FurnitureInfo.FurnitureColorList.Count > 1)
            {
				set.Bind(SelectedColorLabel)
                    .To(vm => vm.SelectedFurnitureColor.ColorName);

                int selectedIndex = ViewModel.SelectedFurnitureColorIndex;
                // -1 means no swatch is selected; any other value must be a valid index into
                // ColorVariationButtons, for example 2 switches on the third button's toggle.
                if (selectedIndex != -1)
                {
                    ColorVariationButtons[selectedIndex].GetComponent<UIToggle>().value = true;
                }

                PaintBucketButton.gameObject.SetActive(true);
            }
            else
            {
                PaintBucketButton.gameObject.SetActive(false);
            }

            // The fallback keeps the swatch panel hidden while the bound path cannot be resolved.
            set.Bind(ColorVariationView)
                .To(vm => vm.FurnitureNew.FurnitureInfo.FurnitureColorList.Count)
                .WithConversion(Converters.GreaterThan, 1)
                .WithFallback(false);

            // Slot i is shown only when the color count exceeds i, so a count of 3 shows buttons 0
            // to 2 and hides the rest. Each sprite binds by the property name built from i
            // (FurnitureColor0, FurnitureColor1, ...) and falls back to white. Each button sends
            // its own index to ChangeColorVariationCommand.
            for (int i = 0; i < ColorVariationButtons.Length; i++)
            {
                set.Bind(ColorVariationButtons[i].gameObject)
                    .To(vm => vm.FurnitureNew.FurnitureInfo.FurnitureColorList.Count)
                    .WithConversion(Converters.GreaterThan, i)
                    .WithFallback(false);

                set.Bind(ColorVariations[i])
                    .For(x => x.color).To("FurnitureColor" + i)
                    .WithFallback(Color.white);

                set.Bind(ColorVariationButtons[i])
                    .To(vm => vm.ChangeColorVariationCommand)
                    .CommandParameter(i);
            }

            // The NotIsIntersect object is visible only while IsIntersect is false.
            set.Bind(NotIsIntersect.gameObject)
                .To(vm => vm.IsIntersect)
                .WithConversion(Converters.Not)
                .WithFallback(false);

            set.Bind(FurnitureHints.gameObject)
                .To(vm => vm.ShowFurnitureHints)
                .WithFallback(false);

            // Buy and Place are mutually exclusive on CanTakeFromStock: Place when true, Buy when
            // false.
            set.Bind(BuyButton.gameObject)
                .To(vm => vm.FurnitureNew.CanTakeFromStock)
                .WithConversion(Converters.Not)
                .WithFallback(false);

            set.Bind(PlaceButton.gameObject)
                .To(vm => vm.FurnitureNew.CanTakeFromStock)
                .WithFallback(false);

            set.Bind(ImageDisplaySellCategorySprite.gameObject)
                .For("active")
                .To(vm => vm.ShowImageDisplaySellCategorySprite)
                .WithFallback(false);

            set.Bind(ImageDisplaySellCategorySprite)
                .To(vm => vm.ImageDisplaySellCategorySprite);

            // Cancel appears only in Build mode and Remove in every other mode, so exactly one of
            // the two is offered once Parent.Mode resolves.
            set.Bind(CancelButton.gameObject)
                .To(vm => vm.Parent.Mode)
                .WithConversion(Converters.EqualTo,FurnitureCollectionViewMode.Build)
                .WithFallback(false);

            set.Bind(RemoveButton.gameObject)
                .To(vm => vm.Parent.Mode)
                .WithConversion(Converters.NotEqualTo, FurnitureCollectionViewMode.Build)
                .WithFallback(false);

            set.Bind(BuyButton)
               .To(vm => vm.BuyFurnitureCommand);

            set.Bind(PlaceButton)
                .To(vm => vm.PlaceFurnitureCommand);

            set.Bind(CancelButton)
                .To(vm => vm.CancelBuildFurnitureCommand);

            set.Bind(RotateButton)
                .To(vm => vm.RotateFurnitureCommand);

            // Calling the handler once right away sets the rotate button before the first change
            // event arrives.
            if (this.FurnitureView)
            {
                this.FurnitureView.WallAttachedToChanged.AddListener(OnWallAttachedToChanged);
                OnWallAttachedToChanged(this.FurnitureView);
            }

            // Remove and Close share one handler. These subscriptions are added here and removed
            // in OnDestroy.
            UIEventListener.Get(RemoveButton.gameObject).onClick += RemoveFurniture;

            if (CloseButton)
            {
                UIEventListener.Get(CloseButton.gameObject).onClick += RemoveFurniture;
            }

            set.Bind(FurnitureNameLabel).To(vm => vm.FurnitureDisplayName);
            set.Bind(FurnitureHintsNameLabel).To(vm => vm.FurnitureDisplayName);

            // Flip and both sticker buttons share this condition and are shown only when
            // FurnitureTypeId equals 37.
            set.Bind(FlipButton.gameObject)
                .To(vm => vm.FurnitureNew.FurnitureTypeId)
                .WithConversion(Converters.EqualTo, 37)
                .WithFallback(false);
            set.Bind(FlipButton).To(vm => vm.FlipCommand);

            set.Bind(StickerUpButton.gameObject)
                .To(vm => vm.FurnitureNew.FurnitureTypeId)
                .WithConversion(Converters.EqualTo, 37)
                .WithFallback(false);
            set.Bind(StickerUpButton).To(vm => vm.StickerUpCommand);

            set.Bind(StickerDownButton.gameObject)
                .To(vm => vm.FurnitureNew.FurnitureTypeId)
                .WithConversion(Converters.EqualTo, 37)
                .WithFallback(false);
            set.Bind(StickerDownButton).To(vm => vm.StickerDownCommand);

            // The bindings declared in the set above take effect when Apply runs.
            set.Apply();

            // Info Button
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.UpdateInfo, (s, e) => OnUpdateInfoChanged()));
            // The weak subscription is registered with AddDisposable so it is released along with
            // the view. The info container starts closed, and the next call sets the button's
            // initial state.
            InfoContainer.SetActive(false);
            OnUpdateInfoChanged();
        });
    }

    /// <summary>
    /// Rotation is offered only when a view exists and is not attached to a wall.
    /// </summary>
    private void OnWallAttachedToChanged(FurnitureView view)
    {
        RotateButton.gameObject.SetActive(view && !view.WallAttachedTo);
    }

    private void OnUpdateInfoChanged()
    {
        // While tag info is locked, only the button is hidden; the text and container are left as
        // they are.
        if (!GameController.Instance.UserDataService.IsAssetTagInfoUnlocked)
        {
            InfoButton.gameObject.SetActive(false);
            return;
        }

        // Six feature tag ids and three color tag ids are turned into names and joined with a
        // space. Trim drops the space when either side is empty, so an item with no tags at all
        // yields an empty string.
        InfoText.text = (ViewModel.UserDataService.GetFeatureTagNames(new int[]{
            ViewModel.FurnitureNew.FeatureTagId1,
            ViewModel.FurnitureNew.FeatureTagId2,
            ViewModel.FurnitureNew.FeatureTagId3,
            ViewModel.FurnitureNew.FeatureTagId4,
            ViewModel.FurnitureNew.FeatureTagId5,
            ViewModel.FurnitureNew.FeatureTagId6,
        }) + " " + ViewModel.UserDataService.GetColorTagNames(new int[]
        {
            ViewModel.FurnitureNew.ColorTagId1,
            ViewModel.FurnitureNew.ColorTagId2,
            ViewModel.FurnitureNew.ColorTagId3
        })).Trim();

        // Empty text hides the button and also closes any open container.
        if (string.IsNullOrEmpty(InfoText.text))
        {
            InfoButton.gameObject.SetActive(false);
            InfoContainer.SetActive(false);
        }
        else
        {
            InfoButton.gameObject.SetActive(true);
        }
    }

	/// <summary>
	/// Removes the listeners that the Awake callback added, before base cleanup runs.
	/// </summary>
	protected override void OnDestroy()
    {
        if (this.FurnitureView)
        {
            this.FurnitureView.WallAttachedToChanged.RemoveListener(OnWallAttachedToChanged);
        }

        UIEventListener.Get(RemoveButton.gameObject).onClick -= RemoveFurniture;
        if (CloseButton)
        {
			UIEventListener.Get( CloseButton.gameObject).onClick -= RemoveFurniture;
        }

        base.OnDestroy();
	}
	
	/// <summary>
	/// When RemoveFurnitureWithStock is set, an item counts as on sale if both OnSaleProductId and
	/// OnSaleQuantity are above zero, and removing it needs confirmation first. That check reads
	/// the attachment's furniture when an attachment exists, and this item's furniture otherwise.
	/// When the flag is unset, both items are removed with no prompt.
	/// </summary>
	private void RemoveFurniture(GameObject gameObject){
		if (GameController.Instance.RemoveFurnitureWithStock)
		{
	        if (this.FurnitureView && this.FurnitureView.Attachment)
	        {
	            // Remove post
				if (this.FurnitureView.Attachment.ViewModel.FurnitureNew.OnSaleProductId > 0 && this.FurnitureView.Attachment.ViewModel.FurnitureNew.OnSaleQuantity > 0)
				{
					// In the confirm callback, the attachment's removal is queued on the main
					// thread while this item's removal runs directly. A null third argument passes
					// no cancel action.
					GameController.Instance.MainMenuViewModel.ShowAlert(AlertFactory.CreateConfirmRemoveFurnitureAlert(), new Action(delegate()
					{
						UIThreadDispatcher.Instance.EnqueueOnMainThread((Action)delegate()
						{
							this.FurnitureView.Attachment.ViewModel.RemoveFurnitureCommand.Execute(null);
						});
						
						// Remove build
			            ViewModel.RemoveFurnitureCommand.Execute(null);
					}), null);
				}
				else
				{
					UIThreadDispatcher.Instance.EnqueueOnMainThread((Action)delegate()
					{
						this.FurnitureView.Attachment.ViewModel.RemoveFurnitureCommand.Execute(null);
					});

					// Remove build
					ViewModel.RemoveFurnitureCommand.Execute(null);
				}
	        }
	        // Remove build
	        else
	        {
				// With no attachment, only this item's own sale state decides whether confirmation
				// is needed.
				if (ViewModel.FurnitureNew.OnSaleProductId > 0 && ViewModel.FurnitureNew.OnSaleQuantity > 0)
				{
					GameController.Instance.MainMenuViewModel.ShowAlert(AlertFactory.CreateConfirmRemoveFurnitureAlert(), new Action(delegate()
					{
						ViewModel.RemoveFurnitureCommand.Execute(null);
					}), null);
				}
				else
				{
					ViewModel.RemoveFurnitureCommand.Execute(null);
				}
	        }
		}
		else
		{
			// The attachment, if any, is queued for removal, and this item is then always removed.
			if (this.FurnitureView && this.FurnitureView.Attachment)
	        {
				UIThreadDispatcher.Instance.EnqueueOnMainThread((Action)delegate()
				{
					this.FurnitureView.Attachment.ViewModel.RemoveFurnitureCommand.Execute(null);
				});
			}
			
			ViewModel.RemoveFurnitureCommand.Execute(null);
    	}
    }

	/// <summary>
	/// Shows or hides the swatch panel and moves it vertically: y is 15 when there are exactly
	/// three colors and -24.2 for any other count, keeping x and z.
	/// </summary>
	public void OnPaintButtonClicked(bool value)
	{
        ColorVariationView.SetActive(value);
        if (ViewModel.FurnitureNew.FurnitureInfo.FurnitureColorList.Count == 3)
        {
            ColorVariationView.transform.localPosition = new Vector3(ColorVariationView.transform.localPosition.x, 15f, ColorVariationView.transform.localPosition.z);
        }
        else
        {
            ColorVariationView.transform.localPosition = new Vector3(ColorVariationView.transform.localPosition.x, -24.2f, ColorVariationView.transform.localPosition.z);
        }
	}

    /// <summary>
    /// Opens or closes the info panel to match the toggle value.
    /// </summary>
    public void OnInfoButtonClicked(bool value)
    {
        InfoContainer.SetActive(value);
    }
}
