/*
 * Device PIN entry view. Typed input is limited to digits, the box text is copied to
 * PinEntryViewModel.PfrPin on each key release, and Enter runs the model's Connect command. Focus
 * is put on the PIN box on showing and again after one second.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Velvetro.Selmero.POS.ViewModels.Login;

namespace Velvetro.Selmero.POS.Views.Login;

/// <summary>
/// Interaction logic for PinEntry.xaml
/// </summary>
public partial class PinEntry : UserControl
{
    public PinEntry()
    {
        InitializeComponent();
        PinEntryViewModel Model = ServicesProvider.GetService<PinEntryViewModel>();
        DataContext = Model;
        PinCode.Focus();
        IsVisibleChanged += async (_, args) =>
        {
            if ((bool)args.NewValue)
            {
                PinCode.Focus();
                await Task.Delay(1000);
                PinCode.Focus();
            }
        };
    }
    private void PinCode_KeyUp(object sender, KeyEventArgs e)
    {
        PinEntryViewModel Model = (PinEntryViewModel)DataContext;

        if (e.Key == Key.Enter)
        {
            // Enter runs Connect with the PfrPin stored by earlier key releases. Enter does not
            // change the text, so that value is current.
            Model.Connect.Execute(null);
            return;
        }
        var pinTextBox = (TextBox)sender;
        Model.PfrPin = pinTextBox.Text;
    }
    private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
    {
        // The pattern is not anchored, so it matches any text that contains a digit. For example,
        // "5" is accepted while "a" and "+" are rejected, because "+" alone contains no digit.
        var regex = new Regex(@"[\d+]*\d+");
        e.Handled = !regex.IsMatch(e.Text);
    }
}
