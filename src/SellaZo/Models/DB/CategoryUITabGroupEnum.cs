namespace SellaZo.Models.DB
{
	/// <summary>
	/// Order tab a category belongs to; Category.UITabGroupEnum maps the stored 1 to 4 onto it.
	/// </summary>
	public enum CategoryUITabGroupEnum
	{
		NONE,
		FASHION,
		ACCESSORY,
		SPECIAL,
		BEAUTY,
	}
}
