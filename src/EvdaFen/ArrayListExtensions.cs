using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace EvdaFen
{
	/// <summary>
	/// Typed copies of the untyped lists that preferences and JSON hand back.
	/// </summary>
	public static class ArrayListExtensions
	{
		/// <summary>Throws InvalidCastException when an element is not a T.</summary>
		public static List<T> ToList<T>(this ArrayList list)
		{
			return list.Cast<T>().ToList();
		}
	}
}
