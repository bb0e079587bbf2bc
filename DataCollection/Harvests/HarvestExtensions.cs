/*
 * Runs a harvester's Start and discards any exception, so one failing harvester does not stop the
 * rest.
 */
using System;

namespace DataCollection.Harvests
{
    public static class HarvestExtensions
    {
        public static void SafeStart(this IHarvest harvest)
        {
            try
            {
                harvest.Start();
            }
            catch (Exception)
            {
            }
        }
    }
}
