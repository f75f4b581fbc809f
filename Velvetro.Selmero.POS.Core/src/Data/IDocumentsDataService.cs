/*
 * Declares fetching every document that belongs to one business unit, identified by its Guid.
 */
using Velvetro.Mercury.Documents;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Data;

public interface IDocumentsDataService
{
    Task<IList<Document>> GetAllAsync(Guid businessUnitId, CancellationToken cancellationToken);
}
