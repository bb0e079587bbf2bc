/*
 * Runs a fixed set of five harvesters, skipping any whose name is already recorded in the registry
 * or missing from the config's AllowedHarvesters. Each of these harvesters raises Complete inside
 * its own Start, so the handler runs during SafeStart. The handler serializes the result, posts
 * it, and records the name only after a successful post, so a failed send is tried again on a
 * later run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataCollection.Data.Transport;
using DataCollection.Harvests;
using DataCollection.Services;

namespace DataCollection
{
    public class BigDataCollector
    {
        private readonly HarvestRegedit _harvestRegedit;
        private readonly BigDataConfig _bigDataConfig;
        private readonly Guid        _userId;

        public BigDataCollector(BigDataConfig bigDataConfig, Guid userId)
        {
            _harvestRegedit = new HarvestRegedit();
            _bigDataConfig      = bigDataConfig;
            _userId             = userId;
        }

        public void Start()
        {
            var harvests = new List<Harvest>
            {
                new HardwareHarvester(),
                new SoftwareInstalledHarvest(new Regedit()),
                new HarvesterWindowsVersion(),
                new HarvesterWindowsRate(),
                new DrivesHarvester()
            };

            foreach (var harvest in harvests)
                StartHarvest(harvest);
        }

        private void StartHarvest(IHarvest<Data.CollectData> harvest)
        {
            // A recorded name means this harvest was already delivered, so it is not collected
            // again.
            if (_harvestRegedit.IsExist(harvest.Name))
                return;

            if (_bigDataConfig.AllowedHarvesters.Contains(harvest.Name))
            {
                // The handler must be attached before SafeStart, because Start raises Complete
                // before it returns.
                harvest.Complete += HarvestComplete;
                harvest.SafeStart();
            }
        }

        private void HarvestComplete(object sender, Data.CollectData e)
        {
            var serializator = new Serializator();
            // sender is the Harvest that raised the event, because OnComplete passes this as the
            // sender.
            var harvest      = sender as Harvest;

            var dataSender   = new DataSender(_bigDataConfig.ReceiverUrl, serializator);
            var created = dataSender.Send(_userId, harvest, e);

            // Only an OK reply marks the harvest as done; any failure leaves it to be retried.
            if (created)
                _harvestRegedit.Set(harvest.Name);
        }
    }
}
