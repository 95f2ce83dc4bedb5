/*
 * Backs one option inside a filter panel, such as a brand, category, colour or yes/no choice. The
 * constructor picks the saved filter settings for the screen the panel sits on. Then, by option
 * type, it resolves a display name and picture and sets the starting enabled state from those
 * settings. The Is… and ShowName flags tell the view which layout to use. A tap flips the enabled
 * state and reports the option's key, type and new state to the owner's callback.
 */
using UnityEngine;
using Cirrious.MvvmCross.ViewModels;
using System;
using System.Windows.Input;
using SellaZo.Models.DB;
using System.Linq;
using Cirrious.CrossCore;

public class FilterSubElementViewModel : BaseViewModel
{
	private Action<string, FilterSubListType, bool> _selectedCB = null;
	public FilterSubListType Type;
	/// <summary>
	/// Key reported to the callback: the id string for brands and categories, the name for the
	/// rest; _filterName holds what is displayed.
	/// </summary>
	private string _filterDetail;
	private string _filterName;
	private bool _filterEnabled = false;
	private bool _isColor = false;
	private bool _isBrand = false;
	private bool _isCategory = false;
	private bool _isYesNo = false;
	private bool _isFeature = false;
	private bool _showName = true;

	/// <summary>
	/// use to set category and brand sprite
	/// </summary>
	private string _categorySpriteName;
	private string _brandSpriteName;
	private string _textureFeatureName;
	private Color _spriteColor = Color.white;
	private bool _IsMutliColor = false;

	//for updated ui content;
	private bool _updateContent = false;
	/// <summary>
	/// Shown for the Name option; stays "None" unless a name filter is active when the option is
	/// built.
	/// </summary>
	private string _FilterNameText = "None";
	private ICommand _selectTaskCommand;

	public FilterSubElementViewModel(string filterName, FilterSubListType filterSubListType, FilterPosition filterPositionType, Action<string, FilterSubListType, bool> cb = null)
	{
        var UserData = Mvx.Resolve<UserDataService>();
		FilterParm filterParm;
		// Any position other than DressupView or OrderView, including DecorateView, reads the
		// decoration settings.
		if (filterPositionType == FilterPosition.DressupView)
		{
			filterParm = UserData.DressupFilterParm;
		}
		else if (filterPositionType == FilterPosition.OrderView)
		{
			filterParm = UserData.OrderFilterParm;
		}
		else
		{
			filterParm = UserData.DecoFilterParm;
		}
		_selectedCB = cb;
		_filterName = filterName;
		_filterDetail = filterName;
		Type = filterSubListType;
		_isColor = false;
		_IsMutliColor = false;
		_isCategory = false;
		_isBrand = false;
		_isYesNo = false;
		_isFeature = false;
		_showName = true;
		SpriteColor = Color.white;
		// Tattoo gets the yes/no layout but reads no saved setting, so it always starts disabled.
		if (Type == FilterSubListType.Tattoo)
		{
			_isYesNo = true;
			_showName = false;
		}
		else if (Type == FilterSubListType.Owned)
		{
			_isYesNo = true;
			_showName = false;
			// Only the detail strings "Owned" and "Not" map to settings; any other detail starts
			// disabled.
			if (_filterDetail == "Owned")
				_filterEnabled = filterParm.showOwned;
			if (_filterDetail == "Not")
				_filterEnabled = filterParm.showNotOwn;
		}
		else if (Type == FilterSubListType.Brand)
		{
			// The detail must be a numeric id; int.Parse throws on anything else and aborts
			// construction. On the decoration screen the id names a manufacturer, elsewhere a
			// brand, and either way it is matched against brandIdList.
			int value;
			if (filterPositionType == FilterPosition.DecorateView)
			{
				value = int.Parse(_filterDetail);
				_filterName = UserDataService.GetManufacturer(value).DisplayName;
				BrandSpriteName = UserDataService.GetManufacturer(value).ManufacturerImagePath;

			}
			else
			{
				value = int.Parse(_filterDetail);
				_filterName = UserDataService.GetBrand(value).DisplayName;
				BrandSpriteName = UserDataService.GetBrand(value).BrandImagePath;
			}

			_isBrand = true;
			_showName = false;
			_filterEnabled = filterParm.brandIdList.Contains(value);
		}
		else if (Type == FilterSubListType.Color)
		{
			_filterName = _filterDetail;
			// The exact text "Multi Color" uses the multi-colour swatch instead of a tint; a name
			// with no colour tag keeps the white tint.
			if (_filterName.Equals("Multi Color"))
			{
				_IsMutliColor = true;
				_isColor = false;
			}
			else
			{
				_IsMutliColor = false;
				_isColor = true;
				ColorTag colorTag = UserDataService.GetColorTagByName(_filterName);
				if (colorTag != null)
					SpriteColor = new Color(colorTag.Red, colorTag.Green, colorTag.Blue);
			}
			// Matched against the dictionary's values, so saved colour choices are looked up by
			// name, not by key.
			_filterEnabled = filterParm.colorIdDict.ContainsValue(_filterName);
		}
		else if (Type == FilterSubListType.Time)
		{
			_filterEnabled = filterParm.timeDict.ContainsKey(_filterName);
		}
		else if (Type == FilterSubListType.Category)
		{
			// Parsed before the screen check, so a non-numeric detail throws here on every screen.
			int value = int.Parse(_filterDetail);
			if (filterPositionType == FilterPosition.DecorateView)
			{
				CategorySpriteName = UserDataService.GetFurnitureType(value).FurnitureImagePath;
				_filterName = UserDataService.GetFurnitureType(value).DisplayName;

			}
			else
			{
				// A failed lookup is only logged, leaving the name as the raw id string and the
				// sprite unset, so the option still appears.
				try
				{
					CategorySpriteName = UserDataService.GetCategory(value).CategoryImagePath;
					_filterName = UserDataService.GetCategory(value).DisplayName;
				}
				catch (Exception e)
				{
					Debug.LogError(value); Debug.LogError(e);
				}
			}

			_isCategory = true;
			_filterEnabled = filterParm.categoryIdList.Contains(value);
		}
		else if (Type == FilterSubListType.Feature)
		{
			_filterName = _filterDetail;
			// Like colours, features are matched by name among the dictionary values; the
			// thumbnail is set only when a tag with that name exists.
			_filterEnabled = filterParm.featureIdDict.ContainsValue(_filterDetail);
			FeatureTag feature = UserDataService.GetFeatureByName(_filterDetail);
			if (feature != null)
				TextureFeatureName = feature.FeatureTagThumbnail;
			_isFeature = true;
		}
		else if (Type == FilterSubListType.Quest)
		{
			_isYesNo = true;
			_showName = false;
			_filterEnabled = filterParm.showQuestItem;
		}
		else if (Type == FilterSubListType.Name)
		{
			_isYesNo = false;
			_filterEnabled = filterParm.IsFilteringName;
			if (_filterEnabled)
				FilterNameText = filterParm.FilteringName;
		}
		else if (Type == FilterSubListType.Used)
		{
			_isYesNo = true;
			_showName = false;
			if (_filterDetail == "Used")
				_filterEnabled = filterParm.showUsed;
			if (_filterDetail == "Unused")
				_filterEnabled = filterParm.showNotUsed;
		}
		// Flips UpdateContent once so a bound view refreshes after the fields above were written
		// without change notices.
		Update();
	}
	public string FilterName
	{
		get { return _filterName; }
	}
	public bool FilterEnabled
	{
		get { return _filterEnabled; }
		set
		{
			_filterEnabled = value;
			RaisePropertyChanged(() => FilterEnabled);
		}
	}
	public bool IsColor
	{
		get { return _isColor; }
	}
	public bool IsBrand
	{
		get { return _isBrand; }
	}
	public bool IsCategory
	{
		get { return _isCategory; }
	}
	public bool IsYesNo
	{
		get { return _isYesNo; }
	}
	public bool IsFeature
	{
		get { return _isFeature; }
	}
	public bool ShowName
	{
		get { return _showName; }
	}

	public string CategorySpriteName
	{
		get { return _categorySpriteName; }
		set { _categorySpriteName = value; }
	}
	public string BrandSpriteName
	{
		get { return _brandSpriteName; }
		set { _brandSpriteName = value; }
	}
	public string TextureFeatureName
	{
		get { return _textureFeatureName; }
		set
		{
			_textureFeatureName = value;
			RaisePropertyChanged(() => TextureFeatureName);
		}
	}
	public Color SpriteColor
	{
		get { return _spriteColor; }
		set { _spriteColor = value; }
	}
	public bool IsMutliColor
	{
		get { return _IsMutliColor; }
		set
		{
			_IsMutliColor = value;
			RaisePropertyChanged(() => IsMutliColor);
		}
	}

	public bool UpdateContent
	{
		get { return _updateContent; }
		set
		{
			_updateContent = value;
			RaisePropertyChanged(() => UpdateContent);
		}
	}

	public string FilterNameText
	{
		get { return _FilterNameText; }
		set
		{
			_FilterNameText = value;
			RaisePropertyChanged(() => FilterNameText);
		}
	}

	/// <summary>
	/// Toggles rather than sets, so every call changes the value and sends a change notice;
	/// bindings should react to any change, not to true or false.
	/// </summary>
	public void Update()
	{
		if (UpdateContent)
			UpdateContent = false;
		else
			UpdateContent = true;
	}

	/// <summary>
	/// The enabled state flips even when no callback is set. A non-empty parameter replaces the
	/// stored key and is kept for later taps; null or empty keeps the current key. Example: a
	/// disabled brand option with key "12" reports ("12", Brand, true) on its first tap and ("12",
	/// Brand, false) on the second.
	/// </summary>
	public ICommand SelectTaskCommand
	{
		get
		{
			return this._selectTaskCommand ??
				(this._selectTaskCommand = new MvxCommand<string>((s) =>
				{
					FilterEnabled = !FilterEnabled;
					if (_selectedCB != null)
					{
						if (!string.IsNullOrEmpty(s))
							_filterDetail = s;
						_selectedCB(_filterDetail, this.Type, _filterEnabled);
					}
				}));
		}
	}
}
