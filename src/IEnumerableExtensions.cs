using System;
using System.Collections.Generic;
using System.Linq;

public static class IEnumerableExtensions
{
    private static System.Random random = new System.Random();

    /// <summary>
    /// Returns a random element in the collection
    /// </summary>
    public static T GetRandomElement<T>(this IEnumerable<T> list)
    {
        var count = list.Count();

        // An empty collection returns default(T) instead of throwing.
        if (count == 0)
        {
            return default(T);
        }

        return list.ElementAt(random.Next(count));
    }

    /// <summary>
    /// Returns a random element in a collection from a starting index.
    /// </summary>
    /// <param name="start">Start index.</param>
    public static T GetRandomElement<T>(this IEnumerable<T> list, int start)
    {
        var count = list.Count() - start;

        // A start at or past the end returns default(T). With 5 items and start 2, the pick is
        // index 2, 3 or 4.
        if (count <= 0)
        {
            return default(T);
        }

        return list.ElementAt(start + random.Next(count));
    }

    public static IEnumerable<TSource> LinqlessOrderBy<TSource, TKey>(this IEnumerable<TSource> list, Func<TSource, TKey> keySelector)
        where TKey : IComparable
    {
        // The key selector runs on both sides of every comparison.
        return Sort(list, (first, second) => keySelector(first).CompareTo(keySelector(second)));
    }

    public static IEnumerable<TSource> LinqlessOrderByDescending<TSource, TKey>(this IEnumerable<TSource> list, Func<TSource, TKey> keySelector)
        where TKey : IComparable
    {
        // Swapping the operands gives descending order.
        return Sort(list, (first, second) => keySelector(second).CompareTo(keySelector(first)));
    }

    /// <summary>
    /// Always returns a new list and leaves the source untouched.
    /// </summary>
    private static IEnumerable<TSource> Sort<TSource>(IEnumerable<TSource> list, Comparison<TSource> comparison)
    {
        var data = new List<TSource>();

        // Not good, but using ToList creates issues in iOS
        foreach (TSource source in list)
        {
            data.Add(source);
        }

        // List.Sort is not stable, so items with equal keys may come out in any order.
        data.Sort(comparison);

        return data;
    }
}
