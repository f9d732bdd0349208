// Runs the app's database work one action at a time: issue 5 fills it.
using System;

namespace MusicReader5_DB
{
    public class DatabaseActionScheduler
    {
        public static DatabaseActionScheduler instance()
        {
            throw new NotImplementedException("issue 5: DatabaseActionScheduler.instance");
        }

        public static object sqlLock()
        {
            throw new NotImplementedException("issue 5: DatabaseActionScheduler.sqlLock");
        }

        public void performActionAndWait(Action action)
        {
            throw new NotImplementedException("issue 5: DatabaseActionScheduler.performActionAndWait");
        }

        public void performActionAsync(Action action)
        {
            throw new NotImplementedException("issue 5: DatabaseActionScheduler.performActionAsync");
        }
    }
}
