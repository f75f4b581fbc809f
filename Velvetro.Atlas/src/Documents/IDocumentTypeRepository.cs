/*
 * Reads document types per tenant: all of them, or one by id or by predefined document type,
 * always together with the tenant id.
 */
using Velvetro.Framework.Domain;
using Velvetro.Framework.Enums;

namespace Velvetro.Atlas.Documents;

public interface IDocumentTypeRepository : IRepository<DocumentType>
{
    Task<IList<DocumentType>> GetAllAsync(Guid tenantId, CancellationToken cancellationToken);
    Task<DocumentType> GetAsync(Guid id, Guid tenantId, CancellationToken cancellationToken);
    Task<DocumentType> GetAsync(PredefinedDocumentType documentTypeId, Guid tenantId, CancellationToken cancellationToken);
}
