/*
 * Extends the partitioned repository for payment orders with tenant-scoped asynchronous
 * operations, each taking a tenant id and a cancellation token. A single order is found by
 * document type together with variable symbol. Form generation returns no value and also takes the
 * acting user's id.
 */
using Velvetro.Framework.Domain.Partitions;
using Velvetro.Framework.Enums;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Mercury.Payments
{
    public interface IPaymentOrderRepository : IPartitionedRepository<PaymentOrder>
    {
        Task<int> CountAsync(Guid tenantId, CancellationToken cancellationToken);

        Task<PaymentOrder> GetAsync(PredefinedDocumentType documentType, string variableSymbol, Guid tenantId, CancellationToken cancellationToken);

        Task GenerateFormsAsync(Guid paymentOrderId, Guid tenantId, Guid userId, CancellationToken cancellationToken);
    }
}
