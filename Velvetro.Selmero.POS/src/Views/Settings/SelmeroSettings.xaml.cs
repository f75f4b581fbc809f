/*
 * Settings view bound to a SelmeroSettingsViewModel from the container that calls InitAsync each
 * time it is shown.
 */
using System.Windows;
using System.Windows.Controls;
using Velvetro.Selmero.POS.ViewModels.Settings;

namespace Velvetro.Selmero.POS.Views.Settings;

/// <summary>
///     Interaction logic for SelmeroSettings.xaml
/// </summary>
public partial class SelmeroSettings : UserControl
{
    public SelmeroSettings()
    {
        InitializeComponent();

        var viewModel = ServicesProvider.GetService<SelmeroSettingsViewModel>();

        IsVisibleChanged += async (_, ea) =>
        {
            if ((bool)ea.NewValue == false)
            {
                return;
            }

            await viewModel.InitAsync();
        };

        // Assigning DataContext after subscribing makes no difference here, because InitAsync runs
        // only once the view becomes visible.
        DataContext = viewModel;
    }
}
