/*
 * Backs one entry in a filter-type list. It shows a filter name with enabled and selected flags
 * and, when tapped, passes that name to the callback supplied by the owner.
 */
using UnityEngine;
using Cirrious.MvvmCross.ViewModels;
using System;
using System.Windows.Input;
using SellaZo.Models.DB;
using Cirrious.CrossCore;

public class FilterElementViewModel : BaseViewModel
{
	private Action<string> _selectedCB = null;
	private string _filterDetail;
	private bool _filterEnabled = false;
	private bool _itemSlected = false;
	private ICommand _selectTaskCommand;

	public FilterElementViewModel(string filterName, Action<string> cb = null, bool filterEnabled = false)
	{
		_selectedCB = cb;
		_filterEnabled = filterEnabled;
		_filterDetail = filterName;
	}

	public string FilterDetail
	{
		get { return _filterDetail; }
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

	public bool ItemSelected
	{
		get { return _itemSlected; }
		set 
		{
			_itemSlected = value;
			RaisePropertyChanged(()=>ItemSelected);
		} 
	}


	/// <summary>
	/// Created once on first read. With no callback given the tap is ignored, and the enabled and
	/// selected flags are always left for the owner to change.
	/// </summary>
	public ICommand SelectFilterTypeCommand
	{
		get
		{
			return this._selectTaskCommand ??
				(this._selectTaskCommand = new MvxCommand(() =>
				{
					if (_selectedCB != null)
					{
						_selectedCB(FilterDetail);
					}
				}));
		}
	}
}
