/*
 * Builds lazy, chainable conditions about split test T. SplitTests.Get<T>() starts from an
 * always-true predicate, and each extension returns a new expression whose predicate ANDs the
 * previous one with a check on the static SplitTests service. Nothing runs until Result() or the
 * implicit bool conversion, so the service state at that moment decides the outcome.
 */
using System;

// ReSharper disable once CheckNamespace

namespace SplitTesting
{
    public class SplitTestExpression<T> where T : class, ISplitTest, new()
    {
        private readonly Func<bool> _predicate;

        public static implicit operator bool(SplitTestExpression<T> ex) => ex.Result();

        internal SplitTestExpression(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public bool Result()
        {
            return _predicate();
        }
    }

    public static class SplitTestExtensions
    {
        public static SplitTestExpression<T> Added<T>(this SplitTestExpression<T> ex)
                where T : class, ISplitTest, new()
        {
            return new SplitTestExpression<T>(() => ex.Result() && SplitTests.WasAdded<T>());
        }

        public static SplitTestExpression<T> RolledWith<T>(this SplitTestExpression<T> ex, SplitTestGroup group)
                where T : class, ISplitTest, new()
        {
            // Groups compare by reference, so pass the test's own Groups instance; a new
            // SplitTestGroup with the same name never matches.
            return new SplitTestExpression<T>(() => ex.Result() && SplitTests.GetSplitTestGroupFor<T>() == group);
        }

        public static SplitTestExpression<T> AddedAndRolledWith<T>(this SplitTestExpression<T> ex, SplitTestGroup group)
                where T : class, ISplitTest, new()
        {
            return new SplitTestExpression<T>(() => ex.Result() && SplitTests.WasAdded<T>()
                                                             && SplitTests.GetSplitTestGroupFor<T>() == group);
        }
    }
}
