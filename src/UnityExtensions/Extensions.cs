using System;
using System.Collections.Generic;

namespace UnityExtensions
{
    public static class Extensions
    {
        /// <summary>
        /// Runs the action on every item, in order, before returning; the items come back in the
        /// same order, so calls can be chained pass after pass.
        /// </summary>
        public static IEnumerable<T> Do<T>(this IEnumerable<T> source, Action<T> action)
        {
            var items = new List<T>(source);
            foreach (var item in items)
            {
                action(item);
            }
            return items;
        }

        /// <summary>
        /// True when the value is its type's default: null for a reference, or an all-default
        /// struct such as the pair FirstOrDefault gives when nothing matched.
        /// </summary>
        public static bool IsTNull<T>(this T value)
        {
            return EqualityComparer<T>.Default.Equals(value, default(T));
        }

        public static DateTime AddADay(this DateTime date)
        {
            return date.AddDays(1);
        }
    }
}
