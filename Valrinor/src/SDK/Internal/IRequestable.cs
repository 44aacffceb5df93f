using System;

namespace Valrinor.SDK.Internal
{
    /// <summary>
    /// A broker that InterfaceBroker hands the requests to (simulation, native, Android, iOS).
    /// </summary>
    internal interface IRequestable
    {
        bool isAsyncSupported { get; }
        string protocolVersion { get; }

        /// <summary>
        /// Both take the context and the raw request built from it; the synchronous form returns
        /// the result, the asynchronous one hands it to callback.
        /// </summary>
        NZRawResult SynchronousRequest<T>(NZRequestContext<T> ctx, NZRawRequest request);
        void AsynchronousRequest<T>(NZRequestContext<T> ctx, NZRawRequest request, Action<NZRawResult> callback);

        void RegisterNotiHandler(string uri, Action<NZRawResult> callback);
        void UnregisterNotiHandler(string uri);
    }

    /// <summary>
    /// A broker that receives the device's answers through InterfaceBroker.NotifyResponse.
    /// </summary>
    internal interface INotifiable
    {
        void OnResponse(string response);
    }
}
