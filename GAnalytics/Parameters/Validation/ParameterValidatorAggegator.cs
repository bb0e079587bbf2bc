/*
 * Chains two validators so that a parameter must pass both; nesting aggregators in next builds a
 * chain of any length.
 */
namespace GAnalytics.Parameters.Validation
{
    public class ParameterValidatorAggegator<T> : IParameterValidator<T>
    {
        private readonly IParameterValidator<T> _current;
        private readonly IParameterValidator<T> _next;

        public ParameterValidatorAggegator(IParameterValidator<T> current, IParameterValidator<T> next)
        {
            _current = current;
            _next = next;
        }

        public bool IsValid(T parameter)
        {
            // && stops at the first failure, so next is not asked.
            return _current.IsValid(parameter) && _next.IsValid(parameter);
        }
    }
}
