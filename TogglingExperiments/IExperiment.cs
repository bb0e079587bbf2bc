namespace Toggling.Experiments
{
    public interface IExperiment
    {
        bool IsFirstLaunched { get; }
        bool IsFinished { get; }
    }
}
