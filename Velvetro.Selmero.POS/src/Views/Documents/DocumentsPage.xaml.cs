/*
 * Documents view that binds a DocumentsPageModel from the container and reloads it through
 * InitAsync each time the view is shown.
 */
using System.Windows;
using System.Windows.Controls;
using Velvetro.Selmero.POS.ViewModels.Documents;

namespace Velvetro.Selmero.POS.Views.Documents;

/// <summary>
///     Interaction logic for DocumentsPage.xaml
/// </summary>
public partial class DocumentsPage : UserControl
{
    public DocumentsPage()
    {
        InitializeComponent();

        var viewModel = ServicesProvider.GetService<DocumentsPageModel>();
        DataContext = viewModel;

        IsVisibleChanged += async (_, ea) =>
        {
            if ((bool)ea.NewValue == false)
            {
                return;
            }

            await viewModel.InitAsync();
        };
    }
}
