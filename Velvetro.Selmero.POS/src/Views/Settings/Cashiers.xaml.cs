/*
 * Cashiers settings view that binds a CashiersViewModel from the service container and reloads it
 * through InitAsync whenever the view appears.
 */
using System.Windows;
using System.Windows.Controls;
using Velvetro.Selmero.POS.ViewModels.Settings;

namespace Velvetro.Selmero.POS.Views.Settings;

/// <summary>
///     Interaction logic for Cashiers.xaml
/// </summary>
public partial class Cashiers : UserControl
{
    public Cashiers()
    {
        InitializeComponent();

        var viewModel = ServicesProvider.GetService<CashiersViewModel>();
        DataContext = viewModel;

        // Only transitions to visible trigger InitAsync, so the data is refreshed on each show
        // rather than once.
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
