/*
 * Main sales screen that holds the product selector (CurrentItem) and the current invoice
 * (CurrentInvoice), and awaits PointOfSaleViewModel.InitAsync on every showing. Its key handlers
 * keep the product search box as the default typing target. Ordinary keys pull focus back to it,
 * F3 focuses the product list and F4 focuses the invoice list. The numeric-keypad Add and Subtract
 * keys pressed in the product selector are passed on to the invoice.
 */
using Velvetro.Selmero.POS.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.TextFormatting;

namespace Velvetro.Selmero.POS.Views.Main;

/// <summary>
/// Interaction logic for PointOfSale.xaml
/// </summary>
public partial class PointOfSale : UserControl
{
    public PointOfSale()
    {
        {
            InitializeComponent();
            PointOfSaleViewModel viewModel = ServicesProvider.GetService<PointOfSaleViewModel>();
            DataContext = viewModel;
            IsVisibleChanged += async (object sender, DependencyPropertyChangedEventArgs ea) =>
            {
                if ((bool)ea.NewValue)
                    await viewModel.InitAsync();
            };
        }
    }
    /// <summary>
    /// The listed keys are shortcuts or navigation and stay where they are. Any other key moves
    /// focus to the search box, unless the element that raised it opts out.
    /// </summary>
    private void PointOfSale_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        switch (e.Key)
        {
            case Key.Tab:
            case Key.Enter:
            case Key.Space:
            case Key.PageUp:
            case Key.PageDown:
            case Key.Delete:
            case Key.Add:
            case Key.Subtract:
            case Key.F2:
            case Key.F3:
            case Key.F4:
            case Key.F5:
                break;
            default:
                var frameworkElement = (FrameworkElement)e.OriginalSource;

                // Elements tagged "bubble-off" keep their keys. PART_EditableTextBox is the name
                // of the text box inside an editable ComboBox template, so typing into such combo
                // boxes is not redirected either.
                if (frameworkElement.Tag?.ToString() != "bubble-off" && frameworkElement.Name != "PART_EditableTextBox")
                {
                    CurrentItem.SearchCriteriaTextBox.Focus();

                }
                break;
        }
    }

    /// <summary>
    /// Unlike the screen-wide handler, Up and Down stay in the invoice so its rows can be walked.
    /// Tab is not listed, so Tab here sends focus to the search box.
    /// </summary>
    private void CurrentInvoice_PreviewKeyDown(object sender, KeyEventArgs e)
    {

        switch (e.Key)
        {
            case Key.Enter:
            case Key.Space:
            case Key.PageUp:
            case Key.PageDown:
            case Key.Up:
            case Key.Down:
            case Key.Delete:
            case Key.Add:
            case Key.Subtract:
            case Key.F2:
            case Key.F3:
            case Key.F4:
            case Key.F5:
                break;
            default:
                var frameworkElement = (FrameworkElement)e.OriginalSource;

                if (frameworkElement.Tag?.ToString() != "bubble-off" && frameworkElement.Name != "PART_EditableTextBox")
                {
                    CurrentItem.SearchCriteriaTextBox.Focus();

                }


                break;
        }
    }

    /// <summary>
    /// F3 is left unhandled and keeps bubbling. F4 is marked handled once the invoice list has
    /// focus.
    /// </summary>
    private void UserControl_KeyUp(object sender, KeyEventArgs e)
    {
        switch (e.Key)
        {
            case Key.F3:
                CurrentItem.FocusList();
                break;
            case Key.F4:
                CurrentInvoice.FocusList();
                e.Handled = true;
                break;
        }
    }

    /// <summary>
    /// As a tunnelling handler on the host, this runs before the selector's own preview handlers.
    /// Marking Add and Subtract handled after forwarding them keeps those keystrokes from reaching
    /// the selector or its search box.
    /// </summary>
    private void ProductSelector_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        switch (e.Key)
        {
            case Key.Add:
            case Key.Subtract:
                CurrentInvoice.Forwarded_PreviewKeyDown(sender, e);
                e.Handled = true;
                break;
            default:
                break;
        }
    }

    private void UserControl_KeyDown(object sender, KeyEventArgs e)
    {
    }
}
