/*
 * Tests for the Common.Tools library. UriChecker's chained checks collect every failed rule into
 * one message instead of stopping at the first failure. CrashSender is sent two exceptions, and
 * only the first is posted, to the staging crash server. The last two tests read an embedded
 * resource and watch a named system semaphore being released.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Common.Tools;
using Common.Tools.Crashes;
using Common.Tools.ResourceHelpers;
using Common.Tools.SplashScreen;
using Common.Tools.TestObjects;
using Common.Tools.Utils;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.CommonTools
{
    public class CommonToolsTests
    {
        [Fact]
        public void UriChecker_passes_a_good_uri_and_gathers_the_errors_of_a_bad_one()
        {
            // Every rule in this chain holds, including an int value for id and the exact pair of
            // parameter names, so the result reads just "Success".
            var good = UriChecker.CheckUri("https://shop.example/buy?id=42&lang=en")
                .IsHttps().HasHost("shop.example").HasPath("/buy")
                .HasParam("id", With.IntValue()).HasParam("lang", With.Value("en")).HasParams(new[] { "id", "lang" });
            Assert.True(good.IsSuccess);
            Assert.Equal("Success", good.ToString());

            // The URI breaks four rules, one per check in the chain: the scheme is http, the host
            // is wrong, id=x is not an int, and lang is absent. The expected message lists them in
            // the order they were chained, one per line, after a header that quotes the URI.
            var bad = UriChecker.CheckUri("http://other.example/sell?id=x")
                .IsHttps().HasHostOneOf(new[] { "shop.example" }).HasParam("id", With.IntValue()).HasParam("lang");
            Assert.False(bad.IsSuccess);
            Assert.Equal("Uri [http://other.example/sell?id=x] match fail:\n" +
                         "Scheme should be https but http found\n" +
                         "Host should be one of [shop.example] but other.example found\n" +
                         "Param id should has int value\n" +
                         "Param lang not found", bad.ToString());

            // A string that is not a URI still lets the chain run to its end and yields a failure
            // instead of throwing.
            var malformed = UriChecker.CheckUri("not a uri").IsHttps().HasParam("id");
            Assert.False(malformed.IsSuccess);
        }

        class CountingSpy : HttpClientHandlerSpy
        {
            public readonly List<string> Bodies = new List<string>();
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // The body is read before the call goes on to the base spy, which still answers it
                // and holds RequestedUri, checked below.
                Bodies.Add(request.Content.ReadAsStringAsync().Result);
                return base.SendAsync(request, cancellationToken);
            }
        }

        class Staging : IEnvironmentProvider
        {
            public ApplicationEnvironment GetEnvironment() => ApplicationEnvironment.Staging;
        }

        [Fact]
        public void CrashSender_posts_the_report_once()
        {
            var spy = new CountingSpy();
            // The Staging provider is what makes the report go to the staging crash host asserted
            // on the last line.
            var sender = new CrashSender(new HttpClient(spy), "user-1", "App", "1.2", new Staging());
            sender.Send(new InvalidOperationException("boom"));
            sender.Send(new InvalidOperationException("again"));

            // Assert.Single shows that the second Send posted nothing.
            var json = JObject.Parse(Assert.Single(spy.Bodies));
            Assert.Equal("user-1", (string)json["UserId"]);
            Assert.Equal("Auto", (string)json["CrashType"]);
            Assert.Contains("boom", (string)json["Report"]);
            Assert.StartsWith("https://staging-crashreport.", spy.RequestedUri.ToString());
        }

        [Fact]
        public void AssemblyResourceProvider_reads_an_embedded_resource()
        {
            // Greeting.txt must be embedded in this test assembly for the lookup to find it.
            var text = new AssemblyResourceProvider().GetContent(Assembly.GetExecutingAssembly(), "Greeting.txt");
            Assert.Equal("Hello from an embedded resource", text.Trim());
        }

        [Fact]
        public void SplashScreenFinalyzer_releases_the_named_semaphore()
        {
            // The semaphore starts at count 0, so WaitOne succeeds only if the finalizer released
            // it under this same name. Otherwise it fails after one second.
            using (var semaphore = new Semaphore(0, 1, @"Global\DravotoVC"))
            {
                SplashScreenFinalyzer.ForFvc.ReleaseSplashScreenSemaphore();
                Assert.True(semaphore.WaitOne(1000));
            }
        }
    }
}
