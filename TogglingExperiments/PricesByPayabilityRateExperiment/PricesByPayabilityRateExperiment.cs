/*
 * Resolves a string variant once and saves it under a fixed storage key. InitializeAsync must run
 * first. If storage has no value yet, it subscribes to the rate provider's events and asks it to
 * find the rate. Otherwise it loads the stored value. InitializeWith takes the first variant that
 * arrives under a lock, saves it and signals the wait handle that WaitForInitialization blocks on.
 * IsFinished is never assigned, so it stays false.
 */
using System;
using System.Threading;

namespace Toggling.Experiments.PricesByPayabilityRateExperiment
{
    public class PricesByPayabilityRateExperiment : IExperiment<string>
    {
        private const string StorageKey = "payabilityRate";
        private const string DefaultVariant = "undefined";

        private readonly IPayabilityRateProvider _payabilityRateProvider;
        private readonly IVariantStorage _registryBasedVariantStorage;

        private string _variant;
        private readonly object _lock = new object();
        private readonly ManualResetEvent _initializationWaitHandle = new ManualResetEvent(false);
        private bool _initializeAsyncWasCalled;

        public PricesByPayabilityRateExperiment(IPayabilityRateProvider payabilityRateProvider, IVariantStorage registryBasedVariantStorage)
        {
            _payabilityRateProvider = payabilityRateProvider;
            _registryBasedVariantStorage = registryBasedVariantStorage;
        }

        public bool IsFirstLaunched { get; private set; }

        public bool IsFinished { get; }

        public string Variant
        {
            get
            {
                // Reading Variant before InitializeAsync throws. Reading it while the rate is
                // still pending fixes the variant to "undefined", and the later RateDetermined
                // result is then ignored.
                if (!Initialized)
                { InitializeWith(DefaultVariant); }
                return _variant;
            }
        }

        /// <summary>
        /// A null or empty value counts as uninitialized. So an empty string loaded from storage is
        /// saved and signalled, but the next Variant read replaces it with "undefined".
        /// </summary>
        bool Initialized => !string.IsNullOrEmpty(_variant);

        public void InitializeAsync()
        {
            _initializeAsyncWasCalled = true;

            if (Initialized) { return; }

            IsFirstLaunched = !_registryBasedVariantStorage.ValueExists(StorageKey);
            if (IsFirstLaunched)
            {
                // Whichever of the two handlers runs first sets the variant. Any later call
                // returns early inside InitializeWith.
                _payabilityRateProvider.RateDetermined += rateGroup => InitializeWith(rateGroup);
                _payabilityRateProvider.RateDeterminationFailed += () => InitializeWith(DefaultVariant);
                _payabilityRateProvider.DetermineRateAsync();
                return;
            }

            var variant = _registryBasedVariantStorage.Load(StorageKey);
            InitializeWith(variant);
        }

        public void WaitForInitialization()
        {
            if (Initialized) { return; }

            // Waits with no timeout. If InitializeAsync never led to InitializeWith, this blocks
            // forever.
            _initializationWaitHandle.WaitOne();
            _initializationWaitHandle.Dispose();
        }

        void InitializeWith(string variant)
        {
            lock (_lock)
            {
                // This guard also covers the fallback from the Variant getter, so that fallback
                // can't set a default before InitializeAsync has run.
                if (!_initializeAsyncWasCalled) { throw new InvalidOperationException("Hey, dog head, listen here, call InitializeAsync before request experiment variant"); }
                if (Initialized) { return; }

                _variant = variant;

                _registryBasedVariantStorage.Save(StorageKey, variant);
                _initializationWaitHandle.Set();
            }
        }
    }
}
