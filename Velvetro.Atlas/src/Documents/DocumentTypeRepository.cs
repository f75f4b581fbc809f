/*
 * Resolves document types per tenant. Rows with a null PartitionKey are shared defaults, and a row
 * carrying the tenant's id overrides the default with the same TypeId. Listing and lookup by
 * TypeId apply that override, while lookup by Id reads only tenant rows.
 */
using Microsoft.EntityFrameworkCore;
using Velvetro.Atlas.DbContexts;
using Velvetro.Atlas.Documents;
using Velvetro.Framework;
using Velvetro.Framework.Domain;
using Velvetro.Framework.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Atlas.Documents;

public class DocumentTypeRepository : Repository<DocumentType, AtlasDbContext>, IDocumentTypeRepository
{
  public DocumentTypeRepository(IServiceProvider serviceProvider): base(serviceProvider)
  {
        
  }

  public async Task<IList<DocumentType>> GetAllAsync(Guid tenantId, CancellationToken cancellationToken)
  {
    // Two queries load the defaults and then this tenant's rows. Each default is then swapped for
    // the tenant row with its TypeId.
    var defaultDocumentTypeInfos = await Data.Where(p => p.PartitionKey == null)
      .ToListAsync(cancellationToken);
    var tenantDocumentTypeInfos =  await Data.Where(p => p.PartitionKey != null && p.PartitionKey == tenantId)
      .ToListAsync(cancellationToken);

    var result = new List<DocumentType>();
    // The output follows the default list. Defaults for types A and B plus a tenant row for B give
    // default A and tenant B. A tenant row whose TypeId has no default is left out, and two tenant
    // rows for one TypeId make SingleOrDefault throw.
    foreach(var defaultType in defaultDocumentTypeInfos) {
      var tenantDocumentTypeInfo = tenantDocumentTypeInfos.SingleOrDefault(p =>p.TypeId == defaultType.TypeId);

      result.Add(tenantDocumentTypeInfo ?? defaultType);
    }
    return result;
  }
  public async Task<DocumentType> GetAsync(Guid id, Guid tenantId, CancellationToken cancellationToken)
  {
    // Only tenant rows match, so the id of a shared default returns null here.
    return await Data.SingleOrDefaultAsync(p => p.PartitionKey != null && p.PartitionKey == tenantId && p.Id == id, cancellationToken);
  }
  public async Task<DocumentType> GetAsync(PredefinedDocumentType documentTypeId, Guid tenantId, CancellationToken cancellationToken)
  {
    // The tenant row is tried first, and the shared default is read with a second query only when
    // none exists.
    var tenantRule = await Data.SingleOrDefaultAsync(p => p.PartitionKey != null && p.PartitionKey == tenantId && p.TypeId == documentTypeId, cancellationToken);
    if(tenantRule != null) {
      return tenantRule;
    }
    return await Data.SingleOrDefaultAsync(p => p.PartitionKey == null && p.TypeId == documentTypeId, cancellationToken);
  }
}
