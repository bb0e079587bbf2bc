/*
 * Gives one experiment variant's name and its integer weight.
 */
namespace Toggling.Experiments
{
    public interface IExperimentVariantsData
    {
        string Name { get; }
        int Weight { get; }
    }
}
