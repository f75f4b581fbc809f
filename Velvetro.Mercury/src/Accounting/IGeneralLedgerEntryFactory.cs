/*
 * Builds one GeneralLedgerEntry asynchronously from a document, identified by its id within a
 * tenant.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Mercury.Accounting
{
    public interface IGeneralLedgerEntryFactory
    {
        Task<GeneralLedgerEntry> CreateDocumentEntryAsync(Guid documentId, Guid tenantId, CancellationToken cancellationToken);
    }
}
