/*
 * Runs queued actions one at a time on a background worker and keeps at most one pending action,
 * so a newer Queue call replaces an older pending one. All shared fields change under _locker, and
 * a worker runs only while _isAvailable is false.
 */
using System;
using System.ComponentModel;
using DownloaderCommon.Actions;

namespace DownloaderCommon.ThreadSafeQueue
{
    public class MultiThreadQueue
    {
        private readonly object _locker = new object();

        private IQueueAction _currentAction;
        private IQueueAction _nextAction;
        private bool _isAvailable = true;

        private BackgroundWorker _worker;

        public void Queue(IQueueAction action)
        {
            if (SetNextAndCheckAvailability(action))
                Run();
        }

        public bool IsAvailable
        {
            get
            {
                lock(_locker)
                    return _isAvailable;
            }
        }

        /// <summary>
        /// Queuing the action that is running right now clears the pending slot instead. Otherwise
        /// the action becomes pending, and only the caller that flips _isAvailable from true to
        /// false starts a worker. If A runs and then Queue(B) and Queue(C) are called, C replaces B
        /// and runs after A.
        /// </summary>
        private bool SetNextAndCheckAvailability(IQueueAction action)
        {
            lock (_locker)
            {
                if (_currentAction == action)
                {
                    _nextAction = QueueAction.Empty;
                    return false;
                }

                _nextAction = action;

                if (_isAvailable)
                {
                    _isAvailable = false;
                    return true;
                }

                return false;
            }
        }

        private void Run()
        {
            _worker = new BackgroundWorker();
            _worker.DoWork += RunAsync;
            _worker.RunWorkerAsync();
        }

        private void RunAsync(object sender, DoWorkEventArgs e)
        {
            while (!CheckNextIsEmpty())
            {
                // A failing action must not end the loop, or the queue would never be available again.
                try
                {
                    _currentAction.Execute();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Moves the pending action into current. When nothing is pending, it marks the queue
        /// available under the same lock, so a racing Queue call is either picked up by this loop
        /// or starts a new worker.
        /// </summary>
        private bool CheckNextIsEmpty()
        {
            lock (_locker)
            {
                if (_nextAction != QueueAction.Empty)
                {
                    _currentAction = _nextAction;
                    _nextAction = QueueAction.Empty;
                    return false;
                }

                _currentAction = QueueAction.Empty;
                _isAvailable = true;
                return true;
            }
        }
    }
}
