/*
 * Registers experiments, looks them up by type with an optional fallback, and lists all registered
 * ones.
 */
using System.Collections.Generic;

namespace Toggling.Experiments
{
    public interface IAvailableExperimentsRegistry
    {
        void Add<TExperiment>(TExperiment experiment) where TExperiment : IExperiment;

        IExperiment<TVariant> Get<TExperiment, TVariant>() where TExperiment : IExperiment<TVariant>;

        IExperiment<TVariant> Get<TExperiment, TVariant>(TExperiment defaultIfNotFound) where TExperiment : IExperiment<TVariant>;

        IEnumerable<IExperiment> All();
    }
}
