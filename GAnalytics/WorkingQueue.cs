using System;
using System.Collections.Concurrent;
using System.Threading;

namespace GAnalytics
{
    // One background worker that runs the queued work first in, first out. Once joined, work
    // queued later runs on the caller's thread, so nothing sent at shutdown is lost.
    public class WorkingQueue : IWorkingQueue
    {
        private readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();
        private readonly Thread _worker;
        private readonly object _lock = new object();
        private bool _joined;

        public WorkingQueue()
        {
            _worker = new Thread(() =>
            {
                foreach (var work in _work.GetConsumingEnumerable())
                    work();
            }) { IsBackground = true, Name = "GAnalytics queue" };
            _worker.Start();
        }

        public void Enqueue(Action work)
        {
            lock (_lock)
            {
                if (!_joined)
                {
                    _work.Add(work);
                    return;
                }
            }
            work();
        }

        public void WaitAndJoin()
        {
            lock (_lock)
            {
                if (_joined)
                    return;
                _joined = true;
                _work.CompleteAdding();
            }
            _worker.Join();
        }
    }
}
