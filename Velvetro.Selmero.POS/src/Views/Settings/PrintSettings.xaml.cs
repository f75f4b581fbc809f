/*
 * Print settings view that reloads its view model on every show and converts paper width radio
 * button picks into the view model's PaperWidth.
 */
using System.Windows;
using System.Windows.Controls;
using Velvetro.Esir.Enums;
using Velvetro.Selmero.POS.ViewModels.Settings;

namespace Velvetro.Selmero.POS.Views.Settings;

/// <summary>
///     Interaction logic for PrintSettings.xaml
/// </summary>
public partial class PrintSettings : UserControl
{
    public PrintSettings()
    {
        InitializeComponent();

        var viewModel = ServicesProvider.GetService<PrintSettingsViewModel>();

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

    /// <summary>
    /// The Tag holds a PredefinedPaperWidth as a number, so a Tag of "1" becomes
    /// (PredefinedPaperWidth)1.
    /// </summary>
    private void PaperRadioButton_Checked(object sender, RoutedEventArgs e)
    {
        var viewModel = (PrintSettingsViewModel)DataContext;

        var tag = ((FrameworkElement)sender).Tag.ToString();
        // A non-numeric Tag makes long.Parse throw, and an undefined number is cast through
        // unchanged.
        viewModel.PaperWidth = (PredefinedPaperWidth)long.Parse(tag);
    }
}
