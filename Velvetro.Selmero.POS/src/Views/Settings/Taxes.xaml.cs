/*
 * Loads the tax settings screen: its view model comes from the service provider, becomes the
 * binding source, and reloads its data every time the view is shown.
 */
using Velvetro.Selmero.POS.ViewModels.Settings;

namespace Velvetro.Selmero.POS.Views.Settings
{
    /// <summary>
    /// Interaction logic for Taxes.xaml
    /// </summary>
    public partial class Taxes
    {
        public Taxes()
        {
            InitializeComponent();

            var viewModel = ServicesProvider.GetService<TaxesViewModel>();

            DataContext = viewModel;

            // Runs on every hide-to-show change, so the data is fetched again on each visit.
            IsVisibleChanged += async (_, ea) =>
            {
                if ((bool)ea.NewValue) await viewModel.InitAsync();
            };
        }
    }
}
