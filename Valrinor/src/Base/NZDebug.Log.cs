/*
 * Sends a string to Unity's log; [Conditional] drops every call from builds that define none of
 * the three symbols.
 */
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
