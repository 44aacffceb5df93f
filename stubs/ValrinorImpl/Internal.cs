// Stand-in for the maker's ValrinorImpl plugin (ValrinorImpl.dll, outside code): the platform hooks that
// InterfaceBrokerNative fills, the lifecycle notices it sends every frame, and the plugin's thread helpers.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace ValrinorImpl.Internal
{
    public static class NZPlatform
    {
        public static string SharedData { get; set; }
        public static bool isEditor { get; set; }
        public static bool isWindows { get; set; }
        public static Action<Exception> LogException { get; set; }
        public static Action<string> LogOutput { get; set; }
        public static Action<string> LogDebug { get; set; }
        public static Action<string> LogWarning { get; set; }
        public static Action<string> LogError { get; set; }
    }

    public enum NZLifecycleEvent
    {
        INITIALIZE,
        UPDATE,
        QUIT
    }

    public static class NZLifecycleListener
    {
        /// <summary>UPDATE comes every frame on Unity's main thread: the plugin's main-thread work runs then.</summary>
        public static void Notify(NZLifecycleEvent lifecycleEvent)
        {
            if (lifecycleEvent == NZLifecycleEvent.UPDATE)
                NZCore.instance.asyncManager.RunQueuedActions();
        }
    }

    public sealed class NZCore
    {
        public static NZCore instance { get; } = new NZCore();

        public NZAsyncManager asyncManager { get; } = new NZAsyncManager();
    }

    public sealed class NZAsyncManager
    {
        readonly ConcurrentQueue<Action> mainThreadActions = new ConcurrentQueue<Action>();

        public void RunAsync(Action action)
        {
            new Thread(() => Run(action)).Start();
        }

        public void QueueOnMainThread(Action action)
        {
            mainThreadActions.Enqueue(action);
        }

        internal void RunQueuedActions()
        {
            while (mainThreadActions.TryDequeue(out var action))
                Run(action);
        }

        static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                NZPlatform.LogException?.Invoke(e);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class ResponseIdAttribute : Attribute
    {
        public ResponseIdAttribute(string id)
        {
            this.id = id;
        }

        public string id { get; private set; }
    }
}
