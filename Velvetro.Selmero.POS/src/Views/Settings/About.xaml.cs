/*
 * About view that takes its AboutViewModel from the service container as DataContext.
 */
using System.Windows.Controls;

namespace Velvetro.Selmero.POS.Views.Settings;

/// <summary>
///     Interaction logic for About.xaml
/// </summary>
public partial class About : UserControl
{
    public About()
    {
        InitializeComponent();
        DataContext = ServicesProvider.GetService<ViewModels.Settings.AboutViewModel>();
    }
}
