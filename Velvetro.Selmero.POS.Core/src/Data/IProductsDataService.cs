/*
 * Declares listing products per business unit with an includeDeleted flag, plus create, update and
 * delete calls. Each of these returns a Product, including DeleteAsync.
 */
using Velvetro.Mercury.Products;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Data;

public interface IProductsDataService
{
    Task<IList<Product>> GetAllAsync(Guid businessUnitId, bool includeDeleted, CancellationToken cancellationToken);
    Task<Product> CreateAsync(Product product, CancellationToken cancellationToken);
    Task<Product> UpdateAsync(Product product, CancellationToken cancellationToken);
    Task<Product> DeleteAsync(Product product, CancellationToken cancellationToken);
}
