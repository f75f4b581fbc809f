/*
 * A command run in process; ExecutionContext carries Required, so data-annotation validation
 * rejects it when it is null or empty.
 */
using System.ComponentModel.DataAnnotations;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Framework.Scheduler;

public interface ILocalCommand
{
    [Required]
    string ExecutionContext { get; set; }

    Task ExecuteAsync(CancellationToken cancellationToken);
}
