/*
 * Base of value objects that notify bindings of changes. SetProperty assigns and notifies only when
 * the value differs. Each subclass says how it copies (Clone) and compares (Equals) itself;
 * Equals(object) defers to the typed Equals.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Velvetro.Framework.Domain;

public abstract class BindableBase<T> : INotifyPropertyChanged, ICloneable, IEquatable<T>
    where T : class
{
    public event PropertyChangedEventHandler PropertyChanged;

    public abstract object Clone();

    public abstract bool Equals(T other);

    public override bool Equals(object obj)
    {
        return obj is T other && Equals(other);
    }

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    protected bool SetProperty<TValue>(ref TValue field, TValue value, [CallerMemberName] string propertyName = null)
    {
        if (EqualityComparer<TValue>.Default.Equals(field, value)) return false;

        field = value;
        OnPropertyChanged(propertyName);
        return true;
    }
}
