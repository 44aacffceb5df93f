/*
 * Android request broker that pairs each asynchronous request's transaction number with its
 * callback and keeps notification handlers by uri. Responses are matched back through
 * OnResponseMessage, which removes the pending entry and queues the callback for the main thread.
 * Notifications go through OnNotiMessage in the same way. Both dictionaries are guarded by locking
 * on themselves with NZLockGuard. Synchronous requests are not supported.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Valrinor.SDK.Editor;
using Valrinor.Base;

namespace Valrinor.SDK.Internal
{
	internal class InterfaceBrokerWebsocket : IRequestable
	{
		/// <summary>
		/// The counter is static, so failed server starts count across all calls and instances, and
		/// it is never reset.
		/// </summary>
		private static int retryCount = 0;

		private static int websocketPort;

		private static readonly string targetKlassName = "com.drararen.valrinor.broker.InterfaceBrokerManager";
		
		private static DynamicAndroidJavaClass unity;
		private static DynamicAndroidJavaClass plugin;
		private static System.Object activity;

		Dictionary<int, Action<NZRawResult>> pendingRequests { get; set; }
		Dictionary<string, Action<NZRawResult>> notiHandlers { get; set; }
		AutoResetEvent initializedEvent { get; set; }

		private bool initialized = false;

		public InterfaceBrokerWebsocket()
		{
		}

		public bool isAsyncSupported {
			get { return true; }
		}

		public string protocolVersion {
			get { return ProtocolVersion.V2; }
		}

		public static InterfaceBrokerWebsocket Create()
		{
			InterfaceBrokerWebsocket n = new InterfaceBrokerWebsocket ();
			if (n.Initialize ())
				return n;

			return null;
		}

		private bool SetupServer()
		{
			while (true) {
				// Random.Range with int arguments excludes the upper bound, so the port falls
				// between 10000 and 41999.
				websocketPort = UnityEngine.Random.Range (10000, 42000);
				NZDebug.Verbose (	"InterfaceBrokerWebSocket::SetupServer - PORT " + websocketPort + ", RETRY " + retryCount);
				
				WebSocketSharp.Server.WebSocketServer wssv = new WebSocketSharp.Server.WebSocketServer (websocketPort);
				try {
					wssv.Start ();
				} catch (System.Net.Sockets.SocketException e) {
					NZDebug.Warning ("SocketException " + e.Message);
					// After the third SocketException in total, SetupServer gives up and returns
					// false. Otherwise it retries with a new random port.
					retryCount ++;
					
					if (retryCount >= 3) {
						NZDebug.Warning ("InterfaceBrokerWebSocket::SetupServer - Setup failed");
						return false;
					}

					continue;
				}

				NZDebug.Verbose ("InterfaceBrokerWebSocket::SetupServer - PORT " + wssv.Port + ", LISTENEING " + wssv.IsListening );
				return true;
			}
		}

		private bool Initialize()
		{
			// Debug.Assert only runs in builds that define DEBUG, so release builds skip both
			// checks.
			System.Diagnostics.Debug.Assert (initialized == false);
			System.Diagnostics.Debug.Assert (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android);

			pendingRequests = new Dictionary<int, Action<NZRawResult>> ();
			notiHandlers = new Dictionary<string, Action<NZRawResult>> ();
			return true;
		}

		public void AsynchronousRequest<T>(NZRequestContext<T> ctx, NZRawRequest req, Action<NZRawResult> callback)
		{
			Valrinor.Base.NZLockGuard.Lock (
				pendingRequests,
				"InterfaceBrokerWebSocket::AsynchronousRequest",
				() => {
					// A repeated txNo silently replaces the earlier callback, so responses to that
					// txNo can no longer reach it.
					pendingRequests [req.txNo] = callback;
				});
		}

		public NZRawResult SynchronousRequest<T>(NZRequestContext<T> ctx, NZRawRequest req)
		{
			throw new NotSupportedException ();
		}

		public void RegisterNotiHandler(string uri, Action<NZRawResult> callback)
		{
			Valrinor.Base.NZLockGuard.Lock (
				notiHandlers,
				"InterfaceBrokerWebSocket::RegisterNotiHandler",
				() => {
					if (notiHandlers.ContainsKey (uri))
						Valrinor.Base.NZDebug.Warning ("InterfaceBrokerWebSocket::RegisterNotiHandler - uri(" + uri + ") already registered.");
					// Unlike NotificationHandler, this warns about a duplicate uri, but the new
					// callback still replaces the old one.
					notiHandlers[uri] = callback;
				});
		}

		public void UnregisterNotiHandler(string uri)
		{	
			Valrinor.Base.NZLockGuard.Lock (
				notiHandlers,
				"InterfaceBrokerWebSocket::UnregisterNotiHandler",
				() => {
					if (!notiHandlers.ContainsKey (uri))
						Valrinor.Base.NZDebug.Warning ("InterfaceBrokerWebSocket::RegisterNotiHandler - uri(" + uri + ") not registered.");
					notiHandlers.Remove (uri);
				});
		}

		public void UnregisterNotiHandlers()
		{
			Valrinor.Base.NZLockGuard.Lock (
				notiHandlers,
				"InterfaceBrokerWebSocket::UnregisterNotiHandler",
				() => {
					notiHandlers.Clear();
				});
		}

		internal void OnNotiMessage(NZRawResult result)
		{
			NZApplication.asyncManager.QueueOnMainThread(() =>
				{
					Valrinor.Base.NZLockGuard.Lock (notiHandlers, "InterfaceBrokerWebSocket::OnNotiMessage", () => {
						// Handlers are looked up when the queued work runs, so a uri unregistered
						// in between is skipped with a warning.
						if (notiHandlers.ContainsKey (result.scheme))
							notiHandlers [result.scheme].Invoke (result);
						else
							Valrinor.Base.NZDebug.Warning ("InterfaceBrokerWebSocket::OnNotiMessage - Unregistered uri " + result.scheme);
					});
				});
		}

		internal void OnResponseMessage(NZRawResult result)
		{
			Action<NZRawResult> callback = null;

			// The callback is taken out and removed under the lock, so each txNo is answered at
			// most once.
			Valrinor.Base.NZLockGuard.Lock (pendingRequests, "InterfaceBrokerWebSocket::OnResponseMessage", () => {
				if (!pendingRequests.ContainsKey (result.txNo)) {
					NZDebug.Error ("InterfaceBrokerWebSocket::OnResponseMessage - invalid txNo");
				} else {
					callback = pendingRequests [result.txNo];
					pendingRequests.Remove (result.txNo);
				}
			});

			// A null callback means the txNo was unknown or a null callback had been stored.
			if (callback == null) {
				NZDebug.Error ("InterfaceBrokerWebSocket::OnResponseMessage - callback -> null!");
				return;
			}

			// The callback runs later from the main-thread queue, after the lock has been
			// released.
			NZApplication.asyncManager.QueueOnMainThread (() => {
				callback (result);
			});
		}
	}

} // namespace
