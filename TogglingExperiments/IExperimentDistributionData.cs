/*
 * Gives an experiment's name, a forced variant name and its variant models.
 */
namespace Toggling.Experiments
{
    public interface IExperimentDistributionData<out T> where T : IExperimentVariantsData
    {
        string ForcedVariantName { get; }
        string Name { get; }
        T[] VariantModels { get; }
    }
}
