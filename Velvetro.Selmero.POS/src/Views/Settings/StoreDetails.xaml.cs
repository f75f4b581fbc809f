/*
 * Store details view that reloads its StoreDetailsViewModel on every show, and whose buttons
 * switch the view model's EditMode on for a new store and off on cancel.
 */
using System.Windows;
using System.Windows.Controls;
using Velvetro.Selmero.POS.ViewModels.Settings;

namespace Velvetro.Selmero.POS.Views.Settings;

/// <summary>
///     Interaction logic for StoreDetails.xaml
/// </summary>
public partial class StoreDetails : UserControl
{
    public StoreDetails()
    {
        InitializeComponent();

        var viewModel = ServicesProvider.GetService<StoreDetailsViewModel>();

        IsVisibleChanged += async (sender, args) =>
        {
            if ((bool)args.NewValue == false)
            {
                return;
            }

            await viewModel.InitAsync();
        };

        DataContext = viewModel;
    }

    /// <summary>
    /// Entering edit mode is how a new store is started, and the view changes only through bindings
    /// to EditMode.
    /// </summary>
    private void NewStore_Click(object sender, RoutedEventArgs e)
    {
        ((StoreDetailsViewModel)DataContext).EditMode = true;
    }

    /// <summary>
    /// Leaving edit mode here only clears the flag, and any pending edits are left for the view
    /// model to handle.
    /// </summary>
    private void Cancel_Click(object sender, RoutedEventArgs e)
    {
        ((StoreDetailsViewModel)DataContext).EditMode = false;
    }
}
