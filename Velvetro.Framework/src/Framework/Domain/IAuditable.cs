/*
 * Read-only audit data: UTC creation and modification times and a user name.
 */
using System;

namespace Velvetro.Framework.Domain;

public interface IAuditable
{
    DateTime DateCreatedUtc { get; }

    DateTime DateModifiedUtc { get; }

    string UserName { get; }
}
