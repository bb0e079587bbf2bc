/*
 * Session start and end pairs, sc=start and sc=end; each read of a property makes a new instance.
 */
namespace GAnalytics.Parameters.Common
{
    public static class SessionControl
    {
        public static IParameter Start => new Parameter("sc", "start");
        public static IParameter End => new Parameter("sc", "end");
    }
}
