/*
 * Drives keyboard flow on the product detail form. When shown, it focuses the code box or the name
 * box. It selects text on focus and lets only number-like characters into price fields. Enter
 * moves from code to name, and Down or Space opens a closed combo box.
 */
using System.Text.RegularExpressions;
using System.Windows.Input;
using System.Windows.Controls;
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Views.Products
{
    /// <summary>
    /// Interaction logic for ProductDetails.xaml
    /// </summary>
    public partial class ProductDetails
    {
        public ProductDetails()
        {
            // This handler is attached before InitializeComponent but runs only later on
            // visibility, by which time the named text boxes exist.
            IsVisibleChanged += async (_, e) =>
            {
                if (!(bool)e.NewValue) return;

                // A code shorter than five characters sends focus to the code box (an empty code
                // of length 0 does), while a longer one such as "12345" skips to the name box.
                if (ProductCodeTextBox.Text.Length < 5)
                {
                    ProductCodeTextBox.Focus();
                    // Focus is applied again after a 100 ms pause, so the box still holds it if
                    // something took focus while the view was being shown.
                    await Task.Delay(100);

                    ProductCodeTextBox.Focus();
                }
                else
                {
                    NameTextBox.Focus();
                    await Task.Delay(100);

                    NameTextBox.Focus();
                }
            };
            InitializeComponent();
        }

        private void TextBox_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }

        /// <summary>
        /// IsMatch searches anywhere in the composed text, so input passes if it holds at least one
        /// digit, dot or comma: "7" or "," is accepted, while "a" is marked handled and dropped.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[\\d.,]+");
            e.Handled = !regex.IsMatch(e.Text);
        }

        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void ProductCodeTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                NameTextBox.Focus();
        }

        private void ComboBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var comboBox = ((ComboBox)sender);
            // Only a closed drop-down is opened; once it is open these keys reach the combo box
            // normally.
            if(!comboBox.IsDropDownOpen &&(e.Key == Key.Down||e.Key == Key.Space)) comboBox.IsDropDownOpen = true;
        }
    }
}
