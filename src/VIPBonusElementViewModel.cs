/*
 * Holds one VIP bonus row; Name and Value notify a bound view when set, while Unlocked is a plain
 * public field that raises no notification when changed.
 */
using Cirrious.MvvmCross.ViewModels;
using System.Linq.Expressions;

public class VIPBonusElementViewModel : BaseViewModel
{
    public bool Unlocked;
	public VIPBonusElementViewModel(string bonusName, string bonusValue, bool unlocked)
	{
		Name = bonusName;
		Value = bonusValue;
		Unlocked = unlocked;
    }

	private string _name;
	public string Name
	{
		get
		{
			return _name;
		}
		set
		{
			_name = value;
			RaisePropertyChanged(()=>Name);
		}
	}

	private string _value;
	public string Value
	{
		get
		{
			return _value;
		}
		set
		{
			_value = value;
			RaisePropertyChanged(()=>Value);
		}
	}
}
