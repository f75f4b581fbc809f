/*
 * Notice that a requested report is ready: the archive item holding it, its file name and what
 * the requester wants done with it.
 */
using Velvetro.Framework.Enums;

namespace Velvetro.Framework.Events;

public class ReportInfo
{
    public Guid ArchiveItemId { get; set; }

    public string Name { get; set; }

    public PredefinedAction RequestedAction { get; set; }
}
