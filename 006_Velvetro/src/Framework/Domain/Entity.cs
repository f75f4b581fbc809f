/*
 * Base of stored entities: a Guid Id and UTC creation, update and deletion times, with change
 * notification like BindableBase. Apply copies those base values from another instance (used by
 * Clone), and BaseEqual compares Id, DateCreated and DateDeleted; DateLastUpdated is left out so
 * that two copies with the same content but different update times compare equal. Validate and
 * IsValid check the data annotations through LightEntityValidator.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Velvetro.Framework.Validation;

namespace Velvetro.Framework.Domain;

public abstract class Entity<T> : IEntity<T>, INotifyPropertyChanged
    where T : Entity<T>
{
    private Guid id;
    private DateTime dateCreated;
    private DateTime dateLastUpdated;
    private DateTime? dateDeleted;

    public event PropertyChangedEventHandler PropertyChanged;

    public Guid Id
    {
        get => id;
        set => SetProperty(ref id, value);
    }

    public DateTime DateCreated
    {
        get => dateCreated;
        set => SetProperty(ref dateCreated, value);
    }

    public DateTime DateLastUpdated
    {
        get => dateLastUpdated;
        set => SetProperty(ref dateLastUpdated, value);
    }

    public DateTime? DateDeleted
    {
        get => dateDeleted;
        set => SetProperty(ref dateDeleted, value);
    }

    public abstract object Clone();

    public abstract bool Equals(T other);

    public override bool Equals(object obj)
    {
        return obj is T other && Equals(other);
    }

    public T Apply(T source)
    {
        Id = source.Id;
        DateCreated = source.DateCreated;
        DateLastUpdated = source.DateLastUpdated;
        DateDeleted = source.DateDeleted;
        return (T)this;
    }

    protected virtual bool BaseEqual(T other)
    {
        return Id == other.Id && DateCreated == other.DateCreated && DateDeleted == other.DateDeleted;
    }

    public virtual void Validate()
    {
        LightEntityValidator.Current.Validate(this);
    }

    public virtual bool IsValid()
    {
        return LightEntityValidator.Current.IsValid(this);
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
