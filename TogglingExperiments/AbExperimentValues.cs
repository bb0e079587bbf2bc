/*
 * Names the two variants of an A/B experiment plus an undefined value.
 */
namespace Toggling.Experiments
{
    public enum AbExperimentValues
    {
        A,
        B,
        Undefined
    }
}
