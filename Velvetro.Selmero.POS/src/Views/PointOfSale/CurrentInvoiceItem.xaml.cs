/*
 * Code-behind for the selected line's quantity and discount entries. It takes its view model from
 * the service provider and initializes it on every show. The invoice view forwards its key-downs
 * here, where keypad plus adds a unit and keypad minus removes one. Typed text is filtered to
 * digits and separators, and each entry selects its whole text on focus so typing replaces the
 * value.
 */
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Velvetro.Selmero.POS.ViewModels.Sales;

namespace Velvetro.Selmero.POS.Views.PointOfSale;

/// <summary>
///     Interaction logic for CurrentInvoiceItem.xaml
/// </summary>
public partial class CurrentInvoiceItem
{
    public CurrentInvoiceItem()
    {
        InitializeComponent();
        var viewModel = ServicesProvider.GetService<CurrentInvoiceItemViewModel>();
        DataContext = viewModel;
        IsVisibleChanged += async (_, ea) =>
        {
            if ((bool)ea.NewValue) await viewModel.InitAsync();
        };
    }

    private void TextBox_KeyUp(object sender, KeyEventArgs e)
    {
    }
    
    
    /// <summary>
    /// Only Key.Add and Key.Subtract do anything, and the event is never marked handled, so the key
    /// still goes on to other handlers.
    /// </summary>
    public void Forwarded_PreviewKeyDown(object sender, KeyEventArgs keyEventArgs)
    {
        var viewModel = (CurrentInvoiceItemViewModel)DataContext;
        switch (keyEventArgs.Key)
        {
            case Key.Add:
                Trace.WriteLine("[NT][CurrentInvoiceItem]::Forwarded_PreviewKeyDown-ADD");
                viewModel.AddUnit.Execute(null);
                break;
            case Key.Subtract:
                viewModel.RemoveUnit.Execute(null);
                
                break;
        }
    }

    /// <summary>
    /// Text is blocked only when it holds no digit, dot or comma at all: typing "7" or "," passes,
    /// typing "x" is blocked.
    /// </summary>
    private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
    {
        var regex = new Regex("[\\d.,]+");
        e.Handled = !regex.IsMatch(e.Text);
    }

    private void DiscountEntry_GotFocus(object sender, RoutedEventArgs e)
    {
        // Selecting everything on focus makes the next keystrokes replace the discount instead of
        // being appended to it.
        DiscountEntry.SelectAll();
    }

    private void QuantityEntry_GotFocus(object sender, RoutedEventArgs e)
    {
        QuantityEntry.SelectAll();
    }
}
