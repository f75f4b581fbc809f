/*
 * A base for bindable objects: derived setters call OnPropertyChanged, which fills in the calling
 * member's name, to notify WPF bindings.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Velvetro.Selmero.POS
{
    public abstract class BindableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
