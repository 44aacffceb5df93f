// Stand-in for the Unity engine's player loop: not part of Unity's API.
// The host driver (the example's Main, the tests) calls Frame() on the thread that it makes Unity's main thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<Component> live = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Queue<Action> posted = new Queue<Action>();
        static int mainThread;
        static bool quitting;

        internal static bool isMainThread
        {
            get { return Thread.CurrentThread.ManagedThreadId == mainThread; }
        }

        /// <summary>Runs the action on the main thread at the start of a coming frame (the device's UnitySendMessage).</summary>
        internal static void Post(Action action)
        {
            lock (posted)
                posted.Enqueue(action);
        }

        internal static void Add(Component component)
        {
            lock (live)
                live.Add(component);
        }

        internal static void Remove(Component component)
        {
            lock (live)
                live.Remove(component);
        }

        internal static void Add(Coroutine coroutine)
        {
            lock (coroutines)
                coroutines.Add(coroutine);
        }

        internal static Component[] Components()
        {
            lock (live)
                return live.ToArray();
        }

        /// <summary>One frame: the posted messages, Start (once), Update, the coroutines that may go on, then the OnGUI pass.</summary>
        public static void Frame()
        {
            mainThread = Thread.CurrentThread.ManagedThreadId;
            Action[] messages;
            lock (posted)
            {
                messages = posted.ToArray();
                posted.Clear();
            }
            foreach (var message in messages)
                message();

            var components = Components();
            foreach (var component in components.Where(c => !c.started))
            {
                component.started = true;
                component.Send("Start");
            }
            foreach (var component in components.Where(c => !c.destroyed))
                component.Send("Update");

            Coroutine[] waiting;
            lock (coroutines)
                waiting = coroutines.ToArray();
            foreach (var coroutine in waiting.Where(c => c.ready))
            {
                coroutine.Step();
                if (coroutine.done)
                    lock (coroutines)
                        coroutines.Remove(coroutine);
            }

            GUILayout.BeginPass();
            foreach (var component in components.Where(c => !c.destroyed))
                component.Send("OnGUI");
            GUILayout.EndPass();
        }

        /// <summary>Runs frames until Application.Quit().</summary>
        public static void Run(int frameMilliseconds = 10)
        {
            while (!quitting)
            {
                Frame();
                Thread.Sleep(frameMilliseconds);
            }
        }

        internal static void Quit()
        {
            foreach (var component in Components())
                component.Send("OnApplicationQuit");
            quitting = true;
        }

        /// <summary>Queues a click on the button with this label, taken by the next OnGUI pass that draws it.</summary>
        public static void Click(string label)
        {
            GUILayout.QueueClick(label);
        }

        /// <summary>Queues the text that the next GUILayout.TextField returns.</summary>
        public static void Type(string text)
        {
            GUILayout.QueueText(text);
        }

        /// <summary>Whether a queued click or text waits for the GUI to take it.</summary>
        public static bool pendingInput
        {
            get { return GUILayout.pending; }
        }

        /// <summary>What the last OnGUI pass drew, as text.</summary>
        public static string screen
        {
            get { return GUILayout.screen; }
        }
    }
}
