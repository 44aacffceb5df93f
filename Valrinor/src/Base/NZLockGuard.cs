/*
 * Extension methods that run an action while holding a Monitor lock on the given object, logging
 * entry and exit around it.
 */
using System;
using System.Threading;

namespace Valrinor.Base
{
	internal static class NZLockGuard
	{
		public static void Lock(this object obj, Action action)
		{
			Lock(obj, "NZLockGuard", action);
		}

		public static void Lock(this object obj, string msg, Action action)
		{
			NZDebug.Enter(msg + " - LockIn");
			object locker = obj;
			Monitor.Enter(locker);
			try {
				action();
			}
			finally {
				Monitor.Exit(locker);
			}
			NZDebug.Leave(msg + " - LockOut");
		}
	}
}
