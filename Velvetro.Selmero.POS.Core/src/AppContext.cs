/*
 * Holds the point-of-sale session as one process-wide instance that UI and services read and bind
 * to. Init creates it and Current returns it. Nearly every setter stores its value and raises
 * PropertyChanged, and one handler subscribed in the constructor reacts to selected property
 * names. Depending on the name, it shows localized notifications, rebuilds the tax list, refreshes
 * the API token or updates Sentry scope context. A timer started in the constructor polls every 30
 * seconds and starts a token refresh once the refresh time set by SetToken has passed. Dispose
 * signs out, stops the timer and cancels both cancellation sources.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Configuration;
using Velvetro.Atlas.Companies;
using Velvetro.Esir;
using Velvetro.Esir.Invoices;
using Velvetro.Framework.Data;
using Velvetro.Framework.Domain;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Exceptions;
using Velvetro.Mercury.Auxiliary.BusinessUnits;
using Velvetro.Selmero.POS.Data;
using Velvetro.Selmero.POS.Data.Pfr;
using Velvetro.Selmero.POS.Domain;
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Services;
using Velvetro.Mercury.Products;
using System.Collections.ObjectModel;
using System.Net.NetworkInformation;
using Velvetro.Esir.Enums;
using Sentry;
using PredefinedCategoryType = Velvetro.Esir.PredefinedCategoryType;

namespace Velvetro.Selmero.POS;

/// <summary>
/// Implements INotifyPropertyChanged so that bindings and the constructor's own handler see every
/// change. The constructor is private, so instances come only from Init.
/// </summary>
public class AppContext : INotifyPropertyChanged, IDisposable
{
    private readonly IApiTokenService        apiTokenService;
    private readonly IConfiguration          configuration;
    /// <summary>
    /// Source of the public CancellationToken passed to token refreshes; only Dispose cancels it.
    /// </summary>
    private readonly CancellationTokenSource masterCancellationTokenSource;
    /// <summary>
    /// Kept so Dispose can stop the token refresh poll.
    /// </summary>
    private readonly Timer                   timer;

    ObservableCollection<Product>  allProducts = [];
    ConnectionStatus               apiStatus   = new() { Tag = "ApiStatus" };
    private static bool          _initialized;
    private static AppContext?   _appContext;
    private        string?         apiToken;
    /// <summary>
    /// A copy of the master source's token. It is a public field, so reading it never raises
    /// PropertyChanged.
    /// </summary>
    public         CancellationToken  CancellationToken;
    private        Company?           company;
    private        Guid?              companyId;
    ObservableCollection<Cashier> cashiers = [];
    private        Invoice?           currentInvoice;
    private        PropertyChangedEventHandler? currentInvoiceChangedHandler;
    private        InvoiceItem?       currentInvoiceItem;
    private        PropertyChangedEventHandler? currentInvoiceItemChangedHandler;
    ObservableCollection<InvoiceItem> currentInvoiceItems = [];
    private        object?            currentTheme;
    private        DateTime?          expiresAt;
    ObservableCollection<Product> deletedProducts = [];
    /// <summary>
    /// RefreshHealthDaemonToken replaces this source and StopHealthDaemonToken cancels it.
    /// PfrHealthServiceToken holds the token of the latest source.
    /// </summary>
    private        CancellationTokenSource? healthDaemonCancellationTokenSource;

    private            bool?   internetOnline;
    private            bool    isFirstRun;
    private            bool    isLocalSynced;
    private            bool    isLoggedIn;
    private            bool    isRegistered;
    private            bool    isVatCompany;
    /// <summary>
    /// The last online state the InternetOnline handler recorded. It stays null until the first
    /// change, and that null is what suppresses a notification for the first report.
    /// </summary>
    public bool? lastOnlineStatus;
    private DateTime? lastRemoteSync;
    private DateTime? lastSyncedTimestamp;
    private SubscriptionTicket? license;
    ConnectionStatus lpfrStatus = new() { Tag = "LpfrStatus" };
    private PfrConfigInfo? lpfrConfig;

    private MeInfo?       me;
    private bool          pfrHealthServiceInitialized;
    private CancellationToken pfrHealthServiceToken;
    private string?       pfrHost;
    private bool          pfrTestMode;
    private string?       printerA4;
    private string?       printerPos;
    private Guid?         registrationId;
    private Cashier?      selectedCashier;
    private BusinessUnit? selectedStore;
    private string?       sessionId = null;
    private string?       syncStatus;
    ObservableCollection<BusinessUnit> stores = [];
    private Guid?                       tenantId;
    private PredefinedTheme             theme;
    ObservableCollection<Tax> taxes = [];
    /// <summary>
    /// UTC moment after which a timer tick starts a refresh. It starts at construction time, so the
    /// timer's immediate first tick already passes the check. SetToken moves it to ten minutes
    /// before expiry.
    /// </summary>
    private DateTime                    tokenRefreshTime = DateTime.UtcNow;

    private AppContext(
        IConfiguration          configuration,
        IApiTokenService        apiTokenService,
        INavigationService      navigationService,
        INotificationService    notificationService,
        ILocalizationService    localizationService
    )
    {
        this.configuration   = configuration;
        this.apiTokenService = apiTokenService;

        masterCancellationTokenSource = new CancellationTokenSource();
        CancellationToken             = masterCancellationTokenSource.Token;

        healthDaemonCancellationTokenSource = new CancellationTokenSource();
        PfrHealthServiceToken               = healthDaemonCancellationTokenSource.Token;

        // Fires at once and then every 30 seconds on a thread-pool thread. Ticks do not wait for a
        // previous async refresh to finish.
        timer = new Timer(RefreshTokenIfNeeded, null, TimeSpan.Zero, TimeSpan.FromSeconds(30));

        // These assignments run before the handler below is subscribed. They raise PropertyChanged
        // with no listener, so they trigger no Sentry or notification work.
        SessionId   = KeyGenerator.GetUniqueKey();
        ApiStatus   = new ConnectionStatus { State = PredefinedConnectionState.CONNECTING };
        LpfrStatus  = new ConnectionStatus { State = PredefinedConnectionState.CONNECTING };

        // One handler serves every property: it switches on the changed name and ignores names not
        // listed. Only the TenantId case awaits. The NotifyAsync calls are not awaited, so they
        // run fire-and-forget.
        PropertyChanged += async (_, ea) =>
        {
            switch (ea.PropertyName)
            {
                case nameof(License):
                    // The two checks are independent: a dead licence gets an error notification
                    // and an expired one gets a warning. Both are shown with TimeSpan.MaxValue as
                    // their expiration.
                    if (License != null)
                    {
                        if(License.IsDead())
                        {
                            string descr = string.Format(localizationService.GetLocalizedText("SUBSCRIPTION_DEAD_LICENSE_MESSAGE"), License.ExpiresAt);
                            notificationService.NotifyAsync(localizationService.GetLocalizedText("SUBSCRIPTION_EXPIRED_LICENSE_TITLE"), descr,
                                                            PredefinedNotificationType.ERROR, null, onClose: null, expiration: TimeSpan.MaxValue);
                        }

                        if (License.IsExpired())
                        {
                            string descr = string.Format(localizationService.GetLocalizedText("SUBSCRIPTION_EXPIRED_LICENSE_MESSAGE"), License.ExpiresAt);
                            notificationService.NotifyAsync(localizationService.GetLocalizedText("SUBSCRIPTION_EXPIRED_LICENSE_TITLE"), descr,
                                                            PredefinedNotificationType.WARNING, null, onClose: null, expiration: TimeSpan.MaxValue);
                        }

                        // Licence context is recorded for any non-null licence, including one that
                        // is neither dead nor expired. A null licence leaves the previous context
                        // in place.
                        SentrySdk.ConfigureScope(scope => scope.Contexts["licence"] = new
                        {
                            Id          = License.Id,
                            IsDead      = License.IsDead(),
                            IsExpired   = License.IsExpired()
                        });
                    }
                    break;
                case nameof(TenantId):
                    // Runs the refresh guard for the new tenant before tagging Sentry. When
                    // TenantId becomes null, RefreshTokenAsync returns without calling the token
                    // service.
                    await RefreshTokenAsync();
                    SentrySdk.ConfigureScope(scope => scope.Contexts["tenant"] = new
                    {
                        Id = TenantId,
                    });
                    break;
                case nameof(InternetOnline):
                    // The first report only records the state. For example, null to true shows
                    // nothing and stores true, while a later true to false shows the offline
                    // warning.
                    if (lastOnlineStatus != null)
                    {
                        if (InternetOnline == true)
                        {
                            notificationService.NotifyAsync(localizationService.GetLocalizedText("NOTIFICATION_ONLINE_TITLE"),
                                                            localizationService.GetLocalizedText("NOTIFICATION_ONLINE_MESSAGE"),
                                                            PredefinedNotificationType.SUCCES);
                        }
                        else
                        {
                            notificationService.NotifyAsync(localizationService.GetLocalizedText("NOTIFICATION_OFFLINE_TITLE"),
                                                            localizationService.GetLocalizedText("NOTIFICATION_OFFLINE_MESSAGE"),
                                                            PredefinedNotificationType.WARNING);
                        }
                    }
                    // A null InternetOnline is stored as false, so after the first report any
                    // later change notifies, and a change to null is shown as offline.
                    lastOnlineStatus = InternetOnline ?? false;
                    SentrySdk.ConfigureScope(scope => scope.Contexts["internet"] = new
                    {
                        Online = InternetOnline
                    });
                    break;
                case nameof(LpfrConfig):
                    // A new PFR configuration rebuilds Taxes from its current tax rates; a null
                    // one empties them.
                    InitializeTaxes();
                    break;
                case nameof(LpfrStatus):
                    // Maps the connection state to a notification level. UNDEFINED and
                    // unrecognised states throw inside this async handler instead of notifying.
                    PredefinedNotificationType type = lpfrStatus.State switch
                    {
                        PredefinedConnectionState.CONNECTING   => PredefinedNotificationType.WARNING,
                        PredefinedConnectionState.CONNECTED_OK => PredefinedNotificationType.SUCCES,
                        PredefinedConnectionState.CONNECTED_ERR=> PredefinedNotificationType.ERROR,
                        PredefinedConnectionState.UNDEFINED    => throw new NeverShouldHappenException(),
                        _                                      => throw new ArgumentOutOfRangeException(),
                    };

                    Action? onActivate = null;
                    // Only the status code string 1500 attaches an action, and activating that
                    // notification navigates to the POS screen.
                    if (lpfrStatus.Code == "1500")
                    {
                        onActivate = () => navigationService.Navigate(PredefinedNavigationDestination.POS);
                    }
                    notificationService.NotifyAsync(lpfrStatus.Tag!, lpfrStatus.Message!, type, onActivate);
                    SentrySdk.ConfigureScope(scope => scope.Contexts["lpfr-status"] = new
                    {
                        lpfrStatus.State,
                        lpfrStatus.Message,
                        lpfrStatus.Tag
                    });
                    break;
                case nameof(SelectedCashier):
                    // Clearing the cashier, as SignOut does, sets the Sentry user to null.
                    // Otherwise the user gets the cashier's id, name, email and role.
                    SentryUser? sentryUser = null;
                    if (SelectedCashier != null)
                    {
                        sentryUser = new SentryUser
                        {
                            Id       = SelectedCashier.Id.ToString(),
                            Username = SelectedCashier.Name,
                            Email    = SelectedCashier.Email,
                            Other    = new Dictionary<string, string> { { "Role", SelectedCashier.Role.ToString() } }
                        };
                    }
                    SentrySdk.ConfigureScope(scope => scope.User = sentryUser);
                    break;
                case nameof(CurrentInvoice):
                    // Uses null-conditional access, so clearing the invoice records a context with
                    // all fields null rather than removing it.
                    SentrySdk.ConfigureScope(scope => scope.Contexts["invoice"] = new
                    {
                        Id               = CurrentInvoice?.Id,
                        EsirInvoiceType  = CurrentInvoice?.EsirInvoiceType,
                        TransactionType  = CurrentInvoice?.TransactionType,
                    });
                    break;
                // Reads the field rather than the property; both hold the same value.
                case nameof(CurrentInvoiceItem):
                    SentrySdk.ConfigureScope(scope => scope.Contexts["invoiceItem"] = new
                    {
                        Id         = currentInvoiceItem?.Id,
                    });
                    break;
                case nameof(CompanyId):
                    SentrySdk.ConfigureScope(scope => scope.Contexts["company"] = new
                    {
                        Id         = CompanyId,
                    });
                    break;
                case nameof(SelectedStore):
                    SentrySdk.ConfigureScope(scope => scope.Contexts["store"] = new
                    {
                        Id      = SelectedStore?.Id,
                        Code    = SelectedStore?.Code,
                        Name    = SelectedStore?.Name,
                    });
                    break;
                case nameof(ApiStatus):
                    SentrySdk.ConfigureScope(scope => scope.Contexts["api"] = new
                    {
                        ApiStatus.State,
                        ApiStatus.Code,
                        ApiStatus.Message,
                        ApiStatus.Tag
                    });
                    break;
            }
        };
    }

    /// <summary>
    /// There is no equality check, so every assignment raises CurrentInvoice and adds a listener to
    /// the assigned invoice.
    /// </summary>
    public Invoice? CurrentInvoice
    {
        get => currentInvoice;
        set
        {
            if (currentInvoice != null) currentInvoice.PropertyChanged -= currentInvoiceChangedHandler;
            currentInvoice = value;
            if(currentInvoice != null)
            {
                // Forwards the invoice's own changes as a CurrentInvoice change, so bindings and
                // the Sentry invoice context follow edits. DateLastUpdated changes are not
                // forwarded, so a change to that timestamp alone raises nothing here.
                currentInvoiceChangedHandler = (_, args) =>
                {
                    switch(args.PropertyName)
                    {
                        case nameof(Invoice.DateLastUpdated):
                            break;
                        default:
                            OnPropertyChanged(nameof(CurrentInvoice));
                            break;
                    }
                };
                currentInvoice.PropertyChanged += currentInvoiceChangedHandler;
            }
            OnPropertyChanged(nameof(CurrentInvoice));
        }
    }

    public InvoiceItem? CurrentInvoiceItem
    {
        get => currentInvoiceItem;
        set
        {
            if (currentInvoiceItem != null) currentInvoiceItem.PropertyChanged -= currentInvoiceItemChangedHandler;
            currentInvoiceItem = value;
            if (currentInvoiceItem != null)
            {
                // Every property change on the item re-raises CurrentInvoiceItem, with no
                // filtering by name.
                currentInvoiceItemChangedHandler = (_, _) => OnPropertyChanged(nameof(CurrentInvoiceItem));
                currentInvoiceItem.PropertyChanged += currentInvoiceItemChangedHandler;
            }

            OnPropertyChanged(nameof(CurrentInvoiceItem));
        }
    }

    public object? CurrentTheme
    {
        get => currentTheme;
        set
        {
            // The comparison is on object, so it compares references: an equal but separately
            // boxed value still counts as a change.
            if (currentTheme == value) return;

            currentTheme = value;
            OnPropertyChanged(nameof(CurrentTheme));
        }
    }
    public bool IsVatCompany
    {
        get => isVatCompany;
        set
        {
            if (isVatCompany == value) return;

            isVatCompany = value;
            OnPropertyChanged(nameof(IsVatCompany));
        }
    }

    public bool IsRegistered

    {
        get => isRegistered;
        set
        {
            if (isRegistered == value) return;

            isRegistered = value;
            OnPropertyChanged(nameof(IsRegistered));
        }
    }
    public bool IsLoggedIn

    {
        get => isLoggedIn;
        set
        {
            if (isLoggedIn == value) return;

            isLoggedIn = value;
            OnPropertyChanged(nameof(IsLoggedIn));
        }
    }



    public PredefinedTheme Theme
    {
        get => theme;
        set
        {
            if (theme == value) return;

            theme = value;
            OnPropertyChanged(nameof(Theme));
        }
    }

    public string? ApiToken
    {
        get => apiToken;
        set
        {
            if (apiToken == value) return;

            apiToken = value;
            OnPropertyChanged(nameof(ApiToken));
        }
    }
    public Guid? CompanyId
    {
        get => companyId;
        set
        {
            if (companyId == value) return;

            companyId = value;
            OnPropertyChanged(nameof(CompanyId));
        }
    }
    public Guid? TenantId
    {
        get => tenantId;
        set
        {
            if (tenantId == value) return;

            tenantId = value;
            OnPropertyChanged(nameof(TenantId));
        }
    }
    public Company? Company
    {
        get => company;
        set
        {
            company = value;
            if (company != null)
            {
                // Forwards the company's changes as a Company change. Unlike CurrentInvoice, no
                // property name is filtered out.
                company.PropertyChanged += (_, _) => OnPropertyChanged(nameof(Company));
            }

            OnPropertyChanged(nameof(Company));
        }
    }

    public ObservableCollection<Cashier> Cashiers
    {
        get => cashiers;
        set
        {
            if (cashiers == value) return;

            cashiers = value;
            // Forwards only adds, removes, moves and resets of the collection, not property
            // changes on individual cashiers. Stores and AllProducts use WireUpPropertyChange
            // instead.
            cashiers.CollectionChanged += (_, _) => OnPropertyChanged(nameof(Cashiers));
            OnPropertyChanged(nameof(Cashiers));
        }
    }

    public Cashier? SelectedCashier
    {
        get => selectedCashier;
        set
        {
            if (selectedCashier == value) return;

            selectedCashier = value;
            OnPropertyChanged(nameof(SelectedCashier));
        }
    }

    public ObservableCollection<BusinessUnit> Stores
    {
        get => stores;
        set
        {
            if (stores == value) return;

            stores = value;
            // Hands WireUpPropertyChange a callback that re-raises Stores.
            stores.WireUpPropertyChange(() => OnPropertyChanged(nameof(Stores)));
            OnPropertyChanged(nameof(Stores));
        }
    }

    public BusinessUnit? SelectedStore
    {
        get => selectedStore;
        set
        {
            if (selectedStore == value) return;

            selectedStore = value;
            OnPropertyChanged(nameof(SelectedStore));
        }
    }

    public ObservableCollection<Product> AllProducts
    {
        get => allProducts;
        set
        {
            if (allProducts == value) return;

            allProducts = value;
            allProducts.WireUpPropertyChange(() => OnPropertyChanged(nameof(AllProducts)));
            OnPropertyChanged(nameof(AllProducts));
        }
    }

    /// <summary>
    /// Reassigning the collection raises DeletedProducts, but changes inside it are not forwarded;
    /// the same holds for Taxes.
    /// </summary>
    public ObservableCollection<Product> DeletedProducts
    {
        get => deletedProducts;
        set
        {
            if (deletedProducts == value) return;

            deletedProducts = value;
            OnPropertyChanged(nameof(DeletedProducts));
        }
    }

    public string? SessionId
    {
        get => sessionId;
        set
        {
            if (sessionId == value) return;

            sessionId = value;
            OnPropertyChanged(nameof(SessionId));
        }
    }

    public MeInfo? Me
    {
        get => me;
        set
        {
            if (me == value) return;

            me = value;
            OnPropertyChanged(nameof(Me));
        }
    }

    public Guid? RegistrationId
    {
        get => registrationId;
        set
        {
            if (registrationId == value) return;

            registrationId = value;
            OnPropertyChanged(nameof(RegistrationId));
        }
    }

    public string? PfrHost
    {
        get => pfrHost;
        set
        {
            if (pfrHost == value) return;

            pfrHost = value;
            OnPropertyChanged(nameof(PfrHost));
        }
    }

    public bool PfrTestMode
    {
        get => pfrTestMode;
        set
        {
            if (pfrTestMode == value) return;

            pfrTestMode = value;
            OnPropertyChanged(nameof(PfrTestMode));
        }
    }

    public PfrConfigInfo? LpfrConfig
    {
        get => lpfrConfig;
        set
        {
            // Raises nothing when the new config equals the current one or when both are null.
            // Changing a config to null does raise, and the handler then empties Taxes.
            if (lpfrConfig != null && lpfrConfig.Equals(value)) return;
            if (lpfrConfig == null && value == null) return;
            lpfrConfig = value;
            OnPropertyChanged(nameof(LpfrConfig));
        }
    }

    public bool? IsDevelopmentVsdc
    {
        get
        {
            // Null means undecided: without a host or a config the answer is unknown. Otherwise
            // the result is true if test mode is on, or the host contains sandbox in any letter
            // case, or the config's environment name matches the fixed label exactly.
            if (GetPfrHost() == null || LpfrConfig == null) return null;
            return PfrTestMode || GetPfrHost()?.Contains("sandbox", StringComparison.InvariantCultureIgnoreCase) == true || LpfrConfig?.Config?.EnvironmentName == "СУФ Развој";
        }
    }

    public ConnectionStatus LpfrStatus
    {
        get => lpfrStatus;
        set
        {
            // Only a status that is not Equals to the current one raises LpfrStatus, and only that
            // raise leads to a notification.
            if (lpfrStatus.Equals(value)) return;
            lpfrStatus = value;
            OnPropertyChanged(nameof(LpfrStatus));
        }
    }

    public bool? InternetOnline
    {
        get => internetOnline;
        set
        {
            if (internetOnline == value) return;
            internetOnline = value;
            OnPropertyChanged(nameof(InternetOnline));
        }
    }

    public ConnectionStatus ApiStatus
    {
        get => apiStatus;
        set
        {
            if (apiStatus == value) return;
            apiStatus = value;
            OnPropertyChanged(nameof(ApiStatus));
        }
    }

    public bool IsFirstRun
    {
        get => isFirstRun;
        set
        {
            if (isFirstRun == value) return;

            isFirstRun = value;
            OnPropertyChanged(nameof(IsFirstRun));
        }
    }

    public bool PfrHealthServiceInitialized
    {
        get => pfrHealthServiceInitialized;
        set
        {
            if (pfrHealthServiceInitialized == value) return;

            pfrHealthServiceInitialized = value;
            OnPropertyChanged(nameof(PfrHealthServiceInitialized));
        }
    }

    /// <summary>
    /// CancellationToken equality compares the underlying source, so only a token from a different
    /// source raises the change.
    /// </summary>
    public CancellationToken PfrHealthServiceToken
    {
        get => pfrHealthServiceToken;
        set
        {
            if (pfrHealthServiceToken == value) return;

            pfrHealthServiceToken = value;
            OnPropertyChanged(nameof(PfrHealthServiceToken));
        }
    }

    public ObservableCollection<InvoiceItem> CurrentInvoiceItems
    {
        get => currentInvoiceItems;
        set
        {
            if (currentInvoiceItems == value) return;

            currentInvoiceItems = value;
            currentInvoiceItems.WireUpPropertyChange(() => OnPropertyChanged(nameof(CurrentInvoiceItems)));
            OnPropertyChanged(nameof(CurrentInvoiceItems));
        }
    }

    /// <summary>
    /// Throws until Init has run. After that it returns the instance created by the latest Init.
    /// </summary>
    public static AppContext Current
    {
        get
        {
            if (!_initialized) throw new InvalidOperationException("Initialize App Context first by calling AppContext.Init()");
            return _appContext!;
        }
    }

    public ObservableCollection<Tax> Taxes
    {
        get => taxes;
        set
        {
            if (taxes == value) return;

            taxes = value;
            OnPropertyChanged(nameof(Taxes));
        }
    }

    public bool IsLocalSynced
    {
        get => isLocalSynced;
        set
        {
            if (isLocalSynced == value) return;

            isLocalSynced = value;
            OnPropertyChanged(nameof(IsLocalSynced));
        }
    }

    public DateTime? LastRemoteSync
    {
        get => lastRemoteSync;
        set
        {
            if (lastRemoteSync == value) return;

            lastRemoteSync = value;
            OnPropertyChanged(nameof(LastRemoteSync));
        }
    }

    public SubscriptionTicket? License
    {
        get => license;
        set
        {
            if (license == value) return;

            license = value;
            OnPropertyChanged(nameof(License));
        }
    }

    public DateTime? LastSyncedTimestamp
    {
        get => lastSyncedTimestamp;
        set
        {
            if (lastSyncedTimestamp == value) return;

            lastSyncedTimestamp = value;
            OnPropertyChanged(nameof(LastSyncedTimestamp));
        }
    }

    public string? SyncStatus
    {
        get => syncStatus;
        set
        {
            if (syncStatus == value) return;

            syncStatus = value;
            OnPropertyChanged(nameof(SyncStatus));
        }
    }

    public string? PrinterA4
    {
        get => printerA4;
        set
        {
            if (printerA4 == value) return;

            printerA4 = value;
            OnPropertyChanged(nameof(PrinterA4));
        }
    }

    public string? PrinterPos
    {
        get => printerPos;
        set
        {
            if (printerPos == value) return;

            printerPos = value;
            OnPropertyChanged(nameof(PrinterPos));
        }
    }

    /// <summary>
    /// SignOut runs first, so its changes still reach the handler and clear the Sentry user. The
    /// timer then stops before the sources are cancelled and disposed, so no new tick starts with a
    /// disposed token.
    /// </summary>
    public void Dispose()
    {
        SignOut();
        timer.Dispose();

        healthDaemonCancellationTokenSource!.Cancel();
        healthDaemonCancellationTokenSource.Dispose();

        masterCancellationTokenSource.Cancel();
        masterCancellationTokenSource.Dispose();
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    public bool HasProductsInCurrentStore()
    {
        // Throws when no store is selected, whereas GetCurrentStoreProducts returns an empty set
        // in that case.
        if (SelectedStore == null)
            throw new NeverShouldHappenException();

        return AllProducts.Any(p => p.BusinessUnitId == SelectedStore!.Id);
    }

    public IQueryable<Product> GetCurrentStoreProducts()
    {
        if (SelectedStore == null)
            return new List<Product>().AsQueryable();

        // Filters in memory and wraps the result as IQueryable, so queries on it run as LINQ to
        // Objects over AllProducts.
        return AllProducts.Where(p => p.BusinessUnitId == SelectedStore!.Id).AsQueryable();
    }

    public string? GetPfrHost()
    {
        // Outside test mode this returns the stored PfrHost, which may be null. In test mode it
        // ignores PfrHost and appends /v1/esir/test-lpfr to the selmero-api-base setting.
        if (!PfrTestMode)
        {
            return PfrHost;
        }
        var hostname = configuration.GetValue<string>(AppSettingsKeys.SELMERO_HOST_BASE_KEY)!;
        return hostname + "/v1/esir/test-lpfr";
    }

    /// <summary>
    /// Flattens categories and rates: a category with two rates yields two Tax entries that share
    /// its Name, OrderId and category type. Category type strings that are not recognised map to
    /// UNDEFINED. Replacing the whole collection at the end raises Taxes once, and a null config
    /// leaves it empty.
    /// </summary>
    private void InitializeTaxes()
    {
        ObservableCollection<Tax> tempTaxes = new();

        if (LpfrConfig != null)
        {
            foreach (PfrTaxCategory t in LpfrConfig.Status.CurrentTaxRates.TaxCategories)
            {
                var categoryType = t.CategoryType switch
                {
                    "TaxOnNet"           => PredefinedCategoryType.TAX_ON_NET,
                    "AmountPerQuantity"  => PredefinedCategoryType.AMOUNT_PER_QUANTITY,
                    "TaxOnTotal"         => PredefinedCategoryType.TAX_ON_TOTAL,
                    _                    => PredefinedCategoryType.UNDEFINED
                };

                foreach (var rate in t.TaxRates)
                {
                    tempTaxes.Add(new Tax
                    {
                        CategoryType = categoryType,
                        Label        = rate.Label,
                        Rate         = rate.Rate,
                        OrderId      = t.OrderId,
                        Name         = t.Name,
                    });
                }
            }
        }

        Taxes = tempTaxes;
    }

    private async void RefreshTokenIfNeeded(object? state)
    {
        // Called by the timer; it does nothing until tokenRefreshTime is in the past.
        if (tokenRefreshTime < DateTime.UtcNow)
        {
            try
            {
                await RefreshTokenAsync();
            }
            catch (Exception ex)
            {
                SentrySdk.CaptureException(ex);
            }
        }
    }

    /// <summary>
    /// TenantId is assigned before expiresAt. So the refresh guard started by a tenant change sees
    /// the expiry from before this call.
    /// </summary>
    public void SetToken(TokenResponseInfo? tokenResponseInfo)
    {
        TenantId  = tokenResponseInfo?.TenantId;
        ApiToken  = tokenResponseInfo?.access_token;
        expiresAt = tokenResponseInfo?.expires_at.FromEpochMillis();

        // A null response or a missing expiry leaves tokenRefreshTime unchanged. For example, an
        // expiry at 12:00 UTC gives a refresh time of 11:50.
        if (expiresAt.HasValue)
        {
            tokenRefreshTime = expiresAt.Value.AddMinutes(-10);
        }
    }

    public async Task RefreshTokenAsync()
    {
        // Returns early while the expiry is set and its refresh time has not yet passed. For
        // example, with an expiry at 12:00, a call at 11:49 returns and a call at 11:51 goes on. A
        // null expiresAt lets the call go on.
        if (expiresAt.HasValue && tokenRefreshTime > DateTime.UtcNow)
            return;

        if (TenantId == null)
            return;

        // The token service receives the master token, which Dispose cancels.
        await apiTokenService.InitAsync( TenantId!.Value, CancellationToken);
    }

    public void RefreshHealthDaemonToken()
    {
        // The new token comes from a different source, so this assignment always raises
        // PfrHealthServiceToken.
        healthDaemonCancellationTokenSource = new CancellationTokenSource();
        PfrHealthServiceToken               = healthDaemonCancellationTokenSource.Token;
    }

    public void StopHealthDaemonToken()
    {
        // Cancels the current health token. It stays cancelled until RefreshHealthDaemonToken
        // replaces the source.
        healthDaemonCancellationTokenSource!.Cancel();
    }

    /// <summary>
    /// CallerMemberName supplies the calling member's name when none is given, though every setter
    /// here passes nameof explicitly.
    /// </summary>
    protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName                                   = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    /// <summary>
    /// Builds the instance and then marks it ready. Each call creates a new instance with its own
    /// timer and replaces the one Current returns.
    /// </summary>
    public static void Init(IConfiguration configuration, IApiTokenService apiTokenService, INotificationService notificationService, INavigationService navigationService, ILocalizationService localizationService)
    {
        _appContext  = new AppContext(configuration, apiTokenService, navigationService, notificationService, localizationService);
        _initialized = true;
    }

    /// <summary>
    /// Clears only the user: Me, the cashier (which also clears the Sentry user) and the login
    /// flag. Token, tenant, store and invoice stay set.
    /// </summary>
    public void SignOut()
    {
        Me               = null;
        SelectedCashier  = null;
        IsLoggedIn       = false;
    }
}
