/*
 * Hosts the advance payment screen, where amounts are entered per VAT rate. After the view model
 * finishes InitAsync on each show, focus moves to the regular VAT field. Every amount field
 * selects its whole text on focus, so typing replaces the current value.
 */
using Velvetro.Selmero.POS.ViewModels.Sales;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;

namespace Velvetro.Selmero.POS.Views.PointOfSale;

/// <summary>
/// Interaction logic for AdvancePayment.xaml
/// </summary>
public partial class AdvancePayment
{
    public AdvancePayment()
    {
        InitializeComponent();

        var viewModel = ServicesProvider.GetService<AdvancedPaymentViewModel>();

        DataContext = viewModel;

        IsVisibleChanged += async (_, args) =>
        {
            if (!(bool)args.NewValue) return;
            // Focus is set only after initialisation completes, then again after 500 ms so the
            // field keeps it once the view has settled.
            await viewModel.InitAsync();

            RegularVatPayment.Focus();
            await Task.Delay(500);
            RegularVatPayment.Focus();
        };
    }

    private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
    {
        // This accepts digits and decimal separators: "3" is accepted, and so is a
        // lone ",".
        var regex = new Regex("[\\d\\.,]+");
        e.Handled = !regex.IsMatch(e.Text);
    }

    private void ReducedVatPayment_GotFocus(object sender, System.Windows.RoutedEventArgs e)
    {
        ReducedVatPayment.SelectAll();
    }

    private void ZeroVatPayment_GotFocus(object sender, System.Windows.RoutedEventArgs e)
    {
        ZeroVatPayment.SelectAll();
    }

    private void RegularVatPayment_GotFocus(object sender, System.Windows.RoutedEventArgs e)
    {
        RegularVatPayment.SelectAll();
    }
}
