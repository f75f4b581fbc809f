/*
 * EF Core repository of one entity type, over the context that the service provider gives. Every
 * add, update and remove is saved at once. Rows are never deleted: RemoveAsync stamps DateDeleted
 * and stores the row, and Data (the query that reads and subclasses build on) leaves deleted rows
 * out unless IncludeDeletedEntities is set, and rows updated at or before ModifiedFrom when that is
 * set. Without PreserveTimestamps an add stamps DateCreated and DateLastUpdated with the current UTC
 * time and an update stamps DateLastUpdated; with it the incoming values are stored as they are.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace Velvetro.Framework.Domain;

public class Repository<TEntity, TContext> : IRepository<TEntity>
    where TEntity : class, IEntity<TEntity>
    where TContext : DbContext
{
    public Repository(IServiceProvider serviceProvider)
    {
        Context = serviceProvider.GetRequiredService<TContext>();
        DbSet = Context.Set<TEntity>();
    }

    public bool? IncludeDeletedEntities { get; set; }

    public DateTime? ModifiedFrom { get; set; }

    public bool? PreserveTimestamps { get; set; }

    protected TContext Context { get; }

    protected DbSet<TEntity> DbSet { get; }

    protected IQueryable<TEntity> Data
    {
        get
        {
            IQueryable<TEntity> data = DbSet;
            if (IncludeDeletedEntities != true) data = data.Where(p => p.DateDeleted == null);
            if (ModifiedFrom.HasValue)
            {
                var modifiedFrom = ModifiedFrom.Value;
                data = data.Where(p => p.DateLastUpdated > modifiedFrom);
            }

            return data;
        }
    }

    public virtual async Task AddAsync(TEntity entity, CancellationToken cancellationToken)
    {
        if (entity.Id == Guid.Empty) entity.Id = Guid.NewGuid();
        if (PreserveTimestamps != true)
        {
            entity.DateCreated = DateTime.UtcNow;
            entity.DateLastUpdated = entity.DateCreated;
        }

        await DbSet.AddAsync(entity, cancellationToken);
        await Context.SaveChangesAsync(cancellationToken);
    }

    /// <summary>
    /// An entity that this context does not track is added when no row has its Id, and otherwise
    /// replaces the stored row (and any other tracked instance with that Id).
    /// </summary>
    public virtual async Task AddOrUpdateAsync(TEntity entity, CancellationToken cancellationToken)
    {
        if (Context.Entry(entity).State == EntityState.Detached)
        {
            if (!await DbSet.AsNoTracking().AnyAsync(p => p.Id == entity.Id, cancellationToken))
            {
                await AddAsync(entity, cancellationToken);
                return;
            }

            var tracked = DbSet.Local.FirstOrDefault(p => p.Id == entity.Id);
            if (tracked != null) Context.Entry(tracked).State = EntityState.Detached;
            DbSet.Update(entity);
        }

        if (PreserveTimestamps != true) entity.DateLastUpdated = DateTime.UtcNow;
        await Context.SaveChangesAsync(cancellationToken);
    }

    public virtual async Task AddOrUpdateRangeAsync(IList<TEntity> entities, CancellationToken cancellationToken)
    {
        foreach (var entity in entities)
        {
            await AddOrUpdateAsync(entity, cancellationToken);
        }
    }

    public virtual async Task RemoveAsync(TEntity entity, CancellationToken cancellationToken)
    {
        if (PreserveTimestamps != true || entity.DateDeleted == null) entity.DateDeleted = DateTime.UtcNow;
        await AddOrUpdateAsync(entity, cancellationToken);
    }

    public virtual async Task<TEntity> GetAsync(Guid id, CancellationToken cancellationToken)
    {
        return await Data.SingleOrDefaultAsync(p => p.Id == id, cancellationToken);
    }

    public virtual async Task<IList<TEntity>> GetAllAsync(CancellationToken cancellationToken)
    {
        return await Data.ToListAsync(cancellationToken);
    }

    public virtual async Task FlushAsync(CancellationToken cancellationToken)
    {
        await Context.SaveChangesAsync(cancellationToken);
    }
}
