/*
 * Produces one experiment whose chosen variant has type TVariant.
 */
namespace Toggling.Experiments
{
    public interface IExperimentFactory<out TVariant>
    {
        IExperiment<TVariant> GetExperiment();
    }
}
