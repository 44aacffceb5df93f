using UnityEngine;

namespace Valrinor.Base
{
	/// <summary>
	/// A MonoBehaviour that supports all the basic features of MonoBehaviour.
	/// </summary>
	public class NZMonoBehaviour : MonoBehaviour
	{
		public NZMonoBehaviour() {}

		/// <summary>
		/// 만약에 GameObject가 아직 갖고 있지 않는 component라면 attach 하고 반환.
		/// 아니면 attach 하지 않고 반환.
		/// </summary>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public T AddMissingComponent<T>() where T : Component
		{
			GameObject obj = gameObject;
			T comp = obj.GetComponent<T>();
			// Unity's overloaded == also treats a destroyed component as missing, so a new one is
			// added.
			if (comp == null) 
			{
				comp = obj.AddComponent<T>();
			}
			return comp;
		}
	}
}
