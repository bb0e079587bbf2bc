/*
 * Runs each action immediately on the calling thread, so it finishes before Execute returns.
 */
using System;
using Common.Tools;

namespace Monetization.Packs
{
    public class SyncExecutor : IExecutor
    {
        public void Execute(Action action)
        {
            action.Invoke();
        }

        public void Execute(Action<object> action, object parameter)
        {
            action.Invoke(parameter);
        }
    }
}
