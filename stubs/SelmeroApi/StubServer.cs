/*
 * Builds the stand-in server: the cloud API routes, the SignalR hub /hubs/shell and the fiscal
 * processor stand-in under /api/v3 and /v1/esir/test-lpfr/api/v3. Every instance keeps its own
 * in-memory data, so tests can start as many as they need.
 */
using System.Text.Encodings.Web;

namespace SelmeroApi;

public static class StubServer
{
    public static WebApplication Create(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Services.AddSignalR();
        // Cyrillic text goes out as is: an escape such as \u0421 would read as a status code to the till.
        builder.Services.ConfigureHttpJsonOptions(options => options.SerializerOptions.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping);
        builder.Services.AddSingleton<CloudData>();

        var app = builder.Build();
        CloudApi.Map(app);
        app.MapHub<ShellHub>("/hubs/shell");
        var pin = app.Configuration["lpfr-pin"] ?? "1234";
        FiscalProcessor.Map(app, "/api/v3", new FiscalProcessor(pin, false));
        FiscalProcessor.Map(app, "/v1/esir/test-lpfr/api/v3", new FiscalProcessor(pin, true));
        return app;
    }
}
