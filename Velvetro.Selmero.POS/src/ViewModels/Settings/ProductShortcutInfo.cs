/*
 * Bindable holder that pairs one product shortcut with the three commands a list item uses to
 * customise, remove or select it. Every setter ignores an equal value and otherwise raises
 * PropertyChanged under its own name, so bindings refresh only on real changes. The commands are
 * assigned from outside; nothing here creates or runs them.
 */
using Velvetro.Mercury.Products;
using System.Windows.Input;

namespace Velvetro.Selmero.POS.ViewModels.Settings
{
    public class ProductShortcutInfo : BindableObject
    {
        private ICommand customize;
        private ICommand remove;
        private ICommand select;
        private ProductShortcut shortcut;

        public ProductShortcut Shortcut
        {
            get => shortcut;
            set
            {
                if (shortcut == value)
                    return;

                shortcut = value;
                OnPropertyChanged(nameof(Shortcut));
            }
        }

        public ICommand Customize
        {
            get => customize;
            set
            {
                if (customize == value)
                    return;

                customize = value;
                OnPropertyChanged(nameof(Customize));
            }
        }

        public ICommand Remove
        {
            get => remove;
            set
            {
                if (remove == value)
                    return;

                remove = value;
                OnPropertyChanged(nameof(Remove));
            }
        }

        public ICommand Select
        {
            get => select;
            set
            {
                if (select == value)
                    return;

                select = value;
                OnPropertyChanged(nameof(Select));
            }
        }
    }
}
