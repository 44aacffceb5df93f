/*
 * Typed reads from loosely typed dictionaries. GetValueOrDefault looks a key up and rejects
 * missing or null values, and values that are neither T nor a basic number, bool or string. It
 * converts the rest to an enum or through convertAs, falling back to the supplied default on
 * format, cast or overflow errors.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;

using MiniJSON;

namespace Valrinor.SDK {
	public static partial class NZObjectExt {
		public static class LIMIT {
			public enum INT { UNDEFINED_ }
		}

		private static T convertAs<T> (object value)
		{
			if (typeof(T).GetTypeInfo().IsGenericType)
			{
				#pragma warning disable
				return (T)value;
				#pragma warning restore
			}

			var elementType = typeof(T).GetElementType();
			if (elementType != null)
			{
				#pragma warning disable
				return (T)value;
				#pragma warning restore
			}

			// Generic and array targets are cast directly; anything else goes through
			// Convert.ChangeType, so a stored double 3.0 read as int yields 3.
			return(T)Convert.ChangeType (value, typeof(T));
		}

		public static T GetValueOrDefault<K, T> (this IDictionary<K, object> source, K key,T defaultValue)
		{
			object value;

			if (!source.TryGetValue (key, out value) || value == null || !(value is T || value is double || value is float || value is long || value is int || value is bool || value is string))
				return defaultValue;

			try {
				if (typeof(T).GetTypeInfo().IsEnum)
				{
					if (typeof(T) == typeof(NZObjectExt.LIMIT.INT))
					{
						var enumAsInt = ((LIMIT.INT)(int)convertAs<int>(value));
						// A nonzero value is returned even if it names no member; zero falls
						// through to the general enum path below.
						if (enumAsInt != LIMIT.INT.UNDEFINED_)
							return (T)(object)enumAsInt;
					}
					
					long intType;
					// Numeric text is tried first, so a stored long 2 becomes the member whose
					// value is 2; otherwise the text is matched against member names.
					var parsed = long.TryParse(value.ToString(), out intType);
					if (parsed && Enum.IsDefined (typeof(T), (int)intType))
					{
						return (T)Enum.ToObject(typeof(T), (int)intType);
					}

					string strType = value.ToString();
					if (Enum.IsDefined(typeof(T), strType))
						return (T)Enum.Parse(typeof(T), strType);

					return defaultValue;
				}

				else
					return convertAs<T>(value);

			} catch (FormatException _) {
			} catch (InvalidCastException _) {
			} catch (OverflowException _) {
			}
			return defaultValue;
		}

		public static bool IsNullOrEmpty<K, T> (this IDictionary<K, T> source)
		{
			return source == null || source.Count == 0;
		}
	}
}
