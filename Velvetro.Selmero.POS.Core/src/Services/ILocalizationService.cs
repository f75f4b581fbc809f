/*
 * Declares key-based text lookup; cultureInfo is optional and defaults to null.
 */
using System.Globalization;

namespace Velvetro.Selmero.POS.Services;

public interface ILocalizationService
{
    string GetLocalizedText(string key, CultureInfo cultureInfo = null);
}
