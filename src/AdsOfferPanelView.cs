/*
 * Binds the ad-offer panel's widgets to its view model and tints the reward amount by offer type.
 * Title, description, texture and both buttons map directly to view-model members. The icon, its
 * shadow and the amount label are shown or hidden by converter-driven "active" bindings. A weak
 * subscription to the view model's Type reruns the gradient choice on every change, and one direct
 * call applies the type already present when the view loads.
 */
using Cirrious.MvvmCross.Unity.Views;

using EvdaFen.MvvmCross.ViewModels;
using SellaZo.Services;
using SellaZo.Models.DB;
using System.ComponentModel;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using UnityEngine;


[MvxUnityView("Views/UI/AdsOfferPanelView")]
public class AdsOfferPanelView : BaseCollectionViewController<AdsOfferPanelViewModel>
{   
	public UITexture Reward;

    public UILabel RewardTitle;    

    public UILabel Description;

    public UILabel RewardAmount;

    public UISprite RewardIcon;

    public UISprite Shadow;

    public UIButton VideoAdsButton;

    public UIButton CloseButton;

    protected override void ViewDidLoad()
	{
		base.ViewDidLoad();                
	    var constructor = CreateBindingSet<AdsOfferPanelView, AdsOfferPanelViewModel>();
        constructor.Bind(RewardTitle).To(vm=>vm.RewardName);
        // The label's current text is passed as the format parameter, so the converter builds the
        // amount string from that text as it stands when ViewDidLoad runs, before the binding
        // first updates the label.
        constructor.Bind(RewardAmount).To(vm => vm.RewardAmount).WithConversion(Converters.StringFormat,RewardAmount.text);
        constructor.Bind(Description).To(vm => vm.Description);
        constructor.Bind(Reward).To(vm => vm.RewardTexture);
        constructor.Bind(CloseButton).To(vm => vm.CloseCommand);
        constructor.Bind(VideoAdsButton).To(vm => vm.ShowVideoAdsCommand);
        // The icon and its shadow use the same test, so both are hidden together whenever the
        // sprite name is empty.
        constructor.Bind(RewardIcon.gameObject).For("active").To(vm => vm.IconSpriteName).WithConversion(Converters.NotEqualTo, string.Empty);
        constructor.Bind(Shadow.gameObject).For("active").To(vm => vm.IconSpriteName).WithConversion(Converters.NotEqualTo, string.Empty);
        constructor.Bind(RewardIcon).To(vm => vm.IconSpriteName);
        // A reward amount of zero or less deactivates the whole amount label rather than showing a
        // zero value.
        constructor.Bind(RewardAmount.gameObject).For("active").To(vm => vm.RewardAmount).WithConversion(Converters.GreaterThan, 0);
        constructor.Apply();

        // AddDisposable ties the subscription's lifetime to the view, so the handler stops running
        // once the view is disposed.
        AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.Type, (s, e) =>
        {
            OnTypeChange();
        }));
        // The subscription reacts only to later property changes, so the type held at load time is
        // applied here.
        OnTypeChange();                          
    }    

    public void OnTypeChange() {
        Debug.Log("OnTypeChange");
        // A type matching none of the three branches leaves the label's gradient as it was last
        // set.
        if (ViewModel.Type == AdsOfferService.OfferType.Gems)
        {
            RewardAmount.gradientTop = new Color(1f, 0.5058824f, 0.78431374f);
            RewardAmount.gradientBottom = new Color(1f, 0.101960786f, 0.4437086f);
        }
        else if (ViewModel.Type == AdsOfferService.OfferType.Cash)
        {
            RewardAmount.gradientTop = new Color(0f, 0.7529412f, 0.14901961f);
            RewardAmount.gradientBottom = new Color(0f, 0.57254905f, 0.2627451f);
        }
        else if (ViewModel.Type == AdsOfferService.OfferType.Tickets)
        {
            RewardAmount.gradientTop = new Color(1f, 0.91764706f, 0f);
            RewardAmount.gradientBottom = new Color(0.972549f, 0.59607846f, 0f);                        
        }
    }

    public override void ViewWillAppear(bool animated)
    {
        base.ViewWillAppear(animated);        

    }

    public override void ViewDidAppear(bool animated)
    { 
		base.ViewDidAppear(animated);   
       
    }

    public override void ViewDidDisappear(bool animated)
    { 
		base.ViewDidDisappear(animated);     
    }
}
