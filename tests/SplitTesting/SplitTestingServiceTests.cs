/*
 * Tests SplitTestingService with in-memory fakes for variant storage, random numbers and remote
 * experiment data. Each test builds a service with the business-offer and web-offer split tests,
 * initializes it and checks the group each test lands in. FixedRandom fixes the roll and records
 * each upper bound. Together, the cases cover first-time rolls, reuse of stored groups, remote
 * forcing and remote weights. Dispose clears the static SplitTests registry because one test
 * installs a service there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SplitTesting;
using SplitTesting.Tests;
using Toggling.Experiments;
using Xunit;

namespace Tests.SplitTesting
{
    /// <summary>
    /// Dictionary-backed variant store. Load uses the indexer and throws on a missing key, so
    /// ValueExists must be checked first.
    /// </summary>
    public class MemoryVariantStorage : IVariantStorage
    {
        public readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        public void Save(string key, string value) => Values[key] = value;
        public string Load(string key) => Values[key];
        public bool ValueExists(string key) => Values.ContainsKey(key);
    }

    public class FixedRandom : IRandom
    {
        private readonly int _value;
        public FixedRandom(int value) { _value = value; }
        public readonly List<int> Maxima = new List<int>();
        /// <summary>
        /// Returns the fixed value capped at max - 1, so a roll stays below the exclusive upper
        /// bound. Every max is recorded, showing how many weight units each roll spread over.
        /// </summary>
        public int Next(int min, int max) { Maxima.Add(max); return Math.Min(_value, max - 1); }
    }

    public class Variant : IExperimentVariantsData
    {
        public string Name { get; set; }
        public int Weight { get; set; }
    }

    public class Distribution : IExperimentDistributionData<IExperimentVariantsData>
    {
        public string ForcedVariantName { get; set; }
        public string Name { get; set; }
        public IExperimentVariantsData[] VariantModels { get; set; }
    }

    /// <summary>
    /// Returns only distributions whose Name is among the requested experiment names.
    /// </summary>
    public class RemoteExperiments : IRemoteExperimentsProvider<IExperimentVariantsData>
    {
        public readonly List<IExperimentDistributionData<IExperimentVariantsData>> Distributions = new List<IExperimentDistributionData<IExperimentVariantsData>>();
        public IList<IExperimentDistributionData<IExperimentVariantsData>> GetDistributions(params string[] experimentNames)
            => Distributions.Where(d => experimentNames.Contains(d.Name)).ToList();
    }

    public class SplitTestingServiceTests : IDisposable
    {
        readonly MemoryVariantStorage _storage = new MemoryVariantStorage();
        readonly RemoteExperiments _remote = new RemoteExperiments();

        /// <summary>
        /// Both split tests must be added before Initialize, since adding afterwards is refused.
        /// </summary>
        SplitTestingService NewService(IRandom random)
        {
            var service = new SplitTestingService(_storage, _remote, random);
            service.AddSplitTest<BusinessOfferSplitTest>();
            service.AddSplitTest<WebOfferSplitTest>();
            return service;
        }

        /// <summary>
        /// Resets the static registry that one test fills through InitWith, so no service leaks
        /// into other tests.
        /// </summary>
        public void Dispose() => SplitTests.Clear();

        [Fact]
        public void Rolls_each_test_stores_its_group_and_a_second_service_reuses_it()
        {
            var rolled = new List<ISplitTest>();
            // A roll of 1 picks the second of two equally weighted groups, which is expected to be
            // Disabled for both tests.
            var first = NewService(new FixedRandom(1));
            first.SplitTestRolledFirstTime += rolled.Add;
            first.Initialize();

            Assert.Equal(2, rolled.Count);
            Assert.Same(BusinessOfferSplitTest.Groups.Disabled, first.GetSplitTest<BusinessOfferSplitTest>().CurrentGroup);
            // Each group is saved under the test's storage key, which is what the second service
            // reads.
            Assert.Equal("Disabled", _storage.Values["businessOffer"]);
            Assert.Equal("Disabled", _storage.Values["webOffer"]);
            Assert.True(first.WasRolled<WebOfferSplitTest>());

            rolled.Clear();
            // A roll of 0 would pick Enabled, so the Disabled group proves the stored value was
            // reused. The empty rolled list shows no first-time roll happened.
            var second = NewService(new FixedRandom(0));
            second.SplitTestRolledFirstTime += rolled.Add;
            second.Initialize();
            Assert.Empty(rolled);
            Assert.Same(WebOfferSplitTest.Groups.Disabled, second.GetSplitTest<WebOfferSplitTest>().CurrentGroup);
        }

        [Fact]
        public void A_group_forced_remotely_wins_over_the_stored_one_and_finishes_the_test()
        {
            _storage.Save("webOffer", "Disabled");
            // The remote distribution is named "WebOffer", while the stored group uses the key
            // "webOffer".
            _remote.Distributions.Add(new Distribution { Name = "WebOffer", ForcedVariantName = "Enabled" });
            var finished = new List<ISplitTest>();
            var service = NewService(new FixedRandom(0));
            service.SplitTestFinished += finished.Add;
            service.Initialize();

            // Forcing a group raises SplitTestFinished once, replaces the stored Disabled group
            // and writes Enabled back to storage.
            Assert.IsType<WebOfferSplitTest>(Assert.Single(finished));
            Assert.Same(WebOfferSplitTest.Groups.Enabled, service.GetSplitTest<WebOfferSplitTest>().CurrentGroup);
            Assert.Equal("Enabled", _storage.Values["webOffer"]);
        }

        [Fact]
        public void Remote_weights_are_honoured()
        {
            _remote.Distributions.Add(new Distribution
            {
                Name = "BusinessOffer",
                VariantModels = new IExperimentVariantsData[] { new Variant { Name = "Enabled", Weight = 0 }, new Variant { Name = "Disabled", Weight = 3 } }
            });
            var random = new FixedRandom(0);
            var service = NewService(random);
            service.Initialize();

            Assert.Same(BusinessOfferSplitTest.Groups.Disabled, service.GetSplitTest<BusinessOfferSplitTest>().CurrentGroup);
            Assert.Same(WebOfferSplitTest.Groups.Enabled, service.GetSplitTest<WebOfferSplitTest>().CurrentGroup);
            // The business roll spans 0 + 3 = 3 weight units, and a roll of 0 lands in Disabled
            // because Enabled has zero weight. The web test has no remote data, spans 2 and takes
            // Enabled.
            Assert.Equal(new[] { 3, 2 }, random.Maxima);
        }

        [Fact]
        public void Expressions_answer_from_the_service_given_to_SplitTests()
        {
            var service = NewService(new FixedRandom(0));
            service.Initialize();
            SplitTests.InitWith(service);

            Assert.True(SplitTests.Get<WebOfferSplitTest>().AddedAndRolledWith(WebOfferSplitTest.Groups.Enabled));
            Assert.False(SplitTests.Get<WebOfferSplitTest>().AddedAndRolledWith(WebOfferSplitTest.Groups.Disabled));
            // A split test never added to the service reports Added as false.
            Assert.False(SplitTests.Get<LinkFieldFoundlingSplitTest>().Added());
            Assert.True(SplitTestGroup.None == SplitTestGroup.None);
        }

        [Fact]
        public void Adding_after_initialization_is_refused()
        {
            var service = NewService(new FixedRandom(0));
            service.Initialize();
            // Adding a split test after Initialize throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => service.AddSplitTest<LinkFieldFoundlingSplitTest>());
        }
    }
}
