/*
 * Static entry point holding one ISplitTestingService: InitWith sets it, Clear empties it, and the
 * query methods forward to it.
 */
namespace SplitTesting
{
    public static class SplitTests
    {
        private static ISplitTestingService _service;
        
        public static void InitWith(ISplitTestingService splitTestingService)
        {
            // Once a service is set, later calls are ignored until Clear runs.
            if (_service != null) return;
            _service = splitTestingService;
        }

        public static void Clear()
        {
            _service = null;
        }

        public static bool WasAdded<T>() where T : class, ISplitTest, new()
        {
            return _service?.WasAdded<T>() ?? false;
        }

        public static SplitTestExpression<T> Get<T>() where T : class, ISplitTest, new()
        {
            return new SplitTestExpression<T>(() => true);
        }

        /// <summary>
        /// Unlike WasAdded, this throws when no service is set.
        /// </summary>
        public static SplitTestGroup GetSplitTestGroupFor<T>() where T : class, ISplitTest, new()
            => _service.GetSplitTest<T>().CurrentGroup;
    }
}
