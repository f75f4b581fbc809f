/*
 * Adds a settable PartitionKey Guid to IIdentity, also marked IsPositive.
 */
using System;
using Velvetro.Framework.Validation;

namespace Velvetro.Framework.Domain.Partitions;

public interface IPartitionIdentity : IIdentity
{
    [IsPositive]
    Guid PartitionKey { get; set; }
}
