/*
 * Releases a named semaphore in the Global namespace, which is visible across sessions, so another
 * process waiting on it can proceed. Each static For property builds a fresh instance holding one
 * fixed name. ReleaseSplashScreenSemaphore opens that existing semaphore, increments it once and
 * closes the handle.
 */
using System;
using System.Threading;
using NLog;

namespace Common.Tools.SplashScreen
{
    public class SplashScreenFinalyzer
    {
        static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly string _semaphoreName;

        SplashScreenFinalyzer(string semaphoreName)
        {
            _semaphoreName = semaphoreName;
        }

        public static SplashScreenFinalyzer ForFvc   { get { return new SplashScreenFinalyzer(@"Global\DravotoVC"); }}
        public static SplashScreenFinalyzer ForFvd   { get { return new SplashScreenFinalyzer(@"Global\DravotoVD"); }}
        public static SplashScreenFinalyzer ForFac   { get { return new SplashScreenFinalyzer(@"Global\DravotoAC"); }}
        public static SplashScreenFinalyzer ForFmb   { get { return new SplashScreenFinalyzer(@"Global\DravotoMB"); }}

        public void ReleaseSplashScreenSemaphore()
        {
            try
            {
                // OpenExisting never creates; if no process made the semaphore, or its count is
                // already at the maximum, the exception is logged and ignored.
                using (var semaphore = Semaphore.OpenExisting(_semaphoreName))
                    semaphore.Release();
            }
            catch (Exception)
            {
                Logger.Warn("Exception occured when opening Semaphore. Semaphore doesn't exist");
            }
        }
    }
}
