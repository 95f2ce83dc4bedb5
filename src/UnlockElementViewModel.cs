/*
 * Holds the product name, brand and thumbnail for one unlock entry, and takes both its parent and
 * the parent's UserDataService, so the parent must not be null.
 */
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Services;
using System.Linq.Expressions;

public class UnlockElementViewModel : BaseViewModel
{
	public UnlockElementViewModel(BaseViewModel parent, string productName, string brandName, string thumbnail)
	{
		Parent = parent;
		UserDataService = parent.UserDataService;
		ProductName = productName;
		BrandName = brandName;
		Thumbnail = thumbnail;
	}
	public string ProductName{ get; private set;}
	public string BrandName { get; private set;}
	public string Thumbnail { get; private set;}
}
