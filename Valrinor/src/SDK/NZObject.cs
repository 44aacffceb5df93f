/*
 * A serializable dictionary wrapper that other SDK types extend: its collection members forward to
 * a private Dictionary created by one of the constructors, and subclasses read and write their
 * fields through the indexer. ToString returns AsJson. The detailed form of AsJson is the
 * XmlSerializer output of the runtime type, and the short form is MiniJSON text of the inner
 * dictionary.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

namespace Valrinor.SDK {
	[Serializable]
	public class NZObject<K,T> : IDictionary<K,T> { 
		public override string ToString()
		{
			return AsJson();
		}

		public virtual string AsJson(bool detailed = true)
		{
			if (detailed)
			{
				using (var writer = new StringWriter())
				{
					System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(this.GetType());
					serializer.Serialize(writer, this);
					return writer.ToString();
				}
			}

			return MiniJSON.Json.Serialize (this._dic);
		}

		protected NZObject ()
		{
			this._dic = new Dictionary<K,T>();
		}

		protected internal NZObject (IDictionary<K,T> dic)
		{
			
			// Copies the entries, so later changes to the passed dictionary do not reach this
			// object.
			this._dic = new Dictionary<K, T>(dic);
		}

		protected NZObject (int capacity)
		{
			this._dic = new Dictionary<K, T>(capacity);
		}

		public Dictionary<K,T> AsDictionary()
		{
			// The cast holds because every constructor stores a Dictionary; the caller gets the
			// live inner instance, so edits through it change this object.
			return (Dictionary<K,T>)this._dic;
		}

		#region IDictionary<K,T> implementation

		public void Add (K key, T value)
		{
			this._dic.Add(key, value);
		}

		public bool ContainsKey (K key)
		{
			return this._dic.ContainsKey(key);
		}

		public bool Remove (K key)
		{
			return this._dic.Remove(key);
		}

		public bool TryGetValue (K key, out T value)
		{
			return this._dic.TryGetValue(key, out value);
		}

		public T this [K key] {
			get {
				return this._dic[key];
			}
			set {
				this._dic[key] = value;
			}
		}

		public ICollection<K> Keys {
			get {
				return this._dic.Keys;
			}
		}

		public ICollection<T> Values {
			get {
				return this._dic.Values;
			}
		}

		#endregion

		#region ICollection<KeyValuePair<K,T>> implementation

		public void Add (KeyValuePair<K, T> item)
		{
			this._dic.Add(item.Key, item.Value);
		}

		public void Clear ()
		{
			this._dic.Clear();
		}

		public bool Contains (KeyValuePair<K, T> item)
		{
			return this._dic.Contains(item);
		}

		public void CopyTo (KeyValuePair<K, T>[] array, int arrayIndex)
		{
			// Copies from arrayIndex until the entries or the array run out; with a 3-slot array
			// and arrayIndex 1, only the first two entries are written and no exception is raised.
			int i = arrayIndex;
			foreach (var element in this._dic)
			{
				if (i >= array.Length)
					return;
				array[i] = element;
				i++;
			}
		}

		public bool Remove (KeyValuePair<K, T> item)
		{
			return this._dic.Remove(item);
		}

		public int Count {
			get {
				return this._dic.Count;
			}
		}

		public bool IsReadOnly {
			get {
				return false;
			}
		}

		#endregion

		#region IEnumerable<KeyValuePair<K,object>> implementation

		public IEnumerator<KeyValuePair<K, T>> GetEnumerator ()
		{
			return this._dic.GetEnumerator();
		}

		#endregion

		#region IEnumerable implementation

		IEnumerator IEnumerable.GetEnumerator ()
		{
			return this._dic.GetEnumerator();
		}

		#endregion

		// @note : Keep name (_dic) (for serialization)
		private IDictionary<K,T> _dic;
	}
}
