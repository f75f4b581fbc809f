/*
 * Keeps a SignalR connection to the shell hub and handles ReportStateChanged events. For each
 * event it downloads the report through the archive service, then prints it or offers to save it.
 * InitAsync subscribes once immediately and again each time AppContext.ApiToken changes to a
 * non-blank value. SubscribeAsync rebuilds the connection only when the token differs from the one
 * last used, and the apiToken and hubConnection fields carry that state between calls.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Configuration;
using Microsoft.Win32;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Events;
using Velvetro.Selmero.POS.Data;
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Services;
using Syncfusion.Windows.PdfViewer;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.WebSockets;
using System.Threading.Tasks;
using System.Windows.Threading;
using Application = System.Windows.Application;

namespace Velvetro.Selmero.POS.Services;

public class EventsSubscriber : IEventsSubscriber
{
    private readonly IConfiguration configuration;
    private readonly IArchiveDataService archiveDataService;
    private readonly ILocalizationService localizationService;
    private readonly INotificationService notificationService;


    private readonly AppContext appContext;

    /// <summary>
    /// The token the current connection was built for; SubscribeAsync compares against it to skip
    /// redundant reconnects.
    /// </summary>
    private string apiToken;
    private HubConnection? hubConnection;


    public EventsSubscriber(
        IConfiguration configuration,
        IArchiveDataService archiveDataService,
        ILocalizationService localizationService,
        INotificationService notificationService)
    {
        appContext = AppContext.Current;
        this.configuration = configuration;
        this.archiveDataService = archiveDataService;
        this.localizationService = localizationService;
        this.notificationService = notificationService;
    }

    /// <summary>
    /// The handler is attached before the first subscribe, so every later non-blank token change
    /// triggers a resubscribe.
    /// </summary>
    public async void InitAsync(CancellationToken cancellationToken)
    {
        appContext.PropertyChanged += async (_, args) =>
        {
            if (args.PropertyName ==
                nameof(AppContext.ApiToken)
                && !string.IsNullOrWhiteSpace(appContext.ApiToken))
            {
                await SubscribeAsync(cancellationToken);
            }
        };

        await SubscribeAsync(cancellationToken);
    }

    private async Task SubscribeAsync(CancellationToken cancellationToken)
    {
        // A matching token means the existing connection is kept. When both tokens are null at
        // startup, no connection is made. The field is updated before any await, so a second call
        // with the same token returns here.
        if(apiToken == appContext.ApiToken)
        {
            return;
        }

        apiToken = appContext.ApiToken;

        var baseUrl = configuration.SafeGetValue(AppSettingsKeys.SELMERO_HOST_BASE_KEY);

        if (hubConnection is not null)
        {
            // The old connection is disposed before the replacement is built, so its handlers stop
            // receiving events.
            await hubConnection.DisposeAsync();
        }

        hubConnection = new HubConnectionBuilder()
            .WithUrl($"{baseUrl}/hubs/shell", options =>
            {
                // The provider reads ApiToken at each connect or reconnect rather than capturing
                // the value once.
                options.AccessTokenProvider = () => Task.FromResult(appContext.ApiToken);
            })
            .WithAutomaticReconnect()
            .Build();

        await hubConnection.StartAsync(cancellationToken);
        // Every rebuilt connection gets its own handler registration, bound to the token
        // originally passed to InitAsync.
        hubConnection.On<ReportInfo>("ReportStateChanged", OnReportStateChanged(cancellationToken));

    }

    private Func<ReportInfo, Task> OnReportStateChanged(CancellationToken cancellationToken)
    {
        return async info =>
        {
            // The file is fetched before the action is checked, so it is also downloaded for
            // actions the switch does not handle.
            var filePath = await archiveDataService.GetFileAsync(info.ArchiveItemId, info.Name, cancellationToken);
            
            switch (info.RequestedAction)
            {
                case PredefinedAction.PRINT:
                    // Printing runs through the WPF dispatcher at background priority, because
                    // PdfDocumentView is a WPF control.
                    await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, () =>
                    {
                        var document = new PdfDocumentView();
                        document.Load(filePath);
                        document.Print(appContext.PrinterA4);
                    });
                    break;
                case PredefinedAction.DOWNLOAD:
                    // If the user cancels the dialog, the downloaded file stays at filePath.
                    var saveDialog = new Microsoft.Win32.SaveFileDialog();
                    saveDialog.Title = localizationService.GetLocalizedText("REPORT_DOWNLOAD_TITLE");
                    saveDialog.DefaultExt = "pdf";
                    saveDialog.AddExtension = true;
                    saveDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                    saveDialog.FileName = info.Name;
                    saveDialog.Filter = "PDF datoteke (*.pdf)|*.pdf|Sve datoteke (*.*)|*.*";
                    // Hub events arrive on a pool thread, so the dialog is shown on the WPF dispatcher.
                    var result = Application.Current.Dispatcher.Invoke(() => saveDialog.ShowDialog());
                    if (result == true)
                    {
                        // The file is moved rather than copied, replacing any existing file at the
                        // chosen path.
                        File.Move(filePath, saveDialog.FileName, true);
                        notificationService.NotifyAsync(
                            localizationService.GetLocalizedText("DOWNLOAD_FILE_TITLE"),
                            string.Format(localizationService.GetLocalizedText("DOWNLOAD_FILE_MESSAGE"), saveDialog.FileName),
                            PredefinedNotificationType.SUCCES);
                    }

                    break;
            }
        };
    }
}
