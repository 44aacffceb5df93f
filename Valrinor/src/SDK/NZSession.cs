using System;
using System.Collections.Generic;
using Valrinor.Base;
using Valrinor.SDK.Internal;

namespace Valrinor.SDK
{
    /// NZSession API
    public sealed class NZSession
    {
        private static List<Action<Dictionary<string, object>>> onlinePushListeners = new List<Action<Dictionary<string, object>>>();

        /// 플랫폼에서 발송된 온라인 푸시 메시지를 수신하는 Listener를 등록합니다.
        /// <param name="listener">온라인 푸시 메시지를 수신할 경우 호출될 메서드에 대한 참조</param>
        public static void RegisterOnlinePushListener(Action<Dictionary<string, object>> listener)
        {
            // A listener added twice is called twice.
            NZLockGuard.Lock(onlinePushListeners, () => {
                onlinePushListeners.Add(listener);
            });

            const string uri = "Noti://Session.notifyOnlinePushMessage";
            // Each registration installs the handler for this uri again. The handler calls every
            // listener in the list.
            InterfaceBroker.RegisterNotiHandler(uri, (code, description, contents) => {
                // "message" must be a Dictionary<string,object>, or the cast throws.
                Dictionary<string, object> message = (Dictionary<string, object>)contents["message"];

                // Listeners run while the list is locked, so a listener must not register or
                // unregister listeners.
                NZLockGuard.Lock(onlinePushListeners, () =>
                {
                    foreach (var registeredListener in onlinePushListeners)
                        registeredListener(message);
                });
            });
        }

        /// 호출한 앱 도메인에 속한 온라인 푸시 Listener를 모두 등록 해제합니다.
        internal static void UnregisterOnlinePushListeners()
        {
            NZDebug.Verbose("NZSession::UnregisterOnlinePushListeners");

            NZLockGuard.Lock(onlinePushListeners, () => {
                onlinePushListeners.Clear();
            });
        }
    }
}
