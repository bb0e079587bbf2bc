/*
 * Chains validators: a.And(b) builds an aggregator over both, so calls can be strung as
 * a.And(b).And(c).
 */
using GAnalytics.Parameters.Validation;

namespace GAnalytics.Extensions
{
    public static class ParameterValidatorExtension
    {
        public static IParameterValidator<T> And<T>(this IParameterValidator<T> current, IParameterValidator<T> next)
        {
            return new ParameterValidatorAggegator<T>(current, next);
        }
    }
}
