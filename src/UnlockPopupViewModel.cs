/*
 * Drives an unlock popup: the caller fills Parameters and passes them to Init, which copies the
 * values into bindable properties and picks the description text. Closing goes through the base
 * Close, and disposing calls the requester's callback with null before the base cleanup runs.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Services;

public class UnlockPopupViewModel : BaseViewModel
{
    /// <summary>
    /// Plain input bag for Init; a non-null Description overrides the text derived from the two
    /// flags.
    /// </summary>
    public class Parameters
    {
        public string Name { get; set; }
        public string Thumbnail{ get; set; }
        public string SpriteName { get; set; }
        public bool CanOrderItem { get; set; }
        public bool CanWearItem { get; set; }
        public string Description{ get; set; }
    }

    private string _itemName;
    public string ItemName{
        get { return _itemName; }
        set {
            _itemName = value;
            RaisePropertyChanged(() => ItemName);
        }
    }

    private string _unlockDescription;
    public string UnlockDescription{
        get{ return _unlockDescription; }
        set { _unlockDescription = value; 
            RaisePropertyChanged(()=> UnlockDescription);
        }
    }

    private string _thumbnail;
    public string Thumbnail{
        get { return _thumbnail; }
        set {
            _thumbnail = value;
            RaisePropertyChanged(()=> Thumbnail);
        }
    }
    private bool _iconBgEnabled;
    public bool IconBgEnabled{
        get { return _iconBgEnabled; }
        set {
            _iconBgEnabled = value;
            RaisePropertyChanged(()=> IconBgEnabled);
        }
    }

    private string _spriteName;
    public string SpriteName
    {
        get { return _spriteName; }
        set
        {
            _spriteName = value;
            RaisePropertyChanged(() => SpriteName);
        }
    }

    private bool _updateContent;
    public bool UpdateContent
    {
        get
        {
            return _updateContent;
        }
        set
        {
            _updateContent = value;
            RaisePropertyChanged(()=> UpdateContent);
        }
    }

	public UnlockPopupViewModel(UserDataService userDataService)
	{
		UserDataService = userDataService;
	}

	public void Init(Parameters parameters)
	{
        // Reset first, so a second Init call does not keep the background flag from an earlier
        // item.
        IconBgEnabled = false;
		ItemName = parameters.Name;
		Thumbnail = parameters.Thumbnail;
        SpriteName = parameters.SpriteName;
        UpdateContent = true;
        
		// An explicit description wins. Otherwise both flags give the ordered-and-worn text, order
		// alone gives the ordered text, and the last branch covers both wear alone and neither
		// flag set.
		if (parameters.Description != null)
		{
			UnlockDescription = parameters.Description;
		}
        else if (parameters.CanOrderItem && parameters.CanWearItem)
		{
			UnlockDescription = "Can be now ordered and worn.";
		}
	    else if (parameters.CanOrderItem)
	    {
	        UnlockDescription = "Can be now ordered.";
	    }
	    else
	    {
	        UnlockDescription = "Can be now worn.";
	    }

        // A case-sensitive match on the thumbnail name enables the icon background.
        if (Thumbnail != null && Thumbnail.Contains("Occasions"))
        {
            IconBgEnabled = true;
        }    
	} 

    protected override bool DoClose()
    {
        return Close(this);
    }

	protected override void Dispose(bool disposing)
	{
        // Both checks guard the callback, which receives null, and it runs before the base
        // disposal.
        if (RequestedBy != null && RequestedBy.CallBack != null)
		{
            RequestedBy.CallBack(null);
		}
		base.Dispose(disposing);
	}
}
