/*
 * Pairs a display text with a predefined measurement unit value so a list of units can be bound in
 * the UI. Each property raises change notification only when its value actually changes.
 */
using Velvetro.Framework.Enums;

namespace Velvetro.Selmero.POS.ViewModels.Settings
{
    public class MeasurementUnit : BindableObject
    {
        private string text;
        private PredefinedMeasurementUnit value;

        public string Text
        {
            get => this.text;
            set
            {
                if (this.text == value) return;
                this.text = value;
                OnPropertyChanged();
            }
        }

        public PredefinedMeasurementUnit Value
        {
            get => this.value;
            set
            {
                if (this.value == value) return;
                this.value = value;
                OnPropertyChanged();
            }
        }
    }
}
