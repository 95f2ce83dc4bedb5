/*
 * Drives a world-overlay info panel for one furniture item. Awake waits for the view model, binds
 * labels, buttons and visibility flags to it, and subscribes to two change notifications.
 * OnUpdateInfoChanged fills and shows the tag info text. OnRewardedVideoAvailbleChanged shows the
 * speed-up button and shifts the stock block. A one-second repeating timer counts the estimated
 * sell time down on the view model while a booster runs.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using Cirrious.MvvmCross.Unity.Views;
using UnityEngine;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.CrossCore.WeakSubscription;
using SellaZo.Services;
using Pathfinding;

[MvxUnityView("Views/WorldOverlay/FurnitureInfoView")]
public class FurnitureInfoView : BaseView<FurnitureViewModel>
{
    public UIFollow Follow;

    public GameObject HighlightedView;
    public UIProgressBar ProgressBar;
    public GameObject NotShowActionButtonView;
    public GameObject SelectedView;
    public GameObject StockAvailableView;
    public GameObject NoStockView;
    public UILabel StockName;
    public UILabel Quantity;
    public UILabel Price;
    public UILabel SellTimeLabel;
    public UILabel FunctionalFurnitureTipLabel;
    public UILabel FurnitureName;
    public UIButton CheatOfflineSell;
    public UIButton CheatCleanUp;
    public UILabel CasualStyleScoreLabel;
    public UILabel ClassyStyleScoreLabel;
    public UILabel CuteStyleScoreLabel;
    public UIGrid Grid;
    public UIButton QuickSellButton;
    public UILabel QuickSellCost;
    public UIButton SpeedupSellButton;
    public UISprite BoostedIcon;

    public StyleScore StyleScore1;
    public StyleScore StyleScore2;

    public UIButton InfoButton;
    public GameObject InfoContainer;
    public UILabel InfoText;

    protected override void Awake()
    {
        base.Awake();

        // The block runs once a view model is present, because every binding and both
        // subscriptions read ViewModel.
        this.DelayBind(() => {
            var bindingSet = this.CreateBindingSet<FurnitureInfoView, FurnitureViewModel>();

            bindingSet.Bind(NotShowActionButtonView).To(vm => vm.ShowActionButton).WithConversion(Converters.Not); 
            // The stock block shows only when the product id is above zero. The fallback of 0
            // keeps it hidden when any part of the path is null.
            bindingSet.Bind(StockAvailableView).To(vm => vm.FurnitureNew.OnSaleProductId).WithFallback(0).WithConversion(Converters.GreaterThan, 0);
            bindingSet.Bind(NoStockView).To(vm => vm.ShowNoStockView);
            bindingSet.Bind(FurnitureName).To(vm => vm.FurnitureNew.FurnitureInfo.DisplayName);
            bindingSet.Bind(StockName).To(vm => vm.FurnitureNew.UserFurniture.Product.Name).WithFallback(String.Empty);
            // A quantity of 3 shows as "Qty 3", and a null path shows "Qty 0".
            bindingSet.Bind(Quantity).To(vm => vm.DisplayQuantity).WithFallback(0).WithConversion(Converters.StringFormat, "Qty {0}");
            bindingSet.Bind(Price).To(vm => vm.SellPrice).WithFallback(0).WithConversion(Converters.StringFormat, "{0}");
            bindingSet.Bind(SellTimeLabel).To(vm => vm.EstimatedSoldSecondsText);
            // The sell-time label and the tip label below bind to opposite values of
            // HasFunctionalFurniture, so exactly one of them is active.
            bindingSet.Bind(SellTimeLabel.gameObject).For("active").To(vm => vm.HasFunctionalFurniture);
            bindingSet.Bind(BoostedIcon.gameObject).For("active").To(vm => vm.IsBoostMode);
            bindingSet.Bind(FunctionalFurnitureTipLabel).To(vm => vm.FunctionalFurnitureMessage);
            bindingSet.Bind(FunctionalFurnitureTipLabel.gameObject).For("active").To(vm => vm.HasFunctionalFurniture).WithConversion(Converters.Not);

            bindingSet.Bind(CheatOfflineSell.gameObject).To(vm => vm.UserDataService.UserData.IsCheating);
            bindingSet.Bind(CheatOfflineSell).To(vm => vm.CheatOfflineSellCommand);
            bindingSet.Bind(CheatCleanUp.gameObject).To(vm => vm.UserDataService.UserData.IsCheating);
            bindingSet.Bind(CheatCleanUp).To(vm => vm.CheatCleanUpCommand);

            bindingSet.Bind(QuickSellButton).To(vm => vm.QuickSellCommand);
            bindingSet.Bind(QuickSellCost).To(vm => vm.QuickSellCost);
            bindingSet.Bind(SpeedupSellButton).To(vm => vm.SpeedUpSellCommand);

            bindingSet.Apply();

            // Weak subscriptions don't hold the view model alive. AddDisposable registers them
            // with the base view.
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.UpdateInfo, (s, e) => OnUpdateInfoChanged()));
            AddDisposable(ViewModel.UserDataService.WeakSubscribe(() => ViewModel.UserDataService.RewardedVideoAvailble, (s, e)=>OnRewardedVideoAvailbleChanged()));
            // The method is looked up by name, so renaming UpdateEstimatedSoldSeconds stops the
            // countdown without a compile error. The first call comes after one second, then one
            // every second.
            InvokeRepeating("UpdateEstimatedSoldSeconds",1.0f, 1.0f);

            // The subscriptions fire only on later changes, so both handlers run once here to set
            // the starting state.
            InfoContainer.SetActive(false);
            OnUpdateInfoChanged();
            OnRewardedVideoAvailbleChanged();
        });
    }

    private void OnRewardedVideoAvailbleChanged()
    {
        SpeedupSellButton.gameObject.SetActive(ViewModel.UserDataService.RewardedVideoAvailble);
        // When the speed-up button is visible, the stock block is lifted 60 local units; otherwise
        // it sits at the origin.
        if (ViewModel.UserDataService.RewardedVideoAvailble)
        {
            StockAvailableView.transform.localPosition = new Vector3(0,60,0);
        }
        else
        {
            StockAvailableView.transform.localPosition = new Vector3(0, 0, 0);
        }
        // Makes the grid lay out its children again after the button's visibility changes.
        Grid.repositionNow = true;
    }
    void OnUpdateInfoChanged()
    {
        // While tag info is locked, the button is hidden and the panel keeps whatever state it
        // had.
        if (!GameController.Instance.UserDataService.IsAssetTagInfoUnlocked)
        {
            InfoButton.gameObject.SetActive(false);
            return;
        }
        // Feature names and color names are joined by a space and trimmed, so the text is empty
        // when both are empty. For example, no feature names with colors "Red" give "Red".
        InfoText.text = (ViewModel.UserDataService.GetFeatureTagNames(
            ViewModel.FurnitureNew.FeatureTagId1,
            ViewModel.FurnitureNew.FeatureTagId2,
            ViewModel.FurnitureNew.FeatureTagId3,
            ViewModel.FurnitureNew.FeatureTagId4,
            ViewModel.FurnitureNew.FeatureTagId5,
            ViewModel.FurnitureNew.FeatureTagId6
            ) + " " + ViewModel.UserDataService.GetColorTagNames(ViewModel.FurnitureNew.ColorTagId1, ViewModel.FurnitureNew.ColorTagId2, ViewModel.FurnitureNew.ColorTagId3)).Trim();
        // This branch hides the button and panel; otherwise the button is shown again.
        if(string.IsNullOrEmpty(InfoText.text)){
            InfoButton.gameObject.SetActive(false);
			InfoContainer.SetActive(false);
        }
        else
        {
            InfoButton.gameObject.SetActive(true);
        }
        
    }

    public void OnInfoButtonClicked(bool value)
    {
    	// Sets the tag panel's visibility straight from the passed flag.
    	InfoContainer.SetActive(value);
    }
    
    private void UpdateEstimatedSoldSeconds()
    {
        // Decrements only while a booster has time left and the estimate is positive, so the value
        // stops at 0. The null checks skip ticks that arrive before a view model or controller
        // exists.
        if (ViewModel != null && GameController.Instance != null && GameController.Instance.UserDataService.SoldOutBoosterRemainTime > 0 && ViewModel.EstimatedSoldSeconds > 0)
        {
            ViewModel.EstimatedSoldSeconds--;
        }
    }
}
