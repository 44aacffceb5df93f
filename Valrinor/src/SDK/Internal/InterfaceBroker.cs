using System;
using System.Diagnostics;
using Valrinor.Base;
using UnityEngine;

namespace Valrinor.SDK.Internal
{
    internal partial class InterfaceBroker
    {
        // singleton : whole game lifetime
        internal static IRequestable impl = null;
        internal static INotifiable notifyReceiver = null;

        public InterfaceBroker() { }

        // unity thread
        public static void Initialize()
        {
            switch (Application.platform)
            {
                // android
                case RuntimePlatform.Android:
                    impl = InterfaceBrokerAsync.Create();
                    if (impl == null)
                    {
                        impl = InterfaceBrokerNative.Create();
                    }
                    break;
                // ios
#if UNITY_IOS && ! UNITY_EDITOR_WIN
                case RuntimePlatform.IPhonePlayer:
                    impl = InterfaceBrokerIos.Create();
                    break;
#endif
                case RuntimePlatform.WindowsEditor:
                    if (Editor.NZSharedData.UseSimulation)
                    {
                        impl = new InterfaceBrokerDummy();
                    }
                    else
                    {
                        impl = InterfaceBrokerNative.Create();
                    }
                    break;
                default:
                    impl = InterfaceBrokerNative.Create();
                    break;

            }

            notifyReceiver = impl as INotifiable;

            NZDebug.Debug("impl : " + impl.GetType().Name);
            if (notifyReceiver != null)
                NZDebug.Verbose("receiver : " + notifyReceiver.GetType().Name);
            else
                NZDebug.Verbose("receiver not found");
        }

        public static void Request<T>(NZRequestContext<T> ctx, NZRawRequest request, Action<NZRawResult> _callback)
        {
            // try, catch는 상위 계층에서 응답을 주는 형태
            var requestId = new System.Random().Next();
            var tid = System.Threading.Thread.CurrentThread.ManagedThreadId;
            NZDebug.Debug("request[rid" + requestId + "][tid" + tid + "] : " + request.BuildForProtocolV1());

            if (impl == null)
            {
                NZDebug.Warning("InterfaceBroker::Request - not initialized, request ignored");
                throw new InvalidOperationException("ValrinorSDK not initialized");
            }

            Action<NZRawResult> callback = response =>
            {
                NZDebug.Debug("response[rid" + requestId + "] : " + (response != null ? response.rawString : "null"));
                if (_callback != null)
                {
                    _callback(response);
                }
                else
                {
                    NZDebug.Verbose("Callback -> null");
                }
            };

            // impl
            if (impl.isAsyncSupported)
            {
                impl.AsynchronousRequest<T>(ctx, request, callback);
            }
            else
            {
                if (ctx.uri.Contains(".get") || ctx.uri.Contains(".is"))
                {
                    callback(impl.SynchronousRequest(ctx, request));
                }
                else
                {
                    Async.RunAsync<NZRawResult>(delegate
                    {
                        return impl.SynchronousRequest(ctx, request);
                    }, callback);
                }
            }
        }
    }
}
