/*
 * Backs one tappable entry in an item list, holding its picture, caption, lock, selection and
 * tint, and raising a property change on each bound set. A tap runs OnSelectCommand, which marks
 * the entry and hands its Index to the callback given by the owning list. The action start and
 * finish commands bump one counter shared by every entry, so any entry's ActionCount reports
 * actions still running across the whole list.
 */
using UnityEngine;
using Cirrious.MvvmCross.ViewModels;
using System;
using System.Windows.Input;
using SellaZo.Models.DB;
using System.Linq;
using Cirrious.CrossCore;


public class ElementViewModel : BaseViewModel
{
	/// <summary>
	/// Static, so every entry and subclass share one count; start increments it and finish
	/// decrements it only while it is above zero, so it never goes negative.
	/// </summary>
	private static int _ACTION_COUNT;

	public int ActionCount
	{
		get { return _ACTION_COUNT; }
	}
	private bool _isLocked;
	public bool IsLocked
	{
		get { return _isLocked; }
		set
		{
			_isLocked = value;
			RaisePropertyChanged(() => IsLocked);
		}
	}
	private bool _isSelected;
	public bool IsSelected
	{
		get { return _isSelected; }
		set
		{
			_isSelected = value;
			RaisePropertyChanged(() => IsSelected);
		}
	}

	/// <summary>
	/// Passed back through the selection callback; only the constructor or a subclass can set it.
	/// </summary>
	public int Index
	{
		get;
		protected set;
	}
	protected string _spriteName = "none";
	public string SpriteName
	{
		get { return _spriteName;	}
		set
		{
			_spriteName = value;
			RaisePropertyChanged(() => SpriteName);
		}
	}
	protected string _TextureName;
	public string TextureName
	{
		get
		{
			return _TextureName;
		}
		set
		{
			_TextureName = value;
			RaisePropertyChanged(() => TextureName);
		}
	}
	protected string _displayText = string.Empty;
	public string DisplayText
	{
		get { return _displayText; }
		set
		{
			_displayText = value;
			RaisePropertyChanged(() => DisplayText);
		}
	}
	protected string _lockText;
	public string LockText
	{
		get { return _lockText; }
		set
		{
			_lockText = value;
			RaisePropertyChanged(() => LockText);
		}
	}

	protected Action<int> OnSelectedCallback;

	protected ICommand _ActionFinishCommand;
	protected ICommand _ActionStartCommand;
	public ICommand ActionFinishCommand
	{
		get
		{
			return this._ActionFinishCommand ??
				(this._ActionFinishCommand = new MvxCommand(() => { if (_ACTION_COUNT > 0) _ACTION_COUNT--; }));
		}
	}
	public ICommand ActionStartCommand
	{
		get
		{
			return this._ActionStartCommand ??
				(this._ActionStartCommand = new MvxCommand(() => { _ACTION_COUNT++; }));
		}
	}

	protected ICommand _onSelectCommand;

	public ICommand OnSelectCommand
	{
		get
		{
			return this._onSelectCommand ??
				(this._onSelectCommand = new MvxCommand(() => { OnSelect(); }));
		}
	}

	/// <summary>
	/// Does nothing when no callback was given; otherwise OnSelected is raised before the callback
	/// runs, so bound views see it before the owner handles the index.
	/// </summary>
	protected void OnSelect()
	{
        if (OnSelectedCallback != null)
        {
            OnSelected = true;
            OnSelectedCallback.Invoke(Index);
        }
	}

	private bool _onSelected;
	public bool OnSelected
	{
		get { return _onSelected; }
		set
		{
			_onSelected = true;
			RaisePropertyChanged(() => OnSelected);
		}
	}

	private bool _changedColor = false;
	public bool ChangedColor
	{
		get { return _changedColor; }
		set
		{
			_changedColor = true;
			RaisePropertyChanged(() => ChangedColor);
		}
	}
	private Color _color;
	public Color Color
	{
		get { return _color; }
		set
		{
			_color = value;
			RaisePropertyChanged(() => Color);
		}
	}
	/// <summary>
	/// Sets the tint, then raises ChangedColor as well.
	/// </summary>
	public void ChangeColor(Color color)
	{
		Color = color;
		ChangedColor = true;
	}

	private bool _onScroll;
	public bool OnScroll
	{
		get { return _onScroll; }
		set
		{
			_onScroll = true;
			RaisePropertyChanged(() => OnScroll);
		}
	}
	public void Scroll()
	{
		OnScroll = !OnScroll;
	}

	/// <summary>
	/// A spriteName containing "images/" in any case, such as "Images/Hat01", is treated as a
	/// texture path and set through TextureName with a change notice. Any other name is stored as
	/// the sprite without one. A null spriteName throws on ToLower. displayText is stored as given,
	/// so a null replaces the empty default.
	/// </summary>
	public ElementViewModel(int index, Action<int> onSelectedCallback, string spriteName, string displayText = null, bool isLocked = false)
	{
        UserDataService = Mvx.Resolve<UserDataService>();
        Index = index;
        OnSelectedCallback = onSelectedCallback;
        if (spriteName.ToLower().Contains("images/"))
        {
            TextureName = spriteName;
        }
        else
        {
            _spriteName = spriteName;
        }
        IsLocked = isLocked;
        _displayText = displayText;
	}
}
