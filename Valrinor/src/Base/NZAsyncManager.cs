/*
 * Runs actions on background threads and hands actions back to the Unity main thread. RunAsync
 * starts one new thread per action and, on Android, attaches that thread to the Java VM for its
 * lifetime. QueueOnMainThread stores actions in a synchronized queue that FlushQueuedActions
 * drains, and MainThreadActionCoroutine calls that flush once per frame. A shared disabled flag
 * stops new work, and OnDisable then blocks until the working-thread count is zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace Valrinor.Base
{
    sealed class NZAsyncManager
    {
        /// <summary>
        /// Compared against the current managed thread ID by isMainThread and FlushQueuedActions,
        /// so it must hold the main thread's ID before any flush can run; only this assembly can
        /// assign it.
        /// </summary>
        public static int mainThreadId { get; internal set; }
        public static bool isMainThread
        {
            get { return Thread.CurrentThread.ManagedThreadId == mainThreadId; }
        }

        /// <summary>
        /// Checked by QueueOnMainThread, RunAsync and the ThreadProc loop; while it is true, new
        /// work is dropped rather than queued.
        /// </summary>
        bool _disabled = false;
        long _maxThreadCount = 4;
        /// <summary>
        /// Changed only through Interlocked; WaitForAllWorkingThreads polls it until it reaches
        /// zero.
        /// </summary>
        long _workingThreadCount = 0;
        Queue _asyncActions = Queue.Synchronized(new Queue());
        Queue _mainThreadActions = Queue.Synchronized(new Queue());

        public long workingThreadCount
        {
            get { return _workingThreadCount; }
        }

        void IncreaseWorkingThreadCount()
        {
            Interlocked.Increment(ref _workingThreadCount);
        }

        void DecreaseWorkingThreadCount()
        {
            Interlocked.Decrement(ref _workingThreadCount);
        }

        /// <summary>
        /// While disabled, the action is discarded without notice; otherwise it runs during a later
        /// flush on the main thread.
        /// </summary>
        public void QueueOnMainThread(Action action)
        {
            NZDebug.Enter("NZAsyncManager::QueueOnMainThread");

            if (_disabled)
                return;
            _mainThreadActions.Enqueue(action);

            NZDebug.Leave("NZAsyncManager::QueueOnMainThread");
        }

        public void RunAsync(Action a)
        {
            NZDebug.Enter("NZAsyncManager::RunAsync(" + workingThreadCount + ")");
            if (_disabled)
                return;

            // The new thread runs the action once and then ends; no limit on concurrent threads is
            // applied here.
            Thread t = new Thread(new ThreadStart(
                delegate ()
                {
                    // Threads that call into Java through JNI must be attached to the VM, and
                    // detached again before they exit.
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        int threadId = Thread.CurrentThread.ManagedThreadId;
                        int attachResult = Valrinor.SDK.Internal.DynamicAndroidJavaClass.AttachThread();
                        NZDebug.Verbose("AttachJNIThread[" + threadId + "] : " + attachResult);
                    }

                    NZDebug.Enter("NZAsyncManager::StartWorkItem");
                    try
                    {
                        a();
                    }
                    catch (System.Exception e)
                    {
                        NZDebug.Exception(e);
                    }
                    NZDebug.Leave("NZAsyncManager::StartWorkItem");

                    if (Application.platform == RuntimePlatform.Android)
                    {
                        NZDebug.Verbose("DetachJNIThread");
                        Valrinor.SDK.Internal.DynamicAndroidJavaClass.DetachThread();
                    }
                }));

            t.Start();

            NZDebug.Leave("NZAsyncManager::RunAsync(" + workingThreadCount + ")");
        }


        /// <summary>
        /// Drains _asyncActions until it is empty or the manager is disabled, skipping dequeued
        /// items that are not Actions. It then decrements the working count and, on Android,
        /// detaches from the VM.
        /// </summary>
        void ThreadProc(object obj)
        {
            NZDebug.Enter("NZAsyncManager::ThreadProc(" + workingThreadCount + ")");

            if (Application.platform == RuntimePlatform.Android)
            {
                int threadId = Thread.CurrentThread.ManagedThreadId;
                int attachResult = Valrinor.SDK.Internal.DynamicAndroidJavaClass.AttachThread();
                NZDebug.Verbose("AttachJNIThread[" + threadId + "] : " + attachResult);
            }

            while (true)
            {
                if (_disabled)
                    break;

                Action action = null;
                if (_asyncActions.Count > 0)
                    action = _asyncActions.Dequeue() as Action;
                else
                    break;

                if (action != null)
                {
                    try
                    {
                        action();
                    }
                    catch (System.Exception e)
                    {
                        NZDebug.Exception(e);
                    }
                }
            }

            // Decremented after the loop ends, so OnDisable's wait returns only once this worker
            // has stopped running actions.
            DecreaseWorkingThreadCount();

            if (Application.platform == RuntimePlatform.Android)
            {
                NZDebug.Verbose("DetachJNIThread");
                Valrinor.SDK.Internal.DynamicAndroidJavaClass.DetachThread();
            }

            NZDebug.Leave("NZAsyncManager::ThreadProc(" + workingThreadCount + ")");
        }

        internal void OnEnable()
        {
            NZDebug.Debug("NZAsyncManager::OnEnable");

            _disabled = false;
        }

        /// <summary>
        /// Blocks the calling thread, polling every 10 ms with no timeout, until all counted
        /// workers have stopped; queued actions are left in place.
        /// </summary>
        internal void OnDisable()
        {
            NZDebug.Debug("NZAsyncManager::OnDisable");
            _disabled = true;
            WaitForAllWorkingThreads();
        }

        private void WaitForAllWorkingThreads()
        {
            while (workingThreadCount != 0)
            {
                Thread.Sleep(10);
            }
        }

        internal void FlushQueuedActions()
        {
            // Calls from any other thread return at once and leave the queue untouched.
            if (Thread.CurrentThread.ManagedThreadId != mainThreadId)
                return;

            // Count is checked again after each action, so actions queued during the flush run in
            // the same call.
            while (_mainThreadActions.Count > 0)
            {
                var action = _mainThreadActions.Dequeue() as Action;
                if (action != null)
                {
                    NZDebug.Verbose("NZAsync::BeginJobDispatchOnMainThread");
                    try
                    {
                        action();
                    }
                    catch (System.Exception e)
                    {
                        // A failing action is reported to Unity's console, and the loop goes on
                        // with the next one.
                        NZDebug.Error("Unhandled Exception");
                        UnityEngine.Debug.LogException(e);
                    }
                    NZDebug.Verbose("NZAsync::EndJobDispatchOnMainThread");
                }
            }
        }

        internal IEnumerator MainThreadActionCoroutine()
        {
            // When run as a coroutine, this first yield skips the starting frame; after that the
            // queue is flushed once per frame.
            yield return null;
            while (true)
            {
                FlushQueuedActions();
                yield return null;
            }
        }

    }
}
