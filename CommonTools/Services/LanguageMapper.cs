using System.Globalization;

namespace Common.Services
{
    public static class LanguageMapper
    {
        // The two-letter language of a culture ("de" for de-AT).
        public static string ResolveLanguage(CultureInfo culture)
        {
            return culture.TwoLetterISOLanguageName;
        }
    }
}
