/*
 * Writes a plain-text report of key = value lines to a fresh numbered file under the common
 * application data folder, one report per file. Report first picks an unused file name through
 * SetCallStackVariable, then writes a header and one numbered line per call-stack line. Any
 * failure in either step is swallowed.
 */
using System;
using System.IO;

namespace DownloaderCommon.ErrorReporter
{
    public class ErrorReporter
    {
        private const string _callStackTraceDirectory = @"Dravoto\DravotoVideoDownloader";

        private static string _callStackTraceUiPath;

        /// <summary>
        /// Picks the first CallStackUI{i}.txt that does not exist yet; with CallStackUI0.txt and
        /// CallStackUI1.txt present, it chooses CallStackUI2.txt. The file is only named here and
        /// is created by Report.
        /// </summary>
        public static void SetCallStackVariable()
        {
            try
            {
                string dirPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    _callStackTraceDirectory);
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }
                string path;
                var i = 0;
                do
                {
                    path = Path.Combine(dirPath, "CallStackUI" + i + ".txt");
                    i++;
                } while (File.Exists(path)); 

                _callStackTraceUiPath = path;
            }
            catch (Exception)
            {
            }
        }

        public static void Report(string report, string filename, string linenumber)
        {
            try
            {
                SetCallStackVariable();
                using (StreamWriter callStackFile = File.CreateText(_callStackTraceUiPath))
                {
                    callStackFile.WriteLine("FileName = {0}", filename);
                    callStackFile.WriteLine("Line = {0}", linenumber);
                    callStackFile.WriteLine("CodeType = Managed");
                    callStackFile.WriteLine("CrashThreadId = {0}", 666);
                    callStackFile.WriteLine("[CallStack]");
                    // Splits only on CRLF and drops empty lines, and single quotes become spaces
                    // in each written line.
                    var lines = report.Split(new[] {"\r\n"}, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < lines.Length; ++i)
                    {
                        callStackFile.WriteLine("UICallStackLine{0} = {1} ", i, lines[i].Replace('\'', ' '));
                    }
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
