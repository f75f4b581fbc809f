/*
 * Async repository contract for entities of type T, fetched by Guid id. The three nullable
 * properties are settable options whose unset state is null. Adds, updates and removals are
 * separate calls from FlushAsync, and GetAllAsync returns every entity as a list.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Framework.Domain;

public interface IRepository<T>
    where T : class, IEntity<T>
{
    bool? IncludeDeletedEntities { get; set; }

    DateTime? ModifiedFrom { get; set; }

    bool? PreserveTimestamps { get; set; }

    Task AddAsync(
        T entity,
        CancellationToken cancellationToken);

    Task AddOrUpdateAsync(
        T entity,
        CancellationToken cancellationToken);

    Task AddOrUpdateRangeAsync(
       IList<T> entities,
       CancellationToken cancellationToken);

    Task RemoveAsync(
        T entity,
        CancellationToken cancellationToken);

    Task<T> GetAsync(
        Guid id,
        CancellationToken cancellationToken);

    Task<IList<T>> GetAllAsync(
        CancellationToken cancellationToken);

    Task FlushAsync(
        CancellationToken cancellationToken);
}
