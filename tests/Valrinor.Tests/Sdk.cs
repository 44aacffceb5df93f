using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Valrinor.Base;
using Valrinor.SDK;
using Valrinor.SDK.Internal;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Valrinor.Tests
{
    /// <summary>
    /// Plays the host's part as the example's Main does: a thread of its own is Unity's main thread and runs frames,
    /// in the Unity project folder under Project/. The tests call the SDK as a game does: async forms from the main
    /// thread, sync forms from a worker thread.
    /// </summary>
    static class Sdk
    {
        /// <summary>
        /// Filled from test threads and drained by Update on the main thread.
        /// </summary>
        static readonly ConcurrentQueue<Action> mainActions = new ConcurrentQueue<Action>();
        static readonly object started = new object();
        /// <summary>
        /// NZApplication.Initialize must run only once per process.
        /// </summary>
        static bool sdkStarted;
        static InterfaceBrokerAsync android; // created once: InterfaceBrokerAndroid can be initialized only once
        public static int mainThreadId;
        public static int quits;

        /// <summary>
        /// Runs queued actions and counts quits on the thread that drives the frames.
        /// </summary>
        class MainThread : MonoBehaviour
        {
            void Update()
            {
                // Everything queued is run within one frame. Errors don't escape here, because
                // TaskResult.Run catches them.
                while (mainActions.TryDequeue(out var action))
                    action();
            }

            void OnApplicationQuit()
            {
                quits++;
            }
        }

        static Sdk()
        {
            // Set before any test runs, so relative paths such as promotion.png resolve under
            // Project/.
            Directory.SetCurrentDirectory(Path.Combine(AppContext.BaseDirectory, "Project"));
            var thread = new Thread(() => {
                mainThreadId = Thread.CurrentThread.ManagedThreadId;
                // Created on this thread, so Update and OnApplicationQuit run here.
                new GameObject("Tests").AddComponent<MainThread>();
                while (true)
                {
                    Host.Frame();
                    Thread.Sleep(2);
                }
            }) { IsBackground = true };
            thread.Start();
        }

        /// <summary>The SDK in the editor's simulation (WindowsEditor, useSimulation), answering through the recorder.</summary>
        public static void Simulation()
        {
            Begin(RuntimePlatform.WindowsEditor);
            // Wrapping only once: a Recorder around a Recorder would log every request twice.
            if (!(InterfaceBroker.impl is Recorder))
                InterfaceBroker.impl = new Recorder(InterfaceBroker.impl);
        }

        /// <summary>The SDK off the simulator: a desktop player, through InterfaceBrokerNative, ValrinorImpl and LorraVio.</summary>
        public static void Native()
        {
            Begin(RuntimePlatform.LinuxPlayer);
        }

        /// <summary>The SDK on a phone: InterfaceBrokerAsync over the device stand-in behind Unity's Java bridge.</summary>
        public static void Android()
        {
            Begin(RuntimePlatform.Android);
        }

        static void Begin(RuntimePlatform platform)
        {
            lock (started)
            {
                // Initialization always happens as the editor. The requested platform is set
                // afterwards.
                Application.platform = RuntimePlatform.WindowsEditor;
                if (!sdkStarted)
                    OnMain(() => NZApplication.Initialize());
                sdkStarted = true;
                Application.platform = platform;
                var broker = platform == RuntimePlatform.WindowsEditor ? typeof(Recorder) : platform == RuntimePlatform.Android ? typeof(InterfaceBrokerAsync) : typeof(InterfaceBrokerNative);
                // The first Android broker is put back, and it also becomes the notify receiver.
                if (platform == RuntimePlatform.Android && android != null)
                    InterfaceBroker.notifyReceiver = (INotifiable)(InterfaceBroker.impl = android);
                else if (InterfaceBroker.impl.GetType() != broker)
                    OnMain(() => InterfaceBroker.Initialize());
                android = InterfaceBroker.impl as InterfaceBrokerAsync ?? android;
                // Cleared so that Sent sees only requests from the current test.
                Recorder.requests.Clear();
            }
        }

        public static void OnMain(Action action)
        {
            OnMain<object>(() => { action(); return null; });
        }

        public static T OnMain<T>(Func<T> call)
        {
            var done = new TaskResult<T>();
            mainActions.Enqueue(() => done.Run(call));
            // Blocks until the main thread has run the action. If called on the main thread, this
            // waits on itself and times out after 10 s.
            return done.Get();
        }

        /// <summary>A sync API, called from a worker thread while the main thread runs frames.</summary>
        public static T Worker<T>(Func<T> call)
        {
            var done = new TaskResult<T>();
            // A new thread per call, so a sync API never runs on the main thread.
            new Thread(() => done.Run(call)).Start();
            return done.Get();
        }

        /// <summary>An async API, called from the main thread: its callback must come back there.</summary>
        public static T Wait<T>(Action<Action<T>> call)
        {
            var done = new TaskResult<T>();
            // The thread check runs inside done.Run, so a failure is rethrown by Get on the test
            // thread.
            OnMain(() => call(result => done.Run(() => {
                Assert.True(NZAsyncManager.isMainThread, "callback off the main thread");
                return result;
            })));
            return done.Get();
        }

        /// <summary>Runs frames until the condition holds.</summary>
        public static void Until(Func<bool> condition)
        {
            // Polled from the test thread for up to 10 s while the main thread keeps running
            // frames.
            var end = DateTime.UtcNow.AddSeconds(10);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "timed out");
                Thread.Sleep(5);
            }
        }

        public static void Answer(string uri, string response)
        {
            TestEnv.DefineResponse(uri, response);
        }

        /// <summary>The content of the last request sent to uri, as the device receives it.</summary>
        public static Dictionary<string, object> Sent(string uri)
        {
            string json;
            lock (Recorder.requests)
                json = Recorder.requests.LastOrDefault(r => r.Item1 == uri)?.Item2;
            Assert.True(json != null, "not sent: " + uri);
            // A null result gives an empty dictionary, so a missing key shows up as a failed
            // lookup.
            return NZJson.JsonToObject<Dictionary<string, object>>(json) ?? new Dictionary<string, object>();
        }

        /// <summary>
        /// Carries a value or an exception from the thread that runs the call back to the thread
        /// that waits.
        /// </summary>
        sealed class TaskResult<T>
        {
            readonly ManualResetEventSlim done = new ManualResetEventSlim();
            T value;
            Exception error;

            public void Run(Func<T> call)
            {
                try { value = call(); }
                catch (Exception e) { error = e; }
                done.Set();
            }

            public T Get()
            {
                Assert.True(done.Wait(10000), "timed out");
                if (error != null)
                    throw new Exception("failed", error);
                return value;
            }
        }
    }

    /// <summary>The simulation broker, recording each request's content and the thread that sent it.</summary>
    sealed class Recorder : IRequestable
    {
        /// <summary>
        /// Each entry is (scheme, content as JSON, sending thread id). Lock the list itself when
        /// using it.
        /// </summary>
        public static readonly List<Tuple<string, string, int>> requests = new List<Tuple<string, string, int>>();
        public readonly IRequestable inner;

        public Recorder(IRequestable inner)
        {
            this.inner = inner;
        }

        public bool isAsyncSupported { get { return inner.isAsyncSupported; } }
        public string protocolVersion { get { return inner.protocolVersion; } }

        public NZRawResult SynchronousRequest<T>(NZRequestContext<T> ctx, NZRawRequest request)
        {
            lock (requests)
                requests.Add(Tuple.Create(request.scheme, NZJson.ObjectToJson(request.content), Thread.CurrentThread.ManagedThreadId));
            return inner.SynchronousRequest(ctx, request);
        }

        /// <summary>
        /// Async requests are passed on without being recorded, so Sent only sees sync calls.
        /// </summary>
        public void AsynchronousRequest<T>(NZRequestContext<T> ctx, NZRawRequest request, Action<NZRawResult> callback)
        {
            inner.AsynchronousRequest(ctx, request, callback);
        }

        public void RegisterNotiHandler(string uri, Action<NZRawResult> callback)
        {
            inner.RegisterNotiHandler(uri, callback);
        }

        public void UnregisterNotiHandler(string uri)
        {
            inner.UnregisterNotiHandler(uri);
        }
    }
}
