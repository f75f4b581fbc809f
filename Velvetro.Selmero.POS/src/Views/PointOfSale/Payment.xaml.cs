/*
 * Code-behind for the payment screen. It takes its view model from the service provider and
 * initializes it each time the screen becomes visible. Every payment-type button runs the matching
 * view-model command, then selects and focuses that type's amount box so the cashier can type over
 * its contents at once. A null command makes the handler return before touching the box. Typed
 * amounts pass through a digit filter.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Velvetro.Selmero.POS.ViewModels.Sales;

namespace Velvetro.Selmero.POS.Views.PointOfSale;

/// <summary>
///     Interaction logic for Payment.xaml
/// </summary>
public partial class Payment
{
    public Payment()
    {
        InitializeComponent();
        var viewModel = ServicesProvider.GetService<PaymentPageModel>();
        DataContext = viewModel;
        IsVisibleChanged += async (_, ea) =>
        {
            if ((bool)ea.NewValue) await viewModel.InitAsync();
        };
    }

    /// <summary>
    /// Every payment handler below keeps this order: the command runs first, then the box's text is
    /// selected and the box focused, so the selection covers the text as it stands after the
    /// command.
    /// </summary>
    private void CustomAmount_Click(object sender, RoutedEventArgs e)
    {
        var viewModel = (PaymentPageModel)DataContext;
        // With no custom-payment command, the box is neither selected nor focused either.
        if (viewModel.PayCustom == null)
            return;
        viewModel.PayCustom.Execute(null);
        CustomAmountTextBox.SelectAll();
        CustomAmountTextBox.Focus();
    }

    private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
    {
        // The pattern needs at least one digit or separator, so "5", "1,5", "," or "." passes, while
        // a lone "+" is rejected.
        var regex = new Regex("[\\d\\.,]");
        e.Handled = !regex.IsMatch(e.Text);
    }

    /// <summary>
    /// Same sequence as CustomAmount_Click, using PayCard and the card amount box.
    /// </summary>
    private void CardPayment_Click(object sender, RoutedEventArgs e)
    {
        var viewModel = (PaymentPageModel)DataContext;
        if (viewModel.PayCard == null)
            return;
        viewModel.PayCard.Execute(null);
        CardPaymentTextBox.SelectAll();
        CardPaymentTextBox.Focus();
    }

    private void ChequePayment_Click(object sender, RoutedEventArgs e)
    {
        var viewModel = (PaymentPageModel)DataContext;
        if (viewModel.PayCheque == null)
            return;
        viewModel.PayCheque.Execute(null);
        ChequePaymentTextBox.SelectAll();
        ChequePaymentTextBox.Focus();
    }

    /// <summary>
    /// The voucher, wire transfer, instant and other handlers repeat the sequence, each with its
    /// own command and text box.
    /// </summary>
    private void VoucherPayment_Click(object sender, RoutedEventArgs e)
    {
        var viewModel = (PaymentPageModel)DataContext;
        if (viewModel.PayVoucher == null)
            return;
        viewModel.PayVoucher.Execute(null);
        VoucherPaymentTextBox.SelectAll();
        VoucherPaymentTextBox.Focus();
    }

    private void WiretransferPayment_Click(object sender, RoutedEventArgs e)
    {
        var viewModel = (PaymentPageModel)DataContext;
        if (viewModel.PayWireTransfer == null)
            return;
        viewModel.PayWireTransfer.Execute(null);
        WireTransferPaymentTextBox.SelectAll();
        WireTransferPaymentTextBox.Focus();
    }

    private void InstantPayment_Click(object sender, RoutedEventArgs e)
    {
        var viewModel = (PaymentPageModel)DataContext;
        if (viewModel.PayInstant == null)
            return;
        viewModel.PayInstant.Execute(null);
        InstantPaymentTextBox.SelectAll();
        InstantPaymentTextBox.Focus();
    }

    private void OtherPayment_Click(object sender, RoutedEventArgs e)
    {
        var viewModel = (PaymentPageModel)DataContext;
        if (viewModel.PayOther == null)
            return;
        viewModel.PayOther.Execute(null);
        OtherPaymentTextBox.SelectAll();
        OtherPaymentTextBox.Focus();
    }
}
