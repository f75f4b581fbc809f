/*
 * Hosts the quick shortcut buttons. It uses a QuickShortcutsViewModel from the service provider as
 * DataContext and awaits the model's InitAsync every time the control becomes visible, so
 * initialisation runs on each showing, not once.
 */
using Microsoft.Extensions.Options;
using Velvetro.Mercury.Products;
using Velvetro.Selmero.POS.ViewModels;
using Velvetro.Selmero.POS.ViewModels.Sales;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Velvetro.Selmero.POS.Views.PointOfSale;

/// <summary>
/// Interaction logic for QuickShortcuts.xaml
/// </summary>
public partial class QuickShortcuts : UserControl
{
    public QuickShortcuts()
    {
        {
            InitializeComponent();
            QuickShortcutsViewModel viewModel = ServicesProvider.GetService<QuickShortcutsViewModel>();

            DataContext = viewModel;

            IsVisibleChanged += async (_, ea) =>
            {
                // Hiding also raises IsVisibleChanged, with NewValue false, and this check skips
                // that case.
                if ((bool)ea.NewValue)
                    await viewModel.InitAsync();
            };
        }
    }
}
