/*
 * Wraps one brand as a selectable list element whose command passes the brand to a callback
 * supplied by the parent.
 */
using SellaZo.Models.DB;
using SellaZo.Services;
using Cirrious.MvvmCross.ViewModels;
using System;
using System.Windows.Input;

public class BrandElementViewModel : BaseViewModel
{
	public BrandElementViewModel(BaseViewModel parent, int brandId, Action<Brand> onBrandSelected, bool isDisabled)
	{
		this.Parent = parent;
		// Takes the parent's UserDataService, which must be set before this constructor runs,
		// since the brand is looked up by id through it.
		this.UserDataService = parent.UserDataService;
		this.Brand = this.UserDataService.GetBrand(brandId);
		this.OnBrandSelected = onBrandSelected;
		this.IsDisabled = isDisabled;
	}

	public Brand Brand
	{
		get;
		private set;
	}

	public bool IsDisabled
	{
		get 
		{
			return _isDisabled;
		}
		set
		{
			_isDisabled = value;
			RaisePropertyChanged(() => IsDisabled);
		}
	}

	public string SpriteName
	{
		get
		{
			// Prefixes the brand's sprite name with the 02merchandize folder path.
			return "02merchandize/" + this.Brand.SpriteName;
		}
	}

	#region SelectBrand

	public ICommand SelectBrandCommand
	{
		get
		{
			return _SelectBrandCommand ?? 
				(_SelectBrandCommand = new MvxCommand(this.SelectBrand));
		}
	}

	private void SelectBrand()
	{
		this.OnBrandSelected(this.Brand);
	}

	#endregion

	Action<Brand> OnBrandSelected;

	private bool _isDisabled;
	private ICommand _SelectBrandCommand;
}
