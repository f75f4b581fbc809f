/*
 * Checks that every framework registration resolves, that Latinizator converts Latin text to
 * Cyrillic and to a web-safe form, and that WireUpPropertyChange follows an item put into the
 * collection by index.
 */
using System.Collections.ObjectModel;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Velvetro.Esir.Invoices;
using Velvetro.Framework;
using Velvetro.Framework.i18n;

using Xunit;

namespace Velvetro.Tests.Framework;

public class FrameworkServicesTests
{
    [Fact]
    public void Every_registered_service_resolves()
    {
        var services = new ServiceCollection();
        new FrameworkCoreBootstrapper(services, new ConfigurationBuilder().Build()).RegisterMappings();
        using var provider = services.BuildServiceProvider();

        // Open generic registrations have no concrete type to request, so they are skipped.
        // GetRequiredService throws for any other type that cannot be built.
        foreach (var descriptor in services.Where(p => !p.ServiceType.IsGenericTypeDefinition))
        {
            Assert.NotNull(provider.GetRequiredService(descriptor.ServiceType));
        }
    }

    [Fact]
    public void Latinizator_converts_between_scripts()
    {
        Assert.Equal("Љубљана, Његош и џем", Latinizator.GetCyrilicText("Ljubljana, Njegoš i džem"));
        // A digraph written in capitals, such as LJ, must still become the single letter Љ.
        Assert.Equal("ЉУБАВ", Latinizator.GetCyrilicText("LJUBAV"));
        // Ђ becomes Dj and diacritics are dropped. Each space and each dot becomes a hyphen,
        // including the final dot.
        Assert.Equal("Djordje-Petrovic-d-o-o-", Latinizator.GetWebSafeString("Ђорђе Petrović d.o.o."));
    }

    [Fact]
    public void WiredCollectionReportsChangesOfAnItemPutInByIndex()
    {
        var items = new ObservableCollection<InvoiceItem> { new() };
        var calls = 0;
        items.WireUpPropertyChange(() => calls++);
        var replacing = new InvoiceItem();

        items[0] = replacing;
        replacing.Quantity = 2;

        // One call comes from the replacement and one from Quantity on the new item, which shows
        // the handler was attached to that item.
        Assert.Equal(2, calls);
    }
}
