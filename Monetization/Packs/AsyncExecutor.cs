/*
 * Runs actions on the WPF UI thread without blocking the caller. Each call queues the action on
 * the current application's dispatcher, so actions run in the order given and a failure is raised
 * there.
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
            Application.Current.Dispatcher.BeginInvoke(action);
        }

        public void Execute(Action<object> action, object parameter)
        {
            Application.Current.Dispatcher.BeginInvoke(action, parameter);
        }
    }
}
