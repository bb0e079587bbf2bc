/*
 * Periodically sends a configured HTTP request and logs the response status while started. The
 * timer calls Defibrillation every HeartBeatInterval. Start and Stop only switch the timer, so the
 * first request goes out one full interval after Start.
 */
using System;
using System.Net.Http;
using System.Timers;
using AlvaLin;
using NLog;
using Timer = System.Timers.Timer;

namespace DownloaderCommon {
    class HeartBeatMaintainer {
        private readonly HeartBeatInfo _heartBeatInfo;
        private readonly Timer _heartBeatTimer;
        private readonly HttpClient _httpClient;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public HeartBeatMaintainer(HeartBeatInfo heartBeatInfo) {
            _heartBeatInfo = heartBeatInfo;
            _heartBeatTimer = new Timer(_heartBeatInfo.HeartBeatInterval.TotalMilliseconds);
            _heartBeatTimer.Elapsed += Defibrillation;
            _httpClient = new HttpClient();
            // Each heartbeat request may take at most ten seconds.
            _httpClient.Timeout = TimeSpan.FromSeconds(10);
        }

        private void Defibrillation(object sender, ElapsedEventArgs elapsedEventArgs) {
            var httpRequestMessage = new HttpRequestMessage {
                RequestUri = _heartBeatInfo.HeartBeatUrl, 
                Method = _heartBeatInfo.HttpRequestMethod,
                Content = new StringContent(_heartBeatInfo.HeartBeatData)
            };

            // Blocks the timer thread until the response arrives; a timeout or network failure
            // surfaces as an exception from Result before anything is logged.
            var response = _httpClient.SendAsync(httpRequestMessage).Result;

            Logger.Info(string.Format("HeartBeat defibrilation | {0} | {1}", response.StatusCode, _heartBeatInfo.HeartBeatUrl));
        }

        public void Start() {
            Logger.Info("HeartBeat defibrilation was activated");
            _heartBeatTimer.Start();
        }

        public void Stop() {
            Logger.Info("HeartBeat defibrilation was deactivated");
            _heartBeatTimer.Stop();
        }
    }
}
