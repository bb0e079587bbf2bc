/*
 * Joins its parameters' strings with &, so sets nest into one query string; an empty list gives an
 * empty string.
 */
using System.Collections.Generic;
using System.Linq;

namespace GAnalytics.Parameters
{
    public class ParameterSet : IParameter
    {
        private readonly IList<IParameter> _parameters;

        public ParameterSet(IList<IParameter> parameters)
        {
            _parameters = parameters;
        }

        public string GetEscapedString()
        {
            return string.Join("&", _parameters.Select(p => p.GetEscapedString()));
        }
    }
}
