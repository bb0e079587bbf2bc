/*
 * Pairs a string predicate with the error text that UriChecker appends when a query parameter
 * fails it. The factories each pair one test with its message, and Check runs the predicate and
 * returns that message only on failure.
 */
using System;
using System.Text.RegularExpressions;

namespace Common.Tools.Utils
{
    public class With
    {
        private Func<string, bool> _predicate;
        string _possibleError;

        private With()
        {
        }

        internal bool Check(string value, out string error)
        {
            error = null;
            if (_predicate(value))
            {
                return true;
            }

            error = _possibleError;
            return false;
        }

        public static With Value(string value)
        {                
            return new With
            {
                _predicate = (s) => s.Equals(value, StringComparison.Ordinal),
                _possibleError = $"should has value {value}"
            };                                    
        }

        public static With ValueMatchingRegex(string regex)
        {
            return new With
            {
                _predicate = (s) => Regex.IsMatch(s, regex),
                _possibleError = $"should match regex {regex}"
            };
        }

        public static With IntValue()
        {
            return new With
            {
                _possibleError = "should has int value",
                _predicate = (s) =>
                    {
                        int x;
                        // TryParse uses the current culture and allows surrounding whitespace and
                        // a sign, so " -5 " passes but "5.0" does not.
                        return Int32.TryParse(s, out x);
                    }                    
            };            
        }
    }
}
