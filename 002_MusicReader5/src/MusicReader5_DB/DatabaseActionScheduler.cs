using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace MusicReader5_DB
{
    /// <summary>
    /// Runs the app's database work one action at a time on one thread, holding sqlLock() while an action runs.
    /// </summary>
    public class DatabaseActionScheduler
    {
        private static readonly object lockObject = new object();
        private static readonly DatabaseActionScheduler scheduler = new DatabaseActionScheduler();
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        private DatabaseActionScheduler()
        {
            new Thread(run) { IsBackground = true, Name = "DatabaseActionScheduler" }.Start();
        }

        public static DatabaseActionScheduler instance()
        {
            return scheduler;
        }

        public static object sqlLock()
        {
            return lockObject;
        }

        private void run()
        {
            foreach (Action action in queue.GetConsumingEnumerable())
            {
                lock (lockObject)
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        MusicReader5.DebugPrinter.printToConsole("DatabaseActionScheduler:" + e.Message + "-" + e.StackTrace);
                    }
                }
            }
        }

        /// <summary>
        /// A caller that already holds sqlLock (the game loop during a frame, or an action of this
        /// scheduler) runs the action at once; others queue it and wait. Its exception reaches the caller.
        /// </summary>
        public void performActionAndWait(Action action)
        {
            if (Monitor.IsEntered(lockObject))
            {
                action();
                return;
            }
            ExceptionDispatchInfo error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                queue.Add(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        error = ExceptionDispatchInfo.Capture(e);
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
            error?.Throw();
        }

        public void performActionAsync(Action action)
        {
            queue.Add(action);
        }
    }
}
