/*
 * Service contract that registers split test types, returns their instances and reports whether
 * each was added or rolled. It raises events when a test is initialized, first rolled or finished.
 */
using System;
using Toggling.Experiments;

// ReSharper disable once CheckNamespace

namespace SplitTesting
{
    public interface ISplitTestingService
    {
        void AddSplitTest<T>() where T : class, ISplitTest, new();
        T GetSplitTest<T>() where T : class, ISplitTest, new();
        bool WasAdded<T>() where T : class, ISplitTest, new();
        bool WasRolled<T>() where T : class, ISplitTest, new();

        void Initialize();

        event Action<ISplitTest> SplitTestRolledFirstTime;
        event Action<ISplitTest> SplitTestFinished;
        event Action<ISplitTest> SplitTestInitialized;
    }
}
