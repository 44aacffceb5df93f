using UnityEngine;

namespace Valrinor.Base
{
	/// <summary>
	/// Any MonoBehaviours should be attached to GameObjects instead of using new operator.
	/// 
	/// What we can to do is using singleton pattern and make the instance exists forever using DontDestroyOnLoad.
	/// </summary>
	/// <typeparam name="T">Any type that inherited from MonoBehaviour.</typeparam>
	[RequireComponent(typeof(NZDontDestroyOnLoad))]
	public class NZSingletonMonobehaviour<T> : NZMonoBehaviour where T : MonoBehaviour
	{
		private static T _instance;
		private static object _lock = new object ();

		public NZSingletonMonobehaviour()
		{
		}

		public static T Instance
		{
			get {
				lock (_lock) {
					// Null until some instance's Awake has run.
					return _instance;
				}
			}
		}

		void Awake()
		{
			lock (_lock) {
				AddMissingComponent<NZDontDestroyOnLoad>();
				// Each Awake overwrites the shared instance, so the latest object woken wins.
				_instance = AddMissingComponent<T>();
			}
		}

	}
}
