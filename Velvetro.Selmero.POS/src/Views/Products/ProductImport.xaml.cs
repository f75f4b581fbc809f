/*
 * Relays the import dialog's buttons to the ProductsViewModel inherited as DataContext. Cancelling
 * resets the whole import state.
 */
using Velvetro.Selmero.POS.ViewModels.Products;
using System.Windows;

namespace Velvetro.Selmero.POS.Views.Products;

/// <summary>
/// Interaction logic for ProductImport.xaml
/// </summary>
public partial class ProductImport
{
    public ProductImport()
    {
        InitializeComponent();
    }

    private async void Import_Click(object sender, RoutedEventArgs e)
    {
        await ((ProductsViewModel)DataContext).ImportAsync();
    }

    private void Import_Cancel(object sender, RoutedEventArgs e)
    {
        // All three flags are reset together, so a reopened dialog starts with no previous result.
        var self = (ProductsViewModel)DataContext;
        self.IsImporting = false;
        self.ActiveImporting = false;
        self.ImportingResult = null;
    }
}
