/*
 * Settings view bound to a PfrInfoViewModel from the service container whose data is reloaded
 * through InitAsync whenever the view becomes visible.
 */
using System.Windows;
using System.Windows.Controls;
using Velvetro.Selmero.POS.ViewModels.Settings;

namespace Velvetro.Selmero.POS.Views.Settings;

/// <summary>
///     Interaction logic for PfrInfo.xaml
/// </summary>
public partial class PfrInfo : UserControl
{
    public PfrInfo()
    {
        InitializeComponent();

        var viewModel = ServicesProvider.GetService<PfrInfoViewModel>();
        DataContext = viewModel;

        // A false NewValue means the view was hidden, so the handler returns without reloading.
        IsVisibleChanged += async (_, ea) =>
        {
            if ((bool)ea.NewValue == false)
            {
                return;
            }

            await viewModel.InitAsync();
        };
    }

    private void CheckBox_Checked(object sender, RoutedEventArgs e)
    {
    }
}
