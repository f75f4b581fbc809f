/*
 * Footer bar that takes a FooterViewModel from the service provider and awaits its InitAsync on
 * every showing. Mouse releases on the sign-out label and on the expired-licence and dead-licence
 * indicators are passed to the matching view model methods.
 */
using Velvetro.Selmero.POS.ViewModels;
using System.Windows.Controls;
using System.Windows.Input;

namespace Velvetro.Selmero.POS.Views.Main;

/// <summary>
/// Interaction logic for Footer.xaml
/// </summary>
public partial class Footer : UserControl
{
    public Footer()
    {
        {
            InitializeComponent();
            FooterViewModel viewModel = ServicesProvider.GetService<FooterViewModel>();

            DataContext = viewModel;

            IsVisibleChanged += async (_, ea) =>
            {
                if ((bool)ea.NewValue)
                    await viewModel.InitAsync();
            };
        }
    }

    /// <summary>
    /// MouseUp fires for any mouse button, so a right-button release also signs out.
    /// </summary>
    private void Label_MouseUp(object sender, MouseButtonEventArgs e)
    {
        FooterViewModel viewModel = (FooterViewModel)DataContext;
        viewModel.SignOut();
    }

    private void Expired_MouseUp(object sender, MouseButtonEventArgs e)
    {
        FooterViewModel viewModel = (FooterViewModel)DataContext;
        viewModel.ShowExpiredLicenseToast();
    }

    private void DeadLicense_MouseUp(object sender, MouseButtonEventArgs e)
    {
        FooterViewModel viewModel = (FooterViewModel)DataContext;
        viewModel.ShowDeadLicenseToast();
    }
}
