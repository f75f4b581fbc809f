/*
 * Lists the integration events recorded for a single document.
 */
using Velvetro.Framework.Domain.Partitions;
using Microsoft.EntityFrameworkCore;

namespace Velvetro.Mercury.Documents;

public class DocumentIntegrationEventRepository : PartitionedRepository<DocumentIntegrationEvent, Velvetro.Mercury.DBContexts.MercuryDbContext>, IDocumentIntegrationEventRepository
{
    public DocumentIntegrationEventRepository(IServiceProvider serviceProvider) : base(serviceProvider)
    {
    }

    public async Task<IList<DocumentIntegrationEvent>> GetAllAsync(Guid documentId, CancellationToken cancellationToken)
    {
        // Filters by document id only, with no partition key check, unlike the other repositories
        // here.
        return await Data.Where(p => p.DocumentId == documentId).ToListAsync(cancellationToken);
    }
}
