/*
 * Static request facade over the platform IRequestable held in impl. Callers supply a URI and an
 * argument builder and get a Future, plus an optional callback; both receive the same NZResult.
 * The raw response is copied into that result, and for typed requests a response handler turns its
 * content dictionary into T; any exception in that step becomes a ClientException result. If
 * dispatch itself throws, the outer Request catch reports the failure through the callback and
 * Future stored on the request context. Notification handler registration and incoming
 * notifications are forwarded to impl and notifyReceiver.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Valrinor.Base;

namespace Valrinor.SDK.Internal
{
    internal partial class InterfaceBroker
    {
        public static void RegisterNotiHandler(string uri, Action<NZRawResult> callback)
        {
            NZDebug.Verbose("InterfaceBroker::RegisterNotiHandler - " + uri);
            // Requires InterfaceBroker.Initialize to have set impl; while impl is still null this
            // call throws.
            impl.RegisterNotiHandler(uri, callback);
        }

        public static void UnregisterNotiHandler(string uri)
        {
            NZDebug.Verbose("InterfaceBroker::UnregisterNotiHandler - " + uri);
            impl.UnregisterNotiHandler(uri);
        }

        public static void DowngradeProtocol()
        {
            if (impl as InterfaceBrokerWebsocket != null)
            {
            }
        }

        public static void NotifyResponse(string response)
        {
            // Notifications that arrive before Initialize, or when impl does not implement
            // INotifiable, are only logged as warnings and dropped.
            if (notifyReceiver == null)
            {
                NZDebug.Warning("NotifyReceiver -> null : " + response);
            }
            else
            {
                notifyReceiver.OnResponse(response);
            }
        }

        public static void Request<T>(NZRequestContext<T> ctx, Action<NZRawResult> callback)
        {
            var request = new NZRawRequest { scheme = ctx.uri, content = ctx.args };
            try
            {
                // Dispatch throws InvalidOperationException when impl is null. The catch turns
                // that into a ClientException result for ctx.callback and for whichever Future the
                // context carries, preferring futureWithContent. The raw callback is not called on
                // this path.
                Request(ctx, request, callback);
            }
            catch (Exception e)
            {
                NZDebug.Exception(e);
                if (ctx.callback != null)
                    ctx.callback(new NZResult<T>(NZResult.NZResultCode.ClientException, e.ToString()));
                if (ctx.futureWithContent != null)
                {
                    ctx.futureWithContent.Produce(new NZResult<T>(NZResult.NZResultCode.ClientException, e.ToString()));
                }
                else if (ctx.futureWithoutContent != null)
                {
                    ctx.futureWithoutContent.Produce(new NZResult(NZResult.NZResultCode.ClientException, e.ToString()));
                }
            }
        }

        public static Future<NZResult<T>> Request<T>(string uri,
            Func<Dictionary<string, object>> initializer,
            Func<int, string, Dictionary<string, object>, T> responseHandler,
            Action<NZResult> exceptionHandler = null)
        {
            return RequestAsync(uri, initializer, responseHandler, exceptionHandler, null);
        }

        public static Future<NZResult<T>> RequestAsync<T>(string uri,
            Func<Dictionary<string, object>> initializer,
            Func<int, string, Dictionary<string, object>, T> responseHandler,
            Action<NZResult> exceptionHandler,
            Action<NZResult<T>> callback)
        {
            // One result object is filled in by the response callback and shared by both callback
            // and Future.
            var result = new NZResult<T>();
            var ft = new Future<NZResult<T>>();

            // initializer() runs here on the calling thread, so an exception from it escapes
            // before any Future is returned.
            var ctx = new NZRequestContext<T>
            {
                uri = uri,
                args = initializer(),
                callback = callback,
                futureWithContent = ft
            };

            // rawResult may be null, for example when the Android broker finds no activity.
            // Reading rawResult.code then throws NullReferenceException, which the catch turns
            // into code ClientException with a description of the uri, a CRLF, and the exception
            // message.
            Request(ctx, delegate (NZRawResult rawResult)
            {
                try
                {
                    result.code = rawResult.code;
                    result.description = rawResult.description;
                    result.message = rawResult.message;
                    result.content = responseHandler(result.code, result.description, rawResult.content);
                }
                catch (Exception e)
                {
                    result.code = NZResult.NZResultCode.ClientException;
                    result.description = uri + "\r\n" + e.Message;
                    // Without an exceptionHandler, the failure is logged through SendAPIErrorLog
                    // and the Unity console. With one, only the handler sees it, and it may change
                    // result before callback and Future receive it.
                    if (exceptionHandler == null)
                    {
                        SendAPIErrorLog(uri, result);
                        Debug.LogException(e);
                    }
                    else
                    {
                        exceptionHandler(result);
                    }
                }

                // The callback is called before the Future is produced, and both get the same
                // result object.
                if (callback != null) callback.Invoke(result);

                ft.Produce(result);
            });

            return ft;
        }

        public static Future<NZResult> Request(string uri,
            Func<Dictionary<string, object>> initializer,
            Action<NZResult> exceptionHandler = null)
        {
            // With a null responseHandler, T cannot be inferred, so this resolves to the
            // non-generic RequestAsync that takes Action<int, string>.
            return RequestAsync(uri, initializer, null, exceptionHandler, null);
        }

        public static Future<NZResult> RequestAsync(string uri,
            Func<Dictionary<string, object>> initializer,
            Action<NZResult> exceptionHandler,
            Action<NZResult> callback)
        {
            return RequestAsync(uri, initializer, null, exceptionHandler, callback);
        }

        public static Future<NZResult> Request(string uri,
            Func<Dictionary<string, object>> initializer,
            Action<int, string> responseHandler,
            Action<NZResult> exceptionHandler = null)
        {
            return RequestAsync(uri, initializer, responseHandler, exceptionHandler, null);
        }

        public static Future<NZResult> RequestAsync(string uri,
            Func<Dictionary<string, object>> initializer,
            Action<int, string> responseHandler,
            Action<NZResult> exceptionHandler,
            Action<NZResult> callback)
        {
            var result = new NZResult();
            var ft = new Future<NZResult>();

            var ctx = new NZRequestContext<object>
            {
                uri = uri,
                args = initializer(),
                callback = callback != null
                    ? delegate (NZResult<object> x)
                    {
                        callback(x);
                    }
                    : (Action<NZResult<object>>)null,
                futureWithoutContent = ft
            };

            Request(ctx, delegate (NZRawResult rawResult)
            {
                try
                {
                    result.code = rawResult.code;
                    result.description = rawResult.description;
                    result.message = rawResult.message;

                    // Only code and description reach this handler; the response content is
                    // discarded on this path.
                    if (responseHandler != null)
                    {
                        responseHandler(result.code, result.description);
                    }
                }
                catch (Exception e)
                {
                    result.code = NZResult.NZResultCode.ClientException;
                    result.description = uri + "\r\n" + e.Message;
                    if (exceptionHandler == null)
                    {
                        SendAPIErrorLog(uri, result);
                        Debug.LogException(e);
                    }
                    else
                    {
                        exceptionHandler(result);
                    }
                }

                if (callback != null) callback(result);

                ft.Produce(result);
            });

            return ft;
        }

        public static void RegisterNotiHandler(string uri, Action<int, string, Dictionary<string, object>> responseHandler)
        {
            RegisterNotiHandler(uri, delegate (NZRawResult result)
            {
                // Adapts the raw notification into separate code, description and content
                // arguments.
                responseHandler(result.code, result.description, result.content);
            });
        }

        private static void SendAPIErrorLog(string uri, NZResult result)
        {
            // Any URI containing SendLog anywhere is never reported, so both X.SendLog and
            // X.SendLogs are skipped.
            if (uri.Contains("SendLog")) return;

            NZDebug.Debug("InterfaceBroker::SendAPIErrorLog : " + uri);

            var args = new Dictionary<string, object>
            {
                {
                    "result", new Dictionary<string, object>
                    {
                        { "code", result.code },
                        { "description", result.description }
                    }
                }
            };

            // The failed URI goes as the second argument, with code and description nested under a
            // result key.
            NZLogBucket.WriteBasicLog("unityAPIError", uri, "", args);
        }
    }
}
