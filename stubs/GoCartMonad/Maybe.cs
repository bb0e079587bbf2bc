// Replacement for GoCartMonad's Maybe<T> (the package is not served): a value that may be
// absent, with the members GAnalytics calls.
using System;

namespace GoCartMonad
{
    public struct Maybe<T>
    {
        private readonly T _value;
        private readonly bool _hasValue;

        public Maybe(T value)
        {
            _value = value;
            _hasValue = value != null;
        }

        public static Maybe<T> Nothing => new Maybe<T>();

        public void Do(Action<T> action)
        {
            if (_hasValue)
                action(_value);
        }
    }
}
