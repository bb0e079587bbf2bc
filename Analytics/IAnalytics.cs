/*
 * Events are empty markers, and an analytics sink accepts any of them through HandleEvent.
 */
namespace Analytics
{
    public interface IEvent
    {
    }

    public interface IAnalytics
    {
        void HandleEvent(IEvent e);
    }
}
