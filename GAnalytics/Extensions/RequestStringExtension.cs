/*
 * Joins two parameters into a ParameterSet of the pair, so a.Add(b).Add(c) nests the first set
 * inside the second.
 */
using System.Collections.Generic;
using GAnalytics.Parameters;

namespace GAnalytics.Extensions
{
    public static class RequestStringExtension
    {
        public static IParameter Add(this IParameter current, IParameter next)
        {
            return new ParameterSet(new List<IParameter>(){ current, next });
        }
    }
}
