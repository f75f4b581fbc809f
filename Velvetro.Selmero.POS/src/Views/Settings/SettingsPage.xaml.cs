using System.Windows;
using System.Windows.Controls;
using Velvetro.Selmero.POS.ViewModels.Settings;

namespace Velvetro.Selmero.POS.Views.Settings;

/// <summary>
///     Interaction logic for SettingsPage.xaml
/// </summary>
public partial class SettingsPage : UserControl
{
    /// <summary>
    /// Top-level settings view that binds a SettingsPageModel from the container and calls
    /// InitAsync each time it is shown.
    /// </summary>
    public SettingsPage()
    {
        InitializeComponent();

        var viewModel = ServicesProvider.GetService<SettingsPageModel>();

        DataContext = viewModel;

        // Hide transitions are ignored, so InitAsync runs on every show, not once.
        IsVisibleChanged += async (_, ea) =>
        {
            if ((bool)ea.NewValue == false)
            {
                return;
            }

            await viewModel.InitAsync();
        };
    }
}
