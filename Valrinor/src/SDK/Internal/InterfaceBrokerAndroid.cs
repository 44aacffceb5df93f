/*
 * Sends requests synchronously to an Android plugin class through DynamicAndroidJavaClass. It
 * passes the current Unity activity and the request serialized in protocol V1, then parses the
 * returned string back into an NZRawResult. The plugin wrapper, UnityPlayer wrapper and activity
 * are static, so every instance shares them and one successful Initialize serves all. Notification
 * handlers are only warned about, never stored.
 */
using System;
using UnityEngine;
using Valrinor.Base;

namespace Valrinor.SDK.Internal
{
    internal sealed class InterfaceBrokerAndroid : IRequestable
    {
        static DynamicAndroidJavaClass unity;
        static DynamicAndroidJavaClass plugin;
        static object activity;

        static bool initialized = false;
        static string targetKlassName = "com.drararen.valrinor.broker.InterfaceBrokerManager";

        public InterfaceBrokerAndroid() { }

        public static InterfaceBrokerAndroid Create()
        {
            var ret = new InterfaceBrokerAndroid();
            ret.Initialize();
            return ret;
        }

        private void Initialize()
        {
            // These asserts run only in DEBUG builds; in release builds, calling Create on an
            // already initialized broker simply re-runs setup.
            System.Diagnostics.Debug.Assert(!initialized);
            System.Diagnostics.Debug.Assert(Application.platform == RuntimePlatform.Android);
            NZDebug.Verbose("InterfaceBrokerAndroid::Initialize");

            try
            {
                unity = new DynamicAndroidJavaClass("com.unity3d.player.UnityPlayer");
                plugin = new DynamicAndroidJavaClass(targetKlassName);
                activity = unity.GetStatic("currentActivity", DynamicAndroidJavaClass.GetAndroidJavaObjectType());
                // Set only after the activity lookup returns without throwing. Any failure leaves
                // it false, so SynchronousRequest retries Initialize on its next call.
                initialized = true;
            }
            catch (Exception e)
            {
                NZDebug.Exception(e);
            }
        }

        public bool isAsyncSupported
        {
            get
            {
                // With this false, InterfaceBroker.Request calls SynchronousRequest: it runs .get
                // and .is URIs on the calling thread and others on a worker via Async.RunAsync.
                return false;
            }
        }

        public string protocolVersion
        {
            get
            {
                return ProtocolVersion.V1;
            }
        }

        public NZRawResult SynchronousRequest<T>(NZRequestContext<T> ctx, NZRawRequest request)
        {
            if (!initialized)
            {
                // Retries a failed setup through the async manager and calls Acquire on the
                // returned Future before continuing.
                Async.RunAsync(() =>
                {
                    Initialize();
                }).Acquire(false);
            }

            if (activity == null)
            {
                NZDebug.Error("Cannot find current android activity.");
                // A null result makes RequestAsync's response handling throw on rawResult.code, so
                // the caller ends up with a ClientException result.
                return null;
            }

            // Calls the plugin's static request method with the activity and the V1 request
            // string, and expects a string back.
            var rawResult = plugin.CallStatic<string>("request", activity, request.BuildForProtocolV1());
            return NZRawResult.CreateFromProtocolV1(rawResult);
        }

        public void AsynchronousRequest<T>(NZRequestContext<T> ctx, NZRawRequest request, Action<NZRawResult> callback)
        {
            if (activity == null)
            {
                NZDebug.Error("Cannot find current android activity.");
                callback(null);
                return;
            }

            callback(SynchronousRequest(ctx, request));
        }

        public void RegisterNotiHandler(string uri, Action<NZRawResult> callback)
        {
            NZDebug.Warning("NotiHandler not supported on this impl");
        }

        public void UnregisterNotiHandler(string uri)
        {
            NZDebug.Warning("NotiHandler not supported on this impl");
        }

    }
}
