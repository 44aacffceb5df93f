/*
 * A one-shot value slot passed between threads: Produce stores a value once and pulses the lock,
 * and Acquire blocks until a value exists. A static counter, shared by all Futures of the same T,
 * rises when an Acquire starts waiting and falls on each Produce. Acquire logs an error once the
 * counter reaches twenty.
 */
using System.Threading;

using Valrinor.Base;

namespace Valrinor.SDK.Internal {
	/// <summary>
	/// Future<T>: a future(promise) model for async action
	/// </summary>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	internal sealed class Future<T>
	{
		private T storage;
		private object sync = new object ();
		private bool hasValue = false;
		private static int stress = 0;
		private static int stressThreshold = 20;

		public Future ()
		{
		}

		public void Produce(T value)
		{
			NZDebug.Verbose ("Future<" + typeof(T).Name +">::Produce : " + value.ToString ());

			if (hasValue)
				throw new System.InvalidOperationException ("already has value");
			
			lock (sync) {
				storage = value;
				hasValue = true;
				if (stress > 0)
					Interlocked.Decrement (ref stress);
				Monitor.Pulse (sync);
			}
		}

		public T Acquire (bool exceptionOnMainThread = false)
		{
			NZDebug.Verbose ("Future<" + typeof(T).Name + ">::BeginAcquire - STRESS : " + stress.ToString ());
			if (stress >= stressThreshold)
				NZDebug.Error ("Future::Stress over " + stressThreshold + " - something went wrong. (current : " + stress.ToString () + ")");

			if(exceptionOnMainThread && NZAsyncManager.isMainThread)
            {
                NZDebug.Error("This API cannot be performed on main-thread. You may consider to use async version of it.");
                throw new System.InvalidOperationException ("This API cannot be performed on main-thread. You may consider to use async version of it.");
            }

			if (!hasValue) {
				lock (sync) {
					Interlocked.Increment (ref stress);
					while (!hasValue) {
						// Waits at most 50 ms per turn and then flushes the async manager's queued
						// actions, so queued work keeps running while this thread blocks; the loop
						// recheck covers timeouts.
						Monitor.Wait (sync, 50);
						NZApplication.asyncManager.FlushQueuedActions();
					}
				}
			}
			NZDebug.Verbose ("Future<" + typeof(T).Name + ">::EndAcquire");
			return storage;
		}
	}
}
