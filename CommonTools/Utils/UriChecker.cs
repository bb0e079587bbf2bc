/*
 * Fluent validator for an absolute URI string. CheckUri parses it once; chained Has and Is calls
 * then each test one part (scheme, host, path or query parameters) and record a message on
 * mismatch instead of throwing. Any failure clears IsSuccess for good, and ToString joins every
 * collected message. If parsing fails, the parse error is the only message and every later check
 * is skipped.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;

namespace Common.Tools.Utils
{
    public class UriChecker 
    {        
        public bool IsSuccess => _isSuccess;        
        /// <summary>
        /// Holds messages in the order the failing checks ran; a parse error, if any, comes first
        /// and alone.
        /// </summary>
        readonly List<string> _errors = new List<string>();

        bool _isSuccess;
        readonly Uri _uri;
        readonly NameValueCollection _params;

        /// <summary>
        /// Set only when parsing throws; every check returns early on it, since _uri and _params
        /// stay null.
        /// </summary>
        readonly bool _isUriBadFormatted;

        public static UriChecker CheckUri(string uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException(nameof(uri));
            }

            return new UriChecker(uri);
        }

        UriChecker(string uri)
        {
            try
            {
                // new Uri(string) needs an absolute URI, so a relative string like "/path?a=1"
                // lands in the catch.
                _uri = new Uri(uri);
                // ParseQueryString decodes the query: for "?a=1&b=%20" it yields a="1" and b=" ".
                _params = HttpUtility.ParseQueryString(_uri.Query);
                _isSuccess = true;
            }            
            catch (UriFormatException ex)
            {
                _errors.Add(ex.Message);
                _isUriBadFormatted = true;
                _isSuccess = false;
            }
        }

        public override string ToString()
        {
            if (!_isSuccess)
            {
                // Only reached on failure; after a parse error _uri is null and prints as empty
                // brackets.
                return $"Uri [{_uri}] match fail:\n" + string.Join("\n", _errors.ToArray());
            }
            return "Success";                
        }

        public UriChecker HasScheme(string scheme)
        {
            if (!_isUriBadFormatted)
            {
                if (!_uri.Scheme.Equals(scheme, StringComparison.Ordinal))
                {
                    _isSuccess = false;
                    _errors.Add($"Scheme should be {scheme} but {_uri.Scheme} found");
                }
            }

            return this;
        }

        public UriChecker IsHttp()
        {
            return HasScheme("http");
        }

        public UriChecker IsHttps()
        {
            return HasScheme("https");
        }

        public UriChecker IsHttpOrHttps()
        {
            return HasSchemeOneOf(new[] { "http", "https" });
        }

        public UriChecker HasSchemeOneOf(IEnumerable<string> schemes)
        {
            if (_isUriBadFormatted)
            {
                return this;
            }
                        
            // Arrays are used as they are; other sequences are copied once so Any and Join below
            // enumerate the same items.
            var schemesToCompare = schemes as string[] ?? schemes.ToArray();

            // An empty list never matches, so it always records a failure.
            if (schemesToCompare.Any(s => s.Equals(_uri.Scheme, StringComparison.Ordinal)))
            {
                return this;
            }
            
            _isSuccess = false;
            var allSchemesAsString = string.Join(",", schemesToCompare);
            _errors.Add($"Scheme should be one of [{allSchemesAsString}] but {_uri.Scheme} found");          
                        
            return this;
        }

        public UriChecker HasHostOneOf(IEnumerable<string> hosts)
        {
            if (_isUriBadFormatted)
            {
                return this;
            }

            var hostsToCompare = hosts as string[] ?? hosts.ToArray();

            // For http(s) URIs Uri.Host is lowercased, so with this ordinal match a candidate like
            // "Example.com" never matches.
            if (hostsToCompare.Any(s => s.Equals(_uri.Host, StringComparison.Ordinal)))
            {                
                return this;
            }

            _isSuccess = false;
            var allHostsAsString = string.Join(",", hostsToCompare);            
            _errors.Add($"Host should be one of [{allHostsAsString}] but {_uri.Host} found");

            return this;
        }

        public UriChecker HasHost(string hostName)
        {
            if (!_isUriBadFormatted)
            {
                if (!_uri.Host.Equals(hostName, StringComparison.Ordinal))
                {
                    _isSuccess = false;
                    _errors.Add($"Host should be {hostName} but {_uri.Host} found");
                }
            }

            return this;
        }

        public UriChecker HasPath(string path)
        {
            if (!_isUriBadFormatted)
            {
                if (_uri.AbsolutePath != path)
                {
                    _isSuccess = false;
                    _errors.Add($"Path should be {path} but found {_uri.AbsolutePath}");
                }
            }
                            
            return this;
        }

        public UriChecker HasParam(string paramName)
        {
            if (!_isUriBadFormatted)
            {
                // Keys match case-sensitively here; a parameter without '=' like "?flag" gets a
                // null key in the parsed collection, so it is not found by name.
                if (!_params.AllKeys.Contains(paramName))
                {
                    _isSuccess = false;
                    _errors.Add($"Param {paramName} not found");
                }
            }
                        
            return this;
        }

        public UriChecker HasParam(string paramName, With with)
        {
            if (_isUriBadFormatted)
            {
                return this;
            }

            if (!_params.AllKeys.Contains(paramName))
            {
                _isSuccess = false;
                _errors.Add($"Param {paramName} not found");
            }
            else
            {
                string error;
                // With.Check supplies the message: for "a=x" and With.IntValue() the entry reads
                // "Param a should has int value".
                if (!with.Check(_params[paramName], out error))
                {
                    _isSuccess = false;
                    _errors.Add($"Param {paramName} {error}");
                }
            }
            return this;
        }

        public UriChecker HasParam(string paramName, Func<string, bool> matchParamValue)
        {
            if (_isUriBadFormatted)
            {
                return this;
            }

            if (!_params.AllKeys.Contains(paramName))
            {
                _isSuccess = false;
                _errors.Add($"Param {paramName} not found");
            }
            else
            {
                // A repeated key yields its values joined by commas, so "a=1&a=2" passes "1,2" to
                // the predicate.
                if (!matchParamValue(_params[paramName]))
                {
                    _isSuccess = false;
                    _errors.Add($"Param {paramName} should match specified predicate");
                }
            }                
            return this;
        }

        public UriChecker HasParamIfConditionSatisfied(string paramName, With with, bool isConditionSatisfied)
        {
            if (_isUriBadFormatted)
            {
                return this;
            }

            // A false condition skips the check entirely and leaves IsSuccess as it was.
            if (!isConditionSatisfied)
            {
                return this;
            }

            return HasParam(paramName, with);
        }

        public UriChecker HasParams(IEnumerable<string> @params)
        {
            if (_isUriBadFormatted)
            {
                return this;
            }

            // Checks every name without stopping, so each missing one adds its own message.
            foreach (var paramName in @params)
            {
                if (!_params.AllKeys.Contains(paramName))
                {
                    _isSuccess = false;
                    _errors.Add($"Param {paramName} not found");
                }                
            }                
            
            return this;
        }
    }
}
