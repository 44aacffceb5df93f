#if UNITY_IOS && ! UNITY_EDITOR_WIN

using System;
using System.Runtime.InteropServices;
using MiniJSON;
using Valrinor.Base;
using Valrinor.SDK.Internal.Broker;

namespace Valrinor.SDK.Internal {
    internal sealed class InterfaceBrokerIos : IRequestable ,INotifiable  {

        [DllImport ("__Internal")]
        private static extern string NZSynchronousRequest(string request);

        NotificationHandler notiHandler { get; set; }		


        public static InterfaceBrokerIos Create()
        {
            var broker = new InterfaceBrokerIos();
            broker.notiHandler = new NotificationHandler();
            return broker;
        }

        public bool isAsyncSupported {
            get {
                return false;
            }
        }

        public string protocolVersion {
            get { return ProtocolVersion.V1; }
        }

        public NZRawResult SynchronousRequest<T>(NZRequestContext<T> ctx, NZRawRequest request) {
            var message = request.BuildForProtocolV1();
            var result = NZSynchronousRequest(message);
            return NZRawResult.CreateFromProtocolV1(result);
        }

        public void AsynchronousRequest<T>(NZRequestContext<T> ctx, NZRawRequest request, Action<NZRawResult> callback) {
            NZDebug.Error("InterfaceBroker::AsynchronousRequest not implemented");
            callback(null);
        }

        public void RegisterNotiHandler(string uri, Action<NZRawResult> callback) {
            notiHandler.RegisterNotificationHandler(uri, callback);
        }

        public void UnregisterNotiHandler(string uri) {
            notiHandler.UnregisterNotificationHandler(uri);
        }

        public void OnResponse(string message) {
            NZDebug.Verbose("InterfaceBrokerIos::OnResponse : " + message);
            NZRawResult msg = NZRawResult.CreateFromProtocolCompact(message);
            notiHandler.PublishMessage(msg);
        }


    }
}

#endif
