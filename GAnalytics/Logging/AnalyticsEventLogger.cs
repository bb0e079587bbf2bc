/*
 * Writes one line per logged parameter through a pluggable writer: local time, the logger's name,
 * the sender's runtime type and the escaped parameters, such as "Main Collector:
 * t=event&ec=Offer&ea=Show" after the time.
 */
using System;
using GAnalytics.Parameters;

namespace GAnalytics.Logging
{
    public class AnalyticsEventLogger : IAnalyticsEventLogger
    {
        private readonly string _name;
        private readonly ILogWriter _writer;

        public AnalyticsEventLogger(string name, ILogWriter writer)
        {
            _name = name;
            _writer = writer;
        }

        public void Log(object sender, IParameter parameter)
        {
            _writer.WriteLine($"{DateTime.Now:u} {_name} {sender.GetType().Name}: {parameter.GetEscapedString()}");
        }
    }

    public class ConsoleLogWriter : ILogWriter
    {
        public void WriteLine(string str)
        {
            Console.WriteLine(str);
        }
    }

    /// <summary>
    /// Discards every line.
    /// </summary>
    public class DevNullLogWriter : ILogWriter
    {
        public void WriteLine(string str)
        {
        }
    }
}
