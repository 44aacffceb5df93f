using UnityEngine;

namespace Valrinor.Base
{
	/// <summary>
	/// Lazily instancial singleton.
	/// 
	/// It will be initialized when the first time accesed.
	/// </summary>
	/// <typeparam name="T">Any type that has default constructor.</typeparam>
	public class NZSingleton<T> where T : class, new()
	{
		protected NZSingleton() {}

		/// <summary>
		/// The runtime creates the instance once, thread-safely, no later than the first read of
		/// Instance.
		/// </summary>
		class Nested
		{
			internal static readonly T instance = new T();
			public Nested(){}
		}

		public static T Instance {
			get {
				return Nested.instance;
			}
		}
	}
}
