/*
 * Exposes a read-only business unit Guid marked with the IsPositive attribute.
 */
using System;
using Velvetro.Framework.Validation;

namespace Velvetro.Framework.Domain;

public interface IBusinessUnitAware
{
    [IsPositive]
    Guid BusinessUnitId { get; }
}
