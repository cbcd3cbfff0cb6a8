// Stand-in for the maker's TS.Common.Helper.DictionaryUtil (not published): null-safe dictionary helpers.
using System.Collections.Generic;

namespace TS.Common.Helper
{
    public static class DictionaryUtil
    {
        public static TValue GetValue<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key)
        {
            if (dict == null || key == null)
            {
                return default(TValue);
            }
            return dict.TryGetValue(key, out TValue value) ? value : default(TValue);
        }

        /// <summary>Adds the pair, or replaces the value of a key already present.</summary>
        public static void AddUtil<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TValue value)
        {
            if (dict != null && key != null)
            {
                dict[key] = value;
            }
        }

        public static void AddOrReplace<TKey, TValue>(Dictionary<TKey, TValue> dict, TKey key, TValue value)
        {
            AddUtil(dict, key, value);
        }

        public static bool Remove<TKey, TValue>(Dictionary<TKey, TValue> dict, TKey key)
        {
            return dict != null && key != null && dict.Remove(key);
        }
    }
}
