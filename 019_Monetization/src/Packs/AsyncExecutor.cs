/*
 * Runs actions on the WPF UI thread without blocking the caller. Each call queues a thread-pool
 * delegate that marshals the action through the current application's dispatcher.
 */
using System;
using System.Windows;
using Common.Tools;

namespace Monetization.Packs
{
    public class AsyncExecutor : IExecutor
    {
        public void Execute(Action action)
        {
            new Action(() =>
            {
                Application.Current.Dispatcher.Invoke(action);
            }).BeginInvoke(null, null);
        }

        public void Execute(Action<object> action, object parameter)
        {
            new Action<object>(p =>
            {
                Application.Current.Dispatcher.Invoke(action, p);
            }).BeginInvoke(parameter, null, null);
        }
    }
}
