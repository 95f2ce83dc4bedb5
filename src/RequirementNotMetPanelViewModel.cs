/*
 * Shows a requirement-not-met panel built from one fixed contest requirement row and from the
 * products that unlock at the user's current level. The constructor loads the requirement, its
 * condition rows and the level config. Init then fills UnlockList with one element view model per
 * visible product. Confirming closes the panel, republishes the header settings and opens the
 * contest indicator panel.
 */
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using SellaZo;
using SellaZo.Models.DB;
using SellaZo.Services;
using System.Windows.Input;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

/// <summary>
/// Carries display data for one product row and shares the parent's UserDataService.
/// </summary>
public class RequirementNotMetElementViewModel : BaseViewModel
{
	public RequirementNotMetElementViewModel(BaseViewModel parent, string productName, string brandName, string thumbnail)
	{
		this.Parent = parent;
		this.UserDataService = parent.UserDataService;
		this.ProductName = productName;
		this.BrandName = brandName;
		this.Thumbnail = thumbnail;
	}

	public string ProductName{ get; private set;}

	public string BrandName{ get; private set;}

	public string Thumbnail{ get; private set;}
}

public class RequirementNotMetPanelViewModel : BaseViewModel 
{
	public RequirementNotMetPanelViewModel(UserDataService userDataService)
	{
		this.UserDataService = userDataService;

        // Looks up the requirement row with this fixed id, then copies its content rows into a new
        // Conditions list, replacing any list the object already held.
        this.currentRequirement = this.UserDataService.Connection.Table<ContestRequirement>().Where(x => x.ContestRequirementId == 38).FirstOrDefault();
        List<ContestRequirementContent> contents = this.UserDataService.Connection.Table<ContestRequirementContent>().Where(x => x.ContestRequirementId == this.currentRequirement.ContestRequirementId).ToList();

        this.currentRequirement.Conditions = new List<ContestRequirementContent>();
        foreach(ContestRequirementContent item in contents){
            this.currentRequirement.Conditions.Add(item);

        }

		// LevelConfig and the message are set once at construction; Init does not refresh them.
		LevelConfig = this.UserDataService.GetLevelConfig(this.UserDataService.UserData.UserLevel);
        RequirementNotMetMessage = this.currentRequirement.Message;
	}

    ContestRequirement currentRequirement;

    public LevelConfig LevelConfig {get; private set;}

	private ObservableCollection<RequirementNotMetElementViewModel> _UnlockList;
	public ObservableCollection<RequirementNotMetElementViewModel> UnlockList { 
		get { return _UnlockList; } 
		set { _UnlockList = value; RaisePropertyChanged(() => UnlockList); } 
	}

    private string _levelUpMessage;
    public string RequirementNotMetMessage { 
        get { return _levelUpMessage; } 
        set { _levelUpMessage = value; RaisePropertyChanged(() => RequirementNotMetMessage); } 
    }

	public void Init()
	{
		// Picks non-hidden products whose unlock level equals the user's current level exactly.
		// For example, at level 5 only products with UnlockLevel 5 are included.
		Product[] newUnlockProducts = UserDataService.ProductList.Values.Where(x => ((x.UnlockLevel == UserDataService.UserData.UserLevel) && !x.IsHidden)).ToArray();
		UnlockList = new ObservableCollection<RequirementNotMetElementViewModel>();
		foreach (Product product in newUnlockProducts) {
			Item productItem = UserDataService.GetItem (product.ItemId);
            // A missing item gives an empty thumbnail. A product whose object is not downloaded
            // gets null instead, overriding any item thumbnail.
            string productThumbnail = (productItem != null ? productItem.Thumbnail : string.Empty);

            if (!product.IsObjectDownloaded) {
                productThumbnail = null;
            }
			UnlockList.Add (new RequirementNotMetElementViewModel (this, product.Name, UserDataService.GetBrand (product.BrandId).DisplayName, productThumbnail));
		}

        OmgGoogleAnalyticsService.Instance.LogScreen("LevelUp");
    }

    protected override bool DoClose()
    {
        // Before closing, publishes a header message that turns on coins and gems, XP and slot bar
        // expansion.
        HeaderUIMessage msg = new HeaderUIMessage(this);
        msg.ShowCoinGems = true;
        msg.ShowXP = true;
        msg.CanExpandSlotBar = true;
        Publish(msg);

        return Close(this);
    }

	private ICommand _selectOkCommand;
	public ICommand SelectOkCommand {
		get {
			return this._selectOkCommand = this._selectOkCommand ?? 
			new MvxCommand(() => {
					// Closes first, then shows the contest indicator panel.
					DoClose();
					GameController.Instance.ShowContestIndicatorPanel();
				});
		}
	}

    protected override void Dispose(bool disposing)
    {
        // Passes a null result to the requester's callback on disposal.
        if (RequestedBy != null && RequestedBy.CallBack != null)
        {
            RequestedBy.CallBack(null);
        }
        base.Dispose(disposing);
    }
}
