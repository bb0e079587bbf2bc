/*
 * An event queued for later sending, with a flag that decides whether it still goes out.
 */
namespace GAnalytics.Common
{
    public interface IDelayedApplicationEventRecord
    {
        ApplicationEvents Event { get; }
        bool NeedToSend { get; set; }
    }
}
