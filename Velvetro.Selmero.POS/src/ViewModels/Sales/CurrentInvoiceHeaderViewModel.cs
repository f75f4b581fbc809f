/*
 * Backs the invoice header of the till by mirroring the header fields of appContext.CurrentInvoice
 * into bindable properties and writing every edit straight back through the invoice repository.
 * Data moves both ways. InitAsync loads the linkable advance and proforma invoices, then
 * InitInvoiceAsync copies type, buyer, cost-center and reference fields from the stored invoice
 * into the properties. Each setter's change notification is routed by the constructor into the
 * private OnPropertyChanged switch, which rebuilds the stored "id:value" strings, validates and
 * saves. Handlers trigger each other (invoice type sets HasCustomer, whose handler resets the
 * identity fields, whose handler persists or clears BuyerId), so the order of assignments matters,
 * and most handlers throw when there is no current invoice.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;

using Velvetro.Atlas.Companies;
using Velvetro.Esir;
using Velvetro.Esir.Enums;
using Velvetro.Esir.Invoices;
using Velvetro.Framework;
using Velvetro.Framework.Exceptions;
using Velvetro.Selmero.POS.Data;
using Velvetro.Selmero.POS.Fx;
using Velvetro.Selmero.POS.Models;
using Velvetro.Selmero.POS.Services;

namespace Velvetro.Selmero.POS.ViewModels.Sales;

/// <summary>
/// Also implements INotifyDataErrorInfo by hand, keeping at most one message per property in
/// ValidationErrors and raising ErrorsChanged on every add or remove.
/// </summary>
public class CurrentInvoiceHeaderViewModel : BindableObject, IInitializableView, INotifyDataErrorInfo
{
    /// <summary>
    /// Shared application state: tenant, selected store, current invoice and its items, and the
    /// cancellation token that every repository call here uses.
    /// </summary>
    private readonly AppContext appContext;
    private readonly ICompanyDataService companyDataService;
    private readonly IEsirInvoiceItemRepository esirInvoiceItemRepository;
    /// <summary>
    /// Used only to save the current invoice (AddOrUpdateAsync), while invoiceRepository, of the
    /// same interface, is used only for queries.
    /// </summary>
    private readonly IEsirInvoiceRepository esirInvoiceRepository;
    /// <summary>
    /// Used for the read side: listing unreferenced advance and proforma invoices, and finding a
    /// linked invoice by its PfrNumber.
    /// </summary>
    private readonly IEsirInvoiceRepository invoiceRepository;
    private readonly ILocalizationService localizationService;
    private bool canSelectReferenceDate;
    private bool customerIsOptional;
    private string customerOptionValue;
    /// <summary>
    /// Filled by InitCustomerOptionType; the NotDefined entry it puts first means "no cost-center
    /// reference".
    /// </summary>
    private ObservableCollection<CustomerOptionType>
        customerOptions = new();
    private DateTime endDate;
    private bool hasCustomer;
    private bool hasCustomerOptions;
    private string identityValue;
    /// <summary>
    /// Rebuilt by InitIdentityTypes; the SelectedInvoiceType handler later inserts or removes a
    /// None entry at index 0.
    /// </summary>
    private ObservableCollection<IdentityType>
        identityTypes = new();
    private ObservableCollection<InvoiceType>
        invoiceTypes = new();
    private bool isAdvancedPayment;
    private string locale;
    private ObservableCollection<Invoice>
        referableAdvancements = new();
    /// <summary>
    /// What the reference picker actually shows, rebuilt from the advance and quote lists whenever
    /// the invoice type changes.
    /// </summary>
    private ObservableCollection<Invoice>
        referableDocuments = new();
    /// <summary>
    /// Unreferenced proforma invoices that have a PfrNumber, loaded by InitAsync.
    /// </summary>
    private ObservableCollection<Invoice>
        referableQuotes = new();
    private string referenceDocumentNumber;
    private DateTime? referenceDocumentTimestamp;
    private string referencePlaceholderText;
    private CustomerOptionType selectedCustomerOption;
    private IdentityType selectedIdentityType;
    private InvoiceType selectedInvoiceType;
    private Company selectedCompany;

    public CurrentInvoiceHeaderViewModel(IEsirInvoiceRepository invoiceRepository,
                                         ILocalizationService  localizationService,
                                         ICompanyDataService   companyDataService,
                                         IEsirInvoiceRepository esirInvoiceRepository,
                                         IEsirInvoiceItemRepository esirInvoiceItemRepository)
    {
        appContext                    = AppContext.Current;
        this.invoiceRepository        = invoiceRepository;
        this.localizationService      = localizationService;
        this.companyDataService       = companyDataService;
        this.esirInvoiceRepository    = esirInvoiceRepository;
        this.esirInvoiceItemRepository = esirInvoiceItemRepository;
        // The setters below raise PropertyChanged on this object; subscribing to it here sends
        // each of those notifications into the private OnPropertyChanged overload, which is where
        // every header edit is persisted.
        PropertyChanged += (_, e) => OnPropertyChanged(e);
        // A new store, cashier or current invoice invalidates both the linkable-document lists and
        // the header values, so the whole screen is reloaded.
        appContext.PropertyChanged += async (_, ea)
            => 
        {
            switch (ea.PropertyName)
            {
                case nameof(AppContext.SelectedStore):
                case nameof(AppContext.CurrentInvoice):
                case nameof(AppContext.SelectedCashier):
                    await InitAsync();

                    break;
            }
        };

        // On a culture change the option lists are rebuilt first so their labels come from the new
        // culture, then InitAsync reselects the invoice's values from the fresh lists by Id; the
        // rebuilt IdentityTypes has no None entry until the SelectedInvoiceType handler adds it
        // back.
        TranslationSource.Instance.PropertyChanged += async (_, _) =>
                                                      {
                                                          Locale = TranslationSource.Instance.CurrentCulture.ToString();
                                                          InitEnums();
                                                          await InitAsync();
                                                      };
        Locale = TranslationSource.Instance.CurrentCulture.ToString();
        // EndDate becomes 23:59:59 of the previous UTC day, for example a UTC time of the 10th
        // gives the 9th at 23:59:59.
        var yesterday = DateTime.UtcNow.AddDays(-1);
        EndDate = new(yesterday.Year, yesterday.Month, yesterday.Day, 23, 59, 59);
        // The enum lists must exist before the next line picks an identity type from them.
        InitEnums();
        // Tin, the first entry of the list. The own-change handler already runs here, but it
        // returns early because IdentityValue is still empty, so no current invoice is needed
        // during construction.
        SelectedIdentityType = IdentityTypes.First();
    }

    /// <summary>
    /// Company found by the tax-id lookup in LoadSelectedCompanyAsync; null while nothing matches
    /// or the identity type is not Tin.
    /// </summary>
    public Company SelectedCompany
    {
        get => selectedCompany;
        set
        {
            selectedCompany = value;
            OnPropertyChanged(nameof(SelectedCompany));
        }
    }

    /// <summary>
    /// True only for advance invoices; the Advance and Normal/Proforma branches of the invoice-type
    /// handler set it, while Training leaves it as it was.
    /// </summary>
    public bool CanSelectReferenceDate
    {
        get => canSelectReferenceDate;
        set
        {
            if (canSelectReferenceDate == value)
            {
                return;
            }

            canSelectReferenceDate = value;
            OnPropertyChanged(nameof(CanSelectReferenceDate));
        }
    }

    public ObservableCollection<IdentityType> IdentityTypes
    {
        get => identityTypes;
        set
        {
            if (identityTypes == value)
            {
                return;
            }

            identityTypes = value;
            OnPropertyChanged(nameof(IdentityTypes));
        }
    }

    /// <summary>
    /// Persisted together with IdentityValue as "id:value" in the invoice's BuyerId.
    /// </summary>
    public IdentityType SelectedIdentityType
    {
        get => selectedIdentityType;
        set
        {
            if (selectedIdentityType == value)
            {
                return;
            }

            selectedIdentityType = value;
            OnPropertyChanged(nameof(SelectedIdentityType));
        }
    }

    public ObservableCollection<InvoiceType> InvoiceTypes
    {
        get => invoiceTypes;
        set
        {
            if (invoiceTypes == value)
            {
                return;
            }

            invoiceTypes = value;
            OnPropertyChanged(nameof(InvoiceTypes));
        }
    }

    /// <summary>
    /// Setting this triggers the handler that saves the type and reconfigures customer fields, the
    /// None identity entry and the reference list.
    /// </summary>
    public InvoiceType SelectedInvoiceType
    {
        get => selectedInvoiceType;
        set
        {
            if (selectedInvoiceType == value)
            {
                return;
            }

            selectedInvoiceType = value;
            OnPropertyChanged(nameof(SelectedInvoiceType));
        }
    }

    /// <summary>
    /// Changing it runs validation (which may replace it with the company's canonical tax id) and
    /// then updates or clears BuyerId.
    /// </summary>
    public string IdentityValue
    {
        get => identityValue;
        set
        {
            if (identityValue == value)
            {
                return;
            }

            identityValue = value;
            OnPropertyChanged(nameof(IdentityValue));
        }
    }

    public ObservableCollection<CustomerOptionType> CustomerOptions
    {
        get => customerOptions;
        set
        {
            if (customerOptions == value)
            {
                return;
            }

            customerOptions = value;
            OnPropertyChanged(nameof(CustomerOptions));
        }
    }

    /// <summary>
    /// A null or NotDefined selection clears BuyerCostCenterId and blanks CustomerOptionValue.
    /// </summary>
    public CustomerOptionType SelectedCustomerOption
    {
        get => selectedCustomerOption;
        set
        {
            if (selectedCustomerOption == value)
            {
                return;
            }

            selectedCustomerOption = value;
            OnPropertyChanged(nameof(SelectedCustomerOption));
        }
    }

    /// <summary>
    /// Stored with SelectedCustomerOption as "id:value" in BuyerCostCenterId; ignored while no real
    /// option is selected.
    /// </summary>
    public string CustomerOptionValue
    {
        get => customerOptionValue;
        set
        {
            if (customerOptionValue == value)
            {
                return;
            }

            customerOptionValue = value;
            OnPropertyChanged(nameof(CustomerOptionValue));
        }
    }

    /// <summary>
    /// Turning this on or off resets the identity fields and re-runs identity validation; it also
    /// mirrors into HasCustomerOptions.
    /// </summary>
    public bool HasCustomer
    {
        get => hasCustomer;
        set
        {
            if (hasCustomer == value)
            {
                return;
            }

            hasCustomer = value;
            OnPropertyChanged(nameof(HasCustomer));
        }
    }

    public string ReferencePlaceholderText
    {
        get => referencePlaceholderText;
        set
        {
            if (referencePlaceholderText == value)
            {
                return;
            }

            referencePlaceholderText = value;
            OnPropertyChanged(nameof(ReferencePlaceholderText));
        }
    }

    /// <summary>
    /// Drives ReferencePlaceholderText through the handler; true only while the invoice type is
    /// Advance.
    /// </summary>
    public bool IsAdvancedPayment
    {
        get => isAdvancedPayment;
        set
        {
            if (isAdvancedPayment == value)
            {
                return;
            }

            isAdvancedPayment = value;
            OnPropertyChanged(nameof(IsAdvancedPayment));
        }
    }

    public string Locale
    {
        get => locale;
        set
        {
            if (locale == value)
            {
                return;
            }

            locale = value;
            OnPropertyChanged(nameof(Locale));
        }
    }

    public ObservableCollection<Invoice> ReferableAdvancements
    {
        get => referableAdvancements;
        set
        {
            if (referableAdvancements == value)
            {
                return;
            }

            referableAdvancements = value;
            OnPropertyChanged(nameof(ReferableAdvancements));
        }
    }

    public ObservableCollection<Invoice> ReferableQuotes
    {
        get => referableQuotes;
        set
        {
            if (referableQuotes == value)
            {
                return;
            }

            referableQuotes = value;
            OnPropertyChanged(nameof(ReferableQuotes));
        }
    }

    public ObservableCollection<Invoice> ReferableDocuments
    {
        get => referableDocuments;
        set
        {
            if (referableDocuments == value)
            {
                return;
            }

            referableDocuments = value;
            OnPropertyChanged(nameof(ReferableDocuments));
        }
    }

    public bool HasCustomerOptions
    {
        get => hasCustomerOptions;
        set
        {
            if (hasCustomerOptions == value)
            {
                return;
            }

            hasCustomerOptions = value;
            OnPropertyChanged(nameof(HasCustomerOptions));
        }
    }

    /// <summary>
    /// Setting a non-blank number saves it, enables the buyer section and, if an invoice with that
    /// PfrNumber exists, offers to copy its items.
    /// </summary>
    public string ReferenceDocumentNumber
    {
        get => referenceDocumentNumber;
        set
        {
            if (referenceDocumentNumber == value)
            {
                return;
            }

            referenceDocumentNumber = value;
            OnPropertyChanged(nameof(ReferenceDocumentNumber));
        }
    }

    public DateTime? ReferenceDocumentTimestamp
    {
        get => referenceDocumentTimestamp;
        set
        {
            if (referenceDocumentTimestamp == value)
            {
                return;
            }

            referenceDocumentTimestamp = value;
            OnPropertyChanged(nameof(ReferenceDocumentTimestamp));
        }
    }

    public DateTime EndDate
    {
        get => endDate;
        set
        {
            if (endDate == value)
            {
                return;
            }

            endDate = value;
            OnPropertyChanged(nameof(EndDate));
        }
    }

    /// <summary>
    /// At most one message per property name; AddValidationError overwrites an existing entry.
    /// </summary>
    public Dictionary<string, string> ValidationErrors { get; set; } = new();

    /// <summary>
    /// Does nothing until both a tenant and a store are selected, because both ids are required by
    /// the repository queries.
    /// </summary>
    public async Task InitAsync()
    {
        if (appContext.TenantId is null)
        {
            return;
        }

        if (appContext.SelectedStore is null)
        {
            return;
        }

        var unreferencedAdvancements = await invoiceRepository.GetUnreferencedInvoicesAsync(PredefinedEsirInvoiceType.ADVANCE,
                                                                                            appContext.SelectedStore.Id,
                                                                                            appContext.TenantId.Value,
                                                                                            false,
                                                                                            appContext.CancellationToken);
        var unreferencedQuotes = await invoiceRepository.GetUnreferencedInvoicesAsync(PredefinedEsirInvoiceType.PROFORMA,
                                                                                      appContext.SelectedStore.Id,
                                                                                      appContext.TenantId.Value,
                                                                                      false,
                                                                                      appContext.CancellationToken);
        // Only invoices with a PfrNumber are kept, since linking looks a document up by that
        // number (GetByPfrNumberAsync); new collections are assigned so bindings see a replaced
        // list.
        ReferableAdvancements = new(unreferencedAdvancements.Where(p => p.PfrNumber is not null));
        ReferableQuotes = new(unreferencedQuotes.Where(p => p.PfrNumber is not null));
        // Runs after the lists are filled because the invoice-type handler it triggers builds
        // ReferableDocuments from them.
        await InitInvoiceAsync();
    }

    /// <summary>
    /// Null or blank names and properties without an entry give an empty sequence; otherwise a
    /// one-element list with the stored message.
    /// </summary>
    public IEnumerable GetErrors(string propertyName)
    {
        if (string.IsNullOrWhiteSpace(propertyName))
        {
            return Enumerable.Empty<string>();
        }

        if (!ValidationErrors.ContainsKey(propertyName))
        {
            return Enumerable.Empty<string>();
        }

        return new List<string> { ValidationErrors[propertyName] };
    }

    public bool HasErrors => ValidationErrors.Any();

    public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

    /// <summary>
    /// Copies the stored invoice's header into the properties; each assignment fires its handler,
    /// and those handlers compare with the invoice and skip the save when the value is already
    /// stored.
    /// </summary>
    private async Task InitInvoiceAsync()
    {
        var invoice = appContext.CurrentInvoice;

        if (invoice is null)
        {
            return;
        }

        // Single throws if the stored type is not one of the four built by InitInvoiceTypes. If
        // the type equals the current selection the setter returns early, so ReferableDocuments is
        // not rebuilt by this line.
        SelectedInvoiceType = InvoiceTypes.Single(p => p.Id == invoice.EsirInvoiceType);

        // Set before the identity fields because the HasCustomer handler resets
        // SelectedIdentityType and IdentityValue; assigning them afterwards keeps the values read
        // from the invoice.
        HasCustomer = !string.IsNullOrWhiteSpace(invoice.BuyerId);

        if (!string.IsNullOrWhiteSpace(invoice.BuyerId))
        {
            // BuyerId is kept as "typeId:value"; for example "1:ABC" splits into ["1", "ABC"],
            // selects the identity type whose numeric Id is 1 and puts "ABC" in IdentityValue.
            var splits = invoice.BuyerId.Split(":");
            SelectedIdentityType = IdentityTypes.Single(p => ((int)p.Id).ToString() == splits[0]);
            IdentityValue        = splits[1];
        }
        else
        {
            SelectedIdentityType = IdentityTypes.First();
        }

        // Same "typeId:value" layout as BuyerId; Single throws if the prefix matches no customer
        // option.
        if (!string.IsNullOrWhiteSpace(invoice.BuyerCostCenterId))
        {
            var splits = invoice.BuyerCostCenterId.Split(':', 2);
            SelectedCustomerOption = CustomerOptions.Single(p => ((int)p.Id).ToString() == splits[0]);
            CustomerOptionValue    = splits[1];
        }
        else
        {
            // A null selection makes its handler clear any stored cost-center value.
            SelectedCustomerOption = null;
        }

        ReferenceDocumentNumber    = invoice.ReferentDocumentNumber;
        ReferenceDocumentTimestamp = invoice.ReferentDocumentDT;
        // Saves once more so that changes made by the handlers above, such as a tax id normalized
        // during validation, are stored.
        await esirInvoiceRepository.AddOrUpdateAsync(invoice, appContext.CancellationToken);
    }

    /// <summary>
    /// Each call replaces the three collections with new instances, so any selection taken from the
    /// old lists must be reselected afterwards.
    /// </summary>
    private void InitEnums()
    {
        InitInvoiceTypes();
        InitIdentityTypes();
        InitCustomerOptionType();
    }

    /// <summary>
    /// Text is "&lt;numeric id&gt;:&lt;localized label&gt;", the same numeric prefix used in stored
    /// BuyerId values; the cast to byte here and to int in the stored keys yield identical digits
    /// for enum values within byte range.
    /// </summary>
    private void InitIdentityTypes()
    {
        IdentityTypes = new()
        {
            new()
            {
                Id = PredefinedIdentityType.COMPANY_TAX_ID,
                Text = $"{((byte)PredefinedIdentityType.COMPANY_TAX_ID).ToString()}:{localizationService
                                                                      .GetLocalizedText("IDENTITY_TYPE_COMPANY_TAX_ID")}"
            },
            new()
            {
                Id = PredefinedIdentityType.PERSONAL_ID,
                Text = $"{((byte)PredefinedIdentityType.PERSONAL_ID).ToString()}:{localizationService
                                                                        .GetLocalizedText("IDENTITY_TYPE_PERSONAL_ID")}"
            },
            new()
            {
                Id = PredefinedIdentityType.COMPANY_TAX_JBKJC_ID,
                Text = $"{((byte)PredefinedIdentityType.COMPANY_TAX_JBKJC_ID).ToString()}:{localizationService
                                                                            .GetLocalizedText("IDENTITY_TYPE_TAX_JBKJC_ID")}"
            },
            new()
            {
                Id = PredefinedIdentityType.PERSON_CARD_ID,
                Text = $"{((byte)PredefinedIdentityType.PERSON_CARD_ID).ToString()}:{localizationService
                                                                               .GetLocalizedText("IDENTITY_TYPE_PERSON_CARD_ID")}"
            },
            new()
            {
                Id = PredefinedIdentityType.EBS_ID,
                Text = $"{((byte)PredefinedIdentityType.EBS_ID).ToString()}:{localizationService
                                                                        .GetLocalizedText("IDENTITY_TYPE_EBS_ID")}"
            },
            new()
            {
                Id = PredefinedIdentityType.REFUGEE_CARD_ID,
                Text = $"{((byte)PredefinedIdentityType.REFUGEE_CARD_ID).ToString()}:{localizationService
                                                                            .GetLocalizedText("IDENTITY_TYPE_REFUGEE_CARD_ID")}"
            },
            new()
            {
                Id = PredefinedIdentityType.PASSPORT_SERBIA_ID,
                Text = $"{((byte)PredefinedIdentityType.PASSPORT_SERBIA_ID).ToString()}:{localizationService
                                                                            .GetLocalizedText("IDENTITY_TYPE_PASSPORT_SERBIAN_ID")}"
            },
            new()
            {
                Id = PredefinedIdentityType.PASSPORT_ID,
                Text = $"{((byte)PredefinedIdentityType.PASSPORT_ID).ToString()}:{localizationService
                                                                            .GetLocalizedText("IDENTITY_TYPE_PASSPORT_ID")}"
            },
            new()
            {
                Id = PredefinedIdentityType.DIPLOMATIC_ID,
                Text =
                    $"{((byte)PredefinedIdentityType.DIPLOMATIC_ID).ToString()}:{localizationService.GetLocalizedText("IDENTITY_TYPE_DIPLOMATIC_ID")}"
            },
            new()
            {
                Id = PredefinedIdentityType.MACEDONIAN_ID,
                Text =
                    $"{((byte)PredefinedIdentityType.MACEDONIAN_ID).ToString()}:{localizationService.GetLocalizedText("IDENTITY_TYPE_MACEDONIAN_ID")}"
            },
            new()
            {
                Id = PredefinedIdentityType.MONTENEGRIAN_ID,
                Text =
                    $"{((byte)PredefinedIdentityType.MONTENEGRIAN_ID).ToString()}:{localizationService.GetLocalizedText("IDENTITY_TYPE_MONTENEGRIAN_ID")}"
            },
            new()
            {
                Id = PredefinedIdentityType.ALBANIAN_ID,
                Text =
                    $"{((byte)PredefinedIdentityType.ALBANIAN_ID).ToString()}:{localizationService.GetLocalizedText("IDENTITY_TYPE_ALBANIAN_ID")}"
            },
            new()
            {
                Id = PredefinedIdentityType.BOSNIAN_ID,
                Text =
                    $"{((byte)PredefinedIdentityType.BOSNIAN_ID).ToString()}:{localizationService.GetLocalizedText("IDENTITY_TYPE_BOSNIAN_ID")}"
            },
            new()
            {
                Id = PredefinedIdentityType.FOREIGN_TAX_IDENTIFIER,
                Text =
                    $"{((byte)PredefinedIdentityType.FOREIGN_TAX_IDENTIFIER).ToString()}:{localizationService.GetLocalizedText("IDENTITY_TYPE_FOREIGN_TAX_IDENTIFIER")}"
            }
        };
    }

    /// <summary>
    /// InitInvoiceAsync and the invoice-type handler assume a stored invoice type is always one of
    /// these four.
    /// </summary>
    private void InitInvoiceTypes()
    {
        InvoiceTypes = new()
        {
            new()
            {
                Id = PredefinedEsirInvoiceType.NORMAL,
                Text = localizationService.GetLocalizedText("INVOICE_TYPE_NORMAL")
            },
            new()
            {
                Id = PredefinedEsirInvoiceType.ADVANCE,
                Text = localizationService.GetLocalizedText("INVOICE_TYPE_ADVANCE")
            },
            new()
            {
                Id = PredefinedEsirInvoiceType.PROFORMA,
                Text = localizationService.GetLocalizedText("INVOICE_TYPE_PROFORMA")
            },
            new()
            {
                Id = PredefinedEsirInvoiceType.TRAINING,
                Text = localizationService.GetLocalizedText("INVOICE_TYPE_TRAINING")
            }
        };
    }

    /// <summary>
    /// NotDefined comes first with empty text; selecting it removes the cost-center reference from
    /// the invoice.
    /// </summary>
    private void InitCustomerOptionType()
    {
        CustomerOptions = new()
        {
            new()
            {
                Id = PredefinedInvoiceCustomerOptionType.UNDEFINED,
                Text = ""
            },
            new()
            {
                Id = PredefinedInvoiceCustomerOptionType.ZPPPDV,
                Text =
                    $"{((byte)PredefinedInvoiceCustomerOptionType.ZPPPDV).ToString()}:{localizationService.GetLocalizedText("INVOICE_CUSTOMER_OPINION_ZPPDV")}"
            },
            new()
            {
                Id = PredefinedInvoiceCustomerOptionType.REFACTION_NUMBER,
                Text =
                    $"{((byte)PredefinedInvoiceCustomerOptionType.REFACTION_NUMBER).ToString()}:{localizationService.GetLocalizedText("INVOICE_CUSTOMER_OPINION_REFACTION_NUMBER")}"
            },
            new()
            {
                Id = PredefinedInvoiceCustomerOptionType.SNPDV,
                Text =
                    $"{((byte)PredefinedInvoiceCustomerOptionType.SNPDV).ToString()}:{localizationService.GetLocalizedText("INVOICE_CUSTOMER_OPINION_SNPDV")}"
            },
            new()
            {
                Id = PredefinedInvoiceCustomerOptionType.LNPDV,
                Text =
                    $"{((byte)PredefinedInvoiceCustomerOptionType.LNPDV).ToString()}:{localizationService.GetLocalizedText("INVOICE_CUSTOMER_OPINION_LNPDV")}"
            },
            new()
            {
                Id = PredefinedInvoiceCustomerOptionType.PPO_PDV,
                Text =
                    $"{((byte)PredefinedInvoiceCustomerOptionType.PPO_PDV).ToString()}:{localizationService.GetLocalizedText("INVOICE_CUSTOMER_OPINION_PPO_PDV")}"
            },
            new()
            {
                Id = PredefinedInvoiceCustomerOptionType.ZPPO_PDV,
                Text =
                    $"{((byte)PredefinedInvoiceCustomerOptionType.ZPPO_PDV).ToString()}:{localizationService.GetLocalizedText("INVOICE_CUSTOMER_OPINION_ZPPO_PDV")}"
            },
            new()
            {
                Id = PredefinedInvoiceCustomerOptionType.MPPO_PDV,
                Text =
                    $"{((byte)PredefinedInvoiceCustomerOptionType.MPPO_PDV).ToString()}:{localizationService.GetLocalizedText("INVOICE_CUSTOMER_OPINION_MPPO_PDV")}"
            },
            new()
            {
                Id = PredefinedInvoiceCustomerOptionType.IPPO_PDV,
                Text =
                    $"{((byte)PredefinedInvoiceCustomerOptionType.IPPO_PDV).ToString()}:{localizationService.GetLocalizedText("INVOICE_CUSTOMER_OPINION_IPPO_PDV")}"
            },
            new()
            {
                Id = PredefinedInvoiceCustomerOptionType.VOUCHER_ID,
                Text =
                    $"{((byte)PredefinedInvoiceCustomerOptionType.VOUCHER_ID).ToString()}:{localizationService.GetLocalizedText("INVOICE_CUSTOMER_OPINION_VOUCHER_ID")}"
            }
        };
    }

    /// <summary>
    /// The central save path: each case reacts to one property, compares the rebuilt value with the
    /// invoice and saves only when it differs, so the reloads in InitInvoiceAsync do not cause
    /// redundant writes. Being async void, it runs synchronously up to its first await and the rest
    /// of its work continues after the setter has returned.
    /// </summary>
    private async void OnPropertyChanged(PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(ReferenceDocumentTimestamp):
            {
                var invoice = GetInvoice();

                // Equal values mean the change came from loading the invoice, so nothing is
                // written.
                if (invoice.ReferentDocumentDT == ReferenceDocumentTimestamp)
                {
                    return;
                }

                invoice.ReferentDocumentDT = ReferenceDocumentTimestamp;
                await esirInvoiceRepository.AddOrUpdateAsync(invoice, appContext.CancellationToken);

                break;
            }
            case nameof(ReferenceDocumentNumber):
            {
                // The lookup by PfrNumber below needs the tenant id, so the handler refuses to
                // continue without one.
                if (appContext.TenantId is null)
                {
                    throw new InvalidOperationException();
                }

                var invoice = GetInvoice();

                if (invoice.ReferentDocumentNumber == ReferenceDocumentNumber)
                {
                    return;
                }

                // Linking a document turns on the buyer section; clearing the number turns it off.
                HasCustomer = !string.IsNullOrWhiteSpace(ReferenceDocumentNumber);

                invoice.ReferentDocumentNumber = ReferenceDocumentNumber;
                // The number is saved before any lookup, so it stays stored even if no invoice
                // matches or the user declines copying.
                await esirInvoiceRepository.AddOrUpdateAsync(invoice, appContext.CancellationToken);

                if (string.IsNullOrWhiteSpace(ReferenceDocumentNumber))
                {
                    return;
                }

                var referencedInvoice = await invoiceRepository.GetByPfrNumberAsync(ReferenceDocumentNumber,
                                                                          appContext.TenantId.Value,
                                                                          appContext.CancellationToken);

                if (referencedInvoice is null)
                {
                    return;
                }

                // Asks Yes/No with No as the default, so only an explicit Yes replaces the current
                // items with the linked invoice's items.
                if (MessageBox.Show(string.Format(localizationService
                                                      .GetLocalizedText("HEADER_FILL_ITEMS_MESSAGE"),
                                                  ReferenceDocumentNumber),
                                    localizationService.GetLocalizedText("HEADER_FILL_ITEMS_TITLE"),
                                    MessageBoxButton.YesNo,
                                    MessageBoxImage.Question,
                                    MessageBoxResult.No) != MessageBoxResult.Yes)
                {
                    return;
                }

                await TranscribeReferenceDocumentInvoiceItemsAsync(referencedInvoice);

                break;
            }
            case nameof(SelectedIdentityType):
            {
                // BuyerId needs a value part, so a type change alone is not saved while
                // IdentityValue is empty.
                if (string.IsNullOrWhiteSpace(IdentityValue))
                {
                    return;
                }

                var invoice = GetInvoice();
                // For example type id 1 with value "ABC" gives "1:ABC".
                var buyerId = $"{((int)SelectedIdentityType.Id).ToString()}:{IdentityValue}";

                if (buyerId == invoice.BuyerId)
                {
                    return;
                }

                invoice.BuyerId = buyerId;
                await esirInvoiceRepository.AddOrUpdateAsync(invoice, appContext.CancellationToken);

                break;
            }
            case nameof(IdentityValue):
            {
                var invoice = GetInvoice();

                // A blank value clears the buyer and its error and resets SelectedCompany; the
                // error is removed only when a BuyerId had been stored.
                if (string.IsNullOrWhiteSpace(IdentityValue))
                {
                    if (invoice.BuyerId is not null)
                    {
                        invoice.BuyerId = null;
                        await esirInvoiceRepository.AddOrUpdateAsync(invoice, appContext.CancellationToken);
                        RemoveValidationError(nameof(IdentityValue));
                    }

                    await LoadSelectedCompanyAsync(null);

                    return;
                }

                // Validation runs before the key is built because for Tin it may replace
                // IdentityValue with the company's TaxIdentifier, which re-enters this case with
                // the new value.
                await ValidatePropertyAsync(nameof(IdentityValue));

                // Built from IdentityValue as it stands after validation, so the normalized value
                // is what gets stored.
                var buyerId = $"{((int)SelectedIdentityType.Id).ToString()}:{IdentityValue}";

                if (buyerId == invoice.BuyerId)
                {
                    return;
                }

                invoice.BuyerId = buyerId;
                await esirInvoiceRepository.AddOrUpdateAsync(invoice, appContext.CancellationToken);

                break;
            }
            case nameof(SelectedCustomerOption):
            {
                var invoice = GetInvoice();

                // Null or NotDefined means no cost-center reference: the stored value is removed
                // and the value box blanked; setting it to "" re-enters the CustomerOptionValue
                // case, which returns early because no real option is selected.
                if (SelectedCustomerOption == null
                 || SelectedCustomerOption.Id == PredefinedInvoiceCustomerOptionType.UNDEFINED)
                {
                    if (invoice.BuyerCostCenterId == null)
                    {
                        return;
                    }

                    invoice.BuyerCostCenterId = null;
                    await esirInvoiceRepository.AddOrUpdateAsync(invoice, appContext.CancellationToken);
                    CustomerOptionValue = "";

                    break;
                }

                // An option without a value is not saved yet; the CustomerOptionValue case saves
                // once text is entered.
                if (string.IsNullOrWhiteSpace(CustomerOptionValue))
                {
                    return;
                }

                var costCenterId = $"{((int)SelectedCustomerOption.Id).ToString()}:{CustomerOptionValue}";

                if (invoice.BuyerCostCenterId == costCenterId)
                {
                    return;
                }

                invoice.BuyerCostCenterId = costCenterId;
                await esirInvoiceRepository.AddOrUpdateAsync(invoice, appContext.CancellationToken);

                break;
            }
            case nameof(CustomerOptionValue):
            {
                // Without a real option the text cannot form an "id:value" key, so it is not
                // persisted.
                if (SelectedCustomerOption == null
                 || SelectedCustomerOption.Id == PredefinedInvoiceCustomerOptionType.UNDEFINED)
                {
                    return;
                }

                var invoice = GetInvoice();

                if (string.IsNullOrWhiteSpace(CustomerOptionValue))
                {
                    if (invoice.BuyerCostCenterId != null)
                    {
                        invoice.BuyerCostCenterId = null;
                        await esirInvoiceRepository.AddOrUpdateAsync(invoice, appContext.CancellationToken);
                        // Whitespace-only text such as "  " is normalized to "", which re-enters
                        // this case and stops at the now-null BuyerCostCenterId.
                        CustomerOptionValue = "";
                    }

                    return;
                }

                var costCenterId = $"{((int)SelectedCustomerOption.Id).ToString()}:{CustomerOptionValue}";

                if (invoice.BuyerCostCenterId == costCenterId)
                {
                    return;
                }

                invoice.BuyerCostCenterId = costCenterId;
                await esirInvoiceRepository.AddOrUpdateAsync(invoice, appContext.CancellationToken);

                break;
            }
            case nameof(HasCustomer):
            {
                // Customer reference options are shown only while a buyer is entered.
                HasCustomerOptions = HasCustomer;

                if (!HasCustomer)
                {
                    // Turning the buyer off clears the identity and cost-center fields; their
                    // handlers remove BuyerId and BuyerCostCenterId from the invoice.
                    IdentityValue        = null;
                    SelectedCustomerOption = null;
                    CustomerOptionValue    = null;
                }
                else
                {
                    // Turning the buyer on starts from the Tin type with an empty value.
                    SelectedIdentityType = IdentityTypes.Single(p => p.Id == PredefinedIdentityType.COMPANY_TAX_ID);
                    IdentityValue        = null;
                }

                // With IdentityValue now blank in both branches, this records the "required"
                // message.
                await ValidatePropertyAsync(nameof(IdentityValue));

                break;
            }
            case nameof(SelectedInvoiceType):
            {
                // The setter only ever receives entries from InvoiceTypes, so a null here is
                // treated as impossible.
                if (SelectedInvoiceType == null)
                {
                    throw new NeverShouldHappenException();
                }

                var invoice = GetInvoice();
                invoice.EsirInvoiceType = SelectedInvoiceType.Id;
                await esirInvoiceRepository.AddOrUpdateAsync(invoice, appContext.CancellationToken);

                // Drives the reference placeholder text through the IsAdvancedPayment case.
                IsAdvancedPayment = invoice.EsirInvoiceType == PredefinedEsirInvoiceType.ADVANCE;

                HasCustomer = !string.IsNullOrWhiteSpace(invoice.BuyerId);

                // The None identity entry exists only for types where a buyer is optional; it is
                // looked up so it is inserted at most once.
                var nullIdentityType = IdentityTypes.SingleOrDefault(p => p.Id == PredefinedIdentityType.UNDEFINED);

                switch (invoice.EsirInvoiceType)
                {
                    case PredefinedEsirInvoiceType.NORMAL:
                    case PredefinedEsirInvoiceType.PROFORMA:
                    case PredefinedEsirInvoiceType.TRAINING:
                        if (nullIdentityType == null)
                        {
                            // The insert is queued on the UI dispatcher at background priority,
                            // running after the current binding work, and awaited so the entry
                            // exists before the type-specific settings below.
                            await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, () =>
                                                                             {
                                                                                 IdentityTypes.Insert(0,
                                                                                     new()
                                                                                     {
                                                                                         Id = PredefinedIdentityType.UNDEFINED,
                                                                                         Text = ""
                                                                                     });
                                                                             });
                        }

                        break;
                    // Advance invoices need a real buyer identity, so the None entry is removed.
                    case PredefinedEsirInvoiceType.ADVANCE when nullIdentityType != null:
                        IdentityTypes.Remove(nullIdentityType);

                        break;
                }

                switch (invoice.EsirInvoiceType)
                {
                    case PredefinedEsirInvoiceType.NORMAL:
                        // Normal and Training invoices may link either an advance or a proforma
                        // invoice.
                        ReferableDocuments = new(ReferableAdvancements.Union(referableQuotes));
                        CanSelectReferenceDate = false;
                        HasCustomerOptions = HasCustomer;

                        break;
                    case PredefinedEsirInvoiceType.TRAINING:
                        ReferableDocuments = new(ReferableAdvancements.Union(referableQuotes));
                        HasCustomerOptions = HasCustomer;

                        break;
                    case PredefinedEsirInvoiceType.PROFORMA:
                        // A proforma invoice offers nothing to link.
                        ReferableDocuments = new();
                        CanSelectReferenceDate = false;
                        HasCustomerOptions = HasCustomer;

                        break;
                    case PredefinedEsirInvoiceType.ADVANCE:
                        // An advance invoice links only earlier advances, always has a buyer
                        // identified by Tin, allows a reference date and hides cost-center
                        // options.
                        ReferableDocuments = new(ReferableAdvancements);
                        HasCustomer = true;
                        CanSelectReferenceDate = true;
                        HasCustomerOptions = false;
                        SelectedIdentityType = IdentityTypes.Single(p => p.Id == PredefinedIdentityType.COMPANY_TAX_ID);

                        break;
                }

                break;
            }
            case nameof(IsAdvancedPayment):
                ReferencePlaceholderText = IsAdvancedPayment
                                               ? localizationService
                                                   .GetLocalizedText("ADVANCE_REFERENCE_PLACEHOLDER")
                                               : localizationService
                                                   .GetLocalizedText("INVOICE_REFERENCE_PLACEHOLDER");

                break;
        }
    }

    /// <summary>
    /// Shared by the handlers; reaching one without a current invoice is treated as impossible and
    /// throws.
    /// </summary>
    private Invoice GetInvoice()
    {
        var invoice = appContext.CurrentInvoice;

        if (invoice is null)
        {
            throw new NeverShouldHappenException();
        }

        return invoice;
    }

    /// <summary>
    /// Replaces the current invoice's buyer, cost center and items with those of the linked
    /// invoice, saving the header first, then deleting the old items and finally saving the copies.
    /// </summary>
    private async Task TranscribeReferenceDocumentInvoiceItemsAsync(Invoice referencedInvoice)
    {
        var invoice = appContext.CurrentInvoice;

        if (invoice is null)
        {
            throw new NeverShouldHappenException();
        }

        invoice.BuyerCostCenterId = referencedInvoice.BuyerCostCenterId;
        invoice.BuyerId = referencedInvoice.BuyerId;

        await esirInvoiceRepository.AddOrUpdateAsync(invoice, appContext.CancellationToken);
        await InitInvoiceAsync();

        // The loop iterates a snapshot because it removes entries from the live collection, which
        // would break enumeration of that collection.
        var existingInvoiceItems = appContext.CurrentInvoiceItems.Clone();

        foreach (var existingItem in existingInvoiceItems)
        {
            await esirInvoiceItemRepository.RemoveAsync(existingItem, appContext.CancellationToken);
            // Removal from the live collection is by Id and tolerates an item that is already
            // gone.
            var trashItem = appContext.CurrentInvoiceItems.SingleOrDefault(p => p.Id == existingItem.Id);

            if (trashItem is not null)
            {
                appContext.CurrentInvoiceItems.Remove(trashItem);
            }
        }

        // Each source item is cloned so the linked invoice's own items are left untouched.
        var originInvoiceItems = (
                                     from p
                                         in await esirInvoiceItemRepository
                                                  .GetAllAsync(referencedInvoice.Id,
                                                               referencedInvoice.PartitionKey,
                                                               appContext.CancellationToken)
                                     select (InvoiceItem)p.Clone()
                                 ).ToList();

        foreach (var originInvoiceItem in originInvoiceItems)
        {
            // Retargets every copy to the current invoice and clears its Id, so no copy keeps the
            // Id of its source item.
            originInvoiceItem.InvoiceId = invoice.Id;
            originInvoiceItem.Id        = Guid.Empty;
        }

        // A new collection is assigned, so listeners to CurrentInvoiceItems see the replacement,
        // before the copies are saved.
        appContext.CurrentInvoiceItems = new(originInvoiceItems);
        await esirInvoiceItemRepository.AddOrUpdateRangeAsync(originInvoiceItems, appContext.CancellationToken);
    }

    /// <summary>
    /// Only IdentityValue has rules; for any other name result stays null and the error is cleared.
    /// A blank value gives "required"; identity types other than Tin and Jmbg accept any non-blank
    /// value.
    /// </summary>
    private async Task ValidatePropertyAsync(string propertyName)
    {
        string result = null;

        switch (propertyName)
        {
            case nameof(IdentityValue):
            {
                if (string.IsNullOrWhiteSpace(IdentityValue))
                {
                    result = localizationService.GetLocalizedText("INVOICE_HEADER_COMPANY_ID_REQUIRED");
                }
                else if (SelectedIdentityType.Id == PredefinedIdentityType.COMPANY_TAX_ID)
                {
                    // Always called, so SelectedCompany is reset even when the value is too short
                    // to search.
                    await LoadSelectedCompanyAsync(IdentityValue);

                    // For example "1234567" (7 characters) is too short, while "12345678" is
                    // searched and must match a company.
                    if (IdentityValue.Length > 7)
                    {
                        if (SelectedCompany is null)
                        {
                            result = localizationService.GetLocalizedText("INVOICE_HEADER_COMPANY_ID_NOT_FOUND");
                        }
                        else
                        {
                            // Replaces the typed text with the company's stored tax id; the
                            // IdentityValue handler re-runs with it.
                            IdentityValue = SelectedCompany.TaxIdentifier;
                        }
                    }
                    else
                    {
                        result = localizationService.GetLocalizedText("INVOICE_HEADER_COMPANY_ID_TOO_SHORT");
                    }
                }
                else if (SelectedIdentityType.Id == PredefinedIdentityType.PERSONAL_ID)
                {
                    // The value must be exactly 13 characters before the checksum-style check in
                    // Guard.CheckJMBG is tried.
                    if (IdentityValue.Length != 13)
                    {
                        result = localizationService.GetLocalizedText("INVOICE_HEADER_PERSONAL_ID_SHORT");
                    }
                    else
                    {
                        try
                        {
                            Guard.CheckJMBG(IdentityValue);
                        }
                        catch (ArgumentException)
                        {
                            result = localizationService.GetLocalizedText("INVOICE_HEADER_PERSONAL_ID_INVALID");
                        }
                    }
                }

                break;
            }
        }

        if (string.IsNullOrWhiteSpace(result))
        {
            RemoveValidationError(propertyName);

            return;
        }

        AddValidationError(propertyName, result);
    }

    /// <summary>
    /// Always clears SelectedCompany first, so a failed or skipped search never leaves a stale
    /// company; searches only for Tin values longer than 7 characters and takes the first result.
    /// </summary>
    private async Task LoadSelectedCompanyAsync(string companyIdentifier)
    {
        SelectedCompany = null;

        if (SelectedIdentityType.Id == PredefinedIdentityType.COMPANY_TAX_ID && !string.IsNullOrWhiteSpace(companyIdentifier)
           && companyIdentifier.Length > 7)
        {
            var companies = await companyDataService.SearchAsync(companyIdentifier, appContext.CancellationToken);
            SelectedCompany = companies.FirstOrDefault();
        }
    }

    /// <summary>
    /// ErrorsChanged is raised even when no entry existed, so the view always re-queries GetErrors.
    /// </summary>
    private void RemoveValidationError(string propertyName)
    {
        if (ValidationErrors.ContainsKey(propertyName))
        {
            ValidationErrors.Remove(propertyName);
        }

        RaiseErrorsChanged(new(propertyName));
    }

    /// <summary>
    /// Overwrites an existing message, keeping one error per property.
    /// </summary>
    private void AddValidationError(string propertyName, string error)
    {
        if (ValidationErrors.ContainsKey(propertyName))
        {
            ValidationErrors[propertyName] = error;
        }
        else
        {
            ValidationErrors.Add(propertyName, error);
        }

        RaiseErrorsChanged(new(propertyName));
    }

    /// <summary>
    /// Virtual so derived types can hook error notifications; without subscribers nothing happens.
    /// </summary>
    protected virtual void RaiseErrorsChanged(DataErrorsChangedEventArgs e)
    {
        ErrorsChanged?.Invoke(this, e);
    }
}
