/*
 * Checks whether a value of type T is valid.
 */
namespace GAnalytics.Parameters.Validation
{
    public interface IParameterValidator<in T>
    {
        bool IsValid(T parameter);
    }
}
