/*
 * Checks the toggle and experiment plumbing: build-config and incomplete-feature switches read
 * through static IsEnabled lookups, the enum-backed VariantConverter, and
 * PricesByPayabilityRateExperiment driven by a fake rate provider. In the first payability test,
 * two experiment instances share one MemoryVariantStorage, so the second instance sees the rate
 * the first one stored.
 */
using System;
using System.Threading.Tasks;
using Tests.SplitTesting;
using Toggling;
using Toggling.Experiments;
using Toggling.Experiments.PricesByPayabilityRateExperiment;
using Xunit;

namespace Tests.TogglingExperiments
{
    public class TogglingTests
    {
        [Fact]
        public void Configuration_and_incomplete_features_give_each_toggles_value()
        {
            // Compares against the toggle instance's own IsEnabled rather than a fixed value, so
            // this assertion holds whichever value the build gives FoundlingBuildConfigToggle.
            Assert.Equal(new FoundlingBuildConfigToggle().IsEnabled, Configuration.IsEnabled<FoundlingBuildConfigToggle>());
            Assert.False(Configuration.IsEnabled<DownloadEnabledBuildConfigToggle>());
            Assert.False(Configuration.IsEnabled<FreeFvcConfigToggle>());
            Assert.False(IncompleteFeatures.IsEnabled<PaddleEmergencyFeature>());
            Assert.False(IncompleteFeatures.IsEnabled<PlaylistsDownloadFeature>());
        }

        [Fact]
        public void VariantConverter_converts_both_ways_and_refuses_unknown_names()
        {
            // ToString yields the member name, and TryParseString accepts names only: the digit
            // string "7" is expected to be refused rather than read as an underlying value.
            var converter = new VariantConverter<AbExperimentValues>();
            Assert.Equal("B", converter.ToString(AbExperimentValues.B));
            Assert.True(converter.TryParseString("A", out var parsed));
            Assert.Equal(AbExperimentValues.A, parsed);
            Assert.False(converter.TryParseString("7", out _));
            // The type argument must be accepted by the converter; int is rejected at construction
            // time, not on first use.
            Assert.Throws<InvalidOperationException>(() => new VariantConverter<int>());
        }

        /// <summary>
        /// Fake provider that reports its result through events only, from a thread-pool
        /// continuation about 50 ms after DetermineRateAsync returns, so the experiment really has
        /// to wait.
        /// </summary>
        class RateProvider : IPayabilityRateProvider
        {
            public event PayabilityRateEventHandler RateDetermined;
            public event PayabilityRateFailEventHandler RateDeterminationFailed;
            /// <summary>
            /// Chooses which of the two events fires: true raises RateDeterminationFailed, false
            /// raises RateDetermined with "high".
            /// </summary>
            public bool Fail;
            /// <summary>
            /// The returned Task is discarded, so nothing can await it; callers learn the outcome
            /// solely from the events.
            /// </summary>
            public void DetermineRateAsync() => Task.Delay(50).ContinueWith(_ =>
            {
                if (Fail) RateDeterminationFailed?.Invoke(); else RateDetermined?.Invoke("high");
            });
        }

        [Fact]
        public void Payability_experiment_waits_for_the_rate_then_keeps_it()
        {
            var storage = new MemoryVariantStorage();
            var first = new PricesByPayabilityRateExperiment(new RateProvider(), storage);
            first.InitializeAsync();
            // Storage is empty, so this is a first launch, and that is already known right after
            // InitializeAsync, before the rate has arrived.
            Assert.True(first.IsFirstLaunched);
            // Blocks until the delayed event has fired; reading Variant before this could race the
            // 50 ms delay.
            first.WaitForInitialization();
            Assert.Equal("high", first.Variant);
            // The rate is persisted under the key "payabilityRate", which is what the second
            // instance below reads back.
            Assert.Equal("high", storage.Values["payabilityRate"]);

            // Reuses the filled storage with a failing provider and never waits: the stored "high"
            // must be available synchronously, and the provider failure must not override it.
            var second = new PricesByPayabilityRateExperiment(new RateProvider { Fail = true }, storage);
            second.InitializeAsync();
            Assert.False(second.IsFirstLaunched);
            Assert.Equal("high", second.Variant);
        }

        [Fact]
        public void Payability_experiment_falls_back_when_the_rate_fails_and_demands_initialization()
        {
            var failed = new PricesByPayabilityRateExperiment(new RateProvider { Fail = true }, new MemoryVariantStorage());
            failed.InitializeAsync();
            failed.WaitForInitialization();
            // A failed rate with empty storage leaves the fallback variant "undefined".
            Assert.Equal("undefined", failed.Variant);

            var uninitialized = new PricesByPayabilityRateExperiment(new RateProvider(), new MemoryVariantStorage());
            // Reading Variant before InitializeAsync has been called throws instead of returning a
            // default.
            Assert.Throws<InvalidOperationException>(() => uninitialized.Variant);
        }
    }
}
