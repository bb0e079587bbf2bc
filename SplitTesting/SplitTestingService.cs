/*
 * Assigns each registered split test one of its declared groups and keeps that choice in variant
 * storage across runs. Test types are queued and checked by AddSplitTest. Initialize then creates
 * one instance per type, validates it, fetches remote distributions for all identifiers in one
 * call and gives each test a group. A remote forced variant wins over a stored group, and a stored
 * group wins over a new weighted roll that uses the remote weights or the test's defaults. Every
 * lookup except WasRolled throws until Initialize has completed, and Initialize throws if it
 * already completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SplitTesting.Extensions;
using Toggling.Experiments;

// ReSharper disable once CheckNamespace

namespace SplitTesting
{
    /// <summary>
    /// Implemented by a split test to supply its own starting weights, which are used only when the
    /// remote data yields no weights for that test.
    /// </summary>
    public interface IDefaultDistribution
    {
        Dictionary<SplitTestGroup, int> DefaultDistribution { get; }
    }

    public class SplitTestingService : ISplitTestingService
    {
        private readonly IVariantStorage _storage;
        private readonly IRemoteExperimentsProvider<IExperimentVariantsData> _distributionService;
        private readonly IRandom _random;
        /// <summary>
        /// Types queued by AddSplitTest; Initialize turns each into an instance in _splitTests,
        /// which the lookups read.
        /// </summary>
        private readonly List<Type> _splitTestTypes = new List<Type>();
        private readonly List<ISplitTest> _splitTests = new List<ISplitTest>();

        /// <summary>
        /// All three fire during Initialize: RolledFirstTime when no group was stored, Finished
        /// when a remote forced variant picked the group, and Initialized for every test after its
        /// group is saved.
        /// </summary>
        public event Action<ISplitTest> SplitTestRolledFirstTime;
        public event Action<ISplitTest> SplitTestFinished;
        public event Action<ISplitTest> SplitTestInitialized;
        private bool _isInitialized;

        public SplitTestingService(IVariantStorage storage,
                                   IRemoteExperimentsProvider<IExperimentVariantsData> distributionService,
                                   IRandom random)
        {
            _storage = storage ?? throw new ArgumentNullException(nameof(storage));
            _distributionService = distributionService ??
                                   throw new ArgumentNullException(nameof(distributionService));
            _random = random ?? throw new ArgumentNullException(nameof(random));
        }

        /// <summary>
        /// Validating the nested Groups type here makes a bad declaration fail at registration
        /// rather than during Initialize.
        /// </summary>
        public void AddSplitTest<T>() where T : class, ISplitTest, new()
        {
            if (_isInitialized)
                throw new InvalidOperationException("Tests should be added before initialization");
            CheckIfGroupsDeclaredForType(typeof(T));
            _splitTestTypes.Add(typeof(T));
        }

        private void CheckIfGroupsDeclaredForType(Type test)
        {
            // The test type must declare a nested Groups type. Each public static field in it must
            // hold a SplitTestGroup whose GroupName equals the field name; for example, a field
            // Control must hold a group named Control.
            var groupsType = test.GetNestedType("Groups");
            if (groupsType == null)
                throw new Exception($"Test {test.Name} doesn't contain Groups nested type");
            var fields = groupsType.GetFields(BindingFlags.Static | BindingFlags.Public);

            foreach (var info in fields)
            {
                if (!(info.GetValue(null) is SplitTestGroup))
                    throw new Exception($"{test.Name} Groups field {info.Name} is not {nameof(SplitTestGroup)}");
                if (info.Name != ((SplitTestGroup) info.GetValue(null)).GroupName)
                    throw new Exception(
                        $"{test.Name} Groups field's name {info.Name} is not equal to GroupName property of {nameof(SplitTestGroup)} class");
            }
        }

        public T GetSplitTest<T>() where T : class, ISplitTest, new()
        {
            EnsureInitialized();
            var splitTest = _splitTests.OfType<T>().FirstOrDefault();
            if (splitTest == null)
            {
                throw new ArgumentException($"Tests is not contains {typeof(T)}!");
            }

            return splitTest;
        }

        public bool WasAdded<T>() where T : class, ISplitTest, new()
        {
            EnsureInitialized();
            return _splitTests.OfType<T>().Any();
        }

        /// <summary>
        /// Unlike the other lookups, this works before Initialize: it builds a throwaway instance
        /// only to read its StorageKey and asks storage whether a group was saved under that key.
        /// </summary>
        public bool WasRolled<T>() where T : class, ISplitTest, new()
        {
            var sampleTestInstance = (ISplitTest) Activator.CreateInstance(typeof(T));
            return _storage.ValueExists(sampleTestInstance.StorageKey);
        }

        public void Initialize()
        {
            if (_isInitialized)
                throw new InvalidOperationException("Already initialized");

            // Each registered type is instantiated once. Its declared groups must all appear in
            // TestGroups, and its identifier, storage key and payment parameters identifier must
            // pass the allowed-character check.
            foreach (var splitTestType in _splitTestTypes)
            {
                var splitTest = (ISplitTest) Activator.CreateInstance(splitTestType);
                CheckIfAllDeclaredGroupsExistInTestGroupsProperty(splitTest);
                CheckIfIdentifiersContainOnlyProperChars(splitTest);

                _splitTests.Add(splitTest);
            }

            // One remote request covers all test identifiers, and the resulting array is shared by
            // every test's initialization.
            var distributions = _distributionService.GetDistributions(
                    _splitTests.Select(t => t.Identifier).ToArray())
                .ToArray();

            foreach (var splitTest in _splitTests)
            {
                InitializeSplitTest(distributions, splitTest);
            }

            // Set last, so lookups stay blocked until every test has been given a group.
            _isInitialized = true;
        }

        internal static void ThrowBadCharacters(string propertyName, string value)
        {
            throw new Exception($"Test {propertyName} {value} contains bad characters, book a discussion please");
        }

        private void EnsureInitialized()
        {
            if (!_isInitialized) throw new InvalidOperationException("SplitTestingService is not initialized");
        }

        private void CheckIfIdentifiersContainOnlyProperChars(ISplitTest test)
        {
            if (!test.Identifier.ContainsOnlyAllowedCharacters()) ThrowBadCharacters(nameof(test.Identifier), test.Identifier);
            if (!test.StorageKey.ContainsOnlyAllowedCharacters()) ThrowBadCharacters(nameof(test.StorageKey), test.StorageKey);
            if (!test.PaymentParametersIdentifier.ContainsOnlyAllowedCharacters())
                ThrowBadCharacters(nameof(test.PaymentParametersIdentifier), test.PaymentParametersIdentifier);
        }

        private void CheckIfAllDeclaredGroupsExistInTestGroupsProperty(ISplitTest splitTest)
        {
            var groupsType = splitTest.GetType().GetNestedType("Groups");
            var fields = groupsType.GetFields(BindingFlags.Static | BindingFlags.Public);
            if (!fields.All(info => splitTest.TestGroups.Contains(info.GetValue(null))))
                throw new Exception($"{splitTest.GetType().Name} TestGroups doesn't contain all declared groups");
        }

        /// <summary>
        /// Chooses the group in priority order: a remote forced variant, then the group saved in
        /// storage, then a weighted roll.
        /// </summary>
        private void InitializeSplitTest(IExperimentDistributionData<IExperimentVariantsData>[] distributions,
                                         ISplitTest splitTest)
        {
            SplitTestGroup group;

            var wasFinishedNow = false;
            var wasStartedNow = false;

            if (TryGetForcedGroup(splitTest, distributions, out var forcedGroup))
            {
                group = forcedGroup;
                wasFinishedNow = true;
            }
            else
            {
                // A stored name that matches no current group yields null here, and that null
                // reaches the TestGroups check below.
                if (_storage.ValueExists(splitTest.StorageKey))
                    group = splitTest.TestGroups.FirstOrDefault(x => x.GroupName == _storage.Load(splitTest.StorageKey));
                else
                {
                    var distribution = GetDistributionFor(splitTest, distributions);
                    // An empty map, from a missing remote entry or from no variant names matching
                    // a group, falls back to the default weights.
                    if (!distribution.Any()) distribution = GetDefaultDistribution(splitTest);
                    group = GetRandomGroup(splitTest, new EngagedCroupier<SplitTestGroup>(distribution, _random));
                    wasStartedNow = true;
                }
            }

            // Guards every path, including a stored group name that no longer matches any group.
            if (!splitTest.TestGroups.Contains(group))
                throw new Exception(
                    $"Attempt to initialize test {splitTest.GetType().Name} with group {group?.GroupName} which doesn't exist in TestGroups array");

            splitTest.Init(group);

            if (wasStartedNow)
                SplitTestRolledFirstTime?.Invoke(splitTest);

            if (wasFinishedNow)
                SplitTestFinished?.Invoke(splitTest);

            // Saved on every run, including when forced, so a forced group replaces the stored one
            // and is still loaded from storage after the remote force is removed.
            _storage.Save(splitTest.StorageKey, splitTest.CurrentGroup.GroupName);
            SplitTestInitialized?.Invoke(splitTest);
        }

        private static IDictionary<SplitTestGroup, int> GetDefaultDistribution(ISplitTest splitTest)
        {
            if (splitTest is IDefaultDistribution defaultDistribution)
            {
                return defaultDistribution.DefaultDistribution;
            }

            // Without IDefaultDistribution every group gets weight 1, so each of three groups has
            // one chance in three.
            return splitTest.TestGroups.ToDictionary(group => group, group => 1);
        }

        /// <summary>
        /// Forces a group only when the first remote entry named after the test's Identifier
        /// carries a non-blank variant name that matches a group; an unknown name is ignored.
        /// </summary>
        private bool TryGetForcedGroup(ISplitTest splitTest,
                                       IEnumerable<IExperimentDistributionData<IExperimentVariantsData>> distributions,
                                       out SplitTestGroup splitTestGroup)
        {
            splitTestGroup = null;

            var distribution = distributions.FirstOrDefault(x => x.Name == splitTest.Identifier);

            if (!string.IsNullOrWhiteSpace(distribution?.ForcedVariantName) &&
                splitTest.TestGroups.Any(x => x.GroupName == distribution?.ForcedVariantName))
            {
                splitTestGroup =
                        splitTest.TestGroups.First(x => x.GroupName == distribution?.ForcedVariantName);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the weight map from the remote entry, keeping the weights of variants whose names
        /// match a group and skipping the rest. For example, A:30, B:70, X:5 with groups A and B
        /// gives {A:30, B:70}. A repeated variant name makes Dictionary.Add throw.
        /// </summary>
        private IDictionary<SplitTestGroup, int> GetDistributionFor(ISplitTest splitTest, 
                                                                    IEnumerable<IExperimentDistributionData<IExperimentVariantsData>> distributions)
        {
            var distribution = distributions.FirstOrDefault(x => x.Name == splitTest.Identifier);

            var croupierModel = new Dictionary<SplitTestGroup, int>();

            if (!string.IsNullOrWhiteSpace(distribution?.ForcedVariantName) &&
                splitTest.TestGroups.Any(x => x.GroupName == distribution?.ForcedVariantName))
            {
                var splitTestGroup =
                        splitTest.TestGroups.First(x => x.GroupName == distribution?.ForcedVariantName);
                 
                croupierModel.Add(splitTestGroup, 100);
            }
            else
            {
                if (distribution?.VariantModels != null)
                    foreach (var variantModel in distribution?.VariantModels)
                    {
                        if (splitTest.TestGroups.Any(x => x.GroupName == variantModel.Name))
                        {
                            croupierModel.Add(
                                splitTest.TestGroups.First(x => x.GroupName == variantModel.Name),
                                variantModel.Weight);
                        }
                    }
            }

            return croupierModel;
        }

        /// <summary>
        /// The croupier considers only the TestGroups entries that appear in the weight map with a
        /// positive weight.
        /// </summary>
        private SplitTestGroup GetRandomGroup(ISplitTest splitTest, ICroupier<SplitTestGroup> croupier)
        {
            return croupier.RollTheDice(splitTest.TestGroups.ToList());
        }
    }
}
