/*
 * Counts a tenant's documents; only tenantId is required, while type, partner, business unit, date
 * and the month flag default to null.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Velvetro.Framework.Enums;

namespace Velvetro.Framework.Documents;

public interface ICountableDocument
{
    Task<int> CountAsync(
        Guid tenantId,
        PredefinedDocumentType? type = null,
        Guid? partnerId = null,
        Guid? businessUnitId = null,
        DateTime? date = null,
        bool? month = null,
        CancellationToken cancellationToken = default);
}
