/*
 * Returns the list of possible variant values for an experiment.
 */
using System.Collections.Generic;

namespace Toggling.Experiments
{
    public interface IExperimentVariants<TVariant>
    {
        IList<TVariant> GetValues();
    }
}
