/*
 * Gives an entity a settable partner Guid marked with the IsPositive attribute.
 */
using System;
using Velvetro.Framework.Validation;

namespace Velvetro.Framework.Domain;

public interface IPartnerAware
{
    [IsPositive]
    Guid PartnerId { get; set; }
}
