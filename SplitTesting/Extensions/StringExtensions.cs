/*
 * One helper lowercases only the first character. The other accepts a string whose every character
 * is a digit, a–z in either case, underscore, slash or backslash.
 */
using System;
using System.Linq;

namespace SplitTesting.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Example: HelloWorld => helloWorld
        /// </summary>
        public static string LowerizeFirstLetter(this string inputString)
        {
            // Empty input returns early because Substring(0, 1) would throw on it.
            if (inputString.Length == 0) return inputString;
            return inputString.Substring(0, 1).ToLower() + inputString.Substring(1, inputString.Length - 1);
        }

        public static bool ContainsOnlyAllowedCharacters(this string inputString)
        {
            var allowedChars = "0123456789abcdefghijklmnopqrstuvwxyz_/\\";
            return inputString.All(x => allowedChars.IndexOf(x.ToString(), StringComparison.OrdinalIgnoreCase) >= 0);
        }
    }
}
