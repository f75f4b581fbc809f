/*
 * Runs the update check in the background, once an hour after the check that AppInitializer makes
 * at start. When a newer installer has been downloaded, a notice offers it; clicking the notice
 * starts the installer and closes the till. A failed check goes to the exception handler.
 */
using System.Diagnostics;
using Velvetro.Framework.Logging;
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Exceptions;
using Application = System.Windows.Application;

namespace Velvetro.Selmero.POS.Services;

public class VersionCheckingService : BackgroundService
{
    private readonly IAppUpdatingService appUpdatingService;
    private readonly ILocalizationService localizationService;
    private readonly INotificationService notificationService;
    private readonly IExceptionHandlingService exceptionHandlingService;

    public VersionCheckingService(
        IAppUpdatingService appUpdatingService,
        ILocalizationService localizationService,
        INotificationService notificationService,
        IExceptionHandlingService exceptionHandlingService)
    {
        this.appUpdatingService = appUpdatingService;
        this.localizationService = localizationService;
        this.notificationService = notificationService;
        this.exceptionHandlingService = exceptionHandlingService;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        while (!stoppingToken.IsCancellationRequested)
        {
            await Task.Delay(TimeSpan.FromHours(1), stoppingToken);
            try
            {
                await appUpdatingService.GetNewVersionAsync(stoppingToken);
            }
            catch (ApplicationUpdateRequiredException exc)
            {
                notificationService.NotifyAsync(
                    localizationService.GetLocalizedText("UPDATER_VERSION_TITLE"),
                    localizationService.GetLocalizedText("UPDATER_VERSION_MESSAGE_ASK"),
                    PredefinedNotificationType.INFORMATION,
                    () =>
                    {
                        using (Process.Start(new ProcessStartInfo(exc.FilePath, "/silent /nocancel") { UseShellExecute = false }))
                        {
                            Application.Current.Shutdown();
                        }
                    },
                    expiration: TimeSpan.MaxValue);
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                exceptionHandlingService.HandleException(ex);
            }
        }
    }
}
