using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace ValriNo
{
    public static class HexOperations
    {
        /// <summary>
        /// decodes from UTF-8 symbols to default string
        /// </summary>
        /// <param name="hexCode">string in UTF-8 representation</param>
        /// <param name="str">string not in UTF-8</param>
        /// <returns>true - if successfull, false - otherwise</returns>
        public static bool fromUTF8toString(string hexCode, ref string str)
        {
            if (hexCode == null)
            {
                return false;
            }

            try
            {
                // Plus signs become spaces before unescaping, so an encoded %2B stays a plus,
                // e.g. 'a%2Bb+c' gives 'a+b c'.
                str = Uri.UnescapeDataString(hexCode.Replace('+', ' '));
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// decodes from Facebook unicode string encodings
        /// </summary>
        /// <param name="str">source string</param>
        /// <returns>string which contains no unicode string encodings</returns>
       public static string FromFacebookString(string str)
       {
           return Uri.UnescapeDataString(Uri.UnescapeDataString(str.Replace(@"\u00", @"%")));
       }

       public static string JSONDecode(string str)
       {
           return Regex.Replace(str, @"\\[Uu]([0-9A-Fa-f]{4})", m => char.ToString((char)ushort.Parse(m.Groups[1].Value, System.Globalization.NumberStyles.AllowHexSpecifier))).Replace("\\/", "/");
       }
    }
}
