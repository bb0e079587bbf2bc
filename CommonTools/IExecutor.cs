using System;

namespace Common.Tools
{
    public interface IExecutor
    {
        void Execute(Action action);
        void Execute(Action<object> a, object parameter);
    }
}
