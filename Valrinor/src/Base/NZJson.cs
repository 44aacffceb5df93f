/*
 * Converts between JSON text, dictionaries and typed objects using the bundled JsonFx reader,
 * writer and type coercer. Parsing and writing failures are logged through NZDebug.Exception and
 * turned into a default or null result instead of propagating.
 */
using System;
using System.Text;
using System.Collections.Generic;

using Valrinor.Base.Pathfinding.Serialization.JsonFx;

namespace Valrinor.Base
{
	/// <summary>
	/// JsonFx라이브러리를 활용해서 json처리함
	/// </summary>
	public class NZJson
	{
		public static Type MapObject<Type>(Dictionary<string, object> data)
		{
			TypeCoercionUtility typeCoercer = new TypeCoercionUtility();
			// No exception is caught here, so data that cannot be coerced to the target type
			// throws to the caller.
			return (Type) typeCoercer.CoerceType(typeof(Type), data);
		}

		public static Type JsonToObject<Type>(string json)
		{
			try {
				JsonReader reader = new JsonReader(json);

				// A List<object> target is read as an object array, then copied element by element
				// into a new list.
				if (typeof(Type) == typeof(List<object>)) {
					object[] array = JsonReader.Deserialize<object[]>(json);
					List<object> list = new List<object>();

					foreach (object e in array) {
						list.Add(e);
					}

					return (Type) (object) list;
				}

				return JsonReader.Deserialize<Type>(json);
			}
			catch (Exception e) {
				NZDebug.Exception(e);
				return default(Type);
			}
		}

		public static string ObjectToJson(object obj)
		{
			return ObjectToJson(obj, false);
		}

		public static string ObjectToJson(object obj, bool pp)
		{
			try {
				StringBuilder sb = new StringBuilder();
				JsonWriterSettings settings = new JsonWriterSettings();		
				settings.PrettyPrint = pp;

				JsonWriter writer = new JsonWriter(sb, settings);
				writer.Write(obj);
				
				return sb.ToString();
			}
			catch (System.Exception e) {
				NZDebug.Exception(e);
				return null;
			}
		}

	}
}
