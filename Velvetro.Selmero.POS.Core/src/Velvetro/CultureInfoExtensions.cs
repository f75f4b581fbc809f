/*
 * Converts between .NET cultures and the app's three predefined locales in both directions. Any
 * culture that is neither English nor Serbian Cyrillic falls back to Serbian Latin.
 */
using Velvetro.Framework.Enums;
using System;
using System.Globalization;

namespace Velvetro
{
    public static class CultureInfoExtensions
    {
        public static PredefinedLocale ToLocale(this CultureInfo cultureInfo)
        {
            // Matching is by lowercased name prefix, so "en-GB" also maps to ENGLISH and then
            // back to "en-us". The round trip therefore does not always return the original
            // culture.
            if (cultureInfo.Name.ToLowerInvariant().StartsWith("en"))
                return PredefinedLocale.ENGLISH;

            if (cultureInfo.Name.ToLowerInvariant().StartsWith("sr-cyrl"))
                return PredefinedLocale.SERBIAN_CYRILLIC;

            return PredefinedLocale.SERBIAN_LATIN;
        }

        public static CultureInfo ToCultureInfo(this PredefinedLocale locale)
        {
            switch (locale)
            {
                case PredefinedLocale.ENGLISH:
                    return new CultureInfo("en-us");
                case PredefinedLocale.SERBIAN_CYRILLIC:
                    return new CultureInfo("sr-Cyrl-RS");
                case PredefinedLocale.SERBIAN_LATIN:
                // Unknown enum values share the Serbian Latin branch instead of throwing.
                default:
                    return new CultureInfo("sr-Latn-RS");
            }
        }
    }
}
