/*
 * A category tile of an asset panel: an ElementViewModel whose Index is the category id (0 is
 * "All") and whose sprite is the category's image.
 */
using System;

public class CategoryElementViewModel : ElementViewModel
{
	public CategoryElementViewModel(int categoryId, Action<int> onSelectedCallback, string spriteName, bool isLocked = false)
		: base(categoryId, onSelectedCallback, spriteName, null, isLocked)
	{
	}
}
