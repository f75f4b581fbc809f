/*
 * Drives the checkout screen: it totals the current invoice's items into a bill amount, offers up
 * to five quick cash amounts, and tracks how much has been paid by cash and by six non-cash
 * methods. Every change to a paid amount raises PropertyChanged, which the constructor routes to
 * CalculateChange so that the change, CanFinish and section visibility stay current. InitAsync
 * must run before payment, and again whenever the tenant changes, because it builds the quick-pay
 * and non-cash commands and sets Amount. OnFinishAsync turns the paid amounts into invoice
 * payments, stores the invoice, sends it through the pfr data service, links any referenced
 * invoice, starts a new current invoice, prints, and navigates away.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Velvetro.Esir;
using Velvetro.Esir.Enums;
using Velvetro.Esir.Invoices;
using Velvetro.Framework.Exceptions;
using Velvetro.Selmero.POS.Data.Pfr;
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Exceptions;
using Velvetro.Selmero.POS.Fx;
using Velvetro.Selmero.POS.Services;
using Velvetro.Selmero.POS.Services.Printer;

namespace Velvetro.Selmero.POS.ViewModels.Sales;

/// <summary>
/// View model bound by the payment page; it keeps no per-sale state of its own besides the amounts
/// and selections below, while the invoice itself lives in appContext.
/// </summary>
public class PaymentPageModel : BindableObject, IInitializableView
{
    /// <summary>
    /// Shared application context taken from AppContext.Current; it supplies the tenant, the
    /// current invoice, the cancellation token and the pfr host, and it receives the Lpfr status on
    /// failure.
    /// </summary>
    private readonly AppContext appContext;
    private readonly IInvoiceCreationService invoiceCreationService;

    private readonly IEsirSettingsRepository settingsRepository;

    private readonly IEsirInvoiceItemRepository invoiceItemsRepository;
    private readonly IEsirInvoiceRepository invoiceRepository;
    private readonly IEsirInvoiceResponseRepository invoiceResponseRepository;

    private readonly INavigationService navigationService;
    private readonly IPfrDataService pfrDataService;
    private readonly IPrintingService printingService;

    /// <summary>
    /// Bill total in two decimals, computed from the invoice items by SetPaymentAmountsAsync; every
    /// remainder and change calculation is measured against it.
    /// </summary>
    private decimal amount;
    private string? amountEight;
    private string? amountFive;
    private string? amountFour;
    private string? amountNine;
    private string? amountOne;
    private string? amountSeven;
    private string? amountSix;
    private string? amountThree;
    private string? amountTwo;
    private ICommand? back;
    private bool canFinish;
    private decimal cardPayedAmount;
    private decimal cashPayedAmount;
    private decimal changeAmount;
    private decimal chequePayedAmount;
    private string? exactAmount;
    private ICommand? finish;
    private decimal instantPaymentPayedAmount;
    private ICommand? keyShortcutCommand;
    private decimal otherPaymentPayedAmount;
    private ICommand? payCard;
    private ICommand? payCheque;
    private ICommand? payCustom;
    private ICommand? payEight;
    private ICommand? payExact;
    private ICommand? payFive;
    private ICommand? payFour;
    private ICommand? payInstant;
    private ICommand? payNine;
    private ICommand? payOne;
    private ICommand? payOther;
    private ICommand? paySeven;
    private ICommand? paySix;
    private ICommand? payThree;
    private ICommand? payTwo;
    private ICommand? payVoucher;
    private ICommand? payWireTransfer;
    private bool selectedCardPayment;
    private bool selectedChequePayment;
    private bool selectedInstantPayment;
    private bool selectedOtherPayment;
    /// <summary>
    /// Index of the selected cash button: 0 for exact, 1 to 9 for the quick amounts, 99 for the
    /// custom remainder and -1 once a selection is cleared.
    /// </summary>
    private int? selectedPayIndex;
    private bool selectedVoucherPayment;
    private bool selectedWireTransferPayment;
    private decimal voucherPayedAmount;
    private decimal wireTransferPayedAmount;
    private bool showAllPaymentMethods;
    private bool showCashPaymentsSection;
    /// <summary>
    /// Starts as true so the alternative payment methods are visible before the first
    /// CalculateChange runs.
    /// </summary>
    private bool showAlternativePaymentsSection = true;

    public PaymentPageModel(IPfrDataService pfrDataService, INavigationService navigationService,
        IPrintingService printingService, IInvoiceCreationService invoiceCreationService,
        IEsirSettingsRepository settingsRepository, IEsirInvoiceRepository invoiceRepository,
        IEsirInvoiceItemRepository invoiceItemsRepository, IEsirInvoiceResponseRepository invoiceResponseRepository)
    {
        this.appContext = AppContext.Current;
        this.pfrDataService = pfrDataService;
        this.navigationService = navigationService;
        this.printingService = printingService;
        this.invoiceCreationService = invoiceCreationService;
        this.settingsRepository = settingsRepository;
        this.invoiceRepository = invoiceRepository;
        this.invoiceItemsRepository = invoiceItemsRepository;
        this.invoiceResponseRepository = invoiceResponseRepository;

        // The async lambda awaits OnFinishAsync inside the command; a failure other than
        // PfrStatusException is not caught here.
        this.Finish = new RelayCommand(async _ => { await this.OnFinishAsync(); });
        this.Back = new RelayCommand(_ => { this.navigationService.GoBack(); });
        this.KeyShortcutCommand = new RelayCommand(this.OnKeyShortcut);
        // A tenant switch reloads settings and recomputes the bill; InitAsync returns early when
        // the new tenant id is null.
        this.appContext.PropertyChanged += async (_, ea) =>
        {
            if (ea.PropertyName == nameof(AppContext.TenantId)) await this.InitAsync();
        };
        // All seven paid-amount properties feed the same recalculation, so assigning any of them
        // updates ChangeAmount and CanFinish at once; the setters return before raising when the
        // value is unchanged, so no recalculation happens then.
        this.PropertyChanged += (_, args) =>
        {
            switch (args.PropertyName)
            {
                case nameof(CashPayedAmount):
                case nameof(CardPayedAmount):
                case nameof(ChequePayedAmount):
                case nameof(VoucherPayedAmount):
                case nameof(WireTransferPayedAmount):
                case nameof(InstantPaymentPayedAmount):
                case nameof(OtherPaymentPayedAmount):
                    this.CalculateChange();
                    break;
            }
        };
    }

    public ICommand KeyShortcutCommand
    {
        get => this.keyShortcutCommand!;
        set
        {
            if (ReferenceEquals(this.keyShortcutCommand, value)) return;
            this.keyShortcutCommand = value;
            this.OnPropertyChanged(nameof(this.KeyShortcutCommand));
        }
    }


    public ICommand? Back
    {
        get => this.back;
        set
        {
            if (ReferenceEquals(this.back, value)) return;
            this.back = value;
            this.OnPropertyChanged(nameof(this.Back));
        }
    }

    /// <summary>
    /// Cash part of the payment, set by OnCashPay; it is the only amount that can exceed the bill
    /// on purpose, which is how change arises.
    /// </summary>
    public decimal CashPayedAmount
    {
        get => this.cashPayedAmount;
        set
        {
            if (this.cashPayedAmount == value) return;
            this.cashPayedAmount = value;
            this.OnPropertyChanged(nameof(this.CashPayedAmount));
        }
    }

    public decimal CardPayedAmount
    {
        get => this.cardPayedAmount;
        set
        {
            if (this.cardPayedAmount == value) return;
            this.cardPayedAmount = value;
            this.OnPropertyChanged(nameof(this.CardPayedAmount));
        }
    }

    public decimal ChequePayedAmount
    {
        get => this.chequePayedAmount;
        set
        {
            if (this.chequePayedAmount == value) return;
            this.chequePayedAmount = value;
            this.OnPropertyChanged(nameof(this.ChequePayedAmount));
        }
    }
    public decimal VoucherPayedAmount
    {
        get => this.voucherPayedAmount;
        set
        {
            if (this.voucherPayedAmount == value) return;
            this.voucherPayedAmount = value;
            this.OnPropertyChanged(nameof(this.VoucherPayedAmount));
        }
    }

    public decimal WireTransferPayedAmount
    {
        get => this.wireTransferPayedAmount;
        set
        {
            if (this.wireTransferPayedAmount == value) return;
            this.wireTransferPayedAmount = value;
            this.OnPropertyChanged(nameof(this.WireTransferPayedAmount));
        }
    }
    public decimal InstantPaymentPayedAmount
    {
        get => this.instantPaymentPayedAmount;
        set
        {
            if (this.instantPaymentPayedAmount == value) return;
            this.instantPaymentPayedAmount = value;
            this.OnPropertyChanged(nameof(this.InstantPaymentPayedAmount));
        }
    }
    public decimal OtherPaymentPayedAmount
    {
        get => this.otherPaymentPayedAmount;
        set
        {
            if (this.otherPaymentPayedAmount == value) return;
            this.otherPaymentPayedAmount = value;
            this.OnPropertyChanged(nameof(this.OtherPaymentPayedAmount));
        }
    }
    /// <summary>
    /// Unlike the other amount setters this one raises PropertyChanged even when the value is
    /// unchanged.
    /// </summary>
    public decimal Amount
    {
        get => this.amount;
        set
        {
            this.amount = value;
            this.OnPropertyChanged(nameof(this.Amount));
        }
    }

    public ICommand? PayExact
    {
        get => this.payExact;
        set
        {
            this.payExact = value;
            this.OnPropertyChanged(nameof(this.PayExact));
        }
    }

    /// <summary>
    /// PayOne to PayNine hold the quick cash commands built by SetPaymentAmountsAsync; a slot stays
    /// null when its amount is not offered for the current bill.
    /// </summary>
    public ICommand? PayOne
    {
        get => this.payOne;
        set
        {
            this.payOne = value;
            this.OnPropertyChanged(nameof(this.PayOne));
        }
    }

    public ICommand? PayTwo
    {
        get => this.payTwo;
        set
        {
            this.payTwo = value;
            this.OnPropertyChanged(nameof(this.PayTwo));
        }
    }

    public ICommand? PayThree
    {
        get => this.payThree;
        set
        {
            this.payThree = value;
            this.OnPropertyChanged(nameof(this.PayThree));
        }
    }

    public ICommand? PayFour
    {
        get => this.payFour;
        set
        {
            this.payFour = value;
            this.OnPropertyChanged(nameof(this.PayFour));
        }
    }

    public ICommand? PayFive
    {
        get => this.payFive;
        set
        {
            this.payFive = value;
            this.OnPropertyChanged(nameof(this.PayFive));
        }
    }

    public ICommand? PaySix
    {
        get => this.paySix;
        set
        {
            this.paySix = value;
            this.OnPropertyChanged(nameof(this.PaySix));
        }
    }

    public ICommand? PaySeven
    {
        get => this.paySeven;
        set
        {
            this.paySeven = value;
            this.OnPropertyChanged(nameof(this.PaySeven));
        }
    }

    public ICommand? PayEight
    {
        get => this.payEight;
        set
        {
            if (ReferenceEquals(this.payEight, value)) return;
            this.payEight = value;
            this.OnPropertyChanged(nameof(this.PayEight));
        }
    }

    public ICommand? PayNine
    {
        get => this.payNine;
        set
        {
            if (ReferenceEquals(this.payNine, value)) return;
            this.payNine = value;
            this.OnPropertyChanged(nameof(this.PayNine));
        }
    }

    public ICommand? PayCard
    {
        get => this.payCard;
        set
        {
            if (ReferenceEquals(this.payCard, value)) return;
            this.payCard = value;
            this.OnPropertyChanged(nameof(this.PayCard));
        }
    }

    public ICommand? PayCheque
    {
        get => this.payCheque;
        set
        {
            if (ReferenceEquals(this.payCheque, value)) return;
            this.payCheque = value;
            this.OnPropertyChanged(nameof(this.PayCheque));
        }
    }
    public ICommand? PayVoucher
    {
        get => this.payVoucher;
        set
        {
            if (ReferenceEquals(this.payVoucher, value)) return;
            this.payVoucher = value;
            this.OnPropertyChanged(nameof(this.PayVoucher));
        }
    }

    public ICommand? PayWireTransfer
    {
        get => this.payWireTransfer;
        set
        {
            if (ReferenceEquals(this.payWireTransfer, value)) return;
            this.payWireTransfer = value;
            this.OnPropertyChanged(nameof(this.PayWireTransfer));
        }
    }
    public ICommand? PayCustom
    {
        get => this.payCustom;
        set
        {
            if (ReferenceEquals(this.payCustom, value)) return;
            this.payCustom = value;
            this.OnPropertyChanged(nameof(this.PayCustom));
        }
    }

    public ICommand? PayInstant
    {
        get => this.payInstant;
        set
        {
            if (ReferenceEquals(this.payInstant, value)) return;
            this.payInstant = value;
            this.OnPropertyChanged(nameof(this.PayInstant));
        }
    }
    public ICommand? PayOther
    {
        get => this.payOther;
        set
        {
            if (ReferenceEquals(this.payOther, value)) return;
            this.payOther = value;
            this.OnPropertyChanged(nameof(this.PayOther));
        }
    }
    /// <summary>
    /// Label text for the exact-amount button: the bill total followed by the literal suffix.
    /// </summary>
    public string? ExactAmount
    {
        get => this.exactAmount;
        set
        {
            if (this.exactAmount == value) return;
            this.exactAmount = value;
            this.OnPropertyChanged(nameof(this.ExactAmount));
        }
    }

    /// <summary>
    /// AmountOne to AmountNine are the labels of the matching PayOne to PayNine commands, written
    /// at the same time as the commands.
    /// </summary>
    public string? AmountOne
    {
        get => this.amountOne;
        set
        {
            if (this.amountOne == value) return;
            this.amountOne = value;
            this.OnPropertyChanged(nameof(this.AmountOne));
        }
    }

    public string? AmountTwo
    {
        get => this.amountTwo;
        set
        {
            if (this.amountTwo == value) return;
            this.amountTwo = value;
            this.OnPropertyChanged(nameof(this.AmountTwo));
        }
    }

    public string? AmountThree
    {
        get => this.amountThree;
        set
        {
            if (this.amountThree == value) return;
            this.amountThree = value;
            this.OnPropertyChanged(nameof(this.AmountThree));
        }
    }

    public string? AmountFour
    {
        get => this.amountFour;
        set
        {
            if (this.amountFour == value) return;
            this.amountFour = value;
            this.OnPropertyChanged(nameof(this.AmountFour));
        }
    }

    public string? AmountFive
    {
        get => this.amountFive;
        set
        {
            if (this.amountFive == value) return;
            this.amountFive = value;
            this.OnPropertyChanged(nameof(this.AmountFive));
        }
    }

    public string? AmountSix
    {
        get => this.amountSix;
        set
        {
            if (this.amountSix == value) return;
            this.amountSix = value;
            this.OnPropertyChanged(nameof(this.AmountSix));
        }
    }

    public string? AmountSeven
    {
        get => this.amountSeven;
        set
        {
            if (this.amountSeven == value) return;
            this.amountSeven = value;
            this.OnPropertyChanged(nameof(this.AmountSeven));
        }
    }

    public string? AmountEight
    {
        get => this.amountEight;
        set
        {
            if (this.amountEight == value) return;
            this.amountEight = value;
            this.OnPropertyChanged(nameof(this.AmountEight));
        }
    }

    public string? AmountNine
    {
        get => this.amountNine;
        set
        {
            if (this.amountNine == value) return;
            this.amountNine = value;
            this.OnPropertyChanged(nameof(this.AmountNine));
        }
    }

    /// <summary>
    /// Total paid minus the bill, rounded to two decimals; a negative value means money is still
    /// owed.
    /// </summary>
    public decimal ChangeAmount
    {
        get => this.changeAmount;
        set
        {
            if (this.changeAmount == value) return;
            this.changeAmount = value;
            this.OnPropertyChanged(nameof(this.ChangeAmount));
        }
    }

    public int? SelectedPayIndex
    {
        get => this.selectedPayIndex;
        set
        {
            this.selectedPayIndex = value;
            this.OnPropertyChanged(nameof(this.SelectedPayIndex));
        }
    }

    public ICommand? Finish
    {
        get => this.finish;
        set
        {
            this.finish = value;
            this.OnPropertyChanged(nameof(this.Finish));
        }
    }
    /// <summary>
    /// True once the total paid reaches the bill; CalculateChange sets it and OnFinishAsync clears
    /// it before sending.
    /// </summary>
    public bool CanFinish
    {
        get => this.canFinish;
        set
        {
            if (this.canFinish == value) return;
            this.canFinish = value;
            this.OnPropertyChanged(nameof(this.CanFinish));
        }
    }
    /// <summary>
    /// The Selected*Payment flags make each non-cash button a toggle: the first press fills in the
    /// remainder, the second press clears that method's amount.
    /// </summary>
    public bool SelectedCardPayment
    {
        get => this.selectedCardPayment;
        set
        {
            if (this.selectedCardPayment == value) return;
            this.selectedCardPayment = value;
            this.OnPropertyChanged(nameof(this.SelectedCardPayment));
        }
    }
    public bool SelectedChequePayment
    {
        get => this.selectedChequePayment;
        set
        {
            if (this.selectedChequePayment == value) return;
            this.selectedChequePayment = value;
            this.OnPropertyChanged(nameof(this.SelectedChequePayment));
        }
    }

    public bool SelectedVoucherPayment
    {
        get => this.selectedVoucherPayment;
        set
        {
            if (this.selectedVoucherPayment == value) return;
            this.selectedVoucherPayment = value;
            this.OnPropertyChanged(nameof(this.SelectedVoucherPayment));
        }
    }
    public bool SelectedWireTransferPayment
    {
        get => this.selectedWireTransferPayment;
        set
        {
            if (this.selectedWireTransferPayment == value) return;
            this.selectedWireTransferPayment = value;
            this.OnPropertyChanged(nameof(this.SelectedWireTransferPayment));
        }
    }

    public bool SelectedInstantPayment
    {
        get => this.selectedInstantPayment;
        set
        {
            if (this.selectedInstantPayment == value) return;
            this.selectedInstantPayment = value;
            this.OnPropertyChanged(nameof(this.SelectedInstantPayment));
        }
    }
    public bool SelectedOtherPayment
    {
        get => this.selectedOtherPayment;
        set
        {
            if (this.selectedOtherPayment == value) return;
            this.selectedOtherPayment = value;
            this.OnPropertyChanged(nameof(this.SelectedOtherPayment));
        }
    }

   
    /// <summary>
    /// Controls whether the non-cash buttons are shown; CalculateChange sets it from the cash and
    /// non-cash totals.
    /// </summary>
    public bool ShowAlternativePaymentsSection
    {
        get => this.showAlternativePaymentsSection;
        set
        {
            if (this.showAlternativePaymentsSection == value) return;
            this.showAlternativePaymentsSection = value;
            this.OnPropertyChanged(nameof(this.ShowAlternativePaymentsSection));
        }
    }

    /// <summary>
    /// Set from the tenant's default settings as the inverse of RestrictedPaymentTypes.
    /// </summary>
    public bool ShowAllPaymentMethods
    {
        get=> this.showAllPaymentMethods;
        set
        {
            if (this.showAllPaymentMethods == value) return;
            this.showAllPaymentMethods = value;
            this.OnPropertyChanged(nameof(this.ShowAllPaymentMethods));
        }
    }

    /// <summary>
    /// Controls whether the cash buttons are shown; CalculateChange sets it from the cash and
    /// non-cash totals.
    /// </summary>
    public bool ShowCashPaymentsSection
    {
        get=>this.showCashPaymentsSection;
        set
        {
            if (this.showCashPaymentsSection == value) return;
            this.showCashPaymentsSection = value;
            this.OnPropertyChanged(nameof(this.ShowCashPaymentsSection));
        }
    }

    /// <summary>
    /// Loads the tenant's default settings, rebuilds the bill amount and commands, then
    /// recalculates change so the screen reflects any amounts already entered.
    /// </summary>
    public async Task InitAsync()
    {
        // Without a tenant there are no settings to read, so nothing is initialised and the
        // commands keep whatever they held before.
        if(appContext.TenantId is null) return;
        var entity = await settingsRepository.GetDefaultAsync(appContext.TenantId.Value,appContext.CancellationToken);
        // A tenant is expected to always have default settings, so a missing entity is treated as
        // an impossible state.
        if(entity is null) throw new NeverShouldHappenException();
        this.ShowAllPaymentMethods = !entity.RestrictedPaymentTypes;
        // Must come before CalculateChange, which compares the paid amounts against the Amount set
        // here.
        await this.SetPaymentAmountsAsync();
        this.CalculateChange();
    }

    /// <summary>
    /// Completes the sale. It requires a tenant, a pfr host and a current invoice, throwing
    /// InvalidOperationException or NeverShouldHappenException when one of them is missing, before
    /// anything is changed.
    /// </summary>
    public async Task OnFinishAsync()
    {
        if (!this.appContext.TenantId.HasValue)
            throw new InvalidOperationException("No tenant id value in ctx");

        var host = this.appContext.GetPfrHost();
        if (host is null) throw new InvalidOperationException("No lpfr host in ctx");

        var invoice = this.appContext.CurrentInvoice;
        if (invoice is null) throw new NeverShouldHappenException("Current invoice should be defined here");

        // Cleared before any awaited work; it becomes true again only through CalculateChange when
        // a paid amount changes.
        this.CanFinish = false;
        // A proforma sale gets the moment of finishing as its issue time, in UTC.
        if (invoice.EsirInvoiceType == PredefinedEsirInvoiceType.PROFORMA &&
            invoice.TransactionType == PredefinedTransactionType.SALE)
            invoice.DateAndTimeOfIssue = DateTime.UtcNow;

        // Payments are rebuilt from scratch on every call, so finishing again after a failed send
        // replaces the earlier list instead of adding to it.
        invoice.Payments = new();
        // Each method with a positive amount becomes one payment, in the order cash, card, cheque,
        // wire transfer, voucher, instant and other; zero amounts are left out.
        if (this.CashPayedAmount > 0)
        {
            var payment = new InvoicePayment
            {
                Amount = this.CashPayedAmount,
                PaymentType = PredefinedEsirPaymentType.CASH
            };
            invoice.Payments.Add(payment);
        }

        if (this.CardPayedAmount > 0)
        {
            var payment = new InvoicePayment
            {
                Amount = this.CardPayedAmount,
                PaymentType = PredefinedEsirPaymentType.CARD
            };
            invoice.Payments.Add(payment);
        }

        if (this.ChequePayedAmount > 0)
        {
            var payment = new InvoicePayment
            {
                Amount = this.ChequePayedAmount,
                PaymentType = PredefinedEsirPaymentType.CHECK
            };
            invoice.Payments.Add(payment);
        }
        if (this.WireTransferPayedAmount > 0)
        {
            var payment = new InvoicePayment
            {
                Amount = this.WireTransferPayedAmount,
                PaymentType = PredefinedEsirPaymentType.WIRE_TRANSFER
            };
            invoice.Payments.Add(payment);
        }

        if (this.VoucherPayedAmount > 0)
        {
            var payment = new InvoicePayment
            {
                Amount = this.VoucherPayedAmount,
                PaymentType = PredefinedEsirPaymentType.VOUCHER
            };
            invoice.Payments.Add(payment);
        }

        if (this.InstantPaymentPayedAmount > 0)
        {
            // Instant payments are recorded under the MobileMoney payment type.
            var payment = new InvoicePayment
            {
                Amount = this.InstantPaymentPayedAmount,
                PaymentType = PredefinedEsirPaymentType.MOBILE_MONEY
            };
            invoice.Payments.Add(payment);
        }
        if (this.OtherPaymentPayedAmount > 0)
        {
            var payment = new InvoicePayment
            {
                Amount = this.OtherPaymentPayedAmount,
                PaymentType = PredefinedEsirPaymentType.OTHER
            };
            invoice.Payments.Add(payment);
        }
        // Stores the invoice with its payments before the send, so they are saved even if the pfr
        // call fails.
        await this.invoiceRepository.AddOrUpdateAsync(invoice, this.appContext.CancellationToken);

        // Items are read back from the repository by invoice id and partition key, the same way
        // SetPaymentAmountsAsync loads them.
        var items = await this.invoiceItemsRepository.GetAllAsync(invoice.Id, invoice.PartitionKey, this.appContext.CancellationToken);
        foreach (var item in items)
        {
            // Unit prices are rounded to four decimals on these loaded items before they go into
            // the request.
            item.UnitPrice = Math.Round(item.UnitPrice, 4);
        }

        // Builds the request data from the invoice and the rounded items; its Request is later
        // copied onto the invoice.
        var original = InvoiceInfo.Create(invoice, items);

        try
        {
            // Sends the invoice through the pfr data service using the context's host and tenant;
            // a PfrStatusException from here skips all the later steps.
            var invoiceResponse =
                await this.pfrDataService.CreateInvoiceAsync(original, host,
                    this.appContext.TenantId.Value, this.appContext.CancellationToken);

            // A null response is treated as a failure; this InvalidOperationException is not
            // caught by the handler below.
            if (invoiceResponse is null)
                throw new InvalidOperationException(
                    $"No invoice response received for invoice with id:{invoice.Id}");

            // The response is stored first so its Id can be linked to the invoice in the next
            // save.
            await this.invoiceResponseRepository.AddOrUpdateAsync(invoiceResponse,
                this.appContext.CancellationToken);

            var paid = invoice.Payments.Sum(p => p.Amount);
            // Change is measured against the total returned in the response, not against Amount;
            // for example, paying 1300 on a total of 1234.50 gives 65.50.
            var change = paid - invoiceResponse.TotalAmount;
            // A total above the amount paid gives no negative change; the change is clamped to
            // zero.
            if (change < 0) change = 0;

            invoice.ChangeAmount = change;

            // Copies the sent request, the returned invoice number and the response id onto the
            // invoice and saves it again.
            invoice.Request = original.Request;
            invoice.PfrNumber = invoiceResponse.InvoiceNumber;
            invoice.InvoiceResponseId = invoiceResponse.Id;
            await this.invoiceRepository.AddOrUpdateAsync(invoice, this.appContext.CancellationToken);

            // When this invoice refers to another document, the invoice with that pfr number in
            // the same partition is given a back link to this invoice.
            if (!string.IsNullOrWhiteSpace(invoice.ReferentDocumentNumber))
            {
                var referencingInvoice =
                    await this.invoiceRepository.GetByPfrNumberAsync(invoice.ReferentDocumentNumber,
                        invoice.PartitionKey,
                        this.appContext.CancellationToken);
                // A referenced number that matches no stored invoice is skipped without error.
                if (referencingInvoice is not null)
                {
                    referencingInvoice.ReferringInvoiceId = invoice.Id;
                    await this.invoiceRepository.AddOrUpdateAsync(referencingInvoice,
                        this.appContext.CancellationToken);
                }
            }

            // A new current invoice is started before printing, so a failure while printing leaves
            // this sale already stored and a fresh invoice in place.
            await this.invoiceCreationService.NewCurrentInvoiceAsync(this.appContext);

            // Prints from the pfr response, then opens the invoice screen with a new sale.
            await this.printingService.PrintAsync(invoiceResponse, this.appContext.CancellationToken);
            this.navigationService.Navigate(PredefinedNavigationDestination.POS, true);
        }
        catch (PfrStatusException pex)
        {
            // Records the processor status in the shared context, tagged with this class name; the
            // user stays on this screen and the payment amounts are kept.
            this.appContext.LpfrStatus = pex.Status;
            this.appContext.LpfrStatus.Tag = nameof(PaymentPageModel);
        }
    }

    /// <summary>
    /// Computes the bill total and prepares every payment command. The cash quick amounts are
    /// rounded up from the bill at growing steps: the next whole unit, the next ten, the next
    /// hundred, then hundred-based offsets, and finally fixed 2000 and 5000. Each amount is offered
    /// only when it is above the previously offered one, so the labels rise strictly.
    /// </summary>
    private async Task SetPaymentAmountsAsync()
    {
        var invoice = this.appContext.CurrentInvoice;
        if (invoice is null) throw new NeverShouldHappenException("Current invoice should be defined here");

        var items = await this.invoiceItemsRepository.GetAllAsync(invoice.Id, invoice.PartitionKey,
            this.appContext.CancellationToken);

        // Bill total as the sum of (unit price minus unit discount) times quantity, rounded to two
        // decimals; for example, 2 × (100 − 10) + 1 × 54.50 = 234.50.
        this.Amount = Math.Round(items.Sum(p => (p.UnitPrice - p.UnitDiscount) * p.Quantity), 2);


        // The exact label is written whether or not the exact command is created.
        this.ExactAmount = $"{this.Amount} din";


        // Non-cash commands do not depend on the amount; each toggles its method and fills in
        // whatever is still owed.
        this.PayCard = new RelayCommand(_ => { this.OnCardPay(); });
        this.PayCheque = new RelayCommand(_ => { this.OnChequePay(); });
        this.PayWireTransfer = new RelayCommand(_ => { this.OnWireTransferPay(); });
        this.PayVoucher = new RelayCommand(_ => { this.OnVoucherPay(); });
        this.PayInstant = new RelayCommand(_ => { this.OnInstantPay(); });
        this.PayOther = new RelayCommand(_ => { this.OnOtherPay(); });

        // The custom button passes -1, which OnCashPay reads as the remaining unpaid amount, and
        // it uses selection index 99.
        this.PayCustom = new RelayCommand(_ => { this.OnCashPay(-1, 99); });
        // Quick amounts from an earlier bill are cleared before the new ones are offered.
        this.PayExact = null;
        this.PayOne = null;
        this.PayTwo = null;
        this.PayThree = null;
        this.PayFour = null;
        this.PayFive = null;
        this.PaySix = null;
        this.PaySeven = null;
        this.PayEight = null;
        this.PayNine = null;
        this.AmountOne = null;
        this.AmountTwo = null;
        this.AmountThree = null;
        this.AmountFour = null;
        this.AmountFive = null;
        this.AmountSix = null;
        this.AmountSeven = null;
        this.AmountEight = null;
        this.AmountNine = null;
        // offerCount counts the quick amounts offered so far; from PayFive on, the checks on
        // offerCount < 5 stop new offers once five are set.
        var offerCount = 0;
        // highestOffer holds the highest amount offered so far and starts at the bill, so every
        // offer must be strictly above the bill or the previous offer.
        var highestOffer = this.Amount;
        // A whole-number bill gets the exact-amount button; a bill with cents gets the next whole
        // amount instead, so only one of the two is ever created.
        if (this.Amount == Math.Floor(this.Amount))
        {
            offerCount++;
            this.PayExact = new RelayCommand(_ => { this.OnCashPay(this.Amount, 0); });
        }

        // thousandBase is the bill rounded down to a thousand, the base for the +100, +200, +500
        // and +1000 offers; for 1234.50 it is 1000.
        var thousandBase = Math.Floor(this.Amount / 1000) * 1000;
        // Rounds a bill with cents up to the next whole unit; for 1234.50 this offers 1235.
        if (Math.Floor(this.Amount) != this.Amount)
        {
            this.PayOne = new RelayCommand(_ => { this.OnCashPay(Math.Floor(this.Amount) + 1, 1); });
            this.AmountOne = $"{Math.Floor(this.Amount) + 1} din";
            offerCount++;
            highestOffer = Math.Floor(this.Amount) + 1;
        }

        // Next multiple of ten above the bill; for 1234.50, 1230 + 10 = 1240, which is above 1235,
        // so it is offered.
        var tenBase = Math.Floor(this.Amount / 10) * 10;
        if (tenBase < this.Amount)
        {
            var value = tenBase + 10;
            // A bill that is already a multiple of ten skips this step, because tenBase equals
            // the bill.
            if (value > highestOffer)
            {
                this.PayTwo = new RelayCommand(_ => { this.OnCashPay(value, 2); });
                this.AmountTwo = $"{value} din";
                highestOffer = value;
                offerCount++;
            }
        }

        // Next multiple of a hundred above the bill; for 1234.50, 1200 + 100 = 1300.
        var hundredBase = Math.Floor(this.Amount / 100) * 100;
        if (hundredBase < this.Amount)
        {
            var value = hundredBase + 100;
            if (value > highestOffer)
            {
                this.PayThree = new RelayCommand(_ => { this.OnCashPay(value, 3); });
                this.AmountThree = $"{value} din";
                highestOffer = value;
                offerCount++;
            }
        }

        // Offers the thousand base plus 100 only while the bill is below it; for 1234.50, 1100 is
        // not above the bill, so nothing is offered.
        if (this.Amount < thousandBase + 100)
        {
            var value = thousandBase + 100;
            if (value > highestOffer)
            {
                this.PayFour = new RelayCommand(_ => { this.OnCashPay(value, 4); });
                this.AmountFour = $"{value} din";
                highestOffer = value;
                offerCount++;
            }
        }

        // The thousand base plus 200 is offered only when the bill rounded down to hundreds is
        // under 500; for 150 the value 200 equals the previous offer of 200 and is skipped.
        if (this.Amount < thousandBase + 200 && hundredBase < 500)
        {
            var value = thousandBase + 200;
            if (value > highestOffer && offerCount < 5)
            {
                this.PayFive = new RelayCommand(_ => { this.OnCashPay(value, 5); });
                this.AmountFive = $"{value} din";
                highestOffer = value;
                offerCount++;
            }
        }

        // Thousand base plus 500; for 1234.50 this offers 1500, which is the fourth amount.
        if (this.Amount < thousandBase + 500)
        {
            var value = thousandBase + 500;
            if (value > highestOffer && offerCount < 5)
            {
                this.PaySix = new RelayCommand(_ => { this.OnCashPay(value, 6); });
                this.AmountSix = $"{value} din";
                highestOffer = value;
                offerCount++;
            }
        }

        if (this.Amount < 1000)
        {
            var value = thousandBase + 500;
            if (value > highestOffer && offerCount < 5)
            {
                this.PaySix = new RelayCommand(_ => { this.OnCashPay(value, 6); });
                this.AmountSix = $"{value} din";
                highestOffer = value;
                offerCount++;
            }
        }

        // Thousand base plus 1000; for 1234.50 this offers 2000, reaching five, so the 2000 and
        // 5000 steps below are skipped and the offers are 1235, 1240, 1300, 1500 and 2000.
        if (this.Amount < thousandBase + 1000)
        {
            var value = thousandBase + 1000;
            if (value > highestOffer && offerCount < 5)
            {
                this.PaySeven = new RelayCommand(_ => { this.OnCashPay(value, 7); });
                this.AmountSeven = $"{value} din";
                highestOffer = value;
                offerCount++;
            }
        }

        // Fixed 2000 for bills under 2000 while fewer than five are offered; for 350 the offers
        // become 350, 400, 500, 1000 and 2000.
        if (this.Amount < 2000 && hundredBase < 5000)
        {
            var value = 2000;
            if (value > highestOffer && offerCount < 5)
            {
                this.PayEight = new RelayCommand(_ => { this.OnCashPay(value, 8); });
                this.AmountEight = $"{value} din";
                highestOffer = value;
                offerCount++;
            }
        }

        // Fixed 5000 as the last offer when the bill is under 5000 and fewer than five amounts are
        // offered.
        if (this.Amount < 5000)
        {
            var value = 5000;
            if (value > highestOffer && offerCount < 5)
            {
                this.PayNine = new RelayCommand(_ => { this.OnCashPay(value, 9); });
                this.AmountNine = $"{value} din";
            }
        }
    }

    /// <summary>
    /// Handles every cash button. Pressing the selected button again clears the cash amount, while
    /// pressing another one replaces the cash amount instead of adding to it.
    /// </summary>
    private void OnCashPay(object? paymentAmount, int index)
    {
        // Clearing sets the index to -1, which no button uses, so the next press of any button
        // selects it.
        if (this.SelectedPayIndex == index)
        {
            this.SelectedPayIndex = -1;
            this.CashPayedAmount = 0;
        }
        else
        {
            this.SelectedPayIndex = index;
            // The amount arrives boxed, as a decimal or an int, and is read back through its text;
            // if parsing fails, the index is still selected but the cash amount keeps its old
            // value.
            if (decimal.TryParse(paymentAmount!.ToString(), out var parsedAmount))
            {
                // The custom request pays what is left after the non-cash payments, since it
                // replaces the current cash amount; for a 1000 bill with 600 on card this gives
                // 400.
                if (parsedAmount == -1)
                {
                    parsedAmount = this.Amount - this.GetTotalNonCashPaidAmount();
                    if (parsedAmount < 0) parsedAmount = 0;
                }

                this.CashPayedAmount = parsedAmount;
            }
        }
    }

    /// <summary>
    /// Runs after every paid-amount change and after InitAsync, keeping change, the finish
    /// permission and the two sections in step with the amounts.
    /// </summary>
    private void CalculateChange()
    {
        // For a bill of 1234.50 paid with 1300 cash, ChangeAmount is 65.50; with only 1000 paid it
        // is −234.50.
        this.ChangeAmount = Math.Round(this.GetTotalPaidAmount() - this.Amount, 2);

        // Finishing is allowed once payment covers the bill exactly or with change.
        this.CanFinish = this.ChangeAmount >= 0;

        // Cash buttons stay visible while cash is entered or the non-cash total is below the bill;
        // with the full bill on card and no cash, they are hidden.
        this.ShowCashPaymentsSection = this.CashPayedAmount > 0 || this.GetTotalNonCashPaidAmount() < Amount;
        // Non-cash buttons stay visible while cash is below the bill or any non-cash amount is
        // entered; a cash amount covering the bill hides them.
        this.ShowAlternativePaymentsSection = this.CashPayedAmount < Amount || this.GetTotalNonCashPaidAmount() > 0;

    }

    /// <summary>
    /// Bound to keyboard shortcuts; only F5 is handled, and it swaps between the payment and
    /// invoice screens.
    /// </summary>
    private void OnKeyShortcut(object? key)
    {
        if (key is null) return;
        
        // The key is compared in lower case, so both "F5" and "f5" match; on any other screen the
        // key does nothing.
        if (key.ToString()!.ToLowerInvariant() == "f5")
            switch (navigationService.CurrentDestination)
            {
                case PredefinedNavigationDestination.PAYMENT:
                    navigationService.Navigate(PredefinedNavigationDestination.POS, false);

                    break;
                case PredefinedNavigationDestination.POS:
                    navigationService.Navigate(PredefinedNavigationDestination.PAYMENT, false);
                    break;
            }
    }

    /// <summary>
    /// Toggles the card payment; selecting it fills in the remaining amount, and deselecting it
    /// sets the card amount to 0.
    /// </summary>
    private void OnCardPay()
    {
        if (this.SelectedCardPayment)
        {
            this.SelectedCardPayment = false;
            this.CardPayedAmount = 0;
        }
        else
        {
            this.SelectedCardPayment = true;

            // The remainder includes the current card amount, which is 0 whenever the card is not
            // selected; for a 1000 bill with 400 cash this gives 600.
            var remainingAmount = this.Amount - this.GetTotalPaidAmount();
            if (remainingAmount < 0) remainingAmount = 0;
            this.CardPayedAmount = remainingAmount;
        }
    }

    /// <summary>
    /// Same toggle as for card: selecting fills the unpaid remainder, floored at zero, and
    /// deselecting sets the cheque amount to 0.
    /// </summary>
    private void OnChequePay()
    {
        if (this.SelectedChequePayment)
        {
            this.SelectedChequePayment = false;
            this.ChequePayedAmount = 0;
        }
        else
        {
            this.SelectedChequePayment = true;
            var remainingAmount = this.Amount - this.GetTotalPaidAmount();
            if (remainingAmount < 0) remainingAmount = 0;
            this.ChequePayedAmount = remainingAmount;
        }
    }
    /// <summary>
    /// Same toggle for wire transfer; when other payments already cover the bill, the amount filled
    /// in is 0.
    /// </summary>
    private void OnWireTransferPay()
    {
        if (this.SelectedWireTransferPayment)
        {
            this.SelectedWireTransferPayment = false;
            this.WireTransferPayedAmount = 0;
        }
        else
        {
            this.SelectedWireTransferPayment = true;
            var remainingAmount = this.Amount - this.GetTotalPaidAmount();
            if (remainingAmount < 0) remainingAmount = 0;
            this.WireTransferPayedAmount = remainingAmount;
        }
    }
    /// <summary>
    /// Same toggle for voucher payments, filling the unpaid remainder floored at zero.
    /// </summary>
    private void OnVoucherPay()
    {
        if (this.SelectedVoucherPayment)
        {
            this.SelectedVoucherPayment = false;
            this.VoucherPayedAmount = 0;
        }
        else
        {
            this.SelectedVoucherPayment = true;
            var remainingAmount = this.Amount - this.GetTotalPaidAmount();
            if (remainingAmount < 0) remainingAmount = 0;
            this.VoucherPayedAmount = remainingAmount;
        }
    }
    /// <summary>
    /// Same toggle for instant payments, which OnFinishAsync records as MobileMoney.
    /// </summary>
    private void OnInstantPay()
    {
        if (this.SelectedInstantPayment)
        {
            this.SelectedInstantPayment = false;
            this.InstantPaymentPayedAmount = 0;
        }
        else
        {
            this.SelectedInstantPayment = true;
            var remainingAmount = this.Amount - this.GetTotalPaidAmount();
            if (remainingAmount < 0) remainingAmount = 0;
            this.InstantPaymentPayedAmount = remainingAmount;
        }
    }
    /// <summary>
    /// Same toggle for other payments, filling the unpaid remainder floored at zero.
    /// </summary>
    private void OnOtherPay()
    {
        if (this.SelectedOtherPayment)
        {
            this.SelectedOtherPayment = false;
            this.OtherPaymentPayedAmount = 0;
        }
        else
        {
            this.SelectedOtherPayment = true;
            var remainingAmount = this.Amount - this.GetTotalPaidAmount();
            if (remainingAmount < 0) remainingAmount = 0;
            this.OtherPaymentPayedAmount = remainingAmount;
        }
    }

    /// <summary>
    /// Sum of cash and all non-cash amounts, used for change and for each method's remainder.
    /// </summary>
    private decimal GetTotalPaidAmount()
    {
        return this.CashPayedAmount + this.GetTotalNonCashPaidAmount();
    }

    /// <summary>
    /// Sum of the six non-cash amounts; CalculateChange compares it with the bill to decide which
    /// sections are visible.
    /// </summary>
    private decimal GetTotalNonCashPaidAmount()
    {
        return this.CardPayedAmount + this.ChequePayedAmount + this.WireTransferPayedAmount + this.VoucherPayedAmount
            + this.InstantPaymentPayedAmount + this.OtherPaymentPayedAmount;
    }
}
