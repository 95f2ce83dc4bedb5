using System.Collections.Generic;
using System.Collections.ObjectModel;

/// <summary>
/// List helpers for the observable collections that view models bind.
/// </summary>
public static class ObservableCollectionExtensions
{
	/// <summary>
	/// Adds the items one by one at the end, in order, so each raises its own Add change.
	/// </summary>
	public static void AddRange<T>(this Collection<T> collection, IEnumerable<T> items)
	{
		foreach (T item in items)
			collection.Add(item);
	}
}
