/*
 * Decides whether any collection happens. The user id must be non-empty and the allow flag set;
 * then the remote config is fetched. Only a non-null config with HarvestAllow set hands control to
 * BigDataCollector, and every failed check returns without sending anything.
 */
using System;
using DataCollection.Data.Transport;
using DataCollection.Services;

namespace DataCollection
{
    public class BigDataCollectionRunner
    {
        private readonly IConfigUriProvider _configUriProvider;
        private readonly Guid _userId;
        private readonly bool _isDataCollectionAllowed;

        public BigDataCollectionRunner(
            IConfigUriProvider configUriProvider,
            Guid userId,
            bool isDataCollectionAllowed)
        {
            _configUriProvider      = configUriProvider;
            _userId                 = userId;
            _isDataCollectionAllowed = isDataCollectionAllowed;
        }

        public void Run()
        {
            // An empty id leaves nothing to tag uploads with, so the run stops here.
            if (_userId == Guid.Empty)
                return;

            if (_isDataCollectionAllowed)
            {
                var configRequester = new BigDataConfigRequester(_configUriProvider);
                var config          = configRequester.GetConfig();

                // GetConfig returns null on any request or parse failure, so this null check also
                // covers network and JSON errors.
                if (config != null && config.HarvestAllow)
                {
                    var dataCollector = new BigDataCollector(config, _userId);
                    dataCollector.Start();
                }
            }
        }
    }
}
