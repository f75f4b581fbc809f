/*
 * General settings view that reloads its view model on every show and turns theme radio button
 * picks into the view model's Theme.
 */
using System.Windows;
using System.Windows.Controls;
using Velvetro.Framework.Enums;
using Velvetro.Selmero.POS.ViewModels.Settings;

namespace Velvetro.Selmero.POS.Views.Settings;

/// <summary>
///     Interaction logic for GeneralSettings.xaml
/// </summary>
public partial class GeneralSettings : UserControl
{
    public GeneralSettings()
    {
        InitializeComponent();

        var viewModel = ServicesProvider.GetService<GeneralSettingsViewModel>();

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
    /// Each radio button's Tag holds a PredefinedTheme as a number, so a Tag of "2" becomes
    /// (PredefinedTheme)2.
    /// </summary>
    private void RadioButton_Checked(object sender, RoutedEventArgs e)
    {
        var viewModel = (GeneralSettingsViewModel)DataContext;
        var tag = ((FrameworkElement)sender).Tag.ToString();
        // long.Parse throws on a non-numeric Tag, and the enum cast passes any number through
        // without checking it is a defined theme.
        viewModel.Theme = (PredefinedTheme)long.Parse(tag);
    }
}
