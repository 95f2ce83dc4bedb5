/*
 * Shows the product design popup. Awake binds the labels, the thumbnail and the currency sprites
 * to the view model. It also watches ProductName, so each new product looks up its item or props
 * entry and refreshes the gated info panel of tag names. The info container is shown or hidden
 * through OnInfoButtonClicked.
 */
using UnityEngine;

using Cirrious.MvvmCross.Unity.Views;
using Cirrious.MvvmCross.Binding;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.CrossCore.WeakSubscription;

using DG.Tweening;

[MvxUnityView("Views/UI/DesignPopupView")]
public class DesignPopupView : BaseViewController<DesignPopupViewModel>
{
    public Animator Animator;
    public UIPanel Panel;
    public UIButton DesignButton;

    public UILabel DesignCostLabel;
    public UISprite DesignCostCurrencySprite;
    public UILabel QuantityLabel;
    public UILabel ExpGainLabel;
    public UILabel CoinGainLabel;
    public UITexture TextureProductThumbnail;
    public UILabel NameLabel;

    public UISprite OrderCostCurrencySprite;
    public UILabel OrderTimeLabel;
    public UILabel OrderCostLabel;
    public UIButton InfoButton;

    public GameObject InfoContainer;
    public UILabel InfoText;

    const string START_DESIGN = "start_design";
    const string NONE = "none";
    const string FINISH_DESIGN = "finish_design";

    private DesignPopupViewModel.DesignPopupState _state;

    /// <summary>
    /// Filled from the view model's State by the binding in Awake; the setter returns early when
    /// the value is unchanged.
    /// </summary>
    public DesignPopupViewModel.DesignPopupState State
    {
        get { return _state; }
        set
        {
            if (this._state == value)
            {
                return;
            }

            this._state = value;

            switch (value)
            {
                case DesignPopupViewModel.DesignPopupState.None:
                    break;
                case DesignPopupViewModel.DesignPopupState.StartDesign:
                    break;
                case DesignPopupViewModel.DesignPopupState.FinishDesign:
                    break;
            }
        }
    }

	protected override void Awake()
	{
		base.Awake();
		// DelayBind defers this block so that ViewModel is set before the bindings and the
		// subscription read it.
		this.DelayBind(() =>
		{
			var bindingSet = this.CreateBindingSet<DesignPopupView, DesignPopupViewModel>();
                
                bindingSet.Bind(this)
                          .For(s => s.State)
                          .To(vm => vm.State);
                      
               bindingSet.Bind(this.TextureProductThumbnail)
                   .To(vm => vm.ProductThumbnail);
               bindingSet.Bind(this.NameLabel)
                   .To(vm => vm.ProductName);


               bindingSet.Bind(this.DesignCostLabel)
                   .To(vm => vm.DesignCost);
               bindingSet.Bind(this.ExpGainLabel)
                   .To(vm => vm.XpGain).WithConversion(Converters.StringFormat, "+{0}");
               bindingSet.Bind(this.CoinGainLabel)
                   .To(vm => vm.CoinGain).WithConversion(Converters.StringFormat, "+{0}");
               bindingSet.Bind(this.QuantityLabel)
                   .To(vm => vm.Quantity);

               // OrderTime passes through the TimerText converter in its minutes-and-seconds form.
               bindingSet.Bind(this.OrderTimeLabel)
                   .To(vm => vm.OrderTime)
                   .WithConversion(Converters.TimerText, TimerTextType.MINUTES_SECONDS);
               bindingSet.Bind(this.OrderCostLabel)
                   .To(vm => vm.OrderCost);

               // Binding spriteName swaps each currency icon to the sprite name the view model
               // gives.
               bindingSet.Bind(this.DesignCostCurrencySprite).For(s => s.spriteName)
                   .To(vm => vm.DesignCostCurrency);
               bindingSet.Bind(this.OrderCostCurrencySprite).For(s => s.spriteName)
                   .To(vm => vm.OrderCostCurrency);

			bindingSet.Apply();
            // Each ProductName change hides the info panel and then looks the product up by
            // ItemId, or by PropsId when ItemId is not positive. When neither id is positive no
            // lookup runs, and the button keeps its previous visibility. AddDisposable ties this
            // subscription to the view's lifetime.
            this.AddDisposable(this.ViewModel.WeakSubscribe(() => this.ViewModel.ProductName, (object s, System.ComponentModel.PropertyChangedEventArgs e) =>
            {
                this.InfoContainer.SetActive(false);
                if (this.ViewModel.Product.ItemId > 0)
                    this.OnUpdateInfoChanged(GameController.Instance.UserDataService.GetItem(this.ViewModel.Product.ItemId));
                else if(this.ViewModel.Product.PropsId > 0)
                    this.OnUpdateInfoChanged(GameController.Instance.UserDataService.GetProps(this.ViewModel.Product.PropsId));
            }));
            // The info panel starts hidden.
            this.InfoContainer.SetActive(false);
		});
	}

    private void OnUpdateInfoChanged(IAssetTag obj)
    {
        // only available when feature unlocked
        if (!GameController.Instance.UserDataService.IsAssetTagInfoUnlocked)
        {
            this.InfoButton.gameObject.SetActive(false);
            return;
        }

        // For a found asset, the text joins up to six feature tag names and three colour tag names
        // with a space. Trim removes the edge space when either part is empty.
        if (obj != null)
        {
            this.InfoButton.gameObject.SetActive(true);
            this.InfoText.text = (this.ViewModel.UserDataService.GetFeatureTagNames(
                obj.FeatureTagId1, obj.FeatureTagId2, obj.FeatureTagId3, 
                obj.FeatureTagId4, obj.FeatureTagId5, obj.FeatureTagId6)
                              + " " +
                              this.ViewModel.UserDataService.GetColorTagNames(obj.ColorTagId1, obj.ColorTagId2, obj.ColorTagId3)).Trim();

            var toggle = this.InfoButton.GetComponent<UIToggle>();
            // The toggle is reset to off for each new product.
            toggle.Set(false, true);
        }
        else
        {
            // A failed lookup is logged, and both the button and the panel are hidden.
            UnityEngine.Debug.LogError("Item null");

            this.InfoButton.gameObject.SetActive(false);
            this.InfoContainer.SetActive(false);
        }
    }

    public void OnInfoButtonClicked(bool value)
    {
        this.InfoContainer.SetActive(value);
    }

	public override void ViewWillAppear(bool animated)
	{
		base.ViewWillAppear(animated);
	}

	public override void ViewDidAppear(bool animated)
	{
		base.ViewDidAppear(animated);
	}

	public override void ViewWillDisappear(bool animated)
	{
		base.ViewWillDisappear(animated);
	}
}
