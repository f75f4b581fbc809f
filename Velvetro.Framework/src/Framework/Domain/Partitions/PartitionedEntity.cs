/*
 * Entity stored in a tenant's partition: PartitionKey holds the tenant id. Apply also copies the
 * partition key, and BaseEqual also compares it.
 */
namespace Velvetro.Framework.Domain.Partitions;

public abstract class PartitionedEntity<T> : Entity<T>, IPartitionedEntity<T>
    where T : PartitionedEntity<T>
{
    private Guid partitionKey;

    public Guid PartitionKey
    {
        get => partitionKey;
        set => SetProperty(ref partitionKey, value);
    }

    public T Apply(IPartitionedEntityBase source)
    {
        Id = source.Id;
        PartitionKey = source.PartitionKey;
        DateCreated = source.DateCreated;
        DateLastUpdated = source.DateLastUpdated;
        DateDeleted = source.DateDeleted;
        return (T)this;
    }

    protected override bool BaseEqual(T other)
    {
        return base.BaseEqual(other) && PartitionKey == other.PartitionKey;
    }
}
