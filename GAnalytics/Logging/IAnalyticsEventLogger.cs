/*
 * Records a parameter being sent, together with the object sending it.
 */
using GAnalytics.Parameters;

namespace GAnalytics.Logging
{
    public interface IAnalyticsEventLogger
    {
        void Log(object sender, IParameter parameter);
    }
}
