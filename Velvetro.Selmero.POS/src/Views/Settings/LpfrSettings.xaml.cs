/*
 * Fiscal device configuration view that reloads its view model on every show, opens hyperlinks
 * outside the app, and moves the cursor to the name box when the chosen configuration has no
 * support URL.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using Velvetro.Selmero.POS.ViewModels.Settings;

namespace Velvetro.Selmero.POS.Views.Settings;

/// <summary>
///     Interaction logic for LpfrSettings.xaml
/// </summary>
public partial class LpfrSettings : UserControl
{
    public LpfrSettings()
    {
        InitializeComponent();

        var viewModel = ServicesProvider.GetService<LpfrSettingsViewModel>();

        DataContext = viewModel;

        IsVisibleChanged += async (sender, args) =>
        {
            if ((bool)args.NewValue == false)
            {
                return;
            }

            await viewModel.InitAsync();
        };
    }

    /// <summary>
    /// Marking the event handled keeps WPF from also navigating, and UseShellExecute hands the URI
    /// to the system's default handler, such as a browser.
    /// </summary>
    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
        e.Handled = true;

        Process.Start(new ProcessStartInfo(((Hyperlink)sender).NavigateUri.ToString())
        {
            UseShellExecute = true
        });
    }

    private void Config_Selected(object sender, RoutedEventArgs e)
    {
        // A missing selection and a blank SupportUrl both take this branch, and selecting all the
        // text in LpfrName lets typing replace it at once.
        if (string.IsNullOrWhiteSpace(((LpfrSettingsViewModel)DataContext).SelectedLpfrConfig?.SupportUrl))
        {
            LpfrName.SelectAll();
            LpfrName.Focus();
        }
    }
}
