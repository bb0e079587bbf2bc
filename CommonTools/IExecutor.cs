/*
 * Runs an action, optionally passing it one untyped parameter.
 */
using System;

namespace Common.Tools
{
    public interface IExecutor
    {
        void Execute(Action action);
        void Execute(Action<object> action, object parameter);
    }
}
