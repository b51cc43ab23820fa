/*
 * Copies a dictionary's values into a new list, so adding or removing entries later leaves the
 * list as it was.
 */
using System.Collections.Generic;

namespace DordaTra.Common.Utils
{
    public static class DictionaryExtensions
    {
        public static List<TValue> GetValues<TKey, TValue>(this Dictionary<TKey, TValue> dictionary)
        {
            return new List<TValue>(dictionary.Values);
        }
    }
}
