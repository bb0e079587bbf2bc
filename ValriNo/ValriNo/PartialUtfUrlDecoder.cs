/*
 * Implements IUrlDecoder by replacing every \xHH escape with the character whose code is that byte
 * value, leaving all other text as it is.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace ValriNo
{
    /// <summary>
    /// Class implementing IUrlDecoder interface which is able to decode altered UTF-8 response symbols
    /// </summary>
    public class PartialUtfUrlDecoder : IUrlDecoder
    {
        /// <summary>
        /// Decodes source string by converting strings "\\x##" to UTF-8 symbols 
        /// </summary>
        /// <param name="source">Source string</param>
        /// <returns>Decoded string</returns>
        public string Decode(string source)
        {
            return Regex.Replace(source, @"\\x([0-9A-Fa-f][0-9A-Fa-f])", new MatchEvaluator(ConvertSymbol));
        }

        private string ConvertSymbol(Match m)
        {
            // The byte maps straight to the char with the same code point, so \x41 gives 'A' and
            // \xe9 gives 'é'; a multi-byte UTF-8 run such as \xc3\xa9 becomes two chars.
            return ((char)int.Parse(m.Groups[1].Value, NumberStyles.HexNumber)).ToString(CultureInfo.InvariantCulture);
        }
    }
}
