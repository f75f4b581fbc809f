/*
 * Builds a DocumentDescriptorInfo for one document, found by archive item type, document type,
 * document id and tenant id, with the tenant name passed alongside.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Velvetro.Framework.Enums;

namespace Velvetro.Framework.Documents;

public interface IDocumentDescribingService
{
    Task<DocumentDescriptorInfo> DescribeAsync(
        PredefinedArchiveItemType archiveItemType,
        PredefinedDocumentType documentType,
        Guid documentId,
        Guid tenantId,
        string tenantName,
        CancellationToken cancellationToken);
}
