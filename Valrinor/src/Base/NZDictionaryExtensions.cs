/*
 * Reads typed values out of loosely typed string-keyed dictionaries without throwing on a null
 * dictionary or a missing key. The first group returns the value or a fallback (default, 0 or
 * null). The second group wraps each getter: it returns whether the key existed and writes the
 * value through a ref or out parameter. These are plain static methods, called with the dictionary
 * as the first argument rather than as extensions.
 */
using System;
using System.Collections.Generic;

namespace Valrinor.Base
{
	public static class NZDictionaryExtensions
	{
		#region get value(s) with default value
		public static T GetAs<T>(Dictionary<string, object> dictionary, string key)
		{
			// If the dictionary is non-null but the key is null, ContainsKey throws
			// ArgumentNullException.
			if (dictionary == null || dictionary.ContainsKey(key) == false)
				return default(T);

			// Convert.ChangeType needs the stored value to be convertible to T. An unconvertible
			// value, or a stored null when T is a value type, throws instead of returning default.
			return (T) Convert.ChangeType(dictionary[key], typeof(T));
		}
		public static Int32 GetAsInt32(Dictionary<string, object> dictionary, string key)
		{
			if (dictionary == null || dictionary.ContainsKey(key) == false)
				return 0;

			// Convert rounds fractions to the nearest even integer, so 2.5 gives 2 and 3.5 gives
			// 4. Strings are parsed, a stored null gives 0, and values outside the Int32 range
			// throw OverflowException.
			return Convert.ToInt32(dictionary[key]);
		}
		public static Int64 GetAsLong(Dictionary<string, object> dictionary, string key)
		{
			if (dictionary == null || dictionary.ContainsKey(key) == false)
				return 0;

			return Convert.ToInt64(dictionary[key]);
		}
		public static Single GetAsFloat(Dictionary<string, object> dictionary, string key)
		{
			if (dictionary == null || dictionary.ContainsKey(key) == false)
				return 0;

			return Convert.ToSingle(dictionary[key]);
		}
		public static Double GetAsDouble(Dictionary<string, object> dictionary, string key)
		{
			if (dictionary == null || dictionary.ContainsKey(key) == false)
				return 0;

			return Convert.ToDouble(dictionary[key]);
		}
		public static String GetAsstring(Dictionary<string, object> dictionary, string key)
		{
			if (dictionary == null || dictionary.ContainsKey(key) == false)
				return null;
			
			// The as cast yields null, not an exception, when the stored value has another type.
			return dictionary[key] as String;
		}
		public static Int32[] GetAsIntArray(Dictionary<string, object> dictionary, string key)
		{
			if (dictionary == null || dictionary.ContainsKey(key) == false)
				return null;
			
			// Only a real Int32[] passes; an object[] or a List holding ints comes back as null.
			return dictionary[key] as Int32[];
		}
		public static String[] GetAsstringArray(Dictionary<string, object> dictionary, string key)
		{
			if (dictionary == null || dictionary.ContainsKey(key) == false)
				return null;
			
			return dictionary[key] as String[];
		}
		public static Dictionary<string, object> GetAsDictionary(Dictionary<string, object> dictionary, string key)
		{
			if (dictionary == null || dictionary.ContainsKey(key) == false)
				return null;
			
			return dictionary[key] as Dictionary<string, object>;
		}
		public static Dictionary<string, object>[] GetAsArrDictionary(Dictionary<string, object> dictionary, string key)
		{
			if (dictionary == null || dictionary.ContainsKey(key) == false)
				return null;
			
			return dictionary[key] as Dictionary<string, object>[];
		}
		#endregion

		#region get value(s) with output parameter
		/// <summary>
		/// Returns true whenever the key exists, even if the stored value converts to null or 0. On
		/// false, the ref argument keeps the caller's value.
		/// </summary>
		public static bool GetAs<T>(Dictionary<string, object> dictionary, string key, ref T value)
		{
			if (dictionary == null || dictionary.ContainsKey(key) == false)
				return false;
			
			value = GetAs<T>(dictionary, key);
			return true;
		}
		public static bool GetAsInt32(Dictionary<string, object> dictionary, string key, ref Int32 value)
		{
			if (dictionary == null || dictionary.ContainsKey(key) == false)
				return false;
			
			value = GetAsInt32(dictionary, key);
			return true;
		}
		public static bool GetAsLong(Dictionary<string, object> dictionary, string key, ref Int64 value)
		{
			if (dictionary == null || dictionary.ContainsKey(key) == false)
				return false;
			
			value = GetAsLong(dictionary, key);
			return true;
		}
		public static bool GetAsFloat(Dictionary<string, object> dictionary, string key, ref Single value)
		{
			if (dictionary == null || dictionary.ContainsKey(key) == false)
				return false;
			
			value = GetAsFloat(dictionary, key);
			return true;
		}
		public static bool GetAsDouble(Dictionary<string, object> dictionary, string key, ref Double value)
		{
			if (dictionary == null || dictionary.ContainsKey(key) == false)
				return false;
			
			value = GetAsDouble(dictionary, key);
			return true;
		}
		public static bool GetAsstring(Dictionary<string, object> dictionary, string key, ref String value)
		{
			if (dictionary == null || dictionary.ContainsKey(key) == false)
				return false;
			
			value = GetAsstring(dictionary, key);
			return true;
		}
		public static bool GetAsIntArray(Dictionary<string, object> dictionary, string key, out Int32[] value)
		{
			// An out parameter must be assigned on every path, so value is cleared to null before
			// the key check.
			value = null;
			if (dictionary == null || dictionary.ContainsKey(key) == false)
				return false;
			
			value = GetAsIntArray(dictionary, key);
			return true;
		}
		public static bool GetAsstringArray(Dictionary<string, object> dictionary, string key, out String[] value)
		{
			value = null;
			if (dictionary == null || dictionary.ContainsKey(key) == false)
				return false;
			
			value = GetAsstringArray(dictionary, key);
			return true;
		}
		public static bool GetAsDictionary(Dictionary<string, object> dictionary, string key, out Dictionary<string, object> value)
		{
			value = null;
			if (dictionary == null || dictionary.ContainsKey(key) == false)
				return false;
			
			value = GetAsDictionary(dictionary, key);
			return true;
		}
		public static bool GetAsArrDictionary(Dictionary<string, object> dictionary, string key, out Dictionary<string, object>[] value)
		{
			value = null;
			if (dictionary == null || dictionary.ContainsKey(key) == false)
				return false;
			
			value = GetAsArrDictionary(dictionary, key);
			return true;
		}
		#endregion
	}
}
