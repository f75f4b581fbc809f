/*
 * The culture the till speaks in, shared app-wide. Views bind to the indexer
 * ({Binding [KEY], Source={x:Static fx:TranslationSource.Instance}}) and every binding refreshes
 * when CurrentCulture changes.
 */
using System.ComponentModel;
using System.Globalization;

namespace Velvetro.Selmero.POS.Fx;

public class TranslationSource : INotifyPropertyChanged
{
    private CultureInfo currentCulture = CultureInfo.CurrentUICulture;

    public static TranslationSource Instance { get; } = new();

    public event PropertyChangedEventHandler PropertyChanged;

    public string this[string key] => i18n.Strings.ResourceManager.GetString(key, currentCulture) ?? key;

    public CultureInfo CurrentCulture
    {
        get => currentCulture;
        set
        {
            if (Equals(currentCulture, value))
            {
                return;
            }

            currentCulture = value;
            // An empty name refreshes every binding, the indexer ones included.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
        }
    }
}
