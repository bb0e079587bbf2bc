/*
 * A queue of actions to run later, with a call that waits for them.
 */
using System;

namespace GAnalytics
{
    public interface IWorkingQueue
    {
        void Enqueue(Action work);
        void WaitAndJoin();
    }
}
