/*
 * Binds the invoice header to a view model taken from the service provider and calls that model's
 * InitAsync every time the view becomes visible, not only on first load.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Velvetro.Selmero.POS.ViewModels.Sales;

namespace Velvetro.Selmero.POS.Views.PointOfSale;

/// <summary>
///     Interaction logic for CurrentInvoiceHeader.xaml
/// </summary>
public partial class CurrentInvoiceHeader
{
    public CurrentInvoiceHeader()
    {
        InitializeComponent();
        var viewModel = ServicesProvider.GetService<CurrentInvoiceHeaderViewModel>();
        DataContext = viewModel;
        IsVisibleChanged += async (_, ea) =>
        {
            if ((bool)ea.NewValue) await viewModel.InitAsync();
        };
    }
}
