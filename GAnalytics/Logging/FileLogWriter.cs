/*
 * Appends each log entry to a file, creating the file first if it is absent. Every entry is
 * followed by an empty line, so entries in the file are separated by blank lines.
 */
using System.IO;

namespace GAnalytics.Logging
{
    public class FileLogWriter : ILogWriter
    {
        private readonly string _filePath;

        public FileLogWriter(string filePath)
        {
            _filePath = filePath;
        }

        public void WriteLine(string str)
        {
            if (!File.Exists(_filePath))
                File.Create(_filePath).Dispose();
            
            File.AppendAllLines(_filePath, new[] {str, string.Empty});
        }
    }
}
