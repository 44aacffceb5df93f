using System;
using UnityEngine;
using System.Diagnostics;

namespace Valrinor.Base {
	public static class NZDebug {
		[Conditional("ENABLE_VALRINOR_ABSTRACT")]
		[Conditional("DEVELOPMENT_BUILD")]
		[Conditional("UNITY_EDITOR")]
		public static void Verbose (string str)
		{
			Debug.Log (str);
		}

		[Conditional("ENABLE_VALRINOR_ABSTRACT")]
		[Conditional("DEVELOPMENT_BUILD")]
		[Conditional("UNITY_EDITOR")]
		public static void Log (string str)
		{
			Debug.Log (str);
		}

		[Conditional("ENABLE_VALRINOR_ABSTRACT")]
		[Conditional("DEVELOPMENT_BUILD")]
		[Conditional("UNITY_EDITOR")]
		public static void Warning (string str)
		{
			Debug.LogWarning (str);
		}

		[Conditional("ENABLE_VALRINOR_ABSTRACT")]
		[Conditional("DEVELOPMENT_BUILD")]
		[Conditional("UNITY_EDITOR")]
		public static void Error (string str)
		{
			Debug.LogError (str);
		}
	}
}

namespace Valrinor.Internal {
	public partial struct Logger : IDisposable {
		void IDisposable.Dispose () {
			Impl = null;
		}




		public void Verbose (string str)
		{
			#if !DEVELOPMENT_BUILD
			if (this.Impl == null)
				return;
			#endif
			Base.NZDebug.Verbose (str);
		}

		public void Log (string str)
		{
			#if !DEVELOPMENT_BUILD
			if (this.Impl == null)
				return;
			#endif
			Base.NZDebug.Log (str);
		}

		public void Warning (string str)
		{
			#if !DEVELOPMENT_BUILD
			if (this.Impl == null)
				return;
			#endif
			Base.NZDebug.Warning (str);
		}

		public void Error (string str)
		{
			#if !DEVELOPMENT_BUILD
			if (this.Impl == null)
				return;
			#endif
			Base.NZDebug.Error (str);
		}
	}
}
