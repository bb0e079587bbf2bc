/*
 * Supplies a map from each variant to an integer distribution value.
 */
using System.Collections.Generic;

namespace Toggling.Experiments
{
    public interface IExperimentVariantsDistrbutionProvider<T>
    {
        IDictionary<T, int> ExperimentDistribution();
    }
}
