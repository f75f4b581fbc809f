/*
 * Handles the export dialog's buttons and file-type choice. It forwards each one to the
 * ProductsViewModel that must already be its DataContext; any other context makes the casts throw.
 */
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.ViewModels.Products;
using System.Windows;

namespace Velvetro.Selmero.POS.Views.Products;

/// <summary>
/// Interaction logic for ProductExport.xaml
/// </summary>
public partial class ProductExport
{
    public ProductExport()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Clearing IsExporting is the only close step here.
    /// </summary>
    private void Export_Cancel(object sender, RoutedEventArgs e)
    {
        ((ProductsViewModel)DataContext).IsExporting = false;
    }

    /// <summary>
    /// This is an async void handler, so an exception from ExportAsync surfaces on the dispatcher
    /// and is not caught here.
    /// </summary>
    private async void Export_Do(object sender, RoutedEventArgs e)
    {
        await ((ProductsViewModel)DataContext).ExportAsync();
    }

    private void CsvFileType_Checked(object sender, RoutedEventArgs e)
    {
        ((ProductsViewModel)DataContext).ExportFileType = PredefinedExportFileType.CSV;
    }

    private void XlsxFileType_Checked(object sender, RoutedEventArgs e)
    {
        ((ProductsViewModel)DataContext).ExportFileType = PredefinedExportFileType.XLSX;
    }
}
