/*
 * Backs the product catalogue screen: it keeps the current store's products in a list, switches
 * between a catalogue pane and a details pane, and edits one Product at a time through text and
 * selection properties. Property setters raise change notifications. The view model listens to its
 * own notifications in OnPropertyChangedEventHandler to push the selected unit, tax and parsed
 * price into Product, and to recompute CanSave, CanCreate and the related flags. Changes announced
 * by the shared AppContext reload the list or rebuild the tax choices. Saving, deleting and
 * importing write through the repository or the importing service, then update
 * AppContext.AllProducts, from which the shown list is always rebuilt.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using Velvetro.Framework.Domain.Partitions;
using Velvetro.Framework.Enums;
using Velvetro.Mercury.Auxiliary.BusinessUnits;
using Velvetro.Mercury.Enums;
using Velvetro.Mercury.Products;
using Velvetro.Selmero.POS.Domain;
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Fx;
using Velvetro.Selmero.POS.Services;
using Velvetro.Selmero.POS.ViewModels.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors.Core;

namespace Velvetro.Selmero.POS.ViewModels.Products;

public class ProductsViewModel : BindableObject, IInitializableView
{
    /// <summary>
    /// Taken once from AppContext.Current in the constructor; every product list, tax table, tenant
    /// and license check reads this shared instance.
    /// </summary>
    private readonly AppContext appContext;
    private readonly ILocalizationService localizationService;

    private readonly IProductExportingService productExportingService;
    private readonly IProductImportingService productImportingService;
    private readonly INotificationService notificationService;
    private readonly IProductRepository productRepository;
    private readonly INavigationService navigationService;
    /// <summary>
    /// CSV unless changed; ExportAsync picks both the file extension and the export format from
    /// this value.
    /// </summary>
    private PredefinedExportFileType exportFileType = PredefinedExportFileType.CSV;
    private ObservableCollection<string> importErrorLines = new();
    private ObservableCollection<Product> products = new();
    private ObservableCollection<ProductTax> productTaxes = new();
    /// <summary>
    /// Starts as an empty unit that is not one of the six entries in Units, until a Product is
    /// created or assigned.
    /// </summary>
    private MeasurementUnit selectedUnit = new();
    private bool showCatalog = true;
    private ObservableCollection<MeasurementUnit> units = new();
    private bool activeImporting;
    private ICommand cancel;
    private bool canSave;
    private ICommand create;
    private ICommand delete;
    private ICommand edit;
    private int importCurrentIndex;
    private string importCurrentProductName;
    private bool importingOrExporting;
    private ProductImportingResult importingResult;
    private int importTotalProducts;
    private bool isExporting;
    private bool isImporting;
    private Product product;
    private string productPrice;
    private ICommand save;
    private ICommand search;
    private string searchCriteria;
    private ProductTax selectedTax;
    private bool showCatalogue;
    private bool showDetails;

    /// <summary>
    /// Initializes a new instance of the <see cref="ProductsViewModel" /> class.
    /// </summary>
    public ProductsViewModel(
        IProductRepository productRepository,
        INavigationService navigationService,
        ILocalizationService localizationService,
        IProductExportingService productExportingService,
        IProductImportingService productImportingService,
        INotificationService notificationService)
    {
        appContext = AppContext.Current;
        this.productRepository = productRepository;
        this.navigationService = navigationService;
        this.localizationService = localizationService;
        this.productExportingService = productExportingService;
        this.productImportingService = productImportingService;
        this.notificationService = notificationService;
        // Shows only the selected store's products; the list is rebuilt as a new collection rather
        // than edited in place, here and after every save, delete or store change.
        Products = new ObservableCollection<Product>(appContext.GetCurrentStoreProducts());
        ShowDetails = false;
        ShowCatalog = true;
        // An async lambda given to ActionCommand becomes async void, so Execute returns at the
        // first await while the repository call completes.
        Edit = new ActionCommand(OnEdit);
        Save = new ActionCommand(async _ => await OnSaveAsync());
        Create = new ActionCommand(_ => OnCreateAsync());
        Delete = new ActionCommand(async _ => await DeleteAsync());
        // Only switches panes back; edits already pushed into Product by the property handler
        // (unit, tax, price) remain in that object.
        Cancel = new ActionCommand(_ =>
        {
            ShowDetails = false;
            ShowCatalog = true;
        });

        // Filtering starts from the list currently shown, so a second search narrows the first
        // result; blank or whitespace criteria reload the full store list instead.
        Search = new RelayCommand(_ =>
        {
            if (string.IsNullOrWhiteSpace(SearchCriteria))
            {
                Products = new ObservableCollection<Product>(appContext.GetCurrentStoreProducts());
            }
            else
            {
                // Matches are case-insensitive substrings of Code, Name, Note or Tags; a null Note
                // or Tags compares as no match, while Code and Name are read without a null check
                // and must be set on every listed product.
                var filteredProducts = Products.Where(p => p.Code.IndexOf(SearchCriteria, StringComparison.InvariantCultureIgnoreCase) > -1 ||
                                       p.Name.IndexOf(SearchCriteria, StringComparison.InvariantCultureIgnoreCase) > -1 ||
                                       p.Note?.IndexOf(SearchCriteria, StringComparison.InvariantCultureIgnoreCase) > -1 ||
                                       p.Tags?.IndexOf(SearchCriteria, StringComparison.InvariantCultureIgnoreCase) > -1);
                Products = new ObservableCollection<Product>(filteredProducts);
            }
        });
        // Units must be filled before any Product is assigned, because the Product branch of the
        // handler looks up its unit with Single.
        InitMeasurementUnits();
        InitProductTaxes();
        // From here on every notification raised by this object is also routed to
        // OnPropertyChangedEventHandler, which keeps Product in step with the editing properties.
        PropertyChanged += OnPropertyChangedEventHandler;
        // Taxes already known were filled above, before the handler could enable creation.
        CanCreate = ProductTaxes.Count > 0;
        // Product list or store changes rebuild the shown list and drop any active search filter;
        // IsDevelopmentVsdc or tax-table changes try to rebuild the tax choices.
        appContext.PropertyChanged += (_, args) =>
        {
            switch (args.PropertyName)
            {
                case nameof(AppContext.AllProducts):
                case nameof(AppContext.SelectedStore):
                    Products = new ObservableCollection<Product>(appContext.GetCurrentStoreProducts());
                    return;

                case nameof(AppContext.IsDevelopmentVsdc):
                case nameof(AppContext.Taxes):
                    InitProductTaxes();
                    break;
            }
        };
        // No Product exists yet at construction, so this always yields false; later values come
        // from CalculateCanSave, which also checks the license and the selected tax.
        CanSave = Product != null &&
                  Product.Price > 0 &&
                  !string.IsNullOrWhiteSpace(Product.Name) &&
                  !string.IsNullOrWhiteSpace(Product.Code);

        // Holds the localized no-tax-data text whenever CanCreate is false; the handler keeps it
        // in step when CanCreate later changes.
        DisablementReason = CanCreate
          ? null
          : localizationService.GetLocalizedText("LPFR_ERROR_NO_TAX_DATA", null);
    }

    public bool VatTenant => appContext.IsVatCompany;

    /// <summary>
    /// The setter compares references, so every freshly built collection raises a notification even
    /// when its contents are unchanged.
    /// </summary>
    public ObservableCollection<Product> Products
    {
        get => products;
        set
        {
            if (products == value) return;
            products = value;
            OnPropertyChanged(nameof(Products));
        }
    }

    public MeasurementUnit SelectedUnit
    {
        get => selectedUnit;
        set
        {
            if (selectedUnit == value) return;
            selectedUnit = value;
            OnPropertyChanged(nameof(SelectedUnit));
        }
    }

    /// <summary>
    /// The handler copies a new selection into Product.TaxId; a null value is stored too, but the
    /// handler then leaves the product's tax alone.
    /// </summary>
    public ProductTax SelectedTax
    {
        get => selectedTax;
        set
        {
            if (selectedTax == value) return;
            if (value == null && System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
            selectedTax = value;
            OnPropertyChanged(nameof(SelectedTax));
        }
    }

    /// <summary>
    /// Each assigned product gets a handler that re-raises its own property changes as a change of
    /// Product, so editing any field reruns the Product branch: unit, price text, tax and CanSave
    /// are resynced.
    /// </summary>
    public Product Product
    {
        get => product;
        set
        {
            if (product == value) return;

            product = value;
            if (product != null)
            {
                product.PropertyChanged += (_, _) => OnPropertyChanged(nameof(Product));
            }

            OnPropertyChanged(nameof(Product));
        }
    }

    public ObservableCollection<MeasurementUnit> Units
    {
        get => units;
        set
        {
            if (units == value) return;
            units = value;
            OnPropertyChanged(nameof(Units));
        }
    }

    public ObservableCollection<ProductTax> ProductTaxes
    {
        get => productTaxes;
        set
        {
            if (productTaxes == value) return;
            productTaxes = value;
            OnPropertyChanged(nameof(ProductTaxes));
        }
    }

    /// <summary>
    /// Derived value: the handler sets it to IsImporting or IsExporting whenever either of them
    /// changes.
    /// </summary>
    public bool ImportingOrExporting
    {
        get => importingOrExporting;
        set
        {
            if (importingOrExporting == value) return;
            importingOrExporting = value;
            OnPropertyChanged(nameof(ImportingOrExporting));
        }
    }

    public bool ShowCatalog
    {
        get => showCatalog;
        set
        {
            if (showCatalog == value) return;
            showCatalog = value;
            OnPropertyChanged(nameof(ShowCatalog));
        }
    }

    public bool ShowDetails
    {
        get => showDetails;
        set
        {
            if (showDetails == value) return;
            showDetails = value;
            OnPropertyChanged(nameof(ShowDetails));
        }
    }

    public ICommand Create
    {
        get => create;
        set
        {
            create = value;
            OnPropertyChanged(nameof(Create));
        }
    }

    private bool canCreate;
    /// <summary>
    /// The handler sets this to true when ProductTaxes holds at least one entry; while it is false,
    /// DisablementReason stays filled.
    /// </summary>
    public bool CanCreate
    {
        get => canCreate;
        set
        {
            if (canCreate == value) return;
            canCreate = value;
            OnPropertyChanged(nameof(CanCreate));
        }
    }

    public ICommand Cancel
    {
        get => cancel;
        set
        {
            cancel = value;
            OnPropertyChanged(nameof(Cancel));
        }
    }

    public ICommand Save
    {
        get => save;
        set
        {
            save = value;
            OnPropertyChanged(nameof(Save));
        }
    }

    public string SearchCriteria
    {
        get => searchCriteria;
        set
        {
            if (searchCriteria == value) return;
            searchCriteria = value;
            OnPropertyChanged(nameof(SearchCriteria));
        }
    }

    public ICommand Search
    {
        get => search;
        set
        {
            search = value;
            OnPropertyChanged(nameof(Search));
        }
    }

    public ICommand Edit
    {
        get => edit;
        set
        {
            if (edit == value) return;

            edit = value;
            OnPropertyChanged(nameof(Edit));
        }
    }

    public ICommand Delete
    {
        get => delete;
        set
        {
            if (delete == value) return;

            delete = value;
            OnPropertyChanged(nameof(Delete));
        }
    }

    /// <summary>
    /// Text form of the price, bound for editing; the handler normalizes and parses it into
    /// Product.Price.
    /// </summary>
    public string ProductPrice
    {
        get => productPrice;
        set
        {
            if (productPrice == value) return;
            productPrice = value;
            OnPropertyChanged("ProductPrice");
        }
    }

    public int ImportTotalProducts
    {
        get => importTotalProducts;
        set
        {
            if (importTotalProducts == value) return;
            importTotalProducts = value;
            OnPropertyChanged(nameof(ImportTotalProducts));
        }
    }

    public int ImportCurrentIndex
    {
        get => importCurrentIndex;
        set
        {
            if (importCurrentIndex == value) return;
            importCurrentIndex = value;
            OnPropertyChanged(nameof(ImportCurrentIndex));
        }
    }

    public string ImportCurrentProductName
    {
        get => importCurrentProductName;
        set
        {
            if (importCurrentProductName == value) return;
            importCurrentProductName = value;
            OnPropertyChanged(nameof(ImportCurrentProductName));
        }
    }

    public ObservableCollection<string> ImportErrorLines
    {
        get => importErrorLines;
        set
        {
            if (importErrorLines == value) return;
            importErrorLines = value;
            OnPropertyChanged(nameof(ImportErrorLines));
        }
    }

    public bool CanSave
    {
        get => canSave;
        set
        {
            if (canSave == value) return;
            canSave = value;
            OnPropertyChanged(nameof(CanSave));
        }
    }

    public bool ShowCatalogue
    {
        get => showCatalogue;
        set
        {
            if (showCatalogue == value) return;
            showCatalogue = value;
            OnPropertyChanged(nameof(ShowCatalogue));
        }
    }

    public bool IsImporting
    {
        get => isImporting;
        set
        {
            if (isImporting == value) return;
            isImporting = value;
            OnPropertyChanged(nameof(IsImporting));
        }
    }

    public bool IsExporting
    {
        get => isExporting;
        set
        {
            if (isExporting == value) return;
            isExporting = value;
            OnPropertyChanged(nameof(IsExporting));
        }
    }

    /// <summary>
    /// Raised at the start of ImportAsync and cleared at its end, so it covers both the file dialog
    /// and the import.
    /// </summary>
    public bool ActiveImporting
    {
        get => activeImporting;
        set
        {
            if (activeImporting == value) return;
            activeImporting = value;
            OnPropertyChanged(nameof(ActiveImporting));
        }
    }

    /// <summary>
    /// Holds the last import result; only its Added products are appended to
    /// AppContext.AllProducts.
    /// </summary>
    public ProductImportingResult ImportingResult
    {
        get => importingResult;
        set
        {
            if (importingResult == value) return;
            importingResult = value;
            OnPropertyChanged(nameof(ImportingResult));
        }
    }

    public PredefinedExportFileType ExportFileType
    {
        get => exportFileType;
        set
        {
            if (exportFileType == value) return;
            exportFileType = value;
            OnPropertyChanged(nameof(ExportFileType));
        }
    }

    private string disablementReason;
    /// <summary>
    /// Null when creation is allowed, otherwise the localized no-tax-data message.
    /// </summary>
    public string DisablementReason
    {
        get => disablementReason;
        set
        {
            if (disablementReason == value) return;
            disablementReason = value;
            OnPropertyChanged(nameof(DisablementReason));
        }
    }

    /// <inheritdoc />
    public async Task InitAsync()
    {
        // No work is needed here: the constructor already loaded the products, units and taxes.
        await Task.CompletedTask;
    }

    /// <summary>
    /// Only switches panes; it edits whatever Product is currently set, and the command parameter
    /// is not read.
    /// </summary>
    public void OnEdit()
    {
        ShowCatalog = false;
        ShowDetails = true;
    }

    /// <summary>
    /// Builds a new unsaved product for the selected store and opens the details pane; it throws
    /// when the tenant id is missing or IsDevelopmentVsdc has no value, since both feed the new
    /// product.
    /// </summary>
    private void OnCreateAsync()
    {
        // A non-null search text becomes the new code; an empty string stays empty and then fails
        // the code check in CalculateCanSave.
        var searchCriteria = SearchCriteria;

        if (!appContext.TenantId.HasValue)
            throw new InvalidOperationException("No tenant id info");

        var vsdc = appContext.IsDevelopmentVsdc;

        if (!vsdc.HasValue) throw new Velvetro.Framework.Exceptions.NeverShouldHappenException();

        // Without search text, the code is the store's product count plus one, e.g. 41 existing
        // products give code "42". The tax starts as the regular rate for the current mode, and
        // price and stock thresholds start at zero, so CanSave stays false until a positive price
        // and a name are entered.
        Product = new Product
        {
            BusinessUnitId = appContext.SelectedStore!.Id,
            MeasurementUnitId = PredefinedMeasurementUnit.H87,
            Code = searchCriteria ?? (appContext.GetCurrentStoreProducts().Count() + 1).ToString(),
            TaxId = PredefinedProductTaxExtensions.GetRegularTaxId(vsdc.Value),
            PartitionKey = appContext.TenantId.Value,
            Price = 0,
            QuantityCritical = 0,
            QuantityMinimal = 0
        };

        // Single throws if H87 is missing from Units; InitMeasurementUnits always adds it.
        SelectedUnit = Units.Single(p => p.Value == Product.MeasurementUnitId);
        ShowCatalog = false;
        ShowDetails = true;
        // Selects the tax choice for the regular tax id; if ProductTaxes is still empty, nothing
        // is selected and CanSave stays false.
        InitSelectedTax(Product.TaxId);
    }

    /// <summary>
    /// Persists the current product, then adds it to the shared list when it is new to this store;
    /// the list is only touched when Id is non-empty after the repository call.
    /// </summary>
    private async Task OnSaveAsync()
    {
        if (Product != null)
        {
            await productRepository.AddOrUpdateAsync(Product, appContext.CancellationToken);
            if (Product.Id != Guid.Empty)
            {
                // The membership test keeps an edited product from being added twice: an existing
                // product is already in AllProducts, so only a newly created one is appended and
                // the list rebuilt.
                if (appContext.GetCurrentStoreProducts().All(p => p.Id != Product.Id))
                {
                    appContext.AllProducts.Add(Product);

                    Products = new ObservableCollection<Product>(appContext.GetCurrentStoreProducts());
                }
            }
        }

        // When the shared list holds exactly one product after the save, an onboarding notice is
        // shown for 20 seconds, and its action opens the point of sale; saving that sole product
        // again shows the notice again.
        if (appContext.AllProducts.Count == 1)
        {
            var title = localizationService.GetLocalizedText("ONBOARDING_PRODUCT_FIRST_TITLE");
            var message = localizationService.GetLocalizedText("ONBOARDING_PRODUCT_FIRST_MESSAGE");
            notificationService.NotifyAsync(title, message, PredefinedNotificationType.INFORMATION, () =>
            {
                navigationService.Navigate(PredefinedNavigationDestination.POS, false);
            }, null, TimeSpan.FromSeconds(20));
        }

        // The catalogue pane returns even when Product was null and nothing was saved.
        ShowDetails = false;
        ShowCatalog = true;
    }

    /// <summary>
    /// Removes the product from storage first, then from the shared list, and rebuilds the shown
    /// list from it; Product itself stays set.
    /// </summary>
    private async Task DeleteAsync()
    {
        if (Product != null)
        {
            await productRepository.RemoveAsync(Product, appContext.CancellationToken);
            appContext.AllProducts.Remove(Product);

            Products = new ObservableCollection<Product>(appContext.GetCurrentStoreProducts());
        }

        ShowDetails = false;
        ShowCatalog = true;
    }

    private void OnPropertyChangedEventHandler(object sender, System.ComponentModel.PropertyChangedEventArgs ea)
    {
        // Evaluated on every notification, and a missing license counts as not dead; only the
        // price and product branches use it, to block saving under a dead license.
        var hasDeadLicense = appContext.License is not null && appContext.License.IsDead();

        switch (ea.PropertyName)
        {
            case nameof(CanCreate):
                DisablementReason = CanCreate
                  ? null
                  : localizationService.GetLocalizedText("LPFR_ERROR_NO_TAX_DATA");
                return;

            // One flag summarises both operations: it is true while either of them is true.
            case nameof(IsImporting):
            case nameof(IsExporting):
                ImportingOrExporting = IsExporting || IsImporting;
                return;

            // A non-empty tax list enables creation and reselects, from the new list, the entry
            // for the edited product's TaxId.
            case nameof(ProductTaxes):
                CanCreate = ProductTaxes.Count > 0;
                if (CanCreate && Product != null)
                    InitSelectedTax(Product.TaxId);
                break;

            // Blank text is ignored and leaves both Price and CanSave unchanged.
            case nameof(ProductPrice):
                if (Product == null) return;

                if (string.IsNullOrWhiteSpace(ProductPrice))
                    return;

                // Accepts a comma as the decimal separator. Writing the property back raises this
                // branch again with the normalized text, which then has nothing to replace; the
                // setter's equality check stops any further recursion.
                ProductPrice = ProductPrice.Replace(",", ".");

                // Only digits and one decimal point are allowed: "12,50" becomes "12.50" and
                // parses to 12.50, while "-5", " 7" or "1,000.5" (normalized to "1.000.5") fail
                // and keep the previous Price. CanSave is recomputed either way.
                if (decimal.TryParse(ProductPrice,
                                         System.Globalization.NumberStyles.AllowDecimalPoint,
                                         new System.Globalization.NumberFormatInfo { NumberDecimalSeparator = "." },
                                         out var result))
                {
                    Product.Price = result;
                }

                CanSave = CalculateCanSave(hasDeadLicense);
                break;

            // Runs when a product is assigned and, through the forwarding subscription, whenever
            // one of its properties changes.
            case nameof(Product):
                if (Product == null) return;

                // Single throws if the product's MeasurementUnitId is not one of the six units
                // built in InitMeasurementUnits.
                SelectedUnit = Units.Single(p => p.Value == Product.MeasurementUnitId);
                // Invariant formatting gives text that the parser above accepts, e.g. a Price of
                // 12.5 becomes "12.5".
                ProductPrice = Product.Price.ToString(System.Globalization.CultureInfo.InvariantCulture);
                InitSelectedTax(Product.TaxId);
                CanSave = CalculateCanSave(hasDeadLicense);
                break;

            case nameof(SelectedTax):
                // A null selection leaves Product.TaxId unchanged.
                if (Product == null || SelectedTax == null) return;
                Product.TaxId = SelectedTax.TaxId;
                break;

            // SelectedUnit must be non-null whenever Product is set, since its Value is read
            // directly.
            case nameof(SelectedUnit):
                if (Product != null)
                    Product.MeasurementUnitId = SelectedUnit.Value;
                break;
        }
    }

    /// <summary>
    /// All conditions must hold: a positive price, a license that is not dead, a chosen tax, and a
    /// non-blank name and code. For example, a price of 0 or a blank name keeps Save disabled.
    /// </summary>
    private bool CalculateCanSave(bool hasDeadLicense)
    {
        return Product != null &&
                  Product.Price > 0 &&
                  !hasDeadLicense &&
                  SelectedTax != null &&
                  !string.IsNullOrWhiteSpace(Product.Name) &&
                  !string.IsNullOrWhiteSpace(Product.Code);
    }

    /// <summary>
    /// Fills the fixed list of six units with localized labels; products are matched to units by
    /// Value, so any PredefinedMeasurementUnit a product carries must appear here or the lookups
    /// with Single throw.
    /// </summary>
    private void InitMeasurementUnits()
    {
        units.Add(new MeasurementUnit { Text = localizationService.GetLocalizedText("UNIT_PIECE"), Value = PredefinedMeasurementUnit.H87 });
        units.Add(new MeasurementUnit { Text = localizationService.GetLocalizedText("UNIT_KG"), Value = PredefinedMeasurementUnit.KGM });
        units.Add(new MeasurementUnit { Text = localizationService.GetLocalizedText("UNIT_LITER"), Value = PredefinedMeasurementUnit.LTR });
        units.Add(new MeasurementUnit { Text = localizationService.GetLocalizedText("UNIT_METER"), Value = PredefinedMeasurementUnit.MTR });
        units.Add(new MeasurementUnit { Text = localizationService.GetLocalizedText("UNIT_M2"), Value = PredefinedMeasurementUnit.MTK });
        units.Add(new MeasurementUnit { Text = localizationService.GetLocalizedText("UNIT_M3"), Value = PredefinedMeasurementUnit.MTQ });
    }

    /// <summary>
    /// Builds the tax choices once: it returns at once when the list already has entries, so later
    /// Taxes or mode notifications do not rebuild a filled list, and it leaves the list empty while
    /// IsDevelopmentVsdc has no value.
    /// </summary>
    private void InitProductTaxes()
    {
        if (productTaxes.Count > 0) return;
        var isDevelopmentVsdc = appContext.IsDevelopmentVsdc;
        if (!isDevelopmentVsdc.HasValue) return;
        var temp = new ObservableCollection<ProductTax>();
        var regularTaxId = PredefinedProductTaxExtensions.GetRegularTaxId(isDevelopmentVsdc.Value);
        var lowTaxId = PredefinedProductTaxExtensions.GetLowTaxId(isDevelopmentVsdc.Value);
        var noTaxId = PredefinedProductTaxExtensions.GetNoTaxId(isDevelopmentVsdc.Value, true);
        // Each tax from AppContext is mapped by its label to a product tax id for the current
        // mode, and only those equal to the regular, low or no-tax id are kept; for a tax with
        // rate 20, Text ends in "-(20%)".
        foreach (var priTax in appContext.Taxes)
        {
            var tempTax = new ProductTax
            {
                Text = $"{priTax.Name}({priTax.Label})-({priTax.Rate}%)",
                Value = priTax.Rate,
                EsirTax = priTax,
                TaxId = PredefinedProductTaxExtensions.GetTaxId(priTax.Label, isDevelopmentVsdc.Value)
            };
            if (tempTax.TaxId == regularTaxId || tempTax.TaxId == lowTaxId || tempTax.TaxId == noTaxId)
                temp.Add(tempTax);
        }

        // Assigned as a whole so that a single ProductTaxes notification is raised; once the
        // handler is attached, it reacts by enabling creation and reselecting the product's tax.
        ProductTaxes = temp;
    }

    /// <summary>
    /// Selects the tax choice whose label belongs to the given id. Single throws when no entry, or
    /// more than one, carries that label, for example when InitProductTaxes filtered that tax out.
    /// UNDEFINED keeps the current selection, an unlisted id throws ArgumentOutOfRangeException, and two
    /// of the cases share one label.
    /// </summary>
    private void InitSelectedTax(PredefinedProductTax taxId)
    {
        if (ProductTaxes.Count == 0) return;
        switch (taxId)
        {
            case PredefinedProductTax._TEST_VAT_0_B:
                SelectedTax = ProductTaxes.Single(p => p.EsirTax.Label == "B");
                break;

            case PredefinedProductTax.VAT_0_Г:
                SelectedTax = ProductTaxes.Single(p => p.EsirTax.Label == "Г");
                break;

            case PredefinedProductTax.VAT_20_Ђ:
                SelectedTax = ProductTaxes.Single(p => p.EsirTax.Label == "Ђ");
                break;

            case PredefinedProductTax.VAT_EXCL_0_A:
                SelectedTax = ProductTaxes.Single(p => p.EsirTax.Label == "A");
                break;

            case PredefinedProductTax.VAT_10_Е:
                SelectedTax = ProductTaxes.Single(p => p.EsirTax.Label == "Е");
                break;

            case PredefinedProductTax._TEST_VAT_9_A:
                SelectedTax = ProductTaxes.Single(p => p.EsirTax.Label == "A");
                break;

            case PredefinedProductTax._TEST_VAT_19_Ж:
                SelectedTax = ProductTaxes.Single(p => p.EsirTax.Label == "Ж");
                break;

            case PredefinedProductTax.UNDEFINED:
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Imports the async.
    /// </summary>
    /// <returns>Task.</returns>
    public async Task ImportAsync()
    {
        // Set before the dialog opens and cleared after it, whether or not a file was chosen.
        ActiveImporting = true;
        OpenFileDialog openFileDialog = new()
        {
            Title = localizationService.GetLocalizedText("IMPORT_DIALOG_TITLE")
        };

        if (openFileDialog.ShowDialog() == true)
        {
            try
            {
                using Stream fileStream = openFileDialog.OpenFile();

                // The result is kept in ImportingResult for the view; only its Added products
                // reach the shared list.
                ImportingResult = await productImportingService.ImportAsync(fileStream, appContext.CancellationToken);

                var products = appContext.AllProducts;
                products.AddRange(ImportingResult.Added);

                // The extended list is assigned back through the AllProducts property; when
                // AppContext announces that change, the constructor's handler rebuilds Products.
                appContext.AllProducts = products;
            }
            catch (Exception ex)
            {
                notificationService.NotifyAsync(localizationService.GetLocalizedText("IMPORT_DIALOG_TITLE"), ex.Message, PredefinedNotificationType.ERROR);
            }
        }
        ActiveImporting = false;
    }

    /// <summary>
    /// Exports the async.
    /// </summary>
    /// <returns>Task.</returns>
    public async Task ExportAsync()
    {
        // CSV is the default extension; only XLSX switches it to xlsx.
        var extention = "csv";
        if (ExportFileType == PredefinedExportFileType.XLSX)
        {
            extention = "xlsx";
        }

        // The suggested name is built from local time without zero padding, so minute 5 appears as
        // "5"; the dialog starts on the desktop.
        SaveFileDialog saveFileDialog = new()
        {
            Title = localizationService.GetLocalizedText("EXPORT_DIALOG_TITLE"),
            AddExtension = true,
            FileName = $"{DateTime.Now.Year}-{DateTime.Now.Month}-{DateTime.Now.Day}-{DateTime.Now.Hour}-{DateTime.Now.Minute}-selmero-export.{extention}",
            InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
            DefaultExt = extention,
        };

        if (saveFileDialog.ShowDialog() == true)
        {
            try
            {
                // The success notice is shown only after the export completes; a SecurityException
                // is caught and reported through a notice.
                await productExportingService.ExportAsync(ExportFileType, saveFileDialog.FileName);
                notificationService.NotifyAsync(localizationService.GetLocalizedText("EXPORT_HEADING_TITLE"), localizationService.GetLocalizedText("EXPORT_NOTIFICATION_OK"), PredefinedNotificationType.SUCCES);
            }
            catch (SecurityException ex)
            {
                notificationService.NotifyAsync(localizationService.GetLocalizedText("EXPORT_HEADING_TITLE"), ex.Message, PredefinedNotificationType.ERROR);
            }
        }

        // Cleared whether or not a file was chosen.
        IsExporting = false;
    }
}
