/*
 * Code-behind for the product search panel: it takes a ProductSelectorViewModel from the service
 * provider as DataContext, keeps keyboard focus in the search box, and splits keys between that
 * box and the product list. Each key release that edits the text runs the view model's search. Up
 * and Down move the view model's selection, and Enter either adds the selected product or, when
 * the box is blank, copies the selected product's code into the box and searches for it. Every
 * handler casts DataContext back to ProductSelectorViewModel, so the DataContext must keep that
 * type.
 */
using Microsoft.Extensions.Options;
using Velvetro.Selmero.POS.ViewModels;
using Velvetro.Selmero.POS.ViewModels.Sales;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Velvetro.Selmero.POS.Views.PointOfSale;

/// <summary>
/// Interaction logic for ProductSelector.xaml
/// </summary>
public partial class ProductSelector : UserControl
{
    public ProductSelector()
    {
        InitializeComponent();
        SearchCriteriaTextBox.Focus();
        ProductSelectorViewModel Model = ServicesProvider.GetService<ProductSelectorViewModel>();
        DataContext = Model;

        // Focus is set at once and again after 600 ms, so the box gets focus back if another
        // element took it while the control was being shown.
        IsVisibleChanged += async (_, args) =>
        {
            if ((bool)args.NewValue)
            {
                SearchCriteriaTextBox.Focus();
                await Task.Delay(600);
                SearchCriteriaTextBox.Focus();
            }
        };
    }
    public void FocusList()
    {
        ProductsList.Focus();
    }
    /// <summary>
    /// Tab is swallowed so focus cannot tab out of the panel. The listed navigation and shortcut
    /// keys pass through unchanged. Any other key sends focus to the search box first, so typing
    /// anywhere in the panel goes into the search.
    /// </summary>
    private void ProductSelector_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        switch (e.Key)
        {
            case Key.Tab:
                e.Handled = true;
                break;
            case Key.Enter:
                break;
            case Key.PageUp:
            case Key.PageDown:
                break;
            case Key.Up:
                break;
            case Key.Down:
                break;
            case Key.Add:
                break;
            case Key.Subtract:
                break;
            case Key.F5:
                break;
            default:
                SearchCriteriaTextBox.Focus();
                break;
        }
    }
    /// <summary>
    /// Marking the preview event handled stops the matching KeyUp on the list and its ancestors, so
    /// arrow and page keys only move the list.
    /// </summary>
    private void ProductsList_PreviewKeyUp(object sender, KeyEventArgs e)
    {
        switch (e.Key)
        {
            case Key.Up:
            case Key.Down:
                e.Handled = true;
                break;
            case Key.PageUp:
            case Key.PageDown:
                e.Handled = true;
                break;
        }
    }

    /// <summary>
    /// Selecting all makes the next typed character replace the previous criteria instead of
    /// appending to it.
    /// </summary>
    private void SearchCriteriaTextBox_GotFocus(object sender, RoutedEventArgs e)
    {
        SearchCriteriaTextBox.SelectAll();
    }
    /// <summary>
    /// Enter in the list does not add the product. It puts the selected product's code into the
    /// box, searches for it and returns focus to the box, so a second Enter there adds it.
    /// </summary>
    private void ProductsList_KeyUp(object sender, KeyEventArgs e)
    {
        ProductSelectorViewModel Model = (ProductSelectorViewModel)DataContext;

        if (e.Key == Key.Enter)
        {
            var selectedProduct = Model.GetSelectedProduct();
            SearchCriteriaTextBox.Text = selectedProduct?.Code;
            Model.SearchCriteria = SearchCriteriaTextBox.Text;
            Model.Search.Execute(Model.SearchCriteria);
            SearchCriteriaTextBox.SelectAll();
            SearchCriteriaTextBox.Focus();
            return;
        }
    }
    /// <summary>
    /// This handler runs after SearchCriteriaTextBox_PreviewKeyUp, which skips Enter, Up and Down,
    /// so these keys act on the selection as it stands. Up and Down change the selection without
    /// moving focus out of the box.
    /// </summary>
    public async void SearchCriteriaTextBox_KeyUp(object sender, KeyEventArgs e)
    {
        ProductSelectorViewModel Model = (ProductSelectorViewModel)DataContext;

        switch (e.Key)
        {
            case Key.Enter:
                // Blank box with a selection: the first Enter fills the box with the product's
                // code and searches, and the next Enter adds it. For example, with an empty box
                // and a selected product of code A12, Enter shows "A12". A second Enter, now with
                // text present, adds the product.
                if (string.IsNullOrWhiteSpace(SearchCriteriaTextBox.Text))
                {
                    var selectedProduct = Model.GetSelectedProduct();
                    if (selectedProduct != null)
                    {

                        SearchCriteriaTextBox.Text = selectedProduct.Code;
                        Model.SearchCriteria = SearchCriteriaTextBox.Text;
                        Model.Search.Execute(Model.SearchCriteria);
                        SearchCriteriaTextBox.SelectAll();
                        SearchCriteriaTextBox.Focus();
                        return;
                    }
                }

                // Also reached when the box is blank and nothing is selected. After the add, the
                // box is cleared and refocused, ready for the next product.
                await Model.AddSelectedProductAsync();
                SearchCriteriaTextBox.Text = "";
                SearchCriteriaTextBox.SelectAll();
                SearchCriteriaTextBox.Focus();
                e.Handled = true;
                break;
            case Key.Down:
                Model.SelectNextProduct();
                e.Handled = true;
                break;
            case Key.Up:
                Model.SelectPreviousProduct();
                e.Handled = true;
                break;
            case Key.Tab:
                break;
            case Key.PageUp:
            case Key.PageDown:
                break;
            case Key.F5:
                break;
        }
    }

    /// <summary>
    /// The search runs on every key release except the listed keys, so it follows each edit. For
    /// example, typing "ab" executes Search twice, with "a" and then "ab". The listed keys are left
    /// out so that navigation and Enter do not re-run the search or reset the selection.
    /// </summary>
    private void SearchCriteriaTextBox_PreviewKeyUp(object sender, KeyEventArgs e)
    {
        ProductSelectorViewModel Model = (ProductSelectorViewModel)DataContext;

        switch (e.Key)
        {
            case Key.Tab:
            case Key.Enter:
            case Key.PageUp:
            case Key.PageDown:
            case Key.Up:
            case Key.Down:
            case Key.Add:
            case Key.Subtract:
            case Key.F5:
                break;
            default:
                Model.SearchCriteria = SearchCriteriaTextBox.Text;
                Model.Search.Execute(Model.SearchCriteria);
                break;

        }
    }

    /// <summary>
    /// Focuses the search box 500 ms after the control becomes visible, alongside the constructor's
    /// handler, which waits 600 ms.
    /// </summary>
    private async void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if ((bool)e.NewValue)
        {
            await Task.Delay(500);
            SearchCriteriaTextBox.Focus();
        }
    }

    /// <summary>
    /// Adds the double-clicked selection and clears the box, but unlike the Enter path it does not
    /// move focus back to the box.
    /// </summary>
    private async void ProductsList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {

        ProductSelectorViewModel Model = (ProductSelectorViewModel)DataContext;

        await Model.AddSelectedProductAsync();
        SearchCriteriaTextBox.Text = "";
    }

    /// <summary>
    /// When a PreviewLostKeyboardFocus event is marked handled, WPF cancels the keyboard focus
    /// change it reports.
    /// </summary>
    private void ProductsList_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
        e.Handled = e.NewFocus != SearchCriteriaTextBox;
    }
}
