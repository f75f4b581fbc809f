/*
 * Gives an entity a settable Guid Id marked with the IsPositive attribute.
 */
using System;
using Velvetro.Framework.Validation;

namespace Velvetro.Framework.Domain;

public interface IIdentity
{
    [IsPositive]
    Guid Id { get; set; }
}
