/*
 * Adds a formatting helper and get-or-create lookups to Dictionary.
 */
using System.Text;
using System.Collections.Generic;
using System.Linq;

namespace WeltaVan
{
    public static class DictionaryExtensions
    {
        public static string Format<TKey, TValue>(this Dictionary<TKey, TValue> items, string format = null)
        {
            // A null or empty format falls back to the default. For example, {a: 1, b: 2} gives
            // "{a='1', b='2', }", keeping the trailing separator.
            format = string.IsNullOrEmpty(format) ? "{0}='{1}', " : format;
            return
                items.Aggregate(new StringBuilder("{"), (sb, kvp) => sb.AppendFormat(format, kvp.Key, kvp.Value)) + "}";
        }

        /// <summary>
        /// Returns the stored value or default(TValue). With add true, a missing key is stored with
        /// that default, so later calls find it present.
        /// </summary>
        public static TValue GetDefault<TKey, TValue>(this Dictionary<TKey, TValue> items, TKey key, bool add = true)
        {
            TValue value;
            if (!items.TryGetValue(key, out value))
            {
                value = default(TValue);
                if(add)
                items[key] = value;
            }
            return value;
        }

        /// <summary>
        /// Like GetDefault, but creates a new TValue. With add false, every miss returns a fresh
        /// instance that is not stored.
        /// </summary>
        public static TValue GetNew<TKey, TValue>(this Dictionary<TKey, TValue> items, TKey key, bool add = true) where TValue : new()
        {
            TValue value;
            if (!items.TryGetValue(key, out value))
            {
                value = new TValue();
                if(add)
                items[key] = value;
            }
            return value;
        }
    }
}
