/*
 * Returns the string for a key from the i18n resources in the given culture, or the current
 * culture when none is given. When no entry exists, the key itself is returned.
 */
using System.Globalization;
using Velvetro.Selmero.POS.Fx;

namespace Velvetro.Selmero.POS.Services;

public class LocalizationService : ILocalizationService
{
    public string GetLocalizedText(string key, CultureInfo cultureInfo = null)
    {
        cultureInfo ??= TranslationSource.Instance.CurrentCulture;

        var result = i18n.Strings.ResourceManager.GetString(key, cultureInfo);
        return result ?? key;
    }
}
