namespace Toggling.Experiments
{
    public interface IExperiment<out TVariant> : IExperiment
    {
        TVariant Variant { get; }
    }
}
