/*
 * Shortcut editing panel bound to a ProductShortcutViewModel: on each show it puts the cursor in
 * the shortcut code box instead of loading data, and its close button clears ShowShortcutSettings.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Velvetro.Selmero.POS.ViewModels.Settings;

namespace Velvetro.Selmero.POS.Views.Settings;

/// <summary>
///     Interaction logic for ProductShortcutSettings.xaml
/// </summary>
public partial class ProductShortcutSettings : UserControl
{
    public ProductShortcutSettings()
    {
        InitializeComponent();

        var viewModel = ServicesProvider.GetService<ProductShortcutViewModel>();

        IsVisibleChanged += async (sender, args) =>
        {
            if ((bool)args.NewValue == false)
            {
                return;
            }

            // Selecting the existing code lets the next keystrokes replace it.
            ProductShortcutCode.SelectAll();
            ProductShortcutCode.Focus();
            // The second Focus after 500 ms takes focus back if another element took it while the
            // panel was appearing.
            await Task.Delay(500);
            ProductShortcutCode.Focus();
        };

        DataContext = viewModel;
    }

    /// <summary>
    /// Closing only clears the view model flag, so the panel's visibility follows whatever is bound
    /// to ShowShortcutSettings.
    /// </summary>
    private void Close_Click(object sender, RoutedEventArgs e)
    {
        ((ProductShortcutViewModel)DataContext).ShowShortcutSettings = false;
    }
}
