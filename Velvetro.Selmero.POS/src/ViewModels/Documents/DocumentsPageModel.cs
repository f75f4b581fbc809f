/*
 * Drives the receipt list screen. InitAsync loads the selected store's invoices that carry a
 * response id into Invoices, newest first. FilterAsync narrows that cached list by the filter
 * properties, loads items and a response for each remaining invoice, fills SearchResults and the
 * aggregate Summary, and selects the first result. The view model listens to its own
 * PropertyChanged, so changing a filter re-runs FilterAsync, and changing SelectedInvoice loads
 * that invoice's items, response and totals and recomputes the context-menu entries. Changes on
 * the shared AppContext re-run loading, labels, the cashier list or command availability. Copy and
 * refund build a new invoice, submit it to the processor host, store the response and then the
 * invoice, and print.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Xaml.Behaviors.Core;
using Velvetro.Selmero.POS.Data;
using Velvetro.Selmero.POS.Data.Pfr;
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Fx;
using Velvetro.Selmero.POS.Models;
using Velvetro.Selmero.POS.Services;
using Velvetro.Selmero.POS.Services.Printer;
using Velvetro.Framework;
using Velvetro.Framework.Exceptions;
using Velvetro.Esir;
using Velvetro.Esir.Enums;
using Velvetro.Esir.Invoices;
using Velvetro.Mercury.Auxiliary.BusinessUnits;
using Velvetro.Mercury.Enums;

namespace Velvetro.Selmero.POS.ViewModels.Documents
{
    /// <summary>
    /// InitAsync is the loading entry point. The constructor only wires commands, event handlers,
    /// default dates and localized lists, and loads no invoices itself.
    /// </summary>
    public class DocumentsPageModel : BindableObject, IInitializableView
    {
        /// <summary>
        /// Taken from the static AppContext.Current rather than injected. It is the shared source
        /// of tenant, store, connection and cashier state, and the constructor subscribes to its
        /// PropertyChanged for the lifetime of this object.
        /// </summary>
        private readonly AppContext appContext;
        private readonly IEsirInvoicesDataService esirInvoicesDataService;
        private readonly IEsirSettingsRepository esirSettingsRepository;
        private readonly IInvoiceCreationService invoiceCreationService;
        private readonly IEsirInvoiceItemRepository invoiceItemsRepository;
        private readonly IEsirInvoiceRepository invoiceRepository;
        private readonly IEsirInvoiceResponseRepository invoiceResponseRepository;
        private readonly ILocalizationService localizationService;
        private readonly INotificationService notificationService;
        private readonly IPfrDataService pfrDataService;
        private readonly IPrintingService printingService;
        private readonly ISyncService syncService;

        /// <summary>
        /// Per-rate advance amounts shown for an advance invoice. The IsAdvancePayment handler
        /// zeroes them on every change and refills them from AdvancePaymentInfo only when the flag
        /// becomes true.
        /// </summary>
        private decimal advanceNoVatPayment;

        private string advanceReducedVatLabel;

        private decimal advanceReducedVatPayment;

        private string advanceRegularVatLabel;

        private decimal advanceRegularVatPayment;

        private string advanceZeroVatLabel;

        private decimal advanceZeroVatPayment;

        /// <summary>
        /// Visibility of the copy, refund and refund-with-buyer-id menu entries. InitContextMenu
        /// collapses all three before deciding which to show.
        /// </summary>
        private Visibility allowCopy;

        private Visibility allowRefund;

        private Visibility allowRefundWithBuyerId;

        /// <summary>
        /// Instance bound as the cashier filter list. InitCashiers clears and refills this same
        /// collection on the dispatcher instead of assigning a new one, and always puts a name-only
        /// placeholder first.
        /// </summary>
        private ObservableCollection<Cashier> cashiers = new ObservableCollection<Cashier>();

        /// <summary>
        /// CanCopy and CanRefund follow the LpfrStatus connection state through
        /// InitConnectedCommands. CanPrintA4 follows the internet, API and sync state in the
        /// AppContext handler.
        /// </summary>
        private bool canCopy;

        private bool canPrint;

        private bool canPrintA4;

        private bool canRefund;

        private ICommand copyDocument;

        /// <summary>
        /// Nullable filter bounds. A null bound removes that side of the date filter in FilterAsync
        /// and is passed as null in report requests.
        /// </summary>
        private DateTime? dateFrom;

        private DateTime? dateTo;

        private bool discountedOnly;

        private int filterVersion;

        /// <summary>
        /// Cached, unfiltered invoices for the current store. Only InitAsync replaces it, and
        /// FilterAsync reads it without changing it.
        /// </summary>
        private ObservableCollection<Invoice> invoices = new ObservableCollection<Invoice>();

        private bool isAdvancePayment;

        private bool isVatCompany;

        private ObservableCollection<InvoiceType> invoiceTypes = new ObservableCollection<InvoiceType>();

        private ICommand print;

        private ICommand printA4;

        private ICommand refundDocument;

        private ICommand downloadInvoice;

        private ICommand downloadReport;

        private ICommand printReport;

        private ICommand search;

        private string searchCriteria;

        private Cashier? selectedCashier;

        private InvoiceInfoWithSummary? selectedInvoice;

        /// <summary>
        /// Totals for the selected invoice alone, from GetInvoiceSummaryInfo. Summary, by contrast,
        /// aggregates every search result.
        /// </summary>
        private InvoiceSummaryInfo? selectedInvoiceInfo;

        private ObservableCollection<InvoiceItem> selectedInvoiceItems = new ObservableCollection<InvoiceItem>();

        private InvoiceResponse? selectedInvoiceResponse;

        private InvoiceType? selectedInvoiceType;

        private TransactionType? selectedTransactionType;

        private bool showItemInfo;

        /// <summary>
        /// Has no initial value. It stays null until the first FilterAsync pass assigns an
        /// aggregate.
        /// </summary>
        private InvoiceSummaryInfo summary;

        private ObservableCollection<TransactionType> transactionTypes = new ObservableCollection<TransactionType>();

        private string vatReducedLabel;

        private string vatRegularLabel;

        /// <summary>
        /// Filtered rows built by FilterAsync. Each row pairs an invoice with its items and the tax
        /// items from its response.
        /// </summary>
        private ObservableCollection<InvoiceInfoWithSummary> searchResults = new ObservableCollection<InvoiceInfoWithSummary>();

        public DocumentsPageModel(
            IEsirInvoiceRepository invoiceRepository,
            IEsirInvoiceItemRepository invoiceItemsRepository,
            IEsirInvoiceResponseRepository invoiceResponseRepository,
            IEsirInvoicesDataService esirInvoicesDataService,
            IEsirSettingsRepository esirSettingsRepository,
            IInvoiceCreationService invoiceCreationService,
            IPfrDataService pfrDataService,
            INotificationService notificationService,
            ILocalizationService localizationService,
            IPrintingService printingService,
            ISyncService syncService)
        {
            // Read once here, so the handlers below always use the context that was current when
            // the page model was created.
            this.appContext = AppContext.Current;
            this.invoiceRepository = invoiceRepository;
            this.invoiceItemsRepository = invoiceItemsRepository;
            this.invoiceResponseRepository = invoiceResponseRepository;
            this.esirInvoicesDataService = esirInvoicesDataService;
            this.esirSettingsRepository = esirSettingsRepository;
            this.invoiceCreationService = invoiceCreationService;
            this.pfrDataService = pfrDataService;
            this.notificationService = notificationService;
            this.localizationService = localizationService;
            this.printingService = printingService;
            this.syncService = syncService;
            // Seeds the flags here. The AppContext handler keeps them in sync when the context's
            // IsVatCompany or connection state changes.
            this.IsVatCompany = this.appContext.IsVatCompany;
            this.CanPrintA4 = this.appContext.InternetOnline == true &&
                              this.appContext.ApiStatus.State == PredefinedConnectionState.CONNECTED_OK &&
                              this.appContext.SyncStatus == null;

            // Defaults the filter to today. The start is 00:00:01 with an unspecified kind, which
            // ToUniversalTime treats as local time, and the end is 23:59:59 local. These setters
            // raise PropertyChanged before the handler below is attached, so no filtering runs
            // yet.
            this.DateFrom = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 1);
            this.DateTo = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59, DateTimeKind.Local);

            // Print is the only command with a can-execute check: it needs a selected invoice. The
            // ActionCommands below have none, so their target methods check the selection and
            // context themselves. ConfigureAwait(true) keeps each continuation on the UI thread
            // because bound properties are set afterwards.
            this.Print = new RelayCommand(
                async _ => await this.OnPrintAsync().ConfigureAwait(true),
                _ => this.SelectedInvoice != null);

            this.PrintA4 = new ActionCommand(
                async () => await this.OnPrintA4Async(false).ConfigureAwait(true));

            this.DownloadInvoice = new ActionCommand(
                async () => await this.OnPrintA4Async(true).ConfigureAwait(true));

            this.Search = new ActionCommand(
                async () => await this.FilterAsync().ConfigureAwait(true));

            this.CopyDocument = new ActionCommand(
                async () => await this.OnCopyCommandAsync().ConfigureAwait(true));

            // The command parameter is cast straight to PredefinedRefundingType. The view must
            // therefore pass a value of that enum, and any other parameter type throws
            // InvalidCastException when the command runs.
            this.RefundDocument = new ActionCommand(
                async e => await this.OnRefundCommandAsync((PredefinedRefundingType)e).ConfigureAwait(true));

            // Report print and download share one method and differ only by the downloadOnly flag.
            // PrintA4 and DownloadInvoice are paired the same way.
            this.PrintReport = new ActionCommand(
                async () => await this.OnPrintReportAsync(false).ConfigureAwait(true));

            this.DownloadReport = new ActionCommand(
                async () => await this.OnPrintReportAsync(true).ConfigureAwait(true));

            // The async lambda becomes an async void handler. Exceptions from the awaited
            // InitAsync therefore propagate to the dispatcher instead of to whoever raised the
            // event.
            this.appContext.PropertyChanged += async (_, args) =>
            {
                switch (args.PropertyName)
                {
                    // Development mode and the config decide which tax ids count as regular and
                    // reduced, so the VAT summary labels are rebuilt.
                    case nameof(this.appContext.IsDevelopmentVsdc):
                    case nameof(AppContext.LpfrConfig):
                        this.InitLabels(this.appContext.IsDevelopmentVsdc);
                        break;
                    // A connection state change re-evaluates both menu visibility and copy/refund
                    // enablement.
                    case nameof(AppContext.LpfrStatus):
                        this.InitContextMenu();
                        this.InitConnectedCommands();
                        break;
                    // A new tenant, store or current invoice reloads the list from the repository.
                    // That reload re-filters and reselects, and the copy/refund flags are then
                    // refreshed for the new selection.
                    case nameof(AppContext.CurrentInvoice):
                    case nameof(AppContext.TenantId):
                    case nameof(AppContext.SelectedStore):
                        await this.InitAsync().ConfigureAwait(true);
                        this.InitConnectedCommands();
                        break;
                    case nameof(AppContext.Cashiers):
                        this.InitCashiers();
                        break;
                    case nameof(AppContext.IsVatCompany):
                        this.IsVatCompany = appContext.IsVatCompany;
                        break;
                    // A4 printing needs the online API: InternetOnline must be true (null counts
                    // as offline), the API state must be CONNECTED_OK, and SyncStatus must be unset. Any
                    // other combination disables it.
                    case nameof(AppContext.SyncStatus):
                    case nameof(AppContext.ApiStatus):
                    case nameof(AppContext.InternetOnline):
                        this.CanPrintA4 = this.appContext.InternetOnline == true &&
                                          this.appContext.ApiStatus.State == PredefinedConnectionState.CONNECTED_OK &&
                                          this.appContext.SyncStatus == null;
                        break;
                }
            };

            // The page reacts to its own property changes. Setting any of these filter properties,
            // even from code such as Localize, triggers a full FilterAsync pass.
            this.PropertyChanged += async (_, args) =>
            {
                switch (args.PropertyName)
                {
                    case nameof(this.DateFrom):
                    case nameof(this.DateTo):
                    case nameof(this.DiscountedOnly):
                    case nameof(this.SelectedCashier):
                    case nameof(this.SearchCriteria):
                    case nameof(this.SelectedTransactionType):
                    case nameof(this.SelectedInvoiceType):
                        await this.FilterAsync().ConfigureAwait(true);
                        break;
                    // The amounts are cleared first, so switching to a non-advance invoice leaves
                    // zeros. They are filled from the selected invoice only when the new value is
                    // true.
                    case nameof(this.IsAdvancePayment):
                        this.AdvanceNoVatPayment = decimal.Zero;
                        this.AdvanceZeroVatPayment = decimal.Zero;
                        this.AdvanceReducedVatPayment = decimal.Zero;
                        this.AdvanceRegularVatPayment = decimal.Zero;

                        if (this.SelectedInvoice == null)
                        {
                            break;
                        }

                        var advanceInfo = this.SelectedInvoice.Invoice.AdvancePaymentInfo;
                        if (this.IsAdvancePayment)
                        {
                            this.AdvanceNoVatPayment = advanceInfo.NoVatAmount;
                            this.AdvanceZeroVatPayment = advanceInfo.ZeroVatAmount;
                            this.AdvanceReducedVatPayment = advanceInfo.ReducedVatAmount;
                            this.AdvanceRegularVatPayment = advanceInfo.RegularVatAmount;
                        }

                        break;
                    // Clears all detail state first, so the panel never shows the previous
                    // invoice's items or response while the new ones load.
                    case nameof(this.SelectedInvoice):
                        this.SelectedInvoiceResponse = null;
                        this.SelectedInvoiceInfo = null;
                        this.SelectedInvoiceItems = new ObservableCollection<InvoiceItem>();
                        this.ShowItemInfo = false;

                        if (this.SelectedInvoice != null)
                        {
                            var selected = this.SelectedInvoice;
                            // Setting IsAdvancePayment re-enters this handler in its own case and
                            // refreshes the advance amounts. Advance invoices show those amounts
                            // instead of item details, which is why ShowItemInfo is the inverse.
                            this.IsAdvancePayment =
                                this.SelectedInvoice.Invoice.EsirInvoiceType == PredefinedEsirInvoiceType.ADVANCE;
                            this.ShowItemInfo = this.IsAdvancePayment == false;
                            // Items are looked up by invoice id and partition key, the same key
                            // pair FilterAsync uses.
                            var items = await this.invoiceItemsRepository.GetAllAsync(
                                selected.Invoice.Id,
                                selected.Invoice.PartitionKey,
                                AppContext.Current.CancellationToken).ConfigureAwait(true);

                            if (this.SelectedInvoice != selected)
                            {
                                break;
                            }

                            this.SelectedInvoiceItems = new ObservableCollection<InvoiceItem>(items);

                            var response = await this.invoiceResponseRepository.GetInvoiceResponseAsync(
                                selected.Invoice.Id,
                                selected.Invoice.PartitionKey,
                                this.appContext.CancellationToken).ConfigureAwait(true);

                            if (this.SelectedInvoice != selected)
                            {
                                break;
                            }

                            this.SelectedInvoiceResponse = response;
                            // Must run after SelectedInvoiceItems is assigned, because
                            // GetInvoiceSummaryInfo totals those items.
                            this.SelectedInvoiceInfo = this.GetInvoiceSummaryInfo();
                        }

                        // Runs even when the selection becomes null, which collapses every copy
                        // and refund entry.
                        this.InitContextMenu();
                        break;
                }
            };

            // A language switch rebuilds the labels and filter lists. Localize resets each filter
            // selection, so the list is also filtered again.
            TranslationSource.Instance.PropertyChanged += (_, _) => this.Localize();

            this.InitLabels(this.appContext.IsDevelopmentVsdc);
            // Runs after both handlers are attached. Its resets of the invoice type, transaction
            // type and cashier selections each trigger FilterAsync, which at this point still
            // works on the empty Invoices collection.
            this.Localize();
        }

        /// <summary>Gets or sets the download invoice.</summary>
        /// <value>The download invoice.</value>
        public ICommand DownloadInvoice
        {
            get => this.downloadInvoice;
            set
            {
                if (this.downloadInvoice == value)
                {
                    return;
                }

                this.downloadInvoice = value;
                this.OnPropertyChanged(nameof(this.DownloadInvoice));
            }
        }

        public ICommand DownloadReport
        {
            get => this.downloadReport;
            set
            {
                if (this.downloadReport == value)
                {
                    return;
                }

                this.downloadReport = value;
                this.OnPropertyChanged(nameof(this.DownloadReport));
            }
        }

        public ICommand PrintReport
        {
            get => this.printReport;
            set
            {
                if (this.printReport == value)
                {
                    return;
                }

                this.printReport = value;
                this.OnPropertyChanged(nameof(this.PrintReport));
            }
        }

        public bool IsAdvancePayment
        {
            get => this.isAdvancePayment;
            set
            {
                if (this.isAdvancePayment == value)
                {
                    return;
                }

                this.isAdvancePayment = value;
                this.OnPropertyChanged(nameof(IsAdvancePayment));
            }
        }

        public string VatRegularLabel
        {
            get => this.vatRegularLabel;
            set
            {
                if (this.vatRegularLabel == value)
                {
                    return;
                }

                this.vatRegularLabel = value;
                this.OnPropertyChanged(nameof(this.VatRegularLabel));
            }
        }

        public string VatReducedLabel
        {
            get => this.vatReducedLabel;
            set
            {
                if (this.vatReducedLabel == value)
                {
                    return;
                }

                this.vatReducedLabel = value;
                this.OnPropertyChanged(nameof(this.VatReducedLabel));
            }
        }

        public Visibility AllowCopy
        {
            get => this.allowCopy;
            set
            {
                if (this.allowCopy == value)
                {
                    return;
                }

                this.allowCopy = value;
                this.OnPropertyChanged(nameof(AllowCopy));
            }
        }

        public Visibility AllowRefund
        {
            get => this.allowRefund;
            set
            {
                if (this.allowRefund == value)
                {
                    return;
                }

                this.allowRefund = value;
                this.OnPropertyChanged(nameof(AllowRefund));
            }
        }

        public Visibility AllowRefundWithBuyerId
        {
            get => this.allowRefundWithBuyerId;
            set
            {
                if (this.allowRefundWithBuyerId == value)
                {
                    return;
                }

                this.allowRefundWithBuyerId = value;
                this.OnPropertyChanged(nameof(AllowRefundWithBuyerId));
            }
        }

        public bool CanCopy
        {
            get => this.canCopy;
            set
            {
                if (this.canCopy == value)
                {
                    return;
                }

                this.canCopy = value;
                this.OnPropertyChanged(nameof(CanCopy));
            }
        }

        public bool CanRefund
        {
            get => this.canRefund;
            set
            {
                if (this.canRefund == value)
                {
                    return;
                }

                this.canRefund = value;
                this.OnPropertyChanged(nameof(CanRefund));
            }
        }

        public ICommand RefundDocument
        {
            get => this.refundDocument;
            set
            {
                if (this.refundDocument == value)
                {
                    return;
                }

                this.refundDocument = value;
                this.OnPropertyChanged(nameof(RefundDocument));
            }
        }

        public ICommand CopyDocument
        {
            get => this.copyDocument;
            set
            {
                if (this.copyDocument == value)
                {
                    return;
                }

                this.copyDocument = value;
                this.OnPropertyChanged(nameof(CopyDocument));
            }
        }

        public bool CanPrint
        {
            get => this.canPrint;
            set
            {
                if (this.canPrint == value)
                {
                    return;
                }

                this.canPrint = value;
                this.OnPropertyChanged(nameof(CanPrint));
            }
        }

        public bool CanPrintA4
        {
            get => this.canPrintA4;
            set
            {
                if (this.canPrintA4 == value)
                {
                    return;
                }

                this.canPrintA4 = value;
                this.OnPropertyChanged(nameof(this.CanPrintA4));
            }
        }

        public ObservableCollection<Invoice> Invoices
        {
            get => this.invoices;
            set
            {
                if (this.invoices == value)
                {
                    return;
                }

                this.invoices = value;
                this.OnPropertyChanged(nameof(this.Invoices));
            }
        }

        public InvoiceSummaryInfo? SelectedInvoiceInfo
        {
            get => this.selectedInvoiceInfo;
            set
            {
                if (this.selectedInvoiceInfo == value)
                {
                    return;
                }

                this.selectedInvoiceInfo = value;
                this.OnPropertyChanged(nameof(this.SelectedInvoiceInfo));
            }
        }

        /// <summary>
        /// Changes are detected by reference. A new value drives detail loading and the
        /// context-menu refresh in the constructor's handler.
        /// </summary>
        public InvoiceInfoWithSummary? SelectedInvoice
        {
            get => this.selectedInvoice;
            set
            {
                if (this.selectedInvoice == value)
                {
                    return;
                }

                this.selectedInvoice = value;
                this.OnPropertyChanged(nameof(this.SelectedInvoice));
            }
        }

        public ObservableCollection<InvoiceItem> SelectedInvoiceItems
        {
            get => this.selectedInvoiceItems;
            set
            {
                if (this.selectedInvoiceItems == value)
                {
                    return;
                }

                this.selectedInvoiceItems = value;
                this.OnPropertyChanged(nameof(this.SelectedInvoiceItems));
            }
        }

        public InvoiceResponse? SelectedInvoiceResponse
        {
            get => this.selectedInvoiceResponse;
            set
            {
                if (this.selectedInvoiceResponse == value)
                {
                    return;
                }

                this.selectedInvoiceResponse = value;
                this.OnPropertyChanged(nameof(this.SelectedInvoiceResponse));
            }
        }

        public ICommand Print
        {
            get => this.print;
            set
            {
                // Unlike the other setters, this one raises PropertyChanged even when the same
                // command is assigned again.
                this.print = value;
                this.OnPropertyChanged(nameof(this.Print));
            }
        }

        public ICommand PrintA4
        {
            get => this.printA4;
            set
            {
                // Raises PropertyChanged on every assignment, with no equality check.
                this.printA4 = value;
                this.OnPropertyChanged(nameof(this.PrintA4));
            }
        }

        public ObservableCollection<InvoiceType> InvoiceTypes
        {
            get => this.invoiceTypes;
            set
            {
                if (this.invoiceTypes == value)
                {
                    return;
                }

                this.invoiceTypes = value;
                this.OnPropertyChanged(nameof(this.InvoiceTypes));
            }
        }

        public InvoiceType? SelectedInvoiceType
        {
            get => this.selectedInvoiceType;
            set
            {
                if (this.selectedInvoiceType == value)
                {
                    return;
                }

                this.selectedInvoiceType = value;
                this.OnPropertyChanged(nameof(this.SelectedInvoiceType));
            }
        }

        public ObservableCollection<TransactionType> TransactionTypes
        {
            get => this.transactionTypes;
            set
            {
                if (this.transactionTypes == value)
                {
                    return;
                }

                this.transactionTypes = value;
                this.OnPropertyChanged(nameof(this.TransactionTypes));
            }
        }

        public TransactionType? SelectedTransactionType
        {
            get => this.selectedTransactionType;
            set
            {
                if (this.selectedTransactionType == value)
                {
                    return;
                }

                this.selectedTransactionType = value;
                this.OnPropertyChanged(nameof(this.SelectedTransactionType));
            }
        }

        public ObservableCollection<Cashier> Cashiers
        {
            get => this.cashiers;
            set
            {
                if (this.cashiers == value)
                {
                    return;
                }

                this.cashiers = value;
                this.OnPropertyChanged(nameof(this.Cashiers));
            }
        }

        public Cashier? SelectedCashier
        {
            get => this.selectedCashier;
            set
            {
                if (this.selectedCashier == value)
                {
                    return;
                }

                this.selectedCashier = value;
                this.OnPropertyChanged(nameof(this.SelectedCashier));
            }
        }

        /// <summary>
        /// Every change triggers a full FilterAsync pass, which queries the item repository once
        /// for each invoice left after the other filters.
        /// </summary>
        public string SearchCriteria
        {
            get => this.searchCriteria;
            set
            {
                if (this.searchCriteria == value)
                {
                    return;
                }

                this.searchCriteria = value;
                this.OnPropertyChanged(nameof(this.SearchCriteria));
            }
        }

        public ObservableCollection<InvoiceInfoWithSummary> SearchResults
        {
            get => this.searchResults;
            set
            {
                if (this.searchResults == value)
                {
                    return;
                }

                this.searchResults = value;
                this.OnPropertyChanged(nameof(this.SearchResults));
            }
        }

        public DateTime? DateFrom
        {
            get => this.dateFrom;
            set
            {
                if (this.dateFrom == value)
                {
                    return;
                }

                this.dateFrom = value;
                this.OnPropertyChanged(nameof(this.DateFrom));
            }
        }

        /// <summary>
        /// FilterAsync uses only the date part of this value and always extends the bound to
        /// 23:59:59 local time on that day.
        /// </summary>
        public DateTime? DateTo
        {
            get => this.dateTo;
            set
            {
                if (this.dateTo == value)
                {
                    return;
                }

                this.dateTo = value;
                this.OnPropertyChanged(nameof(this.DateTo));
            }
        }

        public bool DiscountedOnly
        {
            get => this.discountedOnly;
            set
            {
                if (this.discountedOnly == value)
                {
                    return;
                }

                this.discountedOnly = value;
                this.OnPropertyChanged(nameof(this.DiscountedOnly));
            }
        }

        public InvoiceSummaryInfo Summary
        {
            get => this.summary;
            set
            {
                if (this.summary == value)
                {
                    return;
                }

                this.summary = value;
                this.OnPropertyChanged(nameof(this.Summary));
            }
        }

        public string AdvanceRegularVatLabel
        {
            get => this.advanceRegularVatLabel;
            set
            {
                if (this.advanceRegularVatLabel == value)
                {
                    return;
                }

                this.advanceRegularVatLabel = value;
                this.OnPropertyChanged(nameof(this.AdvanceRegularVatLabel));
            }
        }

        public string AdvanceReducedVatLabel
        {
            get => this.advanceReducedVatLabel;
            set
            {
                if (this.advanceReducedVatLabel == value)
                {
                    return;
                }

                this.advanceReducedVatLabel = value;
                this.OnPropertyChanged(nameof(this.AdvanceReducedVatLabel));
            }
        }

        public string AdvanceZeroVatLabel
        {
            get => this.advanceZeroVatLabel;
            set
            {
                if (this.advanceZeroVatLabel == value)
                {
                    return;
                }

                this.advanceZeroVatLabel = value;
                this.OnPropertyChanged(nameof(this.AdvanceZeroVatLabel));
            }
        }

        public decimal AdvanceRegularVatPayment
        {
            get => this.advanceRegularVatPayment;
            set
            {
                if (this.advanceRegularVatPayment == value)
                {
                    return;
                }

                this.advanceRegularVatPayment = value;
                this.OnPropertyChanged(nameof(this.AdvanceRegularVatPayment));
            }
        }

        public decimal AdvanceReducedVatPayment
        {
            get => this.advanceReducedVatPayment;
            set
            {
                if (this.advanceReducedVatPayment == value)
                {
                    return;
                }

                this.advanceReducedVatPayment = value;
                this.OnPropertyChanged(nameof(this.AdvanceReducedVatPayment));
            }
        }

        public decimal AdvanceZeroVatPayment
        {
            get => this.advanceZeroVatPayment;
            set
            {
                if (this.advanceZeroVatPayment == value)
                {
                    return;
                }

                this.advanceZeroVatPayment = value;
                this.OnPropertyChanged(nameof(this.AdvanceZeroVatPayment));
            }
        }

        public decimal AdvanceNoVatPayment
        {
            get => this.advanceNoVatPayment;
            set
            {
                if (this.advanceNoVatPayment == value)
                {
                    return;
                }

                this.advanceNoVatPayment = value;
                this.OnPropertyChanged(nameof(this.AdvanceNoVatPayment));
            }
        }

        public bool IsVatCompany
        {
            get => this.isVatCompany;
            set
            {
                if (this.isVatCompany == value)
                {
                    return;
                }

                this.isVatCompany = value;
                this.OnPropertyChanged(nameof(this.IsVatCompany));
            }
        }

        public bool ShowItemInfo
        {
            get => this.showItemInfo;
            set
            {
                if (this.showItemInfo == value)
                {
                    return;
                }

                this.showItemInfo = value;
                this.OnPropertyChanged(nameof(this.ShowItemInfo));
            }
        }

        public ICommand Search
        {
            get => this.search;
            set
            {
                if (this.search == value)
                {
                    return;
                }

                this.search = value;
                this.OnPropertyChanged(nameof(this.Search));
            }
        }

        /// <summary>
        /// Returns without loading while the tenant or store is unset. The AppContext handler calls
        /// this method again when either of them changes.
        /// </summary>
        public async Task InitAsync()
        {
            if (this.appContext.TenantId == null)
            {
                return;
            }

            if (this.appContext.SelectedStore == null)
            {
                return;
            }

            IList<Invoice> invoices = await this.invoiceRepository.GetAllAsync(
                this.appContext.SelectedStore.Id,
                this.appContext.TenantId.Value,
                this.appContext.CancellationToken).ConfigureAwait(true);

            // Drops invoices without a response id and orders by DateLastUpdated descending.
            // FilterAsync keeps this order, so the first search result is the most recently
            // updated match.
            this.Invoices = new ObservableCollection<Invoice>(invoices
                .Where(p => p.InvoiceResponseId != null)
                .OrderByDescending(p => p.DateLastUpdated));

            await this.FilterAsync().ConfigureAwait(true);

            this.SelectedInvoice = this.SearchResults.FirstOrDefault();
        }

        /// <summary>
        /// Sends the current filter values to the data service, which prints or downloads a report,
        /// and then tells the user which A4 printer is configured. The guard checks the unfiltered
        /// Invoices, so a report is still requested when the filters match nothing.
        /// </summary>
        private async Task OnPrintReportAsync(bool downloadOnly)
        {
            if (this.Invoices.Any() == false)
            {
                return;
            }

            // A report is scoped to a store. Without one, the method throws
            // NeverShouldHappenException instead of sending a request.
            if (this.appContext.SelectedStore == null)
            {
                throw new NeverShouldHappenException();
            }

            // Unselected filters are sent as null. The first entries of the type lists send their
            // UNDEFINED ids, which FilterAsync treats as no filter.
            var request = new EsirReportRequest
            {
                BusinessUnitId = appContext.SelectedStore.Id,
                CashierId = this.SelectedCashier?.Id,
                DateFrom = this.DateFrom,
                DateTo = this.DateTo,
                InvoiceType = this.SelectedInvoiceType?.Id,
                SearchCriteria = this.SearchCriteria,
                TransactionType = this.SelectedTransactionType?.Id,
                OnlyWithDiscounts = this.DiscountedOnly
            };

            await this.esirInvoicesDataService.PrintReportAsync(request, downloadOnly, this.appContext.CancellationToken).ConfigureAwait(true);

            // The print texts are the default, and downloadOnly switches both the title and the
            // message to the download texts.
            var title = localizationService.GetLocalizedText("DOCUMENTS_PRINT_REPORT_TITLE");
            var message = localizationService.GetLocalizedText("DOCUMENTS_PRINT_REPORT_MESSAGE");
            if (downloadOnly)
            {
                title = localizationService.GetLocalizedText("DOCUMENTS_DOWNLOAD_REPORT_TITLE");
                message = localizationService.GetLocalizedText("DOCUMENTS_DOWNLOAD_REPORT_MESSAGE");
            }

            // The default settings are read per tenant. A missing tenant or missing settings
            // throws, because the message needs the A4 printer name.
            var tenantId = this.appContext.TenantId ?? throw new NeverShouldHappenException();
            var settings = await this.esirSettingsRepository.GetDefaultAsync(
                           tenantId,
                           this.appContext.CancellationToken).ConfigureAwait(true) ??
                       throw new NeverShouldHappenException();

            // The localized message is a format string, and its first placeholder receives the
            // configured A4 printer name.
            message = string.Format(message, settings.PrinterA4);

            // Shown for ten seconds. The returned task is not awaited, so the method completes
            // without waiting for the notification.
            this.notificationService.NotifyAsync(title, message, PredefinedNotificationType.INFORMATION, null, null, TimeSpan.FromSeconds(10), true);
        }

        private void Localize()
        {
            // IsDevelopmentVsdc is nullable, and only true selects the development tax ids.
            var isDevelopment = this.appContext.IsDevelopmentVsdc == true;

            var regularVat = PredefinedProductTaxExtensions.GetRegularTaxId(isDevelopment);
            // The same advance-label format receives the regular and low tax percentages, and the
            // literal 0 for the zero-rate column.
            this.AdvanceRegularVatLabel = string.Format(this.localizationService.GetLocalizedText("DOCUMENTS_COLUMN_ADVANCE_LABEL"), regularVat.GetPercentage());

            var lowVat = PredefinedProductTaxExtensions.GetLowTaxId(isDevelopment);
            this.AdvanceReducedVatLabel = string.Format(this.localizationService.GetLocalizedText("DOCUMENTS_COLUMN_ADVANCE_LABEL"), lowVat.GetPercentage());

            this.AdvanceZeroVatLabel = string.Format(this.localizationService.GetLocalizedText("DOCUMENTS_COLUMN_ADVANCE_LABEL"), 0);

            // Rebuilds the lists with freshly localized text, then selects the first entry of
            // each. Each selection change re-runs FilterAsync through the page's own handler.
            this.InitInvoiceTypes();
            this.InitTransactionTypes();
            this.InitCashiers();
            this.InitLabels(isDevelopment);
            this.SelectedInvoiceType = this.InvoiceTypes.First();
            this.SelectedTransactionType = this.TransactionTypes.First();
            // Cashiers may still be empty here, because InitCashiers fills the list later on the
            // dispatcher. FirstOrDefault then leaves SelectedCashier null, which FilterAsync
            // treats as no cashier filter.
            this.SelectedCashier = this.Cashiers.FirstOrDefault();
        }

        /// <summary>
        /// Copy needs only a CONNECTED_OK LpfrStatus. Refund also needs the selection not to be a copy. With
        /// no selection the null-conditional gives null, which differs from Copy, so refund stays
        /// enabled whenever connected and the visibility flags decide what is offered.
        /// </summary>
        private void InitConnectedCommands()
        {
            var enabled = this.appContext.LpfrStatus.State == PredefinedConnectionState.CONNECTED_OK;
            this.CanCopy = enabled;

            this.CanRefund = enabled && this.SelectedInvoice?.Invoice.EsirInvoiceType != PredefinedEsirInvoiceType.COPY;
        }

        /// <summary>
        /// Works as a decision tree on the selected invoice. For example, a normal sale with a
        /// BuyerId shows only the buyer-id refund entry, a normal sale without one shows the plain
        /// refund entry, and a refund transaction shows neither.
        /// </summary>
        private void InitContextMenu()
        {
            this.InitConnectedCommands();

            // Reprinting from the stored response is always enabled, whatever the connection
            // state.
            this.CanPrint = true;

            // All entries start hidden, so each early return below leaves visible only what was
            // set before it.
            this.AllowCopy = Visibility.Collapsed;
            this.AllowRefundWithBuyerId = Visibility.Collapsed;
            this.AllowRefund = Visibility.Collapsed;

            if (this.SelectedInvoice == null)
            {
                return;
            }

            // Every invoice except a copy offers the copy entry. This check sets only AllowCopy,
            // so copies still go through the refund checks below.
            this.AllowCopy = this.SelectedInvoice.Invoice.EsirInvoiceType != PredefinedEsirInvoiceType.COPY
                ? Visibility.Visible
                : Visibility.Collapsed;

            // not allow refund for already refunded
            if (this.SelectedInvoice.Invoice.TransactionType == PredefinedTransactionType.REFUND)
            {
                return;
            }

            // OnRefundCommandAsync writes the refunding document number onto the original, so an
            // invoice that carries one offers no refund.
            if (string.IsNullOrWhiteSpace(this.SelectedInvoice.Invoice.RefundingDocumentNumber) == false)
            {
                return;
            }

            // An advance invoice is refundable only when it does not refer to another invoice.
            // Either way the normal-invoice checks below are skipped.
            if (this.SelectedInvoice.Invoice.EsirInvoiceType == PredefinedEsirInvoiceType.ADVANCE)
            {
                if (this.SelectedInvoice.Invoice.ReferringInvoiceId == null)
                {
                    this.AllowRefund = Visibility.Visible;
                }

                return;
            }

            // Every other non-normal type, including copies, gets the plain refund entry. For
            // copies, CanRefund is false, so that entry stays disabled.
            if (this.SelectedInvoice.Invoice.EsirInvoiceType != PredefinedEsirInvoiceType.NORMAL)
            {
                this.AllowRefund = Visibility.Visible;
                return;
            }

            // additional context menu for "special" invoice
            if (string.IsNullOrEmpty(this.SelectedInvoice.Invoice.BuyerId) == false)
            {
                // Normal invoices that carry a BuyerId get only the buyer-id refund entry, never
                // the plain one.
                this.AllowRefundWithBuyerId = Visibility.Visible;
                return;
            }

            this.AllowRefund = Visibility.Visible;
        }

        /// <summary>
        /// devOnly is nullable, and only true selects the development tax ids. The labels receive
        /// each rate's percentage through the localized format string.
        /// </summary>
        private void InitLabels(bool? devOnly)
        {
            var regularVat = PredefinedProductTaxExtensions.GetRegularTaxId(devOnly == true);
            this.VatRegularLabel = string.Format(
                this.localizationService.GetLocalizedText("DOCUMENTS_SUMMARY_TOTAL_VAT_REGULAR"),
                regularVat.GetPercentage());

            var lowVat = PredefinedProductTaxExtensions.GetLowTaxId(devOnly == true);
            this.VatReducedLabel = string.Format(
                this.localizationService.GetLocalizedText("DOCUMENTS_SUMMARY_TOTAL_VAT_REDUCED"),
                lowVat.GetPercentage());
        }

        /// <summary>
        /// Confirms with the user, builds a refund through the creation service, submits it to the
        /// processor host, stores the response and then the invoice, marks the original as
        /// refunded, syncs and prints. It exits silently when there is no selection, no host, a
        /// declined confirmation or a null refund invoice.
        /// </summary>
        private async Task OnRefundCommandAsync(PredefinedRefundingType type)
        {
            if (this.SelectedInvoice == null)
            {
                return;
            }

            // A tenant is required because the processor call and every lookup below are scoped by
            // it.
            if (this.appContext.TenantId == null)
            {
                throw new InvalidOperationException("TenantId not defined");
            }

            // Without a configured processor host nothing can be submitted, so the command does
            // nothing.
            var host = this.appContext.GetPfrHost();
            if (string.IsNullOrWhiteSpace(host))
            {
                return;
            }

            var icon = MessageBoxImage.Question;
            var title = this.localizationService.GetLocalizedText("ARCHIVE_CONFIRMATION_TITLE");
            var message = this.localizationService.GetLocalizedText("ARCHIVE_CONFIRMATION_REFUND");
            // Advance refunds use a warning icon and their own confirmation text. Other refunds
            // use the question text.
            if (this.SelectedInvoice.Invoice.EsirInvoiceType == PredefinedEsirInvoiceType.ADVANCE)
            {
                icon = MessageBoxImage.Warning;
                message = this.localizationService.GetLocalizedText("ARCHIVE_CONFIRMATION_ADVANCE_REFUND");
            }

            // No is the default button, so dismissing the dialog without choosing Yes cancels the
            // refund.
            var confirmResult = MessageBox.Show(message, title, MessageBoxButton.YesNo, icon, MessageBoxResult.No);
            if (confirmResult != MessageBoxResult.Yes)
            {
                return;
            }

            // A null result means the creation service produced no refund, and the method stops
            // before contacting the processor.
            var refundInvoice = await this.invoiceCreationService.RefundInvoiceAsync(this.SelectedInvoice.Invoice, this.appContext, type).ConfigureAwait(true);
            if (refundInvoice == null)
            {
                return;
            }

            var invoiceResponse = await this.pfrDataService.CreateInvoiceAsync(
                refundInvoice,
                host,
                this.appContext.TenantId.Value,
                this.appContext.CancellationToken).ConfigureAwait(true);

            // A missing response throws before anything is stored, so the local database holds no
            // refund invoice without a response.
            if (invoiceResponse == null)
            {
                throw new InvalidOperationException(
                    $"No invoice response received for invoice with id:{refundInvoice.Id}");
            }

            // The response is saved first, and the refund invoice then takes its number and
            // response id from it. The invoice is therefore never stored pointing at an unsaved
            // response.
            await this.invoiceResponseRepository.AddOrUpdateAsync(
                invoiceResponse,
                this.appContext.CancellationToken).ConfigureAwait(true);

            refundInvoice.PfrNumber = invoiceResponse.InvoiceNumber;
            refundInvoice.InvoiceResponseId = invoiceResponse.Id;

            await this.invoiceRepository.AddOrUpdateAsync(refundInvoice, this.appContext.CancellationToken).ConfigureAwait(true);

            // non fiscal invoices not refundable, so there's no fiscal number for it
            if (string.IsNullOrWhiteSpace(refundInvoice.ReferentDocumentNumber) == false)
            {
                // The original invoice is found in two steps: its response by document number
                // under the tenant, then the invoice owning that response. If either lookup
                // returns null, the original is left unmarked.
                var originalResponse = await this.invoiceResponseRepository.GetAsync(
                    refundInvoice.ReferentDocumentNumber,
                    this.appContext.TenantId.Value,
                    this.appContext.CancellationToken).ConfigureAwait(true);

                if (originalResponse != null)
                {
                    var originalInvoice = await this.invoiceRepository.GetByResponseIdAsync(
                        originalResponse.Id,
                        this.appContext.TenantId.Value,
                        this.appContext.CancellationToken).ConfigureAwait(true);

                    if (originalInvoice != null)
                    {
                        // Storing the refund's number on the original is what makes
                        // InitContextMenu hide the refund entries for that original afterwards.
                        originalInvoice.RefundingDocumentNumber = invoiceResponse.InvoiceNumber;
                        await this.invoiceRepository.AddOrUpdateAsync(originalInvoice, this.appContext.CancellationToken).ConfigureAwait(true);
                    }
                }
            }

            // do sync if possible
            await this.syncService.SyncAsync(this.appContext, PredefinedSyncType.AD_HOC).ConfigureAwait(true);

            // Printing happens after the sync call completes. The printout comes from the
            // processor's response rather than from the local invoice.
            await this.printingService.PrintAsync(invoiceResponse, this.appContext.CancellationToken).ConfigureAwait(true);
        }

        /// <summary>
        /// Same flow as a refund, but it builds a copy from the selected invoice and its loaded
        /// items. It does not sync and does not modify the source invoice.
        /// </summary>
        private async Task OnCopyCommandAsync()
        {
            if (this.SelectedInvoice == null)
            {
                return;
            }

            if (this.appContext.TenantId == null)
            {
                throw new InvalidOperationException("TenantId not defined");
            }

            var host = this.appContext.GetPfrHost();
            if (string.IsNullOrWhiteSpace(host))
            {
                return;
            }

            // The creation service receives Clone results rather than the instances bound to the
            // view.
            var invoice = (Invoice)this.SelectedInvoice.Invoice.Clone();

            // The items come from SelectedInvoiceItems, which were loaded when this invoice was
            // selected.
            var invoiceInfo = InvoiceInfo.Create(invoice, this.SelectedInvoiceItems.Clone());

            var title = this.localizationService.GetLocalizedText("ARCHIVE_CONFIRMATION_TITLE");
            var confirmResult = MessageBox.Show(this.localizationService.GetLocalizedText("ARCHIVE_CONFIRMATION_COPY"), title, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
            if (confirmResult != MessageBoxResult.Yes)
            {
                return;
            }

            // A null result stops the command before the processor is contacted.
            var copyInvoice = await this.invoiceCreationService.CopyInvoiceAsync(invoiceInfo, this.appContext).ConfigureAwait(true);
            if (copyInvoice == null)
            {
                return;
            }

            var invoiceResponse = await this.pfrDataService.CreateInvoiceAsync(
                copyInvoice,
                host,
                this.appContext.TenantId.Value,
                this.appContext.CancellationToken).ConfigureAwait(true);

            // Throws before storing anything when the processor returns no response.
            if (invoiceResponse == null)
            {
                throw new InvalidOperationException(
                    $"No invoice response received for invoice with id:{copyInvoice.Id}");
            }

            await this.invoiceResponseRepository.AddOrUpdateAsync(
                invoiceResponse,
                this.appContext.CancellationToken).ConfigureAwait(true);

            // The copy takes its number and response id from the saved response before being
            // stored, as in the refund flow.
            copyInvoice.PfrNumber = invoiceResponse.InvoiceNumber;
            copyInvoice.InvoiceResponseId = invoiceResponse.Id;

            await this.invoiceRepository.AddOrUpdateAsync(copyInvoice, this.appContext.CancellationToken).ConfigureAwait(true);

            await this.printingService.PrintAsync(invoiceResponse, this.appContext.CancellationToken).ConfigureAwait(true);
        }

        /// <summary>
        /// Applies the cheap in-memory filters first, then queries items for each remaining invoice
        /// and a response for each match. The cost therefore grows with the number of invoices left
        /// in the date range, and the order of Invoices is preserved.
        /// </summary>
        private async Task FilterAsync()
        {
            var version = ++this.filterVersion;

            // Builds a separate list, so the filters below never change the cached Invoices
            // collection.
            var invoices = this.Invoices.Clone().ToList();

            // The UNDEFINED ids belong to the 'all' entries and skip their filter.
            if (this.SelectedTransactionType != null && this.SelectedTransactionType.Id != PredefinedTransactionType.UNDEFINED)
            {
                invoices = invoices.Where(p => p.TransactionType == this.SelectedTransactionType.Id).ToList();
            }

            if (this.SelectedInvoiceType != null && this.SelectedInvoiceType.Id != PredefinedEsirInvoiceType.UNDEFINED)
            {
                invoices = invoices.Where(p => p.EsirInvoiceType == this.SelectedInvoiceType.Id).ToList();
            }

            if (this.SelectedCashier != null && this.SelectedCashier.Id != Guid.Empty)
            {
                // Cashiers are matched by name string against the invoice, not by id.
                invoices = invoices.Where(p => p.Cashier == this.SelectedCashier.Name).ToList();
            }

            if (this.DateFrom != null)
            {
                // DateLastUpdated is compared against UTC bounds, so the local filter date is
                // converted first.
                var universalFrom = this.DateFrom.Value.ToUniversalTime();
                invoices = invoices.Where(p => p.DateLastUpdated >= universalFrom).ToList();
            }

            if (this.DateTo != null)
            {
                // The upper bound always becomes 23:59:59 local time on DateTo's day, whatever
                // time DateTo carries. For example, a DateTo at 08:15 still admits an invoice
                // updated at 18:00 that day.
                var dateTo = new DateTime(this.DateTo.Value.Year, this.DateTo.Value.Month, this.DateTo.Value.Day,
                    23, 59, 59, DateTimeKind.Local);
                var universalTo = dateTo.ToUniversalTime();
                invoices = invoices.Where(p => p.DateLastUpdated <= universalTo).ToList();
            }

            var result = new ObservableCollection<InvoiceInfoWithSummary>();

            // Per-invoice state. It is cleared at the end of each iteration and when the discount
            // check skips an invoice, so one match never carries over to the next invoice.
            var match = false;
            foreach (var invoice in invoices)
            {
                if (invoice.InvoiceResponseId == null)
                {
                    continue;
                }

                // The items are needed both for the discount check and for searching item names
                // and GTINs.
                var invoiceItems = await this.invoiceItemsRepository.GetAllAsync(
                    invoice.Id,
                    invoice.PartitionKey,
                    this.appContext.CancellationToken).ConfigureAwait(true);

                // invoice is discounted
                if (this.DiscountedOnly)
                {
                    // An invoice passes when at least one of its items has a non-zero unit
                    // discount. An invoice with no items also fails, because All over an empty
                    // list is true.
                    if (invoiceItems.All(p => p.UnitDiscount == decimal.Zero))
                    {
                        match = false;
                        continue;
                    }
                }

                // if no criteria - always true
                if (string.IsNullOrWhiteSpace(this.searchCriteria))
                {
                    match = true;
                }
                else
                {
                    // A match on any one of these fields is enough, compared case-insensitively
                    // with the invariant culture. For example, "ann" matches the cashier "Anna" or
                    // an item named "Banner".
                    match = match || invoice.Cashier != null && invoice.Cashier.Contains(this.searchCriteria, StringComparison.InvariantCultureIgnoreCase);

                    match = match || invoice.BuyerCostCenterId != null && invoice.BuyerCostCenterId.Contains(this.searchCriteria, StringComparison.InvariantCultureIgnoreCase);

                    match = match || invoice.BuyerId != null && invoice.BuyerId.Contains(this.searchCriteria, StringComparison.InvariantCultureIgnoreCase);

                    match = match || invoice.Tags != null && invoice.Tags.Contains(this.searchCriteria, StringComparison.InvariantCultureIgnoreCase);

                    match = match || invoice.ReferentDocumentNumber != null && invoice.ReferentDocumentNumber.Contains(this.searchCriteria, StringComparison.InvariantCultureIgnoreCase);

                    match = match || invoice.PfrNumber != null && invoice.PfrNumber.Contains(this.searchCriteria, StringComparison.InvariantCultureIgnoreCase);

                    match = match || invoiceItems.Any(item => item.Name.Contains(this.searchCriteria, StringComparison.InvariantCultureIgnoreCase));

                    match = match || invoiceItems.Any(item => item.Gtin != null && item.Gtin.Contains(this.searchCriteria, StringComparison.InvariantCultureIgnoreCase));
                }

                if (match)
                {
                    if (invoice.InvoiceResponseId != null)
                    {
                        // The response's tax items feed the per-invoice summary. A matching
                        // invoice whose response cannot be found is left out of the results.
                        var invoiceResponse = await this.invoiceResponseRepository.GetAsync(
                            invoice.InvoiceResponseId.Value,
                            invoice.PartitionKey,
                            appContext.CancellationToken).ConfigureAwait(true);

                        if (invoiceResponse != null)
                        {
                            var invoiceInfo = InvoiceInfoWithSummary.Create(
                                invoice, invoiceItems, invoiceResponse.TaxItems);

                            result.Add(invoiceInfo);
                        }
                    }
                }

                match = false;
            }

            // Adds up the per-invoice summaries field by field. For example, two results with
            // TotalAmount 100 and 50 give a TotalAmount of 150.
            var summary = new InvoiceSummaryInfo();
            foreach (var item in result)
            {
                if (item.Invoice.InvoiceResponseId != null)
                {
                    var itemSummary = item.Summary;

                    summary.TotalDiscount += itemSummary.TotalDiscount;
                    summary.TotalPaid += itemSummary.TotalPaid;
                    summary.ItemsCount += itemSummary.ItemsCount;
                    summary.TotalAmount += itemSummary.TotalAmount;
                    summary.TotalPaidCard += itemSummary.TotalPaidCard;
                    summary.TotalPaidCash += itemSummary.TotalPaidCash;
                    summary.TotalPaidCheque += itemSummary.TotalPaidCheque;
                    summary.TotalAmountVat0 += itemSummary.TotalAmountVat0;
                    summary.TotalAmountVat10 += itemSummary.TotalAmountVat10;
                    summary.TotalAmountVat20 += itemSummary.TotalAmountVat20;
                    summary.TotalVat0 += itemSummary.TotalVat0;
                    summary.TotalVat10 += itemSummary.TotalVat10;
                    summary.TotalVat20 += itemSummary.TotalVat20;
                }
            }

            // Each rate is shown as TotalVat, then TotalAmount, with thousands separators and two
            // decimals in the current culture. For example, 1234.5 and 6172.5 give "1,234.50 /
            // 6,172.50" under an English culture.
            summary.Vat0Info = $"{summary.TotalVat0:#,0.00} / {summary.TotalAmountVat0:#,0.00}";
            summary.Vat10Info = $"{summary.TotalVat10:#,0.00} / {summary.TotalAmountVat10:#,0.00}";
            summary.Vat20Info = $"{summary.TotalVat20:#,0.00} / {summary.TotalAmountVat20:#,0.00}";

            if (version != this.filterVersion)
            {
                return;
            }

            this.Summary = summary;

            // A new collection replaces the old one, and the first result becomes the selection,
            // which starts detail loading. An empty result sets the selection to null.
            this.SearchResults = new ObservableCollection<InvoiceInfoWithSummary>(result);
            this.SelectedInvoice = this.SearchResults.FirstOrDefault();
        }

        /// <summary>
        /// Only invoices with a response id are sent. The data service prints or downloads the A4
        /// document by invoice id, and the notification names the configured A4 printer.
        /// </summary>
        private async Task OnPrintA4Async(bool downloadOnly)
        {
            if (this.SelectedInvoice == null || this.SelectedInvoice.Invoice.InvoiceResponseId == null)
            {
                return;
            }

            await this.esirInvoicesDataService.PrintAsync(this.SelectedInvoice.Invoice.Id, downloadOnly, appContext.CancellationToken).ConfigureAwait(true);

            var title = localizationService.GetLocalizedText("DOCUMENTS_PRINT_A4_TITLE");
            var message = localizationService.GetLocalizedText("DOCUMENTS_PRINT_A4_MESSAGE");
            if (downloadOnly)
            {
                title = localizationService.GetLocalizedText("DOCUMENTS_DOWNLOAD_A4_TITLE");
                message = localizationService.GetLocalizedText("DOCUMENTS_DOWNLOAD_A4_MESSAGE");
            }

            // Missing tenant or settings throws, because the message needs the printer name from
            // the default settings.
            var tenantId = this.appContext.TenantId ?? throw new NeverShouldHappenException();
            var settings = await this.esirSettingsRepository.GetDefaultAsync(
                               tenantId,
                               this.appContext.CancellationToken).ConfigureAwait(true) ??
                           throw new NeverShouldHappenException();

            message = string.Format(message, settings.PrinterA4);

            this.notificationService.NotifyAsync(title, message, PredefinedNotificationType.INFORMATION, null, null, TimeSpan.FromSeconds(10), false);
        }

        /// <summary>
        /// Reprints from the stored response found by the invoice's response id and partition key.
        /// Throws when that response is missing instead of printing nothing.
        /// </summary>
        private async Task OnPrintAsync()
        {
            if (this.SelectedInvoice == null || this.SelectedInvoice.Invoice.InvoiceResponseId == null)
            {
                return;
            }

            var invoiceResponse = await this.invoiceResponseRepository.GetAsync(
                    this.SelectedInvoice.Invoice.InvoiceResponseId.Value,
                    this.SelectedInvoice.Invoice.PartitionKey,
                    this.appContext.CancellationToken).ConfigureAwait(true) ??
                throw new InvalidOperationException(
                    $"No response found for:{this.SelectedInvoice.Invoice.InvoiceResponseId.Value}, PK:{this.SelectedInvoice.Invoice.PartitionKey}");

            await this.printingService.PrintAsync(invoiceResponse, this.appContext.CancellationToken).ConfigureAwait(true);
        }

        /// <summary>
        /// The 'all' entry with the UNDEFINED id comes first, so Localize's First() selects it and
        /// FilterAsync applies no type filter.
        /// </summary>
        private void InitInvoiceTypes()
        {
            this.InvoiceTypes = new ObservableCollection<InvoiceType>
            {
                new InvoiceType { Id = PredefinedEsirInvoiceType.UNDEFINED, Text = this.localizationService.GetLocalizedText("DOCUMENTS_FILTERS_DOC_TYPE_ALL") },
                new InvoiceType { Id = PredefinedEsirInvoiceType.NORMAL, Text = this.localizationService.GetLocalizedText("INVOICE_TYPE_NORMAL") },
                new InvoiceType { Id = PredefinedEsirInvoiceType.ADVANCE, Text = this.localizationService.GetLocalizedText("INVOICE_TYPE_ADVANCE") },
                new InvoiceType { Id = PredefinedEsirInvoiceType.PROFORMA, Text = this.localizationService.GetLocalizedText("INVOICE_TYPE_PROFORMA") },
                new InvoiceType { Id = PredefinedEsirInvoiceType.TRAINING, Text = this.localizationService.GetLocalizedText("INVOICE_TYPE_TRAINING") },
                new InvoiceType { Id = PredefinedEsirInvoiceType.COPY, Text = this.localizationService.GetLocalizedText("INVOICE_TYPE_COPY") }
            };
        }

        /// <summary>
        /// As with invoice types, the UNDEFINED 'all' entry is first and means no transaction-type
        /// filter.
        /// </summary>
        private void InitTransactionTypes()
        {
            this.TransactionTypes = new ObservableCollection<TransactionType>
            {
                new TransactionType { Id = PredefinedTransactionType.UNDEFINED, Text = this.localizationService.GetLocalizedText("DOCUMENTS_FILTERS_TRANS_TYPE_ALL") },
                new TransactionType { Id = PredefinedTransactionType.SALE, Text = this.localizationService.GetLocalizedText("TRANSACTION_TYPE_SALE") },
                new TransactionType { Id = PredefinedTransactionType.REFUND, Text = this.localizationService.GetLocalizedText("TRANSACTION_TYPE_REFUND") },
            };
        }

        /// <summary>
        /// Queued at background priority on the UI dispatcher, so it runs after the caller returns
        /// and after pending higher-priority work. Refilling the existing collection in place keeps
        /// the bindings to Cashiers attached.
        /// </summary>
        private void InitCashiers()
        {
            App.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                this.cashiers.Clear();

                // The placeholder has only a localized Name and always stays first in the list.
                this.cashiers.Add(new Cashier { Name = this.localizationService.GetLocalizedText("DOCUMENTS_FILTERS_CASHIERS_ALL") });

                foreach (var cashier in this.appContext.Cashiers)
                {
                    this.cashiers.Add(cashier);
                }
            }));
        }

        /// <summary>
        /// Totals the selected invoice's items. Each line counts quantity × (unit price − unit
        /// discount); for example, 2 × (10 − 1) = 18 goes into TotalAmount and into each rate whose
        /// tax label the item carries, and TotalDiscount gets 1 × 2 = 2.
        /// </summary>
        private InvoiceSummaryInfo GetInvoiceSummaryInfo()
        {
            var isDevelopment = AppContext.Current.IsDevelopmentVsdc == true;
            var isVatCompany = AppContext.Current.IsVatCompany;

            // The zero-rate label depends on development mode and on whether the company is VAT
            // registered. The low and regular labels depend only on development mode.
            var zeroTaxId = PredefinedProductTaxExtensions.GetLabel(PredefinedProductTaxExtensions.GetNoTaxId(isDevelopment, isVatCompany));
            var lowTaxId = PredefinedProductTaxExtensions.GetLabel(PredefinedProductTaxExtensions.GetLowTaxId(isDevelopment));
            var regularTaxId = PredefinedProductTaxExtensions.GetLabel(PredefinedProductTaxExtensions.GetRegularTaxId(isDevelopment));

            // TotalPaid sums the invoice's payment amounts and is zero when nothing is selected.
            // ItemsCount counts item lines, not quantities.
            var info = new InvoiceSummaryInfo
            {
                ItemsCount = this.SelectedInvoiceItems.Count,
                TotalAmount = this.SelectedInvoiceItems.Sum(p => p.Quantity * (p.UnitPrice - p.UnitDiscount)),
                TotalVat0 = this.SelectedInvoiceItems.Where(p => p.Labels.Contains(zeroTaxId)).Sum(p => p.Quantity * (p.UnitPrice - p.UnitDiscount)),
                TotalVat10 = this.SelectedInvoiceItems.Where(p => p.Labels.Contains(lowTaxId)).Sum(p => p.Quantity * (p.UnitPrice - p.UnitDiscount)),
                TotalVat20 = this.SelectedInvoiceItems.Where(p => p.Labels.Contains(regularTaxId)).Sum(p => p.Quantity * (p.UnitPrice - p.UnitDiscount)),
                TotalPaid = this.SelectedInvoice?.Invoice.Payments.Sum(p => p.Amount) ?? decimal.Zero,
                TotalDiscount = this.SelectedInvoiceItems.Sum(p => p.UnitDiscount * p.Quantity)
            };

            return info;
        }
    }
}
