/*
 * List cell for one asset. Once its data context arrives, it binds the order cost, the order timer
 * text, the asset sprite and the lock group and message. The asset button runs the select command
 * with the cell's IsSelected value as its parameter. OnSelected swaps the frame and highlight
 * sprites for the given selection. A locked cell always shows the frame and forces its toggle off.
 */
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Views;
using EvdaFen.MvvmCross.ViewModels;
using SellaZo.Models.DB;
using UnityEngine;
using SellaZo.Services;
using Cirrious.CrossCore.Converters;

using Cirrious.MvvmCross.Binding.BindingContext;

public class AssetElementView : BaseCollectionViewCell<AssetElementViewModel>
{
    public UILabel OrderCostLabel;

    public UILabel TimeLabel;

    public UILabel LockLabel;

    public UISprite FrameSprite;

    public UISprite AssetSprite;

    public UISprite SelectedSprite;

    public UIButton AssetButton;

    public GameObject LockedGroup;

    public GameObject OrderTimeGroup;

    public UIToggle SelectedToggle;

    protected override void Awake()
    {
        base.Awake();
        this.DelayBind(() =>
        {
            var constructor = this.CreateBindingSet<AssetElementView, AssetElementViewModel>();                          
            constructor.Bind(OrderCostLabel).To(vm => vm.Asset.OrderCost).WithConversion(Converters.StringFormat,"{0}");
            constructor.Bind(TimeLabel).To(vm => vm.OrderTime).WithConversion(Converters.TimerText, 1);
            // The parameter binding hands the command the cell's current IsSelected value each
            // time the button is pressed.
            constructor.Bind(AssetButton).For("CommandParameter").To(vm => vm.IsSelected);
            constructor.Bind(AssetButton).To(vm => vm.SelectAssetCommand);                        
            constructor.Bind(AssetSprite).To(vm => vm.SpriteName);
            constructor.Bind(LockedGroup.gameObject).For("active").To(vm => vm.Locked);
            constructor.Bind(LockLabel).To(vm => vm.LockMessage);
            constructor.Apply();
        });
    }

    public void OnSelected(bool value) {
        // A locked asset ignores the requested value, so it can never look selected.
        if (ViewModel.Locked)
        {
            FrameSprite.enabled = true;
            SelectedSprite.enabled = false;
            SelectedToggle.value = false;
            return;
        }                
        // Exactly one of the frame and highlight sprites is visible: true shows the highlight,
        // false shows the frame.
        FrameSprite.enabled = !value;
        SelectedSprite.enabled = value;        
    }

}
