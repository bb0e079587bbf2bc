/*
 * Produces a sequence of experiment descriptions of type TExperimentInfo.
 */
using System.Collections.Generic;

namespace Toggling.Experiments
{
    public interface IExperimentsFactory<out TExperimentInfo>
    {
        IEnumerable<TExperimentInfo> GetExperiments();
    }
}
