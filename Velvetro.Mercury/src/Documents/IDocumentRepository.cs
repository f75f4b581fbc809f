/*
 * Queries documents within a tenant in several ways: all of them, all of one predefined type, the
 * last one with a given type and status, one by number and type, one by the integration id passed
 * to GetByEFakturaInfoAsync, and daily journals over a number of days. The interface also takes on
 * ICountableDocument.
 */
using Velvetro.Framework.Documents;
using Velvetro.Framework.Domain.Partitions;
using Velvetro.Framework.Enums;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Mercury.Documents
{
    public interface IDocumentRepository : IPartitionedRepository<Document>, ICountableDocument
    {
        Task<IList<Document>> GetAllAsync(Guid tenantId, CancellationToken cancellationToken);
        Task<IList<Document>> GetAllAsync(PredefinedDocumentType type, Guid tenantId, CancellationToken cancellationToken);
        Task<Document> GetLastAsync(PredefinedDocumentType type, PredefinedDocumentStatus status, Guid tenantId, CancellationToken cancellationToken);
        Task<IList<Document>> GetDailyJournalsAsync(int days, PredefinedDocumentType type, Guid tenantId, CancellationToken cancellationToken);
        Task<Document> GetAsync(string number, PredefinedDocumentType type, Guid tenantId, CancellationToken cancellationToken);
        Task<Document> GetByEFakturaInfoAsync(long integrationId, Guid tenantId, CancellationToken cancellationToken);
    }
}
