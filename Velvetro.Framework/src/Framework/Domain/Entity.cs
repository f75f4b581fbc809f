/*
 * Base of stored entities: a Guid Id and UTC creation, update and deletion times, with change
 * notification from BindableBase. Apply copies those base values from another instance (used by
 * Clone), and BaseEqual compares Id, DateCreated and DateDeleted; DateLastUpdated is left out so
 * that two copies with the same content but different update times compare equal. Validate and
 * IsValid check the data annotations through LightEntityValidator.
 */
using Velvetro.Framework.Validation;

namespace Velvetro.Framework.Domain;

public abstract class Entity<T> : BindableBase<T>, IEntity<T>
    where T : Entity<T>
{
    private Guid id;
    private DateTime dateCreated;
    private DateTime dateLastUpdated;
    private DateTime? dateDeleted;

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
}
