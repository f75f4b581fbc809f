/*
 * Runs a background loop that waits CLOUD_SYNC_TIMEOUT minutes and then runs a cloud sync through
 * ISyncService for the current AppContext. A failed sync goes to the exception handler and is
 * shown to the user as a localized error notification. The loop then continues with the next wait.
 */
using System.Windows;
using Velvetro.Esir.Enums;
using Velvetro.Framework.Logging;
using Velvetro.Selmero.POS.Enums;

namespace Velvetro.Selmero.POS.Services;

public class CloudSyncCheckingService : BackgroundService
{
    private readonly ILocalizationService localizationService;
    private readonly INotificationService notificationService;
    private readonly IExceptionHandlingService exceptionHandlingService;


    public CloudSyncCheckingService(
        ILocalizationService localizationService,
        INotificationService notificationService,
        IExceptionHandlingService exceptionHandlingService)

    {
        this.localizationService = localizationService;
        this.notificationService = notificationService;
        this.exceptionHandlingService = exceptionHandlingService;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        while (!stoppingToken.IsCancellationRequested)
        {
            // The wait comes before the sync, so no sync runs at startup. Cancelling during the
            // delay throws OperationCanceledException outside the try block, which ends the loop.
            await Task.Delay(TimeSpan.FromMinutes(EsirClientConstants.CLOUD_SYNC_TIMEOUT), stoppingToken);
            try
            {
                // The loop itself runs on the thread pool, so the sync is handed to the UI thread:
                // it changes collections that the views are bound to.
                await Application.Current.Dispatcher.InvokeAsync(() => ServicesProvider.GetService<ISyncService>()
                    .SyncAsync(AppContext.Current, PredefinedSyncType.PERIODIC)).Task.Unwrap();
            }
            catch (Exception ex)
            {
                exceptionHandlingService.HandleException(ex);

                var title = localizationService.GetLocalizedText("SYNC_FAILED_TITLE");
                var message = localizationService.GetLocalizedText("SYNC_FAILED_MESSAGE");
                notificationService.NotifyAsync(title, message, PredefinedNotificationType.ERROR);
            }
        }
    }
}
