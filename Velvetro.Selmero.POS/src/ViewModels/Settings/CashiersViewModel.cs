/*
 * Edits the list of cashiers for the current tenant and saves it back through the cashier
 * repository. The grid always holds the stored cashiers in creation order, followed by blank rows
 * so new cashiers can be typed straight in. Roles maps localized labels to role values; it is
 * built at construction and rebuilt when the language changes. Saving first deletes stored
 * cashiers whose name and PIN were both cleared, then writes every row with a name or PIN, keeps
 * AppContext.Cashiers in step, and returns to the sales view.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Velvetro.Esir;
using Velvetro.Esir.Enums;
using Velvetro.Framework.Exceptions;
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Fx;
using Velvetro.Selmero.POS.Services;

namespace Velvetro.Selmero.POS.ViewModels.Settings;

/// <summary>
/// Represents the view model for the <see cref="CashiersView" /> view.
/// </summary>
public class CashiersViewModel : BindableObject, IInitializableView
{
    private readonly AppContext appContext;

    private readonly IEsirCashierRepository esirCashierRepository;

    private readonly INavigationService navigationService;

    private readonly ILocalizationService localizationService;

    private ObservableCollection<Cashier> cashiers = new();

    /// <summary>
    /// Keys are display labels, so the map is rebuilt whenever translations change; if both labels
    /// translate to the same text, the indexer initializer keeps a single entry, for CASHIER.
    /// </summary>
    private Dictionary<string, PredefinedCashierRole> roles = new();

    private ICommand save;

    /// <summary>
    /// Initializes a new instance of the <see cref="CashiersViewModel"/> class.
    /// </summary>
    /// <param name="esirCashierRepository">The esir cashier repository.</param>
    /// <param name="navigationService">The navigation service.</param>
    /// <param name="localizationService">The localization service.</param>
    public CashiersViewModel(IEsirCashierRepository esirCashierRepository, INavigationService navigationService,
        ILocalizationService localizationService)
    {
        this.appContext = AppContext.Current;
        this.esirCashierRepository = esirCashierRepository;
        this.navigationService = navigationService;
        this.localizationService = localizationService;
        this.Save = new RelayCommand(async _ => await this.OnSaveAsync());
        this.InitEnums();
        this.InitCashiers();
        // A language change rebuilds both the role labels and the grid.
        TranslationSource.Instance.PropertyChanged += async (_, _) =>
        {
            this.InitEnums();
            await this.InitAsync();
        };
        // When AppContext.Cashiers is replaced, the grid and role labels are rebuilt from it.
        this.appContext.PropertyChanged += (_, args) =>
        {
            if (args.PropertyName == nameof(AppContext.Cashiers))
            {
                this.InitEnums();
                this.InitCashiers();
            }
        };
    }

    /// <summary>
    /// Gets or sets the cashiers.
    /// </summary>
    public ObservableCollection<Cashier> Cashiers
    {
        get => this.cashiers;

        // Unlike the other setters, this always raises the notification, even for the same
        // collection.
        set
        {
            this.cashiers = value;
            this.OnPropertyChanged(nameof(this.Cashiers));
        }
    }

    /// <summary>
    /// Gets or sets the save command.
    /// </summary>
    public ICommand Save
    {
        get => this.save;

        set
        {
            if (this.save == value)
            {
                return;
            }

            this.save = value;
            this.OnPropertyChanged(nameof(this.Save));
        }
    }

    /// <summary>
    /// Gets or sets the roles.
    /// </summary>
    public Dictionary<string, PredefinedCashierRole> Roles
    {
        get => this.roles;

        set
        {
            if (this.roles == value)
            {
                return;
            }

            this.roles = value;
            this.OnPropertyChanged(nameof(this.Roles));
        }
    }

    /// <summary>
    /// Initializes the enum.
    /// </summary>
    public void InitEnums() =>
        this.Roles = new Dictionary<string, PredefinedCashierRole>
        {
            [this.localizationService.GetLocalizedText("SETTINGS_CASHIER_ROLE_ADMIN")] = PredefinedCashierRole.ADMIN,
            [this.localizationService.GetLocalizedText("SETTINGS_CASHIER_ROLE_CASHIER")] = PredefinedCashierRole.CASHIER
        };

    /// <inheritdoc />
    public async Task InitAsync()
    {
        this.InitCashiers();
        await Task.CompletedTask;
    }

    /// <summary>
    /// Initializes the cashiers.
    /// </summary>
    private void InitCashiers()
    {
        var cashiers = new ObservableCollection<Cashier>();
        foreach (var cashier in this.appContext.Cashiers.OrderBy(p => p.DateCreated))
        {
            cashiers.Add(cashier);
        }

        // Pads the list to at least six rows: with two stored cashiers, i runs from 2 to 5 and
        // adds four blank rows; with six or more stored, none are added.
        for (var i = cashiers.Count; i <= 5; i++)
        {
            cashiers.Add(new Cashier { PartitionKey = this.appContext.TenantId.GetValueOrDefault(), Role = PredefinedCashierRole.CASHIER });
        }

        // The bound collection is replaced only when SequenceEqual finds a difference, so an
        // unchanged list raises no notification.
        var isDifferent = !cashiers.SequenceEqual(this.Cashiers);
        if (isDifferent)
        {
            this.Cashiers = cashiers;
        }
    }

    /// <summary>
    /// Saves the <see cref="Cashiers" />.
    /// </summary>
    private async Task OnSaveAsync()
    {
        // A store is required because non-admin cashiers are bound to it below.
        if (this.appContext.SelectedStore == null)
        {
            throw new NeverShouldHappenException();
        }

        // ToList takes a snapshot, so the loop can remove rows from Cashiers while walking it.
        var cashiersWithNoNameAndPin = this.Cashiers
            .Where(p => string.IsNullOrEmpty(p.Name) && string.IsNullOrEmpty(p.Pin) && p.Id != Guid.Empty)
            .ToList();
        foreach (var cashier in cashiersWithNoNameAndPin)
        {
            // The row is removed only if the repository still holds it; Single then expects
            // exactly one match in AppContext.Cashiers and throws otherwise.
            var dbCashier = await this.esirCashierRepository.GetAsync(cashier.Id, cashier.PartitionKey, this.appContext.CancellationToken);
            if (dbCashier != null)
            {
                await this.esirCashierRepository.RemoveAsync(dbCashier, this.appContext.CancellationToken);
                this.appContext.Cashiers.Remove(this.appContext.Cashiers.Single(p => p.Id == cashier.Id));
                this.Cashiers.Remove(cashier);
            }
        }

        // A row with only a name or only a PIN is still saved; fully blank padding rows are
        // skipped.
        var cashiers = this.Cashiers.Where(p => !string.IsNullOrEmpty(p.Name) || !string.IsNullOrEmpty(p.Pin)).ToList();
        foreach (var cashier in cashiers)
        {
            // Admins get no business unit, so they are not bound to one store; every other role is
            // bound to the selected store.
            if (cashier.Role != PredefinedCashierRole.ADMIN)
            {
                cashier.BusinessUnitId = this.appContext.SelectedStore.Id;
            }
            else
            {
                cashier.BusinessUnitId = null;
            }

            await this.esirCashierRepository.AddOrUpdateAsync(cashier, this.appContext.CancellationToken);
            // Replacing by Id keeps AppContext.Cashiers free of duplicates; the saved object is
            // appended at the end.
            var item = this.appContext.Cashiers.SingleOrDefault(p => p.Id == cashier.Id);
            if (item != null)
            {
                this.appContext.Cashiers.Remove(item);
            }

            this.appContext.Cashiers.Add(cashier);
        }

        this.navigationService.Navigate(PredefinedNavigationDestination.POS);
    }
}
