/*
 * Adds a lookup of one tax exemption reason by its integer id.
 */
using Velvetro.Framework.Domain;

namespace Velvetro.Atlas.TaxExemptionReasons;

public interface ITaxExemptionReasonRepository : IRepository<TaxExemptionReason>
{
    Task<TaxExemptionReason> GetAsync(int reasonId, CancellationToken cancellationToken);
}
