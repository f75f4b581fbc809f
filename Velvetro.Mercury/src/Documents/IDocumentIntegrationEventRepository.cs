/*
 * Gives access to document integration events outside the Document aggregate, and adds a lookup of
 * every event that belongs to one document.
 */
using Velvetro.Framework.Domain.Partitions;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Mercury.Documents
{
    /// <remarks>
    /// Since DocumentIntegrationEvent is a child document of Document, so we don't
    /// use aggregate root repository to properly handle its persistent and tracking.
    /// Therefore, this repository is still imported in the DI and accessible somewhere
    /// other than Document.
    /// </remarks>
    public interface IDocumentIntegrationEventRepository : IPartitionedRepository<DocumentIntegrationEvent>
    {
        /// <summary>
        /// Filters by document id alone; unlike the other list queries, it takes no tenant id
        /// argument.
        /// </summary>
        Task<IList<DocumentIntegrationEvent>> GetAllAsync(Guid documentId, CancellationToken cancellationToken);
    }
}
