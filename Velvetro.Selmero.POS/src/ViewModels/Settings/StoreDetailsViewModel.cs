 /*
  * Shows the shared list of stores, lets staff switch the active store and lets administrators
  * create a new one. State lives in AppContext.Current: this view model mirrors its Stores,
  * SelectedStore and SelectedCashier through change events, and writes back when a store is
  * selected or created. A local PropertyChanged handler recomputes the CanSelect and CanSave flags
  * whenever the bound selection or input fields change. Switching stores persists the default
  * settings first, then updates the context, then renews the current invoice. Creating a store
  * saves it, appends it to the shared list, then syncs data.
  */
 using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors.Core;
using Velvetro.Esir;
using Velvetro.Esir.Enums;
using Velvetro.Framework.Exceptions;
using Velvetro.Mercury.Auxiliary.BusinessUnits;
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Services;

namespace Velvetro.Selmero.POS.ViewModels.Settings;

public class StoreDetailsViewModel : BindableObject, IInitializableView
{
    private readonly AppContext appContext;

    private readonly IBusinessUnitRepository businessUnitRepository;

    private readonly IEsirSettingsRepository esirSettingsRepository;

    private readonly ILocalizationService localizationService;
    private readonly INotificationService notificationService;

    private readonly ISyncService syncService;
    private readonly IInvoiceCreationService invoiceCreationService;

    private bool canSave;

    private bool canSelect;

    private string code;

    private bool editMode;

    private bool isAdminUser;

    private string? name;

    private ICommand? save;

    private ICommand? select;

    private BusinessUnit? selectedStore;

    private ObservableCollection<BusinessUnit> stores = [];

    public StoreDetailsViewModel(
        IBusinessUnitRepository businessUnitRepository,
        IEsirSettingsRepository esirSettingsRepository,
        ILocalizationService localizationService,
        ISyncService syncService,
        IInvoiceCreationService invoiceCreationService,
        INotificationService notificationService)
    {
        this.businessUnitRepository = businessUnitRepository;
        this.esirSettingsRepository = esirSettingsRepository;
        this.localizationService = localizationService;
        this.syncService = syncService;
        this.invoiceCreationService = invoiceCreationService;
        this.notificationService = notificationService;

        // AppContext.Current is shared by the whole application, so the list and the active store
        // seen here are the same instances other screens use.
        appContext = AppContext.Current;
        appContext.PropertyChanged += OnAppContextPropertyChanged;

        // The view model listens to its own change notifications, so every path that sets
        // SelectedStore, Code or Name, bound or programmatic, refreshes the two enabling flags.
        PropertyChanged += (_, ea) =>
        {
            switch (ea.PropertyName)
            {
                case nameof(SelectedStore):
                    // CanSelect is recomputed only when both stores are known; if either is null
                    // it keeps its previous value. Example: active store Id 3, user picks Id 5
                    // gives true; picking Id 3 again gives false.
                    if (appContext.SelectedStore != null && SelectedStore != null)
                    {
                        CanSelect = appContext.SelectedStore.Id != SelectedStore.Id;
                    }

                    break;
                case nameof(Code):
                case nameof(Name):
                    // A whitespace-only value counts as empty, so Code "  " with any Name leaves
                    // CanSave false.
                    CanSave = !string.IsNullOrWhiteSpace(Code) && !string.IsNullOrWhiteSpace(Name);

                    break;
            }
        };

        Save = new ActionCommand(async () => await OnSaveAsync());
        Select = new ActionCommand(async () => await OnSelectAsync());

        Cashier? cashierToLogin = appContext.SelectedCashier;
        // The admin flag is computed once here and again whenever the context reports a new
        // SelectedCashier.
        IsAdminUser = cashierToLogin != null && cashierToLogin.Role == PredefinedCashierRole.ADMIN;

        InitStores();
    }

    public BusinessUnit? SelectedStore
    {
        get => selectedStore;
        set
        {
            if (selectedStore == value)
            {
                return;
            }

            selectedStore = value;

            OnPropertyChanged();
        }
    }

    public ObservableCollection<BusinessUnit> Stores
    {
        get => stores;
        set
        {
            if (stores == value)
            {
                return;
            }

            // Writing through to appContext.Stores keeps the context as the single source; if the
            // context then reports Stores changed, InitStores assigns the same instance back and
            // the equality check above ends the round trip.
            stores = value;
            appContext.Stores = value;

            OnPropertyChanged();
        }
    }

    public bool EditMode
    {
        get => editMode;
        set
        {
            if (editMode == value)
            {
                return;
            }

            editMode = value;

            OnPropertyChanged();
        }
    }

    public string Code
    {
        get => code;
        set
        {
            if (code == value)
            {
                return;
            }

            code = value;

            OnPropertyChanged();
        }
    }

    public string? Name
    {
        get => name;
        set
        {
            if (name == value)
            {
                return;
            }

            name = value;

            OnPropertyChanged();
        }
    }

    public ICommand? Select
    {
        get => select;
        set
        {
            if (select == value)
            {
                return;
            }

            select = value;

            OnPropertyChanged();
        }
    }

    public bool CanSelect
    {
        get => canSelect;
        set
        {
            if (canSelect == value)
            {
                return;
            }

            canSelect = value;

            OnPropertyChanged();
        }
    }

    public ICommand? Save
    {
        get => save;
        set
        {
            if (save == value)
            {
                return;
            }

            save = value;

            OnPropertyChanged();
        }
    }

    public bool CanSave
    {
        get => canSave;
        set
        {
            if (canSave == value)
            {
                return;
            }

            canSave = value;

            OnPropertyChanged();
        }
    }

    public bool IsAdminUser
    {
        get => isAdminUser;
        set
        {
            if (isAdminUser == value)
            {
                return;
            }

            isAdminUser = value;

            OnPropertyChanged();
        }
    }

    /// <summary>
    /// No asynchronous loading is needed; all data comes from the shared context in the
    /// constructor.
    /// </summary>
    public async Task InitAsync()
    {
        await Task.CompletedTask;
    }

    /// <summary>
    /// Requires a tenant and a selected store; either missing throws before anything is persisted.
    /// </summary>
    private async Task OnSelectAsync()
    {
        if (!appContext.TenantId.HasValue)
        {
            throw new NeverShouldHappenException();
        }

        if (SelectedStore == null)
        {
            throw new NeverShouldHappenException();
        }

        Velvetro.Esir.Settings? settings = await esirSettingsRepository.GetDefaultAsync(
            appContext.TenantId.Value,
            appContext.CancellationToken);

        if (settings == null)
        {
            throw new NeverShouldHappenException();
        }

        // The default settings record is pointed at the chosen store and saved before the context
        // changes, so the stored settings already match when other listeners react.
        settings.BusinessUnitId = SelectedStore.Id;

        await esirSettingsRepository.AddOrUpdateAsync(settings, appContext.CancellationToken);

        appContext.SelectedStore = SelectedStore;
        // Local data is flagged as not synced because it was loaded for the previous store.
        appContext.IsLocalSynced = false;

        await invoiceCreationService.GetOrCreateCurrentInvoiceAsync(
            appContext,
            true);

        // The localized caption is used as a format string that receives the selected store's
        // name.
        string caption = localizationService.GetLocalizedText("STORE_SELECTED_MESSAGE");

        notificationService.NotifyAsync(
            string.Empty,
            string.Format(caption, SelectedStore.Name),
            PredefinedNotificationType.SUCCES);
    }

    private async Task OnSaveAsync()
    {
        // Repeats the CanSave rule, so a blank Code or Name returns silently with nothing saved.
        if (string.IsNullOrWhiteSpace(Code) || string.IsNullOrWhiteSpace(Name))
        {
            return;
        }

        if (!appContext.TenantId.HasValue || appContext.SelectedStore == null)
        {
            throw new NeverShouldHappenException();
        }

        // The new store inherits the tenant as its partition key and the location of the currently
        // active store.
        BusinessUnit businessUnit = new()
        {
            Code = Code,
            Name = Name,
            PartitionKey = appContext.TenantId.Value,
            TypeId = Mercury.Enums.PredefinedBusinessUnitType.RETAIL,
            LocationId = appContext.SelectedStore.LocationId
        };

        await businessUnitRepository.AddOrUpdateAsync(
            businessUnit,
            appContext.CancellationToken);

        // The shared list is an ObservableCollection, so adding here updates the bound list
        // without reassigning Stores.
        appContext.Stores.Add(businessUnit);

        await syncService.SyncAsync(
            appContext,
            PredefinedSyncType.AD_HOC);

        notificationService.NotifyAsync(
            localizationService.GetLocalizedText("NOTIFICATION_SAVE_TITLE"),
            localizationService.GetLocalizedText("STORE_CREATED_TOAST"),
            PredefinedNotificationType.INFORMATION);

        // Clearing the inputs also sets CanSave back to false through the local handler.
        Code = string.Empty;
        Name = string.Empty;

        EditMode = false;
    }

    private void InitStores()
    {
        Stores = appContext.Stores;
        SelectedStore = appContext.SelectedStore;
        OnPropertyChanged(nameof(SelectedStore));
    }

    private void OnAppContextPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(AppContext.Stores):
            case nameof(AppContext.SelectedStore):
                InitStores();
                break;
            case nameof(AppContext.SelectedCashier):
                Cashier? cashierToLogin = appContext.SelectedCashier;
                IsAdminUser = cashierToLogin != null && cashierToLogin.Role == PredefinedCashierRole.ADMIN;

                break;
        }
    }
}
