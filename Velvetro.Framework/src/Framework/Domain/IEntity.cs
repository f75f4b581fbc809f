/*
 * A stored entity: identified by Id, time-tracked, able to check, copy and compare itself.
 */
using Velvetro.Framework.Validation;

namespace Velvetro.Framework.Domain;

public interface IEntity<T> : IIdentity, ITimeTrackable, IValidatableEntity, ICloneable, IEquatable<T>
{
}
