/*
 * Writes one line of log output to some destination.
 */
namespace GAnalytics.Logging
{
    public interface ILogWriter
    {
        void WriteLine(string str);
    }
}
