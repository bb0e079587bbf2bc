/*
 * Builds a JSON crash report from an exception plus the user, app name and version given at
 * construction, and posts it to a staging or production endpoint. Send serializes the report
 * through ExtractData, marks the instance as used, then waits on the post. ReportsUrl picks the
 * endpoint on every call from the environment provider, so each instance sends at most one report.
 */
using System;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;

namespace Common.Tools.Crashes
{
    public class CrashSender
    {
        private string ReportsUrl
        {
            get
            {
                // A null provider makes the comparison false, so production is used; only an
                // explicit Staging result selects the staging address.
                return _environmentProvider?.GetEnvironment() == ApplicationEnvironment.Staging ? 
                    StagingReportsUrl : 
                    ProductionReportsUrl;
            }
        }

        public static string StagingReportsUrl { get; set; } = @"https://staging-crashreport.vendor.example/reports.php";
        public static string ProductionReportsUrl { get; set; } = @"https://crashreport.vendor.example/reports.php";

        private readonly HttpClient _httpClient;
        private readonly string _userId;
        private readonly string _appName;
        private readonly string _appVersion;
        private readonly IEnvironmentProvider _environmentProvider;

        private bool _crashWasSent = false;

        public CrashSender(HttpClient httpClient, string userId, string appName, string appVersion, IEnvironmentProvider environmentProvider)
        {
            _httpClient = httpClient;
            _userId = userId;
            _appName = appName;
            _appVersion = appVersion;
            _environmentProvider = environmentProvider;
        }

        string ExtractData(Exception exception)
        {
            dynamic expando = new System.Dynamic.ExpandoObject();        
            
            expando.UserId = _userId;          
            expando.AppName = _appName;
            expando.AppVersion = _appVersion;
            expando.CrashType = CrashType.Auto.ToString();
            expando.Report = exception.ToString();

            return JsonConvert.SerializeObject(expando);
        }

        public void Send(Exception exception)
        {
            if (_crashWasSent)
            {
                return;
            }
            var extractData = ExtractData(exception);
            // The flag is set before posting, so any later call is skipped even if this post fails
            // or times out.
            _crashWasSent = true;
            var content = new StringContent(extractData, Encoding.UTF8, "application/json");
            // Waits at most 5000 ms; on timeout the post keeps running and Send returns without
            // looking at the response.
            _httpClient.PostAsync(ReportsUrl, content).Wait(5000);
        }
    }
}
