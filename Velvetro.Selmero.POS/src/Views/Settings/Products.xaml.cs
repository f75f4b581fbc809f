/*
 * Products view bound to a ProductsViewModel from the container, which reloads its data through
 * InitAsync every time the view becomes visible.
 */
using System.Windows;
using System.Windows.Controls;
using Velvetro.Selmero.POS.ViewModels.Products;

namespace Velvetro.Selmero.POS.Views.Settings;

/// <summary>
///     Interaction logic for Products.xaml
/// </summary>
public partial class Products : UserControl
{
    public Products()
    {
        InitializeComponent();

        var viewModel = ServicesProvider.GetService<ProductsViewModel>();
        DataContext = viewModel;

        // Hide transitions return early, so a reload happens only when the view is shown.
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
