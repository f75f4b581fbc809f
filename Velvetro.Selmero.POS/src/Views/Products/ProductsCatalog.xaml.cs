/*
 * Runs the product catalog's keyboard and mouse handling over a ProductsViewModel DataContext.
 * Typing in the search box runs a search after a 300 ms wait, and Enter searches at once. The
 * shared length field lets the two paths avoid searching twice. Double-click, Enter and the
 * context menu open or delete products, and the actions menu switches the view model into import
 * or export mode.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Velvetro.Selmero.POS.ViewModels.Products;

namespace Velvetro.Selmero.POS.Views.Products
{
    public partial class ProductsCatalog
    {
        /// <summary>
        /// Holds the search text length stored by the last keystroke. It is set to -1 once a search
        /// has run; it starts at 0, so Enter before any typing still searches.
        /// </summary>
        private int length;

        public ProductsCatalog()
        {
            // The search box gets focus each time the catalog is shown, with a second attempt
            // after 100 ms.
            IsVisibleChanged += async (_, e) =>
            {
                if (!(bool)e.NewValue) return;
                SearchCriteriaTextBox.Focus();
                await Task.Delay(100);

                SearchCriteriaTextBox.Focus();
            };
            InitializeComponent();
        }


        private void ListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var self = (ProductsViewModel)DataContext;
            // Passes the selected product to Edit, whereas the Enter path below passes null.
            self.Edit.Execute(self.Product);
        }

        private void ListView_KeyUp(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Enter) ((ProductsViewModel)DataContext).Edit.Execute(null);
        }

        private void SearchCriteriaTextBox_KeyUp(object sender, KeyEventArgs e)
        {

            var self = (ProductsViewModel)DataContext;
            switch (e.Key)
            {
                case Key.Enter:
                    // A value above -1 means no search has run since the last keystroke, so one
                    // runs now. Setting -1 makes any handler still waiting in the preview path
                    // return without searching.
                    if (length > -1)
                    {
                        self.SearchCriteria = SearchCriteriaTextBox.Text;
                        self.Search.Execute(self.SearchCriteria);
                        length = -1;
                    }
                    // This runs on every Enter, after the conditional search above.
                    self.Search.Execute(null);
                    SearchCriteriaTextBox.SelectAll();
                    SearchCriteriaTextBox.Focus();
                    e.Handled = true;
                    break;

                case Key.F5:
                    // F5 starts creating a product, seeded with whatever text is in the search
                    // box.
                    self.Create.Execute(SearchCriteriaTextBox.Text);
                    break;
            }
        }

        private async void SearchCriteriaTextBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            var viewModel = (ProductsViewModel)DataContext;
            switch (e.Key)
            {
                // Navigation, Enter, Tab and plus or minus keys return early, so they neither
                // store a length nor start a delayed search.
                case Key.Down or Key.Enter or Key.Up or Key.PageUp or Key.PageDown or Key.Tab or Key.Add or Key.Subtract: return;
            }

            length = SearchCriteriaTextBox.Text.Length;
            await Task.Delay(300);

            // The search is dropped only if the text length differs from the stored one. Example:
            // typing "b" then "c" quickly stores 2 then 3; after the first wait both are 3, so
            // that handler searches and sets -1, and the second handler then sees -1 and returns.
            if (length != SearchCriteriaTextBox.Text.Length) return;

            viewModel.SearchCriteria = SearchCriteriaTextBox.Text;
            viewModel.Search.Execute(viewModel.SearchCriteria);
            length = -1;
        }

        private void ContextMenuButton_Click(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            if (button.ContextMenu is null) return;
            button.ContextMenu.IsOpen = !button.ContextMenu.IsOpen;
        }

        private void OpenProduct_Click(object sender, RoutedEventArgs e)
        {
            var self = (ProductsViewModel)DataContext;
            self.Edit.Execute(self.Product);
        }

        private void DeleteProduct_Click(object sender, RoutedEventArgs e)
        {
            var self = (ProductsViewModel)DataContext;
            self.Delete.Execute(self.Product);
        }

        private void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            ActionsMenu.IsOpen = !ActionsMenu.IsOpen;
        }

        private void ImportProducts_Click(object sender, RoutedEventArgs e)
        {
            ((ProductsViewModel)DataContext).IsImporting = true;
        }

        private void ExportProducts_Click(object sender, RoutedEventArgs e)
        {
            ((ProductsViewModel)DataContext).IsExporting = true;
        }
    }
}
