/*
 * Static access point to the app's dependency injection container: Current is assigned at startup
 * before any view resolves services, and GetService throws if a service is not registered.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
namespace Velvetro.Selmero.POS;

public static class ServicesProvider
{
    /// <summary>
    /// Gets the current App instance IServiceProvider
    /// </summary>
    public static IServiceProvider Current { private get; set; } = default!;

    /// <summary>
    /// Gets a required service from the IServiceProvider
    /// </summary>
    public static TService GetService<TService>() => Current.GetRequiredService<TService>();
}
