/*
 * Describes an experiment's launch and finish flags; the generic form adds its chosen variant.
 */
namespace Toggling.Experiments
{
    public interface IExperiment
    {
        bool IsFirstLaunched { get; }
        bool IsFinished { get; }
    }

    public interface IExperiment<out TVariant> : IExperiment
    {
        TVariant Variant { get; }
    }
}
