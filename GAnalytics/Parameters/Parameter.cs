/*
 * Formats a single query pair for the collectors' hits.
 */
using System;

namespace GAnalytics.Parameters
{
    // One measurement-protocol pair, name=value, with the value escaped.
    public class Parameter : IParameter
    {
        private readonly string _name;
        private readonly string _value;

        public Parameter(string name, string value)
        {
            _name = name;
            _value = value;
        }

        public string GetEscapedString()
        {
            // Only the value is escaped, and null counts as empty: ("ea", "Buy now") gives
            // ea=Buy%20now.
            return _name + "=" + Uri.EscapeDataString(_value ?? string.Empty);
        }
    }
}
