/*
 * Watches the LPFR host and publishes the outcome as ConnectionStatus on the shared AppContext,
 * turning failures into status codes. StartAsync marks the service as initialized and refreshes
 * the health token. It then runs ExecuteAsync, which calls PingAsync on every PeriodicTimer tick
 * until that token is cancelled. StopAsync cancels the token and clears the flag. PingAsync checks
 * the environment parameters and fills LpfrConfig once. ConnectAsync is a separate path that sends
 * an attention call and then verifies a PIN, storing the returned status.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using Microsoft.Extensions.Logging;
using Velvetro.Framework.Exceptions;
using Velvetro.Selmero.POS.Data.Pfr;
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Exceptions;

namespace Velvetro.Selmero.POS.Services;

public class PfrHealthService : IPfrHealthService
{
    /// <summary>
    /// Captured once from AppContext.Current and used for all status, token and flag access.
    /// </summary>
    private readonly AppContext appContext;
    private readonly ILocalizationService localizationService;
    private readonly ILogger<PfrHealthService> logger;
    private readonly IPfrDataService pfrDataService;
    /// <summary>
    /// Reflects the shared flag that StartAsync sets and that StopAsync or an unexpected loop
    /// failure clears.
    /// </summary>
    public bool IsRunning => AppContext.Current.PfrHealthServiceInitialized;

    public PfrHealthService(IPfrDataService pfrDataService, ILocalizationService localizationService,
        ILogger<PfrHealthService> logger)
    {
        appContext = AppContext.Current;
        this.pfrDataService = pfrDataService;
        this.localizationService = localizationService;
        this.logger = logger;
    }

    /// <summary>
    /// Status is written only after the registration, tenant and host checks pass, or when the host
    /// check fails.
    /// </summary>
    public async Task PingAsync()
    {
        logger.LogInformation($"{DateTime.UtcNow} [PfrHealthService][PingAsync] -> START");
        // Unregistered devices return quietly without touching LpfrStatus.
        if (!appContext.IsRegistered)
        {
            logger.LogInformation($"{DateTime.UtcNow} [PfrHealthService][PingAsync] -> END -> NOT REG");
            return;
        }

        // A registered context without a tenant is treated as inconsistent; when the timer loop
        // calls this, ExecuteAsync logs the throw and keeps ticking.
        if (!appContext.TenantId.HasValue)
        {
            logger.LogInformation($"{DateTime.UtcNow} [PfrHealthService][PingAsync] -> END -> NO TENANT");
            throw new NeverShouldHappenException("Undefined tenantId");
        }

        var pfrHost = appContext.GetPfrHost();
        // A missing host sets an error status with code 9999 and makes no network call.
        if (string.IsNullOrWhiteSpace(pfrHost))
        {
            Trace.WriteLine(
                $"({DateTime.UtcNow}) [PfrHealthService][PingAsync]::check FAIL -> no pfr host");
            appContext.LpfrStatus = new ConnectionStatus
                { State = PredefinedConnectionState.CONNECTED_ERR, Message = localizationService.GetLocalizedText("LPFR_NO_HOST"), Code = "9999", Tag = "LPFR status" };
            appContext.LpfrStatus = appContext.LpfrStatus;
            return;
        }

        try
        {
            // Success of this call alone marks the connection OK, overwriting any earlier error
            // status.
            var pfrConfig = await pfrDataService.GetEnvironmentParametersAsync(pfrHost, appContext.TenantId.Value, appContext.CancellationToken);
            appContext.LpfrStatus = new ConnectionStatus
                { State = PredefinedConnectionState.CONNECTED_OK, Message = string.Empty, Tag = string.Empty };
            // Config and status are fetched only while LpfrConfig is null, so later pings never
            // refresh them.
            if (appContext.LpfrConfig == null)
            {
                var pfrStatus = await pfrDataService.GetStatusAsync(pfrHost, appContext.TenantId.Value, appContext.CancellationToken);
                appContext.LpfrConfig = new PfrConfigInfo { Config = pfrConfig, Status = pfrStatus };
            }


            logger.LogInformation($"({DateTime.UtcNow}) [PfrHealthService][PingAsync]  -> PASS");
        }
        catch (PfrStatusException e)
        {
            // The status carried by the exception replaces LpfrStatus as it is.
            appContext.LpfrStatus = e.Status;
            var message = $"({DateTime.UtcNow}) [PfrHealthService][PingAsync]::health check FAIL. {appContext.LpfrStatus.Message}";
            Trace.WriteLine(message);
            logger.LogError(e, message);
        }
        catch (HttpRequestException e)
        {
            // Connection refused means nothing listens on the host, so the host is formatted into
            // the "not online" message with tag 9404. Other HTTP errors are rethrown past the
            // general catch below, leaving the previous LpfrStatus unchanged.
            if (e.InnerException is SocketException { SocketErrorCode: SocketError.ConnectionRefused })
            {
                var errorMessage = localizationService.GetLocalizedText("LPFR_ERROR_NOT_ONLINE");
                appContext.LpfrStatus = new ConnectionStatus
                {
                    State = PredefinedConnectionState.CONNECTED_ERR, Message = string.Format(errorMessage, pfrHost),
                    Tag = "9404"
                };
                logger.LogError(e, $"({DateTime.UtcNow}) [PfrHealthService][PingAsync]::health check FAIL. {appContext.LpfrStatus.Message}");
            }
            else
            {
                throw;
            }
        }
        catch (Exception e)
        {
            // Any other failure becomes an error status with the exception message and tag 9999.
            appContext.LpfrStatus = new ConnectionStatus
                { State = PredefinedConnectionState.CONNECTED_ERR, Message = e.Message, Tag = "9999" };
            logger.LogError(e, $"({DateTime.UtcNow}) [PfrHealthService][PingAsync]::health check FAIL. {appContext.LpfrStatus.Message}");
        }
    }

    /// <summary>
    /// Because the flag is set before the loop is awaited, a second call while the loop runs
    /// returns at once.
    /// </summary>
    public async void StartAsync()
    {
        if (appContext.PfrHealthServiceInitialized) return;
        logger.LogDebug($"({DateTime.UtcNow}) [PfrHealthService][StartAsync]-> START");
        appContext.PfrHealthServiceInitialized = true;
        // ExecuteAsync exits immediately on a cancelled PfrHealthServiceToken, so this must run
        // before it.
        appContext.RefreshHealthDaemonToken();

        try
        {
            await ExecuteAsync();
        }
        catch (OperationCanceledException)
        {
            // Cancellation through StopAsync surfaces here from WaitForNextTickAsync and counts as
            // a normal stop.
            logger.LogDebug($"({DateTime.UtcNow}) [PfrHealthService][StartAsync]-> CANCELED");
        }
        catch (Exception e)
        {
            logger.LogError(e, $"({DateTime.UtcNow}) [PfrHealthService][StartAsync]-> ERR");
            // Clearing the flag lets a later StartAsync start the loop again.
            appContext.PfrHealthServiceInitialized = false;
        }
    }

    public async Task StopAsync()
    {
        // Cancelling the token makes the pending WaitForNextTickAsync throw, which ends the loop
        // through StartAsync's cancellation handler.
        appContext.StopHealthDaemonToken();
        appContext.PfrHealthServiceInitialized = false;
        logger.LogDebug($"({DateTime.UtcNow}) [PfrHealthService][StopAsync]-> END");
        await Task.CompletedTask;
    }

    /// <summary>
    /// Checks registration, tenant and host like PingAsync, but uses the health daemon token for
    /// its calls.
    /// </summary>
    public async Task ConnectAsync(string pin)
    {
        if (!appContext.IsRegistered) return;

        if (!appContext.TenantId.HasValue)
            throw new NeverShouldHappenException("Undefined tenantId");

        var pfrHost = appContext.GetPfrHost();

        if (string.IsNullOrWhiteSpace(pfrHost))
        {
            logger.LogWarning($"({DateTime.UtcNow}) [PfrHealthService][ConnectAsync]::check FAIL -> no pfr host");
            appContext.LpfrStatus = new ConnectionStatus
                { State = PredefinedConnectionState.CONNECTED_ERR, Message = localizationService.GetLocalizedText("LPFR_NO_HOST"), Code = "9999", Tag = "LPFR status" };
            appContext.LpfrStatus = appContext.LpfrStatus;
            return;
        }

        logger.LogInformation($"({DateTime.UtcNow}) [PfrHealthService][ConnectAsync]-> START");
        try
        {
#pragma warning disable CS0612
            // CS0612 is the compiler warning for using an obsolete member; it is silenced only
            // around the attention call, which must precede PIN verification.
            await pfrDataService.AttentionAsync(pfrHost, appContext.TenantId.Value, appContext.PfrHealthServiceToken);
#pragma warning restore CS0612
            // The verification result becomes the published status as it is.
            appContext.LpfrStatus = await pfrDataService.VerifyPinAsync(pfrHost, pin, appContext.TenantId.Value, appContext.PfrHealthServiceToken);
            logger.LogInformation($"({DateTime.UtcNow}) [PfrHealthService][ConnectAsync]-> END -OK");
        }
        catch (HttpRequestException e)
        {
            // A 404 means the host answered but did not serve the endpoint, so it maps to the
            // invalid-host message with code 9404.
            if (e.StatusCode == HttpStatusCode.NotFound)
            {
                appContext.LpfrStatus = new ConnectionStatus
                {
                    State = PredefinedConnectionState.CONNECTED_ERR,
                    Message = localizationService.GetLocalizedText("LPF_ERROR_INVALID_HOST_9404"), Code = "9404", Tag = "LPFR status"
                };
                logger.LogError(e, $"({DateTime.UtcNow}) [PfrHealthService][ConnectAsync]->  ERR 9404");
            }
            else if (e.InnerException is SocketException { SocketErrorCode: SocketError.ConnectionRefused })
            {
                var errorMessage = localizationService.GetLocalizedText("LPFR_ERROR_NOT_ONLINE");
                appContext.LpfrStatus = new ConnectionStatus
                {
                    State = PredefinedConnectionState.CONNECTED_ERR, Message = string.Format(errorMessage, pfrHost),
                    Tag = "9404"
                };
                logger.LogError(e, $"({DateTime.UtcNow}) [PfrHealthService][ExecuteAsync]::health check FAIL. {appContext.LpfrStatus.Message}");
            }
            else
            {
                // Other HTTP failures leave the state at CONNECTING rather than an error. The code
                // is "E-" plus the status name, e.g. a 500 gives "E-InternalServerError", and a
                // null StatusCode gives just "E-".
                appContext.LpfrStatus = new ConnectionStatus
                    { State = PredefinedConnectionState.CONNECTING, Message = e.Message, Tag = "LPFR status", Code =   "E-" + e.StatusCode};
                logger.LogError(e, $"({DateTime.UtcNow}) [PfrHealthService][ConnectAsync]->  ERR {e.StatusCode}");
            }
        }
        catch (Exception ex)
        {
            // Non-HTTP failures also stay at CONNECTING, with code 9999.
            appContext.LpfrStatus = new ConnectionStatus
                { State = PredefinedConnectionState.CONNECTING, Message = ex.Message, Tag = "LPFR status", Code = "9999" };
            logger.LogError(ex, $"({DateTime.UtcNow}) [PfrHealthService][ConnectAsync]->  ERR 9999");
        }
    }

    public async Task ExecuteAsync()
    {
        if (appContext.PfrHealthServiceToken.IsCancellationRequested)
        {
            logger.LogWarning($"({DateTime.UtcNow}) [PfrHealthService][ExecuteAsync]::EXIT 1");
            return;
        }

        logger.LogInformation($"({DateTime.UtcNow}) [PfrHealthService][ExecuteAsync]::<----START--->");
        // The first ping happens only after one full TIMEOUT_PFR_HEALTH_CHECK interval, not at
        // start.
        using var timer = new PeriodicTimer(TimeSpan.FromSeconds(EsirClientConstants.TIMEOUT_PFR_HEALTH_CHECK));
        // On cancellation, WaitForNextTickAsync throws OperationCanceledException rather than
        // returning false.
        while (await timer.WaitForNextTickAsync(appContext.PfrHealthServiceToken))
        {
            // Covers cancellation that arrives between a tick and the ping.
            if (appContext.PfrHealthServiceToken.IsCancellationRequested) return;
            logger.LogInformation($"({DateTime.UtcNow}) [PfrHealthService][ExecuteAsync]::---> PING");
            try
            {
                // Catching here keeps one failed ping, including a rethrown HttpRequestException,
                // from ending the loop.
                await PingAsync();
            }
            catch (Exception e)
            {
                logger.LogError(e, $"({DateTime.UtcNow}) [PfrHealthService][ExecuteAsync]::health check FAIL. {e.Message}");
            }
        }
    }
}

/// <summary>
/// Pairs the configuration and status fetched by the first successful ping.
/// </summary>
public class PfrConfigInfo
{
    public PfrStatus Status { get; set; }
    public PfrConfiguration Config { get; set; }
}
