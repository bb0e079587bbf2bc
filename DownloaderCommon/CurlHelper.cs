/*
 * Runs a bundled curl.exe as a child process to fetch one URL with the given cookies and returns
 * whatever curl wrote to standard output. The static constructor finds the curl folder once per
 * process, and Start uses it both for the executable and as the working directory. Start builds
 * the command line from the cookie argument, the quoted URL and an optional cookie-jar switch.
 * Values are escaped for the Windows command-line parser before they are put in quotes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using DownloaderCommon;
using NLog;

namespace DownloaderCommon {
    public class CurlHelper : ICurlHelper {
        /// <summary>
        /// Ten seconds, converted to the int milliseconds that WaitForExit takes.
        /// </summary>
        private readonly int _curlProcessWaitingTimeMilliseconds = (int) TimeSpan.FromSeconds(10).TotalMilliseconds;

        private static readonly Logger _logger;
        private static readonly string _curlExePath;

        /// <summary>
        /// If curl.exe is not found, the exception is only logged and _curlExePath stays null, so
        /// Start then throws when it combines the path.
        /// </summary>
        static CurlHelper() {
            _logger = LogManager.GetCurrentClassLogger();
            try {
                _curlExePath = GetCurlExePath();
            }
            catch (Exception e) {
                _logger.Info("Exception occured while finding curl.exe: " + e);
            }
        }

        public string Start(string url, CookieCollection cookieCollection, bool isPrintCookiesToOut = false) {
            // With --cookie-jar -, curl writes the cookies it holds to standard output, so they
            // come back in the same returned string.
            string arguments = isPrintCookiesToOut ? "--cookie-jar -" : string.Empty;

            // cacert.pem is relative and resolves against WorkingDirectory, which is the curl
            // folder.
            var curlProcess = new Process
                {StartInfo = new ProcessStartInfo {
                    FileName = Path.Combine(_curlExePath, "curl.exe"),
                    Arguments = string.Format("--cacert cacert.pem {0} {1} {2}", GenerateCookiesArguments(cookieCollection), QuoteArgument(url), arguments),
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true,
                    WorkingDirectory = _curlExePath
                }};

            using (curlProcess) {
                curlProcess.Start();
                // Drains the error stream, so curl never blocks on a full pipe.
                curlProcess.BeginErrorReadLine();
                // Reading stdout to the end before waiting keeps curl from blocking on a full
                // output pipe.
                var output = curlProcess.StandardOutput.ReadToEnd();

                curlProcess.WaitForExit(_curlProcessWaitingTimeMilliseconds);

                // A nonzero exit code becomes an exception, so the caller never gets output from a
                // failed request.
                if (curlProcess.ExitCode != 0) {
                    throw new Exception(
                        string.Format("Curl request failed with exit code: {0}", curlProcess.ExitCode));
                }

                return output;
            }
        }

        /// <summary>
        /// Joins all cookies into one quoted argument; for example, a=1 and b=x"y give --cookie
        /// "a=1;b=x\"y;". An empty collection still yields --cookie "".
        /// </summary>
        private string GenerateCookiesArguments(CookieCollection cookieCollection) {
            return
                cookieCollection.Cast<Cookie>()
                    .Aggregate("--cookie \"", (s, cookie) => s + string.Format("{0}={1};", EscapeArgument(cookie.Name), EscapeArgument(cookie.Value))) +
                "\"";
        }

        /// <summary>
        /// Backslashes before a quote are doubled and the quote gets its own backslash. Trailing
        /// backslashes are doubled so that a closing quote added after them stays a delimiter, e.g.
        /// C:\dir\ becomes C:\dir\\. Null is treated as empty.
        /// </summary>
        private static string EscapeArgument(string value) {
            var escaped = Regex.Replace(value ?? string.Empty, "(\\\\*)\"", "$1$1\\\"");
            return Regex.Replace(escaped, "(\\\\+)$", "$1$1");
        }

        private static string QuoteArgument(string value) {
            return "\"" + EscapeArgument(value) + "\"";
        }

        /// <summary>
        /// Returns the first folder holding curl.exe. It checks a shared Curl folder under the
        /// 32-bit Common Program Files, then under the native one, then paths four and five levels
        /// above the assembly folder, and throws FileNotFoundException if none match.
        /// </summary>
        private static string GetCurlExePath() {
            string assemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            var directoriesWeSearchingCurl = new[] {
                string.Format("{0}\\Dravoto Shared\\Curl", Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86)),
                string.Format("{0}\\Dravoto Shared\\Curl", Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles)),
                Path.GetFullPath(Path.Combine(assemblyPath , "..\\..\\..\\..\\Setup\\Common\\bin\\Curl")),
                Path.GetFullPath(Path.Combine(assemblyPath , "..\\..\\..\\..\\..\\Setup\\Common\\bin\\Curl"))
            };


            foreach (string directory in directoriesWeSearchingCurl) {
                if (File.Exists(Path.Combine(directory, "curl.exe")))
                    return directory;
            }

            throw new FileNotFoundException("Failed to find curl.exe");
        }
    }
}
