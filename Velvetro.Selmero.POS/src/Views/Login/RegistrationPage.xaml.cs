/*
 * Registration form that awaits RegistrationPageModel.InitAsync on every showing. The company
 * field accepts only typed text containing a digit, and text boxes select their contents on focus
 * so that typing replaces them.
 */
using Velvetro.Selmero.POS.ViewModels.Login;
using System;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;

namespace Velvetro.Selmero.POS.Views.Login;

/// <summary>
/// Interaction logic for RegistrationPage.xaml
/// </summary>
public partial class RegistrationPage : UserControl
{
    /// <summary>
    /// One shared instance serves all pages. Because the pattern is not anchored, any text
    /// containing a digit passes: for example, "7" is accepted and "x" is rejected.
    /// </summary>
    private static readonly Regex _regex = new(@"\d+");

    public RegistrationPage()
    {
        {
            InitializeComponent();
            RegistrationPageModel viewModel = ServicesProvider.GetService<RegistrationPageModel>();
            DataContext = viewModel;

            IsVisibleChanged += async (_, ea) =>
            {
                if ((bool)ea.NewValue)
                    await viewModel.InitAsync();
            };
        }
    }

    private void Company_PreviewTextInput(object sender, TextCompositionEventArgs e)
    { 
        bool integer = _regex.IsMatch(e.Text);
        e.Handled = !integer;
    }

    /// <summary>
    /// Selecting all on focus makes the first keystroke overwrite the field rather than append to
    /// it.
    /// </summary>
    private void TextBox_GotFocus(object sender, System.Windows.RoutedEventArgs e)
    {
        ((TextBox)sender).SelectAll();
    }
}
