/*
 * Returns a document number as text for a tenant, document type and date; the business unit,
 * partner and document ids may be null.
 */
using Velvetro.Framework.Enums;

namespace Velvetro.Atlas.Documents;

public interface IDocumentNumberingService
{
    Task<string> GetNumberAsync(Guid tenantId, PredefinedDocumentType type, DateTime date, Guid? businessUnitId,
        Guid? partnerId, Guid? documentId, CancellationToken cancellationToken);
}
