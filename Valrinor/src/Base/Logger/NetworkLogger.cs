/*
 * Collects log entries into a thread-safe queue and drains it from a coroutine on a hidden Unity
 * object. Initialize must run first. It creates the object, the queue and the per-device channel
 * name, and until then LogMessage drops every message. Once Unity calls Start, two endless
 * coroutines run, one of which empties the queue each second.
 */
using UnityEngine;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using Valrinor.Base;
using Valrinor.SDK.Internal;
using Valrinor.SDK.Editor;

namespace Valrinor.Base.Logger
{
    internal class NetworkLogger : MonoBehaviour
    {
        static string currentChannel { get; set; }
        static Queue loggingQ { get; set; }

        public static void Initialize()
        {
            GameObject loggerObj = new GameObject ("ValrinorSDK_Logger");
            loggerObj.AddComponent<NetworkLogger> ();

            // The queue is a synchronized wrapper, so LogMessage may enqueue from any thread while
            // the coroutine dequeues on the main thread.
            loggingQ = Queue.Synchronized (new Queue ());
            // The channel name is "log_" followed by the device name, "_" and the device unique
            // identifier.
            currentChannel = ChannelPrefix.Log + "_" + SystemInfo.deviceName + "_" + SystemInfo.deviceUniqueIdentifier;

            NZDebug.Debug ("NetworkLogger::Initialize - " + currentChannel);
        }
        
        void Start ()
        {
            StartCoroutine (HerenowTimer ());
            StartCoroutine (Logger ());

            NZDebug.Debug ("NetworkLogger::Start");
        }

        public static void LogMessage(string level, string msg)
        {
            // A null channel means Initialize has not run, so the message is dropped.
            if (currentChannel == null) return;

            loggingQ.Enqueue (new Dictionary<string, string> {
                {"level", level},
                {"msg", msg}
            });
        }
        
        private IEnumerator Logger()
        {
            while (true)
            {
                while (loggingQ.Count > 0)
                {
                    object log = loggingQ.Dequeue ();
                }
                yield return new WaitForSeconds (1);
            }
        }

        private IEnumerator HerenowTimer()
        {
            while (true)
            {
                yield return new WaitForSeconds (3);
            }
        }

    }

} // namespace
