/*
 * Holds one app-wide product selection, shortcut, shortcut-settings visibility flag and
 * last-updated time, shared through the static Current instance because the constructor is
 * private. Each setter stores the new value and raises PropertyChanged with the property's name so
 * bound views refresh. Writing a value equal to the current one raises nothing.
 */
using Velvetro.Mercury.Products;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Velvetro.Selmero.POS.Contexts;

public class ProductContext : INotifyPropertyChanged, IDisposable
{
    public static readonly ProductContext Current = new ProductContext();

    private Product selectedProduct = null;
    private ProductShortcut shortcut = null;
    private bool shortcutSettingsVisible = false;
    /// <summary>
    /// Starts at the UTC time the type is first initialized, because Current is created by a static
    /// field initializer.
    /// </summary>
    private DateTime lastUpdated = DateTime.UtcNow;

    private ProductContext() { }

    public Product SelectedProduct
    {
        get => selectedProduct;
        set
        {
            if (selectedProduct == value) return;
            selectedProduct = value;
            OnPropertyChanged();
        }
    }

    public bool ShortcutSettingsVisible
    {
        get => shortcutSettingsVisible;
        set
        {
            if (shortcutSettingsVisible == value) return;
            shortcutSettingsVisible = value;
            OnPropertyChanged();
        }
    }

    public ProductShortcut Shortcut
    {
        get => shortcut;
        set
        {
            if (shortcut == value) return;
            shortcut = value;
            OnPropertyChanged();
        }
    }

    public DateTime LastUpdated
    {
        get => lastUpdated;
        set
        {
            if (lastUpdated == value) return;
            lastUpdated = value;
            OnPropertyChanged();
        }
    }

    public void Dispose()
    {
    }

    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// When propertyName is omitted, the compiler fills it with the calling member's name, for
    /// example "SelectedProduct".
    /// </summary>
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
