/*
 * Profile view that binds a ProfileViewModel from the container and refreshes it through
 * InitAsync each time the view is shown.
 */
using System.Windows;
using System.Windows.Controls;
using Velvetro.Selmero.POS.ViewModels.Settings;

namespace Velvetro.Selmero.POS.Views.Settings;

/// <summary>
///     Interaction logic for Profile.xaml
/// </summary>
public partial class Profile : UserControl
{
    public Profile()
    {
        InitializeComponent();

        var viewModel = ServicesProvider.GetService<ProfileViewModel>();
        DataContext = viewModel;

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
