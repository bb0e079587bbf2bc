/*
 * Chooses the analytics log writer once per process from the command line. -analyticslog=console
 * writes to the console, and -analyticslog=file writes analyticsLog.txt beside the entry assembly.
 * Anything else discards the log. Later calls return the first choice.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace GAnalytics.Logging
{
    public static class LogWriterFactory
    {
        private static ILogWriter _instance = null;

        public static ILogWriter GetInstance()
        {
            if (_instance == null)
            {
                string[] args = Environment.GetCommandLineArgs();

                // Arguments must match exactly, including case, so a value such as
                // -analyticslog=File matches neither option.
                if (args.Contains("-analyticslog=console"))
                {
                    _instance = new ConsoleLogWriter();
                }
                else if (args.Contains("-analyticslog=file"))
                {
                    string assemblyLocation = Assembly.GetEntryAssembly().Location;
                    string directoryPath = Path.GetDirectoryName(assemblyLocation);

                    string filePath = Path.Combine(directoryPath, "analyticsLog.txt");
                    _instance = new FileLogWriter(filePath);
                }
                else
                {
                    _instance = new DevNullLogWriter();
                }
            }

            return _instance;
        }
    }
}
