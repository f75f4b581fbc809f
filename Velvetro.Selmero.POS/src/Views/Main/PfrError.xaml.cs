/*
 * Fiscal device error view that uses a PfrErrorViewModel from the service provider as DataContext
 * and awaits its InitAsync whenever the view becomes visible. The handler is attached before
 * DataContext is set, which does no harm because it can only fire later.
 */
using Velvetro.Selmero.POS.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Velvetro.Selmero.POS.Views.Main;

/// <summary>
/// Interaction logic for PfrError.xaml
/// </summary>
public partial class PfrError : UserControl
{
    public PfrError()
    {
        {
            InitializeComponent();
            PfrErrorViewModel viewModel = ServicesProvider.GetService<PfrErrorViewModel>();
            IsVisibleChanged += async (_, ea) =>
            {
                if ((bool)ea.NewValue)
                    await viewModel.InitAsync();
            };
            DataContext = viewModel;
        }
    }
}
