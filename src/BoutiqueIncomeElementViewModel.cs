/*
 * Holds one boutique's income row for a list, with its name, income, lock state and unlock level.
 */
using SellaZo.Models.DB;

public class BoutiqueIncomeElementViewModel : BaseViewModel
{
	public BoutiqueIncomeElementViewModel(BaseViewModel parent, Boutique boutique, int income, bool isLocked)
	{
		this.Parent = parent;
		// Reads the name and unlock level from the boutique once, at construction.
		this.BoutiqueName = boutique.BoutiqueName;
		this.Income = income;
		this.IsLocked = isLocked;
		this.UnlockLevel = boutique.UnlockLevel;
	}

	public string BoutiqueName
	{
		get;
		private set;
	}

	public int Income
	{
		get;
		private set;
	}

	public bool IsLocked
	{
		get;
		private set;
	}

	public int UnlockLevel
	{
		get;
		private set;
	}
}
