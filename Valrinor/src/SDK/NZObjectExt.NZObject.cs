/*
 * Reads typed values from an NZObject keyed by TKey, returning a default instead of throwing when
 * the key is missing or the value does not convert.
 */
using System;
using UnityEngine;
using Valrinor.Base;

namespace Valrinor.SDK
{
    public static partial class NZObjectExt
    {
        /// <summary>
        /// Enum targets go through a name match. A long target accepts any Convert-able value, so a
        /// boxed int 5 becomes 5L. An int target accepts a boxed long via Convert.ToInt32, which
        /// throws on overflow and so yields the default. Every other target needs an exact unboxing
        /// cast, so a boxed long read as double returns the default.
        /// </summary>
        public static TReturn GetValueOrDefault<TKey, TReturn>(this NZObject<TKey, object> dictionary, TKey key, TReturn defaultValue = default)
        {
            if (typeof(TReturn).IsEnum)
            {
                return GetEnumValueOrDefault(dictionary, key, defaultValue);
            }
            else
            {
                object value;
                if (dictionary.TryGetValue(key, out value))
                {
                    try
                    {
                        TReturn returnValue;
                        if (typeof(TReturn) == typeof(long))
                            returnValue = (TReturn)(object)Convert.ToInt64(value);
                        else if (typeof(TReturn) == typeof(int) && value is long)
                            returnValue = (TReturn)(object)Convert.ToInt32(value);
                        else
                            returnValue = (TReturn)value;
                        return returnValue;
                    }
                    catch (Exception)
                    {
                        NZDebug.Debug("InvalidCasting : " + key.ToString() + " / " + value + " / " + value?.GetType().Name + " -> " + typeof(TReturn).Name);
                        return defaultValue;
                    }
                }
                else
                {
                    NZDebug.Debug("KeyNotFound : " + key.ToString());
                    return defaultValue;                    
                }
            }
        }

        public static TReturn GetEnumValueOrDefault<TKey, TReturn>(this NZObject<TKey, object> dictionary, TKey key, TReturn defaultValue)
        {
            // A missing, null or non-string value becomes the empty string, which matches no
            // member name.
            string v = GetValueOrDefault<TKey, string>(dictionary, key, string.Empty) ?? string.Empty;
            foreach (string e in Enum.GetNames(typeof(TReturn)))
            {
                // Member names are compared in lower case, so "ACTIVE" and "active" both select a
                // member named Active.
                if (e.ToLower() == v.ToLower()) return (TReturn)Enum.Parse(typeof(TReturn), e);
            }
            return defaultValue;
        }
    }
}
