/*
 * An entity that belongs to one tenant's partition: IPartitionedEntityBase carries the identity,
 * partition key and timestamps, IPartitionedEntity adds the entity behaviour.
 */
namespace Velvetro.Framework.Domain.Partitions;

public interface IPartitionedEntityBase : IPartitionIdentity, ITimeTrackable
{
}

public interface IPartitionedEntity<T> : IEntity<T>, IPartitionedEntityBase
{
}
