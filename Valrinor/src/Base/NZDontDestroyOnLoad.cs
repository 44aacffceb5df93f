using UnityEngine;

namespace Valrinor.Base
{
	public class NZDontDestroyOnLoad : NZMonoBehaviour
	{
		// Use this for initialization
		void Awake () {
			// Keeps the whole GameObject across scene loads. Unity applies this only to root
			// objects.
			DontDestroyOnLoad(this.gameObject);
		}
		
	}
}
