/*
 * Runs SDK work on the async manager's worker thread. The result comes back in one of two ways: a
 * callback queued onto the main thread, or a Future produced from the worker thread itself. The
 * variants whose task returns NZResult call TestEnv.SafeRelease after the task, even when it
 * throws, which returns the test semaphore slot taken by setting TestEnv.dummyResponse. The plain
 * Func<T> and Action variants skip that release. Each variant checks NZApplication.asyncManager
 * first; if it is null, it logs an error and runs nothing.
 */
using System;
using Valrinor.Base;

namespace Valrinor.SDK.Internal
{
    internal sealed class Async
    {
        /// <summary>
        /// Only logs an error when called on the main thread and does not throw, so the caller
        /// keeps running either way.
        /// </summary>
        public static void EnsureWorkerThread()
        {
            if (NZAsyncManager.isMainThread)
            {
                NZDebug.Error("This API must be executed in worker thread.");
            }
        }

        /// <summary>
        /// The callback runs on the main thread, and only if the task returned. If task throws,
        /// SafeRelease still runs, but the exception leaves the worker delegate and no callback is
        /// queued. A null callback is allowed and just skips delivery.
        /// </summary>
        public static void RunAsync<T>(Func<NZResult<T>> task, Action<NZResult<T>> callback)
        {
            if (NZApplication.asyncManager == null)
            {
                NZDebug.Error("AsyncManager.instance is null");
                return;
            }

            NZApplication.asyncManager.RunAsync(delegate
            {
                NZResult<T> result;
                try
                {
                    result = task();
                }
                finally
                {
                    TestEnv.SafeRelease();
                }

                NZApplication.asyncManager.QueueOnMainThread(delegate
                {
                    if (callback != null)
                        callback(result);
                });
            });
        }

        /// <summary>
        /// Same flow as the overload above, except that the callback gets the result and its
        /// content as separate arguments: for an NZResult&lt;int&gt; it receives the result and the
        /// int directly.
        /// </summary>
        public static void RunAsync<T>(Func<NZResult<T>> task, Action<NZResult, T> callback)
        {
            if (NZApplication.asyncManager == null)
            {
                NZDebug.Error("AsyncManager.instance is null");
                return;
            }

            NZApplication.asyncManager.RunAsync(delegate
            {
                NZResult<T> result;
                try
                {
                    result = task();
                }
                finally
                {
                    TestEnv.SafeRelease();
                }

                NZApplication.asyncManager.QueueOnMainThread(delegate
                {
                    if (callback != null)
                        callback(result, result.content);
                });
            });
        }

        public static void RunAsync(Func<NZResult> task, Action<NZResult> callback)
        {
            if (NZApplication.asyncManager == null)
            {
                NZDebug.Error("AsyncManager.instance is null");
                return;
            }

            NZApplication.asyncManager.RunAsync(delegate
            {
                NZResult result;
                try
                {
                    result = task();
                }
                finally
                {
                    TestEnv.SafeRelease();
                }

                NZApplication.asyncManager.QueueOnMainThread(delegate
                {
                    if (callback != null)
                        callback(result);
                });
            });
        }

        /// <summary>
        /// Unlike the NZResult overloads, this one has no try/finally and never calls
        /// TestEnv.SafeRelease. A throwing task simply queues no callback.
        /// </summary>
        public static void RunAsync<T>(Func<T> task, Action<T> callback)
        {
            if (NZApplication.asyncManager == null)
            {
                NZDebug.Error("AsyncManager.instance is null");
                return;
            }

            NZApplication.asyncManager.RunAsync(delegate
            {
                var result = task();
                NZApplication.asyncManager.QueueOnMainThread(delegate
                {
                    if (callback != null)
                        callback(result);
                });
            });
        }

        // Return with Future
        public static Future<NZResult<T>> RunAsync<T>(Func<NZResult<T>> task)
        {
            if (NZApplication.asyncManager == null)
            {
                NZDebug.Error("AsyncManager.instance is null");
                // Callers get null here instead of a Future, so they must null-check before using
                // it.
                return null;
            }

            // The Future is returned right away and produced later on the worker thread, not the
            // main thread. If task throws, the finally still releases, but Produce is never
            // reached.
            var ft = new Future<NZResult<T>>();

            NZApplication.asyncManager.RunAsync(delegate
            {
                NZResult<T> result;
                try
                {
                    result = task();
                }
                finally
                {
                    TestEnv.SafeRelease();
                }
                ft.Produce(result);
            });

            return ft;
        }

        // Return with Future
        public static Future<NZResult> RunAsync(Func<NZResult> task)
        {
            if (NZApplication.asyncManager == null)
            {
                NZDebug.Error("AsyncManager.instance is null");
                return null;
            }

            var ft = new Future<NZResult>();

            NZApplication.asyncManager.RunAsync(delegate
            {
                NZResult result;
                try
                {
                    result = task();
                }
                finally
                {
                    TestEnv.SafeRelease();
                }
                ft.Produce(result);
            });

            return ft;
        }


        // Return with Future
        public static Future<T> RunAsync<T>(Func<T> task)
        {
            if (NZApplication.asyncManager == null)
            {
                NZDebug.Error("AsyncManager.instance is null");
                return null;
            }

            // No try/finally and no SafeRelease here, matching the callback-based Func<T>
            // overload.
            var ft = new Future<T>();

            NZApplication.asyncManager.RunAsync(delegate
            {
                var result = task();
                ft.Produce(result);
            });

            return ft;
        }

        // Return with Future
        public static Future<object> RunAsync(Action task)
        {
            if (NZApplication.asyncManager == null)
            {
                NZDebug.Error("AsyncManager.instance is null");
                return null;
            }

            var ft = new Future<object>();
            NZApplication.asyncManager.RunAsync(delegate
            {
                task();
                // An Action has no value, so a fresh object is produced only to signal completion.
                ft.Produce(new object());
            });

            return ft;
        }
    }
}
