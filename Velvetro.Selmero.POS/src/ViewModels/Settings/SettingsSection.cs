/*
 * Bindable pair of a display text and the settings section enum value it stands for. Each setter
 * ignores an equal value and otherwise raises PropertyChanged.
 */
using Velvetro.Selmero.POS.Enums;

namespace Velvetro.Selmero.POS.ViewModels.Settings
{
    public class SettingsSection : BindableObject
    {
        private string text;

        private PredefinedSettingsSection value;

        public string Text
        {
            get => text;
            set
            {
                if (text == value)
                    return;

                text = value;
                OnPropertyChanged(nameof(Text));
            }
        }

        public PredefinedSettingsSection Value
        {
            get => value;
            set
            {
                // The field shares its name with the setter's value keyword, so this.value is
                // needed to reach the field.
                if (this.value == value)
                    return;

                this.value = value;
                OnPropertyChanged(nameof(Value));
            }
        }
    }
}
