/*
 * Hosts the advance invoice screen. It resolves AdvancedInvoiceViewModel as its binding source,
 * initialises it each time the view becomes visible, and filters typed input in numeric fields.
 */
using Velvetro.Selmero.POS.ViewModels.Sales;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;

namespace Velvetro.Selmero.POS.Views.PointOfSale
{
    /// <summary>
    /// Interaction logic for AdvanceInvoice.xaml
    /// </summary>
    public partial class AdvanceInvoice
    {
        public AdvanceInvoice()
        {
            InitializeComponent();

            var viewModel = ServicesProvider.GetService<AdvancedInvoiceViewModel>();

            DataContext = viewModel;

            IsVisibleChanged += async (_, ea) =>
            {
                if ((bool)ea.NewValue) await viewModel.InitAsync();
            };
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // The pattern accepts digits and the "." or "," decimal separators, so "5", "." and ","
            // pass while other keystrokes are marked handled and dropped.
            Regex regex = new Regex("[\\d\\.,]+");
            e.Handled = !regex.IsMatch(e.Text);
        }
    }
}
