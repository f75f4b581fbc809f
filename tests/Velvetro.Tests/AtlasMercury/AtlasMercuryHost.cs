using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Velvetro.Atlas;
using Velvetro.Atlas.DbContexts;
using Velvetro.Framework.Logging;
using Velvetro.Mercury;
using Velvetro.Mercury.DBContexts;

namespace Velvetro.Tests.AtlasMercury;

/// <summary>
/// Registers Atlas and Mercury as the till does, over two SQLite files in a temporary folder.
/// </summary>
internal sealed class AtlasMercuryHost : IDisposable
{
    private readonly string folder = Directory.CreateTempSubdirectory("velvetro-am-").FullName;

    public AtlasMercuryHost()
    {
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
        {
            [AtlasSettingsKeys.SQL_CONNECTION_KEY] = $"Data Source={Path.Combine(folder, "atlas.db")}",
            [MercurySettingsKeys.SQL_CONNECTION_KEY] = $"Data Source={Path.Combine(folder, "mercury.db")}"
        }).Build();

        var services = new ServiceCollection();
        services.AddSingleton<IConfiguration>(configuration);
        services.AddSingleton<IExceptionHandlingService>(Errors);
        new AtlasSqlLiteDataBootstrapper(services, configuration).RegisterMappings();
        new MercurySqlLiteDataBootstrapper(services, configuration).RegisterMappings();
        Provider = services.BuildServiceProvider();
    }

    public ServiceProvider Provider { get; }

    public RecordingExceptionHandler Errors { get; } = new();

    public async Task SeedAsync()
    {
        using var scope = Provider.CreateScope();
        await scope.ServiceProvider.GetRequiredService<AtlasSeeder>().SeedAsync(CancellationToken.None);
        await scope.ServiceProvider.GetRequiredService<MercurySeeder>().SeedAsync(CancellationToken.None);
    }

    public void Dispose()
    {
        Provider.Dispose();
        SqliteConnection.ClearAllPools();
        Directory.Delete(folder, true);
    }

    internal sealed class RecordingExceptionHandler : IExceptionHandlingService
    {
        public List<Exception> Handled { get; } = new();

        public string HandleException(Exception ex)
        {
            Handled.Add(ex);
            return ex.Message;
        }
    }
}
