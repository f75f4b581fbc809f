/*
 * Cashier PIN sign-in view. It uses CashierLoginPageModel as DataContext, and on each showing
 * awaits the model's InitAsync before focusing the PinCode box. It focuses the box again one
 * second later, so the box gets focus back if something else took it.
 */
using Velvetro.Selmero.POS.ViewModels;
using Velvetro.Selmero.POS.ViewModels.Login;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Velvetro.Selmero.POS.Views.Login;

/// <summary>
/// Interaction logic for CashierLogin.xaml
/// </summary>
public partial class CashierLogin : UserControl
{
    public CashierLogin()
    {
        {
            InitializeComponent();
            CashierLoginPageModel viewModel = ServicesProvider.GetService<CashierLoginPageModel>();
            PinCode.Focus();
            IsVisibleChanged += async (_, args) =>
            {
                if ((bool)args.NewValue)
                {
                    // Focus comes after InitAsync completes, so initialisation that changes the
                    // view does not take focus away from the PIN box.
                    await viewModel.InitAsync();
                    PinCode.Focus();
                    await Task.Delay(1000);
                    PinCode.Focus();
                }
            };
            DataContext = viewModel;
        }
    }
}
