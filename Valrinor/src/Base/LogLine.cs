using System;
using UnityEngine;
using System.Diagnostics;

namespace Valrinor.Base {
	public partial class NZDebug {
		[Conditional("ENABLE_VALRINOR_ABSTRACT")]
		[Conditional("DEVELOPMENT_BUILD")]
		[Conditional("UNITY_EDITOR")]
		public static void Log (string str)
		{
			UnityEngine.Debug.Log (str);
		}
	}
}

namespace Valrinor.Internal {
	internal partial class Logger {
		private object Impl;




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
