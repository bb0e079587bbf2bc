/*
 * Fetches distribution data for the experiments named in the call, as a list.
 */
using System.Collections.Generic;

namespace Toggling.Experiments
{
    public interface IRemoteExperimentsProvider<T> where T : IExperimentVariantsData
    {
        IList<IExperimentDistributionData<T>> GetDistributions(params string[] experimentNames);
    }
}
