/*
 * Wraps a delegate as an IQueueAction. Empty is one shared no-op instance that MultiThreadQueue
 * recognizes by reference as meaning no action.
 */
using System;

namespace DownloaderCommon.ThreadSafeQueue
{
    public class QueueAction : IQueueAction
    {
        private readonly Action _action;

        public QueueAction(Action action)
        {
            _action = action;
        }

        public void Execute()
        {
            _action();
        }


        private static readonly QueueAction _empty = new QueueAction(() => { });

        public static IQueueAction Empty
        {
            get
            {
                return _empty;
            }
        }
    }
}
