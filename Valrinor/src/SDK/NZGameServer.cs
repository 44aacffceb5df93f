using System;
using System.Collections.Generic;
using UnityEngine;
using System.Security;
using Valrinor.Internal;
using Valrinor.Base;
using Valrinor.SDK.Internal;

namespace Valrinor.SDK
{
    /// NZGameServer API
    public sealed class NZGameServer
    {
        /// <summary>
        /// Listeners are shared by every caller in the process. They stay registered until they are
        /// removed one by one or cleared by the internal unregister-all methods.
        /// </summary>
        private static List<Action<string, Dictionary<string, object>>> messageListeners = new List<Action<string, Dictionary<string, object>>>();
        private static List<Action<NZGameServerState, NZResult>> connectionListeners = new List<Action<NZGameServerState, NZResult>>();
        private static bool messageRegistered = false;
        private static bool connectionRegistered = false;

        /// 게임 서버 연결 상태
        public enum NZGameServerState
        {
            /// 연결 됨
            Connected,
            /// 연결 안됨
            Disconnected,
            /// 연결 실패
            ConnectionFailed
        }


        /// <summary>
        /// Shared body of both Request overloads. On success the content is the "response"
        /// dictionary, with the transaction number copied in when one is present. On any other code
        /// the content is null.
        /// </summary>
        private static Future<NZResult<Dictionary<string, object>>> _Request(string uri, Dictionary<string, object> header, Dictionary<string, object> body, long timeout, Action<NZResult<Dictionary<string, object>>> callback)
        {
            using (new Logger())
            {
                return InterfaceBroker.RequestAsync("Valrinor://GameServer.request", () => {
                    Dictionary<string, object> requestParam = new Dictionary<string, object>();
                    requestParam.Add("uri", uri);
                    requestParam.Add("header", header);
                    requestParam.Add("body", body);
                    requestParam.Add("timeout", timeout);
                    return requestParam;
                }, (code, description, contents) =>
                {
                    if (code == NZResult.NZResultCode.Success)
                    {
                        var response = (Dictionary<string, object>)contents["response"];
                        // Dictionary.Add throws if the response already holds a "txNo" key, so
                        // that key is reserved for this copy.
                        if (contents.ContainsKey("txNo"))
                            response.Add("txNo", contents["txNo"]);

                        return response;
                    }
                    else
                    {
                        return null;
                    }
                }, null, callback);
            }
        }

        /// SDK에 서버 API를 요청합니다.
        /// <param name="uri">게임 서버에 요청할 URI를 입력합니다.</param>
        /// <param name="header">요청하는 HTTP의 HEADER값을 입력해 주세요. (필요한 경우에만 입력해주세요.)</param>
        /// <param name="body">요청하는 HTTP의 BODY 값을 입력해 주세요.</param>
        /// <param name="timeout">요청을 보내는 시간을 설정합니다.</param>
        /// <returns>요청된 결과 값을 확인합니다.</returns>
        public static NZResult<Dictionary<string, object>> Request(string uri, Dictionary<string, object> header, Dictionary<string, object> body, long timeout)
        {
            // This overload waits on the future before returning, so the calling thread is checked
            // first.
            Async.EnsureWorkerThread();

            return _Request(uri, header, body, timeout, null).Acquire(false);
        }

        /// 게임 서버에 Request를 보냅니다.
        /// <param name="uri">게임 서버에 요청할 URL을 입력합니다.</param>
        /// <param name="header">요청하는 HTTP의 HEADER값을 입력해 주세요. (필요한 경우에만 입력해주세요.)</param>
        /// <param name="body">요청하는 HTTP의 바디 값을 입력해 주세요.</param>
        /// <param name="timeout">요청을 보내는 시간을 설정합니다.</param>
        /// <param name="callback">HTTP 요청에 대한 접속 결과를 확인합니다.</param>
        public static void Request(string uri, Dictionary<string, object> header, Dictionary<string, object> body, long timeout, Action<NZResult<Dictionary<string, object>>> callback)
        {
            // The future is discarded here, so the result reaches the caller only through the
            // callback.
            _Request(uri, header, body, timeout, callback);
        }


        /// 게임 서버에서 발송된 메시지를 수신하는 Listener를 등록합니다.
        /// <param name="listener">게임 서버에서 발송된 메시지를 수신할 경우 호출될 메서드에 대한 참조</param>
        public static void RegisterGameServerMessageListener(Action<string, Dictionary<string, object>> listener)
        {
            NZLockGuard.Lock(messageListeners, () => {
                messageListeners.Add(listener);
                if (messageRegistered) return;

                messageRegistered = true;
            });


            const string uri = "Noti://GameServer.notifyGameServerMessage";
            InterfaceBroker.RegisterNotiHandler(uri, (code, description, contents) => {
                Dictionary<string, object> message = (Dictionary<string, object>)contents["message"];
                var strUri = (string)contents["uri"];

                // As with requests, "txNo" is added into the message dictionary, and a message
                // that already carries that key makes Add throw.
                if (contents.ContainsKey("txNo"))
                    message.Add("txNo", contents["txNo"]);

                NZLockGuard.Lock(messageListeners, () =>
                {
                    // Dispatch runs over a snapshot, so a listener may register or unregister
                    // others without invalidating the enumeration.
                    foreach (var registeredListener in messageListeners.ToArray())
                        registeredListener(strUri, message);
                });

            });

        }

        /// 등록되어 있는 게임 서버 메시지 수신 Listener를 제거합니다.
        /// <param name="listener">제거하려는 게임서버 메시지 Listener에 대한 참조</param>
        public static void UnregisterGameServerMessageListener(Action<string, Dictionary<string, object>> listener)
        {
            NZLockGuard.Lock(messageListeners, () =>
            {
                // List.Remove drops only the first matching delegate, so a listener added twice
                // needs two calls.
                messageListeners.Remove(listener);
            });
        }

        /// 호출한 앱 도메인에 속한 게임 서버 메시지 Listener를 모두 등록 해제합니다.
        internal static void UnregisterGameServerMessageListeners()
        {
            NZDebug.Verbose("NZGameServer::UnregisterGameServerMessageListeners");
  
            NZLockGuard.Lock(messageListeners, () => {
                // Removes every listener at once, including those registered by other callers.
                messageListeners.Clear();
            });
        }


        /// <summary>
        /// 게임 서버 연결 상태가 변경될 때 불리는 Listener를 등록합니다.
        /// </summary>
        /// <param name="listener">게임 서버에서 연결 상태 변경 될 경우 호출될 메서드에 대한 참조</param>
        public static void RegisterGameServerConnectionListener(Action<NZGameServerState, NZResult> listener)
        {
            NZLockGuard.Lock(connectionListeners, () => {
                connectionListeners.Add(listener);
                if (connectionRegistered) return;

                connectionRegistered = true;
            });


            const string uri = "Noti://GameServer.notifyConnectionState";
            InterfaceBroker.RegisterNotiHandler(uri, (code, description, contents) =>
            {
                var gameServerState = (string)contents["connectionState"];
                // Enum.Parse ignores case but not underscores, so this one wire value is rewritten
                // to match ConnectionFailed. "connected" and "disconnected" parse as sent. Any
                // other string makes Enum.Parse throw ArgumentException.
                if (gameServerState == "CONNECTION_FAILED")
                    gameServerState = "connectionFailed";
                NZGameServerState state = (NZGameServerState)Enum.Parse(typeof(NZGameServerState), gameServerState, true);
                NZResult result = new NZResult((Dictionary<string, object>)contents["connectionResult"]);
               
                NZLockGuard.Lock(connectionListeners, () =>
                {
                    // As with messages, a snapshot keeps dispatch stable while listeners change
                    // the list.
                    foreach (var registeredListener in connectionListeners.ToArray())
                        registeredListener(state, result);
                });

            });

        }

        /// 등록되어 있는 게임 서버 연결 상태 변경 listener를 제거합니다.
        /// <param name="listener">제거 할 게임 서버 연결 상태 변경 listener에 대한 참조</param>
        public static void UnregisterGameServerConnectionListener(Action<NZGameServerState, NZResult> listener)
        {
            // Only the first matching delegate is removed.
            NZLockGuard.Lock(connectionListeners, () =>
            {
                connectionListeners.Remove(listener);
            });
        }

        /// 호출한 앱 도메인에 속한 게임 서버 연결 listener를 모두 등록 해제합니다.
        internal static void UnregisterConnectionListeners()
        {
            NZDebug.Verbose("NZGameServer::UnregisterConnectionListeners");

            NZLockGuard.Lock(connectionListeners, () => {
                connectionListeners.Clear();
            });
        }
    }
}
