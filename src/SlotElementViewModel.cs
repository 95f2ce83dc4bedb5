/*
 * Backs one order slot in a slot panel. It exposes a UserSlot's product, thumbnail, remaining time
 * and unlock cost for binding, and turns a tap into an action picked by the slot's state. The
 * constructor takes UserDataService from the parent, computes the derived values, and weakly
 * subscribes to the slot's ProductId and ReceiveTime so that later changes re-run UpdateProduct
 * and UpdateRemainingTime. Once the remaining time drops to zero or below, the slot state is
 * refreshed through UserDataService, and the parent's selection is cleared if it points at this
 * element.
 */
using System;
using Cirrious.CrossCore.WeakSubscription;
using SellaZo.Models.DB;
using SellaZo.Services;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using System.Windows.Input;
using System.Linq.Expressions;
using System.Linq;
using UnityEngine;

public sealed class SlotElementViewModel : BaseViewModel
{
    /// <summary>
    /// Hides the base Parent with a typed view; the getter casts base.Parent, so it throws if
    /// something other than a SlotPanelViewModel was stored there.
    /// </summary>
    public new SlotPanelViewModel Parent
    {
        get { return (SlotPanelViewModel)base.Parent; }
        set { base.Parent = value; }
    }

    private string _text = "Tap to order";
    public string Text
    {
        get { return _text; }
        set
        {
            _text = value;
            RaisePropertyChanged(() => Text);
        }
    }

    /// <summary>
    /// Has the shape of a PropertyChanged handler so the weak subscription can call it; the default
    /// arguments let the constructor call it with no arguments.
    /// </summary>
    public void UpdateProduct(object sender = null, System.ComponentModel.PropertyChangedEventArgs e = null)
    {
        Product = UserDataService.GetProduct(UserSlot.ProductId);
    }

    /// <summary>
    /// Called in the same two ways as UpdateProduct; assigning RemainingTime may trigger the expiry
    /// handling in its setter.
    /// </summary>
    public void UpdateRemainingTime(object sender = null, System.ComponentModel.PropertyChangedEventArgs e = null)
    {
        RemainingTime = UserDataService.GetSlotRemainingTime(UserSlot);
    }

    #region TapCommand

    private ICommand _tapCommand;

    public ICommand TapCommand
    {
        // The command is created on first access and cached, so bindings always get the same
        // instance.
        get { return _tapCommand ?? (_tapCommand = new MvxCommand(Tap)); }
    }

    private void Tap()
    {
        // IsStocking deliberately does nothing, so taps are ignored while stocking is in progress.
        switch (UserSlot.SlotState)
        {
            case SlotState.RequiresPurchasing:
                // A gem cost takes priority; if it is zero the coin path runs, even when the coin
                // cost is also zero.
                if (UserSlot.Slot.UnlockGemCost > 0)
                {
                    // The unlock and its logging happen only inside the success callback, so a
                    // failed spend leaves the slot locked.
                    GameController.Instance.SpendCurrency(CurrencyType.CURRENCY_GEM, UserSlot.Slot.UnlockGemCost, (success) =>
                    {
                        if (success)
                        {
                            _commitBuyGemSlot();
                            TenjinService.SendEvent("Buy_Slot_gem",1);
							
                        }
                    }, TransactionPlace.SLOT);
                }
                else
                {

                    GameController.Instance.SpendCurrency(CurrencyType.CURRENCY_COIN, UserSlot.Slot.UnlockCoinCost, (success) =>
                    {
                        if (success)

                        {
                            UserDataService.UnlockSlot(UserSlot);
                            StatisticsService.LogTransaction(
                                StatisticsService.TransactionType.coins_out,
                                StatisticsService.TransactionSubType.slot,
                                StatisticsService.TransactionSubSubType.none,
                                UserSlot.Slot.UnlockCoinCost);
                            OmgGoogleAnalyticsService.Instance.LogEconomyCoinOutEvent(
                                "UnlockSlot",
                                UserDataService.UserData.UserLevel,
                                UserSlot.Slot.UnlockCoinCost);
							 TenjinService.SendEvent("Buy_Slot_cash", 1);

                        }
                    }, TransactionPlace.SLOT);
                }
                break;
            case SlotState.Empty:
                _showOrderView();
                break;
            case SlotState.IsFilled:
                _showViewOptions();

                break;
            case SlotState.IsReady:
                _displayStockableFurniture();
                break;
            case SlotState.IsStocking:
                break;
        }
    }

    /// <summary>
    /// Gem counterpart of the coin branch in Tap: it unlocks the slot, then logs the gem cost to
    /// statistics and analytics.
    /// </summary>
    void _commitBuyGemSlot()
    {
        UserDataService.UnlockSlot(UserSlot);
        StatisticsService.LogTransaction(
            StatisticsService.TransactionType.gems_out,
            StatisticsService.TransactionSubType.slot,
            StatisticsService.TransactionSubSubType.none,
            UserSlot.Slot.UnlockGemCost);
        OmgGoogleAnalyticsService.Instance.LogEconomyGemOutEvent(
            "UnlockSlot",
            UserDataService.UserData.UserLevel,
            UserSlot.Slot.UnlockGemCost);
    }

    #endregion

    private UserSlot _userSlot;
    public UserSlot UserSlot
    {
        get { return _userSlot; }
        set
        {
            _userSlot = value;
            RaisePropertyChanged(() => UserSlot);
        }
    }

    private Product _product;
    public Product Product
    {
        get { return _product; }
        set
        {
            // Skips both notifications when the same product is assigned again; ProductThumbnail
            // is raised too because it is derived from _product.
            if (_product == value) return;
            _product = value;
            RaisePropertyChanged(() => Product);
            RaisePropertyChanged(() => ProductThumbnail);
        }
    }

    public string ProductThumbnail
    {
        get
        {
            // Returns an empty string rather than null when there is no product, so bound views
            // get a usable value.
            if (_product == null) return string.Empty;
            return _product.GetThumbnail();
        }
    }

    private int _unlockCost;
    public int UnlockCost
    {
        get { return _unlockCost; }
        set
        {
            _unlockCost = value;
            RaisePropertyChanged(() => UnlockCost);
        }
    }

    /// <summary>
    /// Starting at float.MaxValue keeps the first real value from matching and keeps the expiry
    /// branch from running before UpdateRemainingTime.
    /// </summary>
    private float _remainingTime = float.MaxValue;
    public float RemainingTime
    {
        get { return _remainingTime; }
        set
        {
            if (_remainingTime == value) return;
            _remainingTime = value;
            RaisePropertyChanged(() => RemainingTime);

            // A value of 0 or less refreshes the slot state once; assigning the same value again
            // returns early and does not repeat this. This needs Parent to be set first, which the
            // constructor does.
            if (_remainingTime <= 0)
            {
                UserDataService.UpdateSlotState(UserSlot);
                if (Parent.SelectedSlot == this)
                {
                    Parent.SelectedSlot = null;
                }
            }
        }
    }

    /// <summary>
    /// Only stores the value and notifies bindings; nothing in this class sets it.
    /// </summary>
    private float _fakeRemainingTime = float.MaxValue;
    public float FakeRemainingTime
    {
        get { return _fakeRemainingTime; }
        set
        {
            if (_fakeRemainingTime == value) return;
            _fakeRemainingTime = value;
            RaisePropertyChanged(() => FakeRemainingTime);
        }
    }

    private bool _IsGemItem = false;
    public bool IsGemItem
    {
        get { return _IsGemItem;}
        set { _IsGemItem = value; }
    }

    public SlotElementViewModel(SlotPanelViewModel parent, UserSlot userSlot)
    {
        // Parent and UserDataService must be assigned before UpdateProduct and UpdateRemainingTime
        // run, because both read UserDataService and the time setter can touch Parent.
        Parent = parent;
        UserDataService = parent.UserDataService;
        UserSlot = userSlot;

        // Uses the same gem-first rule as Tap. If both costs are zero, IsGemItem stays false and
        // UnlockCost stays 0.
        if (UserSlot.Slot.UnlockGemCost>0)
        {
             IsGemItem = true;
             UnlockCost = UserSlot.Slot.UnlockGemCost;
        }else if(UserSlot.Slot.UnlockCoinCost > 0)
        {
            IsGemItem = false;
            UnlockCost = UserSlot.Slot.UnlockCoinCost;
        }
        UpdateProduct();

        // Registering the subscription with AddDisposable ties its lifetime to this view model.
        AddDisposable(UserSlot.WeakSubscribe(() => UserSlot.ProductId, UpdateProduct));
        UpdateRemainingTime();
        // Writes one comma-joined line holding the slot id and several clock readings, taken right
        // after the remaining time was computed.
        AppDelegate.TimeLog.LogToTransactionFile(string.Join(",", "slot "+UserSlot.SlotId, 
			DateTime.Now.ToString(), 
			UnbiasedTime.Instance.Now().ToString(),
			UnbiasedTime.Instance.timeOffset.ToString(),
			EvdaFen.GameTime.Time.ToString(),
			EvdaFen.GameTime.ElapsedOfflineGameTime.ToString(),
			EvdaFen.GameTime.CurrentGameTime.ToString(),
			EvdaFen.GameTime.StartGameServerTime.AddSeconds(EvdaFen.GameTime.TimeSinceReturn).ToString(),
			EvdaFen.GameTime.Calculated.ToString()));
        AddDisposable(UserSlot.WeakSubscribe(() => UserSlot.ReceiveTime, UpdateRemainingTime));
    }

    private void _showOrderView()
    {
        Mvx.Resolve<StateService>().GoToOrderState();
    }

    private void _displayStockableFurniture()
    {
        try
        {
            var product = UserDataService.GetProduct(UserSlot.ProductId);
            var productBehaviour = UserDataService.GetProductBehaviour(product);
            var emptyFurnitures = GameController.Instance.FurnitureService.GetEmptyFurnituresByType(
                    productBehaviour.SoldFurnitureTypeId1,
                    productBehaviour.SoldFurnitureTypeId2);

            // Copies the type ids into locals so the alert's confirm action uses the values from
            // when the alert was shown; confirming opens decorate mode for the first type.
            if (!emptyFurnitures.Any())
            {
                int soldFurnitureTypeId1 = productBehaviour.SoldFurnitureTypeId1;
                int soldFurnitureTypeId2 = productBehaviour.SoldFurnitureTypeId2;
                ShowAlert(AlertFactory.CreateNoFreeFurnitureAlert(
                    soldFurnitureTypeId1,
                    soldFurnitureTypeId2), () =>
                    {
                        Mvx.Resolve<StateService>().GoToDecorateState(0, soldFurnitureTypeId1);
                    });


            }
            else
            {
                // When free furniture exists, it returns to the normal state, publishes a
                // stock-mode message carrying this slot and the free pieces, and pans the camera
                // toward them.
                SellaZo.Services.StateService.Instance.GoToNormalState();
                Publish(FurnitureCollectionViewChangeModeMessage.ChangeToStockMode(this,
                    UserSlot,
                    emptyFurnitures));

                PanToTargetCameraController.Instance.PanToNearestFurniture(emptyFurnitures);
            }
        }
        catch (Exception e)
        {
            // Any failure while looking up the product, behaviour or furniture is logged to the
            // Unity console and swallowed, so the tap has no further effect.
            Debug.LogException(e);
        }
    }

    private void _showViewOptions()
    {
        // Marks this slot as the parent's selection; the RemainingTime setter clears it again when
        // time runs out.
        Parent.SelectedSlot = this;
    }

    public void Show(bool show)
    {
        // Hiding clears the label and showing restores the default prompt, overwriting any other
        // text that was set.
        Text = !show ? string.Empty : "Tap to order";
    }
}
