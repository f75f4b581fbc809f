/*
 * Confirms a new device registration with the code the cashier typed, then prepares the local
 * databases and the shared AppContext before opening the main page. Verification sends the code,
 * together with the registration and session ids held in AppContext, to the registration data
 * service. On success it records the confirmation, upserts the cashier, settings and store into
 * the Esir and Mercury contexts, and fills AppContext. It then applies locale and theme,
 * initialises the API token, runs a local sync, opens an invoice, loads the license and navigates.
 * The resend command reads the stored registration only to put its e-mail address into the
 * notification text.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Xaml.Behaviors.Core;
using Velvetro.Esir;
using Velvetro.Esir.DbContexts;
using Velvetro.Framework.Data;
using Velvetro.Framework.Domain;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Exceptions;
using Velvetro.Framework.Validation;
using Velvetro.Mercury.Auxiliary.BusinessUnits;
using Velvetro.Mercury.DBContexts;
using Velvetro.Selmero.POS.Data;
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Fx;
using Velvetro.Selmero.POS.Services;

namespace Velvetro.Selmero.POS.ViewModels.Login;

/// <summary>
/// AppContext.Current is captured once in the constructor, so every command reads and writes that
/// same shared instance.
/// </summary>
public class VerificationPageModel : BindableObject, IInitializableView
{
    private readonly AppContext appContext;
    private readonly EsirDbContext esirDbContext;
    private readonly IEsirRegistrationRepository esirRegistrationRepository;
    private readonly IInvoiceCreationService invoiceCreationService;
    private readonly ILocalizationService localizationService;
    private readonly MercuryDbContext mercuryDbContext;
    private readonly INavigationService navigationService;
    private readonly INotificationService notificationService;
    private readonly IApiTokenService apiTokenService;
    private readonly ILicensingService licensingService;
    private readonly IServiceProvider serviceProvider;
    private readonly IEsirRegistrationDataService registrationDataService;
    /// <summary>
    /// Derived state that is never set directly from outside the class; the PropertyChanged handler
    /// keeps it equal to "not verifying and Code has non-whitespace text".
    /// </summary>
    private bool canVerify;

    private string code;

    private string errorMessage;

    private ICommand resendVerificationEmail;
    private ICommand verify;
    private bool isVerifying;

    public VerificationPageModel(EsirDbContext esirDbContext, MercuryDbContext mercuryDbContext, IInvoiceCreationService invoiceCreationService,
                                 INavigationService navigationService, ILocalizationService localizationService,
                                 IEsirRegistrationRepository esirRegistrationRepository, IEsirRegistrationDataService registrationDataService, INotificationService notificationService, IApiTokenService apiTokenService, ILicensingService licensingService, IServiceProvider serviceProvider)
    {
        this.mercuryDbContext = mercuryDbContext;
        this.invoiceCreationService = invoiceCreationService;
        appContext = AppContext.Current;
        this.esirDbContext = esirDbContext;
        this.navigationService = navigationService;
        this.localizationService = localizationService;
        this.esirRegistrationRepository = esirRegistrationRepository;
        this.registrationDataService = registrationDataService;
        this.notificationService = notificationService;
        this.apiTokenService = apiTokenService;
        this.licensingService = licensingService;
        this.serviceProvider = serviceProvider;
        // The command's own predicate checks only Code, while CanVerify also excludes a
        // verification that is already running.
        Verify = new RelayCommand(async (_) => await OnVerifyingAsync(), _ => !string.IsNullOrWhiteSpace(Code));
        ResendVerificationEmail =
            new ActionCommand(async (_) => await OnResendEmailAsync());

        // The handler listens to this object's own notifications, and the setters raise them only
        // on a real change. For example, setting Code to "  " makes CanVerify false, and setting
        // it to "123456" while IsVerifying is false makes CanVerify true.
        PropertyChanged += (_, ea) =>
                           {
                               switch (ea.PropertyName)
                               {
                                   case nameof(IsVerifying):
                                   case nameof(Code):
                                       CanVerify = !IsVerifying && !string.IsNullOrWhiteSpace(Code);
                                       break;
                               }
                           };
    }

    public bool IsVerifying {
        get => isVerifying;
        set
        {
            if (isVerifying == value) {
                return;
            }

            isVerifying = value;
            OnPropertyChanged(nameof(IsVerifying));
        }
    }

    /// <summary>
    /// With AllowEmptyStrings false, the Required check rejects null, empty and whitespace-only
    /// codes, matching the IsNullOrWhiteSpace tests used elsewhere in this class.
    /// </summary>
    [Required(AllowEmptyStrings = false)]
    public string Code
    {
        get => code;
        set
        {
            if (code == value) {
                return;
            }

            code = value;
            OnPropertyChanged(nameof(Code));
        }
    }

    public bool CanVerify
    {
        get => canVerify;
        set
        {
            if (canVerify == value) {
                return;
            }

            canVerify = value;
            OnPropertyChanged(nameof(CanVerify));
        }
    }

    public string ErrorMessage
    {
        get => errorMessage;
        set
        {
            if (errorMessage == value) {
                return;
            }

            errorMessage = value;
            OnPropertyChanged(nameof(ErrorMessage));
        }
    }

    public ICommand Verify
    {
        get => verify;
        set
        {
            verify = value;
            OnPropertyChanged(nameof(Verify));
        }
    }
    public ICommand ResendVerificationEmail
    {
        get => resendVerificationEmail;
        set
        {
            if (resendVerificationEmail == value) {
                return;
            }

            resendVerificationEmail = value;
            OnPropertyChanged(nameof(ResendVerificationEmail));
        }
    }

    /// <summary>
    /// This page has nothing to load up front, so it completes at once.
    /// </summary>
    public async Task InitAsync() => await Task.CompletedTask;

    private async Task OnVerifyingAsync()
    {
        // These preconditions throw before IsVerifying is set, so the busy flag is not touched
        // when they fail.
        if (!appContext.RegistrationId.HasValue) {
            throw new InvalidOperationException("No registration id found");
        }

        if (string.IsNullOrWhiteSpace(Code)) {
            throw new InvalidOperationException("No code present");
        }

        if (!appContext.TenantId.HasValue) {
            throw new NeverShouldHappenException();
        }
        IsVerifying = true;
        try {

        // A new correlation key from KeyGenerator, called with 6, is made for every attempt. The
        // session id comes straight from AppContext.
        var request = new EsirConfirmationRequest
                      {
                          RegistrationId = appContext.RegistrationId.Value,
                          SessionId = appContext.SessionId,
                          CorrelationId = KeyGenerator.GetUniqueKey(6),
                          Code = Code
                      };
        var response = await registrationDataService.ConfirmAsync(request, appContext.CancellationToken);
        // A null response is shown as a generic localized error and clears the busy flag, so the
        // cashier can retry.
        if (response == null) {
            ErrorMessage = localizationService.GetLocalizedText("VERIFY_ERROR_UNKNOWN");
            IsVerifying = false;
            return;
        }
        if (string.IsNullOrWhiteSpace(response.Error)) {
            esirRegistrationRepository.PreserveTimestamps = true;
            var registration =
                await esirRegistrationRepository.GetAsync(request.RegistrationId, appContext.CancellationToken);
            if (registration == null) {
                throw new InvalidOperationException("No registration found for id:"+request.RegistrationId);
            }

            // Stores the accepted code and the UTC confirmation time on the local registration
            // row.
            registration.ConfirmationCode = Code;
            registration.DateConfirmed = DateTime.UtcNow;
            await esirRegistrationRepository.AddOrUpdateAsync(registration, appContext.CancellationToken);

            
            // The cashier is inserted only when its Id is absent. An existing row is left as is,
            // so re-registering the same cashier creates no duplicate key.
            if (!await esirDbContext.Cashiers
                                    .AnyAsync(p => p.Id == response.EsirCashier.Id)) {
                await esirDbContext.Cashiers.AddAsync(response.EsirCashier, appContext.CancellationToken);
            }

            var esirSettings = response.EsirSettings;
            // For a fresh registration, the server settings take the theme picked earlier on this
            // device (unless it is None) and the current UI culture. For an existing registration,
            // the server's values are kept.
            if (!response.ExistingRegistration) {
                if (appContext.Theme != PredefinedTheme.UNDEFINED) {
                    esirSettings.Theme = appContext.Theme;
                }
                esirSettings.Locale = TranslationSource.Instance.CurrentCulture.ToLocale();
            }
            // Validation runs before anything is written, so settings that fail validation stop
            // the flow before SaveChanges.
            LightEntityValidator.Current.Validate(esirSettings);
            
            // Upsert by Id: add when no row exists, otherwise overwrite the stored row with the
            // server copy.
            if (await esirDbContext.Settings.AsNoTracking().SingleOrDefaultAsync(p => p.Id == esirSettings.Id) ==
                null) {
                await esirDbContext.Settings.AddAsync(esirSettings, appContext.CancellationToken);
            }
            else {
                esirDbContext.Settings.Update(esirSettings);
            }

            // A single save commits the cashier, settings and registration-related changes made on
            // the Esir context.
            await esirDbContext.SaveChangesAsync(appContext.CancellationToken);
            

            if (!await mercuryDbContext.BusinessUnits
                                       .AnyAsync(p => p.Id == response.StoreInfo.Id)) {
                await mercuryDbContext.BusinessUnits.AddAsync(response.StoreInfo, appContext.CancellationToken);
                await mercuryDbContext.SaveChangesAsync(appContext.CancellationToken);
            }

            // The store list holds every business unit whose PartitionKey equals the tenant id
            // returned by the server.
            var businessUnits =
                await mercuryDbContext.BusinessUnits.Where(p => p.PartitionKey == response.TenantId).ToListAsync();


            // AppContext is filled before the calls below because the token, sync and invoice
            // services read it. TenantId must be set here because the following lines use
            // TenantId.Value.
            appContext.IsRegistered = true;
            appContext.IsLoggedIn = true;
            appContext.IsFirstRun = true;
            appContext.Stores = new ObservableCollection<BusinessUnit>(businessUnits);
            appContext.SelectedStore = response.StoreInfo;
            appContext.SelectedCashier = response.EsirCashier;
            appContext.TenantId = response.TenantId;
            
            // Locale and theme come from the saved settings, so an existing registration restores
            // its server-side preferences on this device.
            TranslationSource.Instance.CurrentCulture = esirSettings.Locale.ToCultureInfo();
            appContext.Theme = esirSettings.Theme;
            appContext.Theme.SetApp();
            await apiTokenService.InitAsync(appContext.TenantId.Value, appContext.CancellationToken);
            // The sync service is resolved from a new DI scope, which is disposed when the method
            // returns.
            using var scope = serviceProvider.CreateScope();
            var syncService = scope.ServiceProvider.GetRequiredService<ISyncService>();
            await syncService.InitLocalAsync(appContext);
            
            // Order matters: the invoice is opened after the local sync, and navigation happens
            // only after the license has been loaded.
            await invoiceCreationService.GetOrCreateCurrentInvoiceAsync(appContext, false);
            appContext.License = await licensingService.GetSubscriptionTicketAsync(appContext.TenantId.Value, appContext.CancellationToken);
            navigationService.Navigate(PredefinedNavigationDestination.POS);
        }
        else {
            // The server's error text is shown unchanged, and the cashier stays on this page.
            ErrorMessage = response.Error;
        }

        }
        finally {
            // Reached after a successful verification, an error response or an exception, so the
            // Verify command becomes usable again.
            IsVerifying = false;
        }
    }

    /// <summary>
    /// The registration is read first so that the notification can name the address the code was
    /// sent to.
    /// </summary>
    private async Task OnResendEmailAsync() {
        if (!appContext.RegistrationId.HasValue) {
            throw new InvalidOperationException("No registration id found");
        }

        var registration =
            await esirRegistrationRepository.GetAsync(appContext.RegistrationId.Value, appContext.CancellationToken);
        if (registration == null) {
            throw new InvalidOperationException("No registration found for id:"+appContext.RegistrationId.Value);
        }
        await registrationDataService.ResendEmailAsync(appContext.RegistrationId.Value, appContext.CancellationToken);
        // The localized template receives the registration's e-mail as its first format argument.
        notificationService.NotifyAsync(
            localizationService.GetLocalizedText("VERIFY_RESEND_EMAIL_NOTIFICATION_TITLE"),
            string.Format(localizationService.GetLocalizedText("VERIFY_RESEND_EMAIL_NOTIFICATION_TEXT"), registration.Email),
            PredefinedNotificationType.INFORMATION);
    }
}
