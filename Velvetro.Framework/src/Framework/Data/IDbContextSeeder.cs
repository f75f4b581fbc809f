/*
 * Contract for seeding a database context asynchronously, cancellable by token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Framework.Data;

public interface IDbContextSeeder
{
    Task SeedAsync(CancellationToken cancellationToken);
}
