/*
 * Runs a partitioned repository on a SQLite file in a temporary folder and checks three things:
 * updates are stored, reads are limited to the partition key, and removal marks the row deleted
 * instead of removing it. Each step takes a fresh repository from a new scope, so every read comes
 * from the database and not from an entity already tracked.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Velvetro.Framework.Domain.Partitions;
using Xunit;

namespace Velvetro.Tests.Framework;

public class RepositoryTests : IDisposable
{
    public class Item : PartitionedEntity<Item>
    {
        public string Name { get; set; }
        public override object Clone() => new Item { Name = Name }.Apply(this);
        public override bool Equals(Item other) => other != null && BaseEqual(other) && Name == other.Name;
    }

    public class ItemContext(DbContextOptions<ItemContext> options) : DbContext(options)
    {
        public DbSet<Item> Items { get; set; }
    }

    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own folder and database
    /// file.
    /// </summary>
    private readonly string folder = Directory.CreateTempSubdirectory("velvetro-fw-").FullName;
    private readonly ServiceProvider provider;

    public RepositoryTests()
    {
        var services = new ServiceCollection();
        // With pooling off, no pooled connection keeps the file open when Dispose deletes the
        // folder.
        services.AddDbContext<ItemContext>(o => o.UseSqlite($"Data Source={Path.Combine(folder, "items.db")};Pooling=False"));
        provider = services.BuildServiceProvider();
        using var scope = provider.CreateScope();
        scope.ServiceProvider.GetRequiredService<ItemContext>().Database.EnsureCreated();
    }

    private PartitionedRepository<Item, ItemContext> NewRepository() => new(provider.CreateScope().ServiceProvider);

    [Fact]
    public async Task Each_change_is_stored_and_removal_keeps_the_row()
    {
        var tenant = Guid.NewGuid();
        var item = new Item { Name = "a", PartitionKey = tenant };
        await NewRepository().AddOrUpdateAsync(item, default);

        var remote = new Item { Id = item.Id, PartitionKey = tenant, Name = "b", DateCreated = item.DateCreated, DateLastUpdated = new DateTime(2030, 1, 1) };
        var syncing = NewRepository();
        // With this flag set, the remote DateLastUpdated of 2030 is stored as given instead of
        // being replaced.
        syncing.PreserveTimestamps = true;
        await syncing.AddOrUpdateAsync(remote, default);

        var stored = await NewRepository().GetAsync(item.Id, tenant, default);
        Assert.Equal(("b", new DateTime(2030, 1, 1)), (stored.Name, stored.DateLastUpdated));
        // The same Id under a different partition key is not found.
        Assert.Null(await NewRepository().GetAsync(item.Id, Guid.NewGuid(), default));

        var repository = NewRepository();
        await repository.RemoveAsync(stored, default);

        var reader = NewRepository();
        Assert.Null(await reader.GetAsync(item.Id, tenant, default));
        reader.IncludeDeletedEntities = true;
        var deleted = await reader.GetAsync(item.Id, tenant, default);
        Assert.NotNull(deleted.DateDeleted);
        // The removing repository did not preserve timestamps, so it set DateLastUpdated itself,
        // to a time earlier than 2030.
        Assert.True(deleted.DateLastUpdated < new DateTime(2030, 1, 1));
    }

    public void Dispose()
    {
        provider.Dispose();
        Directory.Delete(folder, true);
    }
}
