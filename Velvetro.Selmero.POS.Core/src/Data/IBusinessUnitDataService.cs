/*
 * Declares reading every business unit and creating or updating one. Both writes take a parameter
 * named product and return a BusinessUnit.
 */
using Velvetro.Mercury.Auxiliary.BusinessUnits;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Data;

public interface IBusinessUnitDataService
{
    Task<IList<BusinessUnit>> GetAllAsync(CancellationToken cancellationToken);
    Task<BusinessUnit> CreateAsync(BusinessUnit product, CancellationToken cancellationToken);
    Task<BusinessUnit> UpdateAsync(BusinessUnit product, CancellationToken cancellationToken);
}
