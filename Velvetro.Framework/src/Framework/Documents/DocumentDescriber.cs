/*
 * Describes a document by asking each added describing service in turn; the first answer that is
 * not null wins, and null comes back when none knows the document. The list of service types is
 * shared by all instances, so a service added during start-up serves every describer resolved
 * later.
 */
using Microsoft.Extensions.DependencyInjection;
using Velvetro.Framework.Enums;

namespace Velvetro.Framework.Documents;

public class DocumentDescriber : IDocumentDescriber
{
    private static readonly List<Type> describingServiceTypes = new();

    private readonly IServiceProvider serviceProvider;

    public DocumentDescriber(IServiceProvider serviceProvider)
    {
        this.serviceProvider = serviceProvider;
    }

    public bool AddDescribingService<T>() where T : IDocumentDescribingService
    {
        lock (describingServiceTypes)
        {
            if (describingServiceTypes.Contains(typeof(T))) return false;

            describingServiceTypes.Add(typeof(T));
            return true;
        }
    }

    public async Task<DocumentDescriptorInfo> DescribeAsync(
        PredefinedArchiveItemType archiveItemType,
        PredefinedDocumentType documentType,
        Guid documentId,
        Guid tenantId,
        string tenantName,
        CancellationToken cancellationToken)
    {
        List<Type> types;
        lock (describingServiceTypes)
        {
            types = describingServiceTypes.ToList();
        }

        foreach (var type in types)
        {
            var service = (IDocumentDescribingService)serviceProvider.GetRequiredService(type);
            var result = await service.DescribeAsync(archiveItemType, documentType, documentId, tenantId, tenantName, cancellationToken);
            if (result != null) return result;
        }

        return null;
    }
}
