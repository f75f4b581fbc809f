/*
 * Company details view bound to a CompanyInfoViewModel from the container, which reloads its data
 * each time the view becomes visible.
 */
using System.Windows;
using System.Windows.Controls;
using Velvetro.Selmero.POS.ViewModels.Settings;

namespace Velvetro.Selmero.POS.Views.Settings;

/// <summary>
///     Interaction logic for CompanyInfo.xaml
/// </summary>
public partial class CompanyInfo : UserControl
{
    public CompanyInfo()
    {
        InitializeComponent();

        var viewModel = ServicesProvider.GetService<CompanyInfoViewModel>();

        DataContext = viewModel;

        // A hide transition carries false and returns early, so no reload happens when the view is
        // hidden.
        IsVisibleChanged += async (sender, args) =>
        {
            if ((bool)args.NewValue == false)
            {
                return;
            }

            await viewModel.InitAsync();
        };
    }
}
