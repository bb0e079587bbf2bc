/*
 * Runs ffmpeg.exe as a child process with a caller-formatted command line and waits for it to
 * finish. A nonzero exit code is turned into an error report plus an exception. The static
 * constructor locates the executable once; if that fails, every Start reports and throws through
 * ThrowIfInvalidParameters. Output and error lines are gathered by event handlers into
 * per-instance buffers, which Start clears first, so the logged text belongs to the latest run of
 * that instance.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using DownloaderCommon;
using NLog;

namespace DownloaderCommon {
    public class FfmpegHelper : IFfmpegHelper {
        private readonly StringBuilder _standardOutput = new StringBuilder();
        private readonly StringBuilder _standardError = new StringBuilder();

        private static readonly Logger _logger;
        private static readonly string _ffmpegExePath;
        /// <summary>
        /// Set only when neither candidate exists, so the failure report can list the paths that
        /// were tried.
        /// </summary>
        private static string[] _directoriesWeSearchingFfmpeg;

        static FfmpegHelper() {
            _logger = LogManager.GetCurrentClassLogger();
            try {
                _ffmpegExePath = GetFfmpegFilename();
            }
            catch (Exception e) {
                _logger.Info("Exception occured while finding ffmpeg.exe: " + e);
            }
        }

        /// <summary>
        /// Prefers FmLib\ffmpeg.exe next to the assembly, then ffmpeg.exe under COM\1.1 three
        /// levels up. It returns a full file path, not a folder as CurlHelper's lookup does.
        /// </summary>
        private static string GetFfmpegFilename() {
            string assemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            string newFfmpegPath = Path.Combine(assemblyPath, @"FmLib\ffmpeg.exe");
            string oldFfmpegPath = Path.Combine(assemblyPath , "..\\..\\..\\COM\\1.1\\ffmpeg.exe");
            
            if (File.Exists(newFfmpegPath))
                return newFfmpegPath;
            
            if (File.Exists(oldFfmpegPath))
                return oldFfmpegPath;

            _directoriesWeSearchingFfmpeg = new[] {
                newFfmpegPath,
                oldFfmpegPath,
            };
            
            throw new FileNotFoundException("Failed to find ffmpeg.exe");
        }

        /// <summary>
        /// The command line goes through string.Format, so literal braces in format must be
        /// doubled, {{ for {.
        /// </summary>
        public void Start(string format, params object[] arguments) {
            _standardOutput.Clear(); 
            _standardError.Clear();
            
            ThrowIfInvalidParameters();

            var ffmpegProcess = new Process {
                StartInfo = new ProcessStartInfo {
                    FileName = _ffmpegExePath,
                    Arguments = string.Format(format, arguments),
                    CreateNoWindow = true,
                    RedirectStandardError = true,
                    RedirectStandardOutput = true,
                    UseShellExecute = false
                }
            };

            ffmpegProcess.ErrorDataReceived += FfmpegProcessOnErrorDataReceived;
            ffmpegProcess.OutputDataReceived += FfmpegProcessOnOutputDataReceived;
            ffmpegProcess.Start();
            ffmpegProcess.BeginOutputReadLine();
            ffmpegProcess.BeginErrorReadLine();
            
            // The parameterless WaitForExit also waits for the asynchronous output and error
            // handlers to reach end of stream, so both buffers are complete when read below.
            ffmpegProcess.WaitForExit();

            if (ffmpegProcess.ExitCode != 0) {
                var outputLog = _standardOutput.ToString();
                var errorLog = _standardError.ToString();
                // The exit code is passed where Report expects a line number.
                ErrorReporter.ErrorReporter.Report(outputLog + "\r\n" + errorLog, "FFMPEGERROR.cpp", ffmpegProcess.ExitCode.ToString());
                throw new InvalidProgramException("Ffmpeg exe return code : " + ffmpegProcess.ExitCode);
            }
        }

        private void FfmpegProcessOnOutputDataReceived(object sender, DataReceivedEventArgs dataReceivedEventArgs) {
            _standardOutput.AppendLine(dataReceivedEventArgs.Data);
        }

        private void FfmpegProcessOnErrorDataReceived(object sender, DataReceivedEventArgs dataReceivedEventArgs) {
            _standardError.AppendLine(dataReceivedEventArgs.Data);
        }

        private static void ThrowIfInvalidParameters() {
            if (_ffmpegExePath == null) {
                if (_directoriesWeSearchingFfmpeg != null) {
                    // Lists the tried paths one per line, writing Path not found for a null
                    // earlier entry.
                    ErrorReporter.ErrorReporter.Report("fail to find ffmpeg.exe\r\n" + _directoriesWeSearchingFfmpeg.Aggregate((s1, s2) =>  (s1 ?? "Path not found") + "\r\n" + s2), "FFMPEGERROR", "1");
                }
                else {
                    ErrorReporter.ErrorReporter.Report("fail to find ffmpeg.exe", "FFMPEGERROR", "1");
                }
                throw new InvalidProgramException("Failed to find ffmpeg.exe");
            }
        }
    }
}
