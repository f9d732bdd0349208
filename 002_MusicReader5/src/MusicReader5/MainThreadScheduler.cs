/*
 * Queues actions from any thread and runs them later on the game loop thread, inside
 * MusicReaderGame's update. Scheduling also keeps the loop at full frame rate so the queue gets
 * drained. Each run drains a snapshot of the queue. It stops early after 150 ms and leaves the
 * rest, including actions added meanwhile, for following frames.
 */
using System;
using System.Collections.Generic;

namespace MusicReader5
{
    public class MainThreadScheduler
    {
        static List<Action> pendingActions = new List<Action>();

        public static void schedule(Action a)
        {
            lock (pendingActions) pendingActions.Add(a);
            AppControl.resumeFor(AppControl.resumeTime);
        }

        public static void runAction()
        {
            Action[] cp;
            // Copying under the lock lets actions run without holding it, so an action can
            // schedule further actions.
            lock (pendingActions) cp = pendingActions.ToArray();
            long start = DateTimeOffset.Now.ToUnixTimeMilliseconds();
            foreach (Action a in cp)
            {
                try
                {
                    // A failing action is logged and still removed, so it is not retried.
                    a();
                }
                catch (Exception e)
                {
                    DebugPrinter.printToConsole(e.Message + " - " + e.StackTrace);
                }
                bool more;
                // Removes the first matching entry, so a delegate queued twice runs twice, once
                // for each entry.
                lock (pendingActions) { pendingActions.Remove(a); more = pendingActions.Count > 0; }
                if (more)
                {
                    // When the time budget is used up and work remains, the full-rate window is
                    // extended so the next frame continues the queue.
                    if ((DateTimeOffset.Now.ToUnixTimeMilliseconds() - start) > 150)
                    {
                        AppControl.resumeFor(AppControl.resumeTime);
                        return;
                    }
                }
            }
        }
    }
}
