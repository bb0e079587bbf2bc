namespace Common.Tools
{
    // What a checkout link carries back to the analytics: the payment session.
    public class AnalyticModel<T>
    {
        public AnalyticModel(T analyticSessionGuid)
        {
            AnalyticSessionGuid = analyticSessionGuid;
        }

        public T AnalyticSessionGuid { get; }
    }
}
