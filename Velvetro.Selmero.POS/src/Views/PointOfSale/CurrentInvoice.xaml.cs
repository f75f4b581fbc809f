/*
 * Code-behind for the invoice line list. It takes its view model from the service provider and
 * calls InitAsync each time the view becomes visible. Up, Down and Delete are flagged on preview
 * key-down so the list keeps keyboard focus, then acted on at key-up by the view model's selection
 * and delete members. Keys passed to Forwarded_PreviewKeyDown go on to the item view's handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Velvetro.Selmero.POS.ViewModels.Sales;

namespace Velvetro.Selmero.POS.Views.PointOfSale;

/// <summary>
///     Interaction logic for CurrentInvoice.xaml
/// </summary>
public partial class CurrentInvoice
{
    public readonly CurrentInvoiceViewModel ViewModel;
    /// <summary>
    /// Set by InvoiceList_PreviewKeyDown and kept until the next key-down; while true, every
    /// attempt to move keyboard focus off the list is cancelled.
    /// </summary>
    private bool supress;

    public CurrentInvoice()
    {
        InitializeComponent();
        ViewModel = ServicesProvider.GetService<CurrentInvoiceViewModel>();
        DataContext = ViewModel;
        // Runs on every show, not only the first, so the view model is initialized again each time
        // the cashier returns to this view.
        IsVisibleChanged += async (_, ea) =>
        {
            if ((bool)ea.NewValue) await ViewModel.InitAsync();
        };
    }

    public void Forwarded_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // The item view acts only on keypad plus and minus, so this is how unit changes reach the
        // selected line.
        CurrentInvoiceItem.Forwarded_PreviewKeyDown(sender, e);
    }

    public void FocusList()
    {
        InvoiceList.Focus();
    }

    private void ContextMenuButton_Click(object sender, RoutedEventArgs e)
    {
        var btn = (Button)sender;
        // Toggles the menu, so a second click on the same button closes it; a button without a
        // context menu does nothing.
        if (btn.ContextMenu != null) btn.ContextMenu.IsOpen = !btn.ContextMenu.IsOpen;
    }

    private void DeleteItem_Click(object sender, RoutedEventArgs e)
    {
        ((CurrentInvoiceViewModel)DataContext).DeleteItem.Execute(null);
    }

    private void InvoiceList_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
        if (supress) e.Handled = true;
    }

    private void InvoiceList_KeyUp(object sender, KeyEventArgs e)
    {
        var viewModel = (CurrentInvoiceViewModel)DataContext;
        // The view model moves the selection itself, on key-up after the list's own key-down
        // handling.
        switch (e.Key)
        {
            case Key.Down:
                viewModel.SelectNextItem();
                break;
            case Key.Up:
                viewModel.SelectPreviousItem();
                break;
            case Key.Delete:
                viewModel = (CurrentInvoiceViewModel)DataContext;
                viewModel.DeleteItem.Execute(null);
                break;
        }
    }

    private void InvoiceList_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        switch (e.Key)
        {
            // For example, pressing Down sets the flag and pressing a letter clears it, so focus
            // is pinned only after navigation or delete keys.
            case Key.Up or Key.Down or Key.Delete:
                supress = true;
                break;
            default:
                supress = false;
                break;
        }
    }
}
