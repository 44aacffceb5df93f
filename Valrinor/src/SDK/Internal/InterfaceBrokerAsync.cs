/*
 * Routes SDK requests to the Android plugin, choosing a blocking call or a pooled asynchronous
 * one, and passes notification messages on to registered handlers. Create wires up the pool, a
 * synchronous InterfaceBrokerAndroid and a NotificationHandler. Responses come back through
 * OnResponse and are parsed by the pool, and any notification among them goes to OnMessage.
 */
using System;
using System.Linq;
using UnityEngine;
using Valrinor.Base;
using Valrinor.SDK.Editor;
using Valrinor.SDK.Internal;
using Valrinor.SDK.Internal.Broker;

namespace Valrinor.SDK.Internal
{
	internal class InterfaceBrokerAsync : IRequestable, INotifiable
	{
		AsyncRequestPool pool { get; set; }
		InterfaceBrokerAndroid syncImpl { get; set; }
		NotificationHandler notiHandler { get; set; }

		public InterfaceBrokerAsync()
		{
		}

		public bool isAsyncSupported {
			get { return true; }
		}

		public string protocolVersion {
			get { return ProtocolVersion.V2; }
		}

		public static InterfaceBrokerAsync Create()
		{
			InterfaceBrokerAsync n = new InterfaceBrokerAsync ();
			n.pool = new AsyncRequestPool (n);
			n.syncImpl = InterfaceBrokerAndroid.Create ();
			n.notiHandler = new NotificationHandler ();
			return n;
		}

		public void AsynchronousRequest<T>(NZRequestContext<T> ctx, NZRawRequest req, Action<NZRawResult> callback)
		{
			NZDebug.Verbose (ctx.uri + " /  IsMainThread : " + NZAsyncManager.isMainThread);

			// A main-thread request with no context callback is served synchronously, and its
			// result is handed to the callback at once. Any other request goes through the pool.
			if (NZAsyncManager.isMainThread && ctx.callback == null)
			{
				NZRawResult result = SynchronousRequest<T> (ctx, req);
				callback (result);
			}
			else
				pool.Request (req, callback);
		}

		public void RegisterNotiHandler(string uri, Action<NZRawResult> callback)
		{
			notiHandler.RegisterNotificationHandler (uri, callback);
		}

		public void UnregisterNotiHandler(string uri)
		{
			notiHandler.UnregisterNotificationHandler (uri);
		}

		public NZRawResult SynchronousRequest<T>(NZRequestContext<T> ctx, NZRawRequest req)
		{
			return syncImpl.SynchronousRequest (ctx, req);
		}

		public void OnResponse(string response)
		{
			pool.ProcessResponse (response);
		}

		public void OnMessage(NZRawResult message)
		{
			notiHandler.PublishMessage (message);
		}

		class AsyncRequestPool : RequestPool
		{
			static bool initialized = false;

			private static readonly string targetKlassName = "com.drararen.valrinor.broker.InterfaceBrokerManager";

			private static DynamicAndroidJavaClass unity;
			private static DynamicAndroidJavaClass plugin;
			private static System.Object activity;

			InterfaceBrokerAsync parent { get; set; }

			public AsyncRequestPool(InterfaceBrokerAsync _parent)
			{
				parent = _parent;

				// The Java class handles are static, so each new pool replaces the ones cached by
				// the previous one.
				unity = new DynamicAndroidJavaClass ("com.unity3d.player.UnityPlayer");
				plugin = new DynamicAndroidJavaClass (targetKlassName);
				activity = unity.GetStatic ("currentActivity", DynamicAndroidJavaClass.GetAndroidJavaObjectType ());
			}

			// request to android
			public override void OnRequest(NZRawRequest request)
			{
				// A worker thread must attach to the Java VM before calling into the plugin and
				// detach afterwards. The main thread is already attached.
				if (!NZAsyncManager.isMainThread)
					DynamicAndroidJavaClass.AttachThread ();

				NZDebug.Verbose ("OnRequest : " + request.scheme);
				plugin.CallStatic ("request2", activity, request.BuildForProtocolV2 ());

				if (!NZAsyncManager.isMainThread)
					DynamicAndroidJavaClass.DetachThread ();
			}

			// response from android
			public override NZRawResult OnResponse(string response)
			{
				NZDebug.Verbose ("OnResponse : " + response);

				NZRawResult result = NZRawResult.CreateFromProtocolV2 (response);

				// Notification messages are forwarded to the handlers but are still returned to
				// the caller like ordinary responses.
				if (result.isNotiMessage)
				{
					parent.OnMessage (result);
				}

				return result;
			}
		}
	}

} // namespace
