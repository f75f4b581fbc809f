/*
 * E-mail code verification view. It uses VerificationPageModel as DataContext, awaits the model's
 * InitAsync on every showing and puts the focus on the Code box.
 */
using System.Windows.Controls;
using Velvetro.Selmero.POS.ViewModels.Login;

namespace Velvetro.Selmero.POS.Views.Login;

/// <summary>
/// Interaction logic for VerificationPage.xaml
/// </summary>
public partial class VerificationPage : UserControl
{
    public VerificationPage()
    {
        InitializeComponent();
        VerificationPageModel viewModel = ServicesProvider.GetService<VerificationPageModel>();
        DataContext = viewModel;

        IsVisibleChanged += async (_, ea) =>
        {
            if ((bool)ea.NewValue)
            {
                await viewModel.InitAsync();
                Code.Focus();
            }
        };
    }
}
