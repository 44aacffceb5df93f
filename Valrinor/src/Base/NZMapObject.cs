/*
 * Wraps a string-keyed dictionary as an attribute bag. The typed getAttribute overloads delegate
 * to NZDictionaryExtensions and report whether the key existed. Subclasses write through
 * setAttribute, and ToString renders the whole map as JSON via NZJson.
 */
using System;
using System.Collections.Generic;

namespace Valrinor.Base
{
	public class NZMapObject
	{
		protected Dictionary<string, object> m_dic = null;

		public NZMapObject()
		{
			m_dic = new Dictionary<string, object>();
		}

		public NZMapObject(Dictionary<string, object> dic)
		{
			// A passed dictionary is kept by reference, so changes made through either side are
			// visible to both. A null argument becomes a new empty map.
			if (dic != null)
				m_dic = dic;
			else
				m_dic = new Dictionary<string, object>();
		}

		public Dictionary<string, object> dictionary
		{
			get {
				return m_dic;
			}
		}

		public object getAttribute(string key)
		{
			try {
				// Returns null both for a missing key and for a key stored with null. A null key
				// throws inside the try, is logged, and also gives null.
				if (m_dic.ContainsKey(key))
					return m_dic[key];
			}
			catch (System.Exception e) {
				NZDebug.Exception(e);
			}

			return null;
		}

		public bool getAttribute(string key, ref int attribute)
		{
			return NZDictionaryExtensions.GetAsInt32(m_dic, key, ref attribute);
		}

		public bool getAttribute(string key, ref string attribute)
		{
			return NZDictionaryExtensions.GetAsstring(m_dic, key, ref attribute);
		}

		public bool getAttribute(string key, ref long attribute)
		{
			return NZDictionaryExtensions.GetAsLong(m_dic, key, ref attribute);
		}

		public bool getAttribute(string key, ref float attribute)
		{
			return NZDictionaryExtensions.GetAsFloat(m_dic, key, ref attribute);
		}

		public bool getAttribute(string key, ref double attribute)
		{
			return NZDictionaryExtensions.GetAsDouble(m_dic, key, ref attribute);
		}

		public bool getAttribute(string key, out int[] attribute)
		{
			return NZDictionaryExtensions.GetAsIntArray(m_dic, key, out attribute);
		}

		public bool getAttribute(string key, out string[] attribute)
		{
			return NZDictionaryExtensions.GetAsstringArray(m_dic, key, out attribute);
		}

		public bool getAttribute(string key, out Dictionary<string, object> attribute)
		{
			return NZDictionaryExtensions.GetAsDictionary(m_dic, key, out attribute);
		}

		public bool getAttribute(string key, out Dictionary<string, object>[] attribute)
		{
			return NZDictionaryExtensions.GetAsArrDictionary(m_dic, key, out attribute);
		}
		protected bool setAttribute(string key, object attribute)
		{
			try {
				// Existing keys are overwritten. A null key throws, is logged, and gives false.
				m_dic[key] = attribute;
				return true;
			}
			catch (System.Exception e) {
				NZDebug.Exception(e);
			}

			return false;
		}

		public override string ToString()
		{
			// Returns null if JSON serialization fails.
			return NZJson.ObjectToJson(dictionary);
		}
	}
}
