/*
 * Settable creation and update timestamps, with only DateDeleted allowed to be null.
 */
using System;

namespace Velvetro.Framework.Domain;

public interface ITimeTrackable
{
    DateTime DateCreated { get; set; }

    DateTime DateLastUpdated { get; set; }

    DateTime? DateDeleted { get; set; }
}
