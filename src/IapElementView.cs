/*
 * Collection cell that shows one in-app purchase package. Its bindings are deferred with
 * DelayBind. They switch between the gems/cash and keys containers, fill the gain, price,
 * description, sprite and VIP labels, and connect the button to the selection command. A weak
 * subscription on ShowVipPointsLabel asks the VIP table to reposition whenever that flag changes
 * to true, so the table lays out the rows that just became active.
 */
using System.ComponentModel;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using UnityEngine;

public class IapElementView : BaseCollectionViewCell
{
	public UILabel GainLabel;
	public UILabel PriceLabel;
    public UILabel DescriptionLabel;
    public UISprite IapPackageSprite;
	public UIButton Button;
	public GameObject BestPackageIndicator;
	
	public GameObject VipPointsObj;
	public UILabel VipDescriptionLabel, VipPointsLabel;
	public UITable VipDescriptiontable;
	public GameObject GemsCashContainer, KeysContainer;
	public UILabel KeysPriceLabel;
	public UILabel KeysGainLabel;

	/// <summary>
	/// Hides the base property with a typed cast; the cast throws if the base holds a view model of
	/// another type.
	/// </summary>
	public new IapElementViewModel ViewModel
	{
		get { return (IapElementViewModel)base.ViewModel; }
		set { base.ViewModel = value; }
	}

	protected override void Awake()
	{
		base.Awake();

		this.DelayBind(() =>
		{
			var set = this.CreateBindingSet<IapElementView, IapElementViewModel>();
		    // Not inverts ShowKeysContainer, so exactly one of the two containers is active at a
		    // time.
		    set.Bind(GemsCashContainer).For("active").To(cc => cc.ShowKeysContainer).WithConversion(Converters.Not, null);
		    set.Bind(KeysContainer).For("active").To(cc => cc.ShowKeysContainer);
		    set.Bind(GainLabel).To(cc => cc.Gain);
		    set.Bind(KeysGainLabel).To(cc => cc.KeyGain);
		    // Price feeds both price labels, so the keys layout and the gems/cash layout show the
		    // same text.
		    set.Bind(PriceLabel).To(cc => cc.Price).WithConversion(Converters.StringFormat, "{0}");
		    set.Bind(KeysPriceLabel).To(cc => cc.Price).WithConversion(Converters.StringFormat, "{0}");
            set.Bind(DescriptionLabel).To(cc => cc.Description);
            set.Bind(IapPackageSprite).To(cc => cc.PackageName);
			set.Bind(Button).To(cc => cc.SelectIapPackageCommand);
			set.Bind(BestPackageIndicator.gameObject).For("active").To(cc => cc.IsHighlight);
			set.Bind(VipPointsObj.gameObject).For("active").To(cc => cc.ShowVipPointsLabel);
			set.Bind(VipDescriptionLabel.gameObject).For("active").To(cc => cc.ShowVipPointsLabel);
			set.Bind(VipDescriptionLabel).To(cc => cc.VipDescription);
			// The format prefixes the value, e.g. 50 becomes "+50 VIP points".
			set.Bind(VipPointsLabel).To(cc => cc.PackageVipPts).WithConversion(Converters.StringFormat, "+{0} VIP points");

			// Runs before set.Apply(), so it acts on the sprite as it is before the bound values
			// are pushed.
			IapPackageSprite.MakePixelPerfect();

			set.Apply();
			AddDisposable(ViewModel.WeakSubscribe(()=>ViewModel.ShowVipPointsLabel, OnShowVIP));
		});

	}

	void OnShowVIP(object sender, PropertyChangedEventArgs e){

		// Only a change to true triggers a reposition; hiding the VIP rows leaves the table layout
		// as it was.
		if (ViewModel.ShowVipPointsLabel){
			VipDescriptiontable.repositionNow = true;
		}
	}
}
