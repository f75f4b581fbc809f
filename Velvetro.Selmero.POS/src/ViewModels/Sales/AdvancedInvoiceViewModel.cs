/*
 * Closes a sale against earlier advance invoices. On initialization it loads the invoices that the
 * current invoice references, and a property-changed handler totals their advance amounts per tax
 * group into TotalPayment, from which UnpaidAmount is worked out. Each pay command toggles one
 * payment method and fills it with whatever part of UnpaidAmount the other methods leave open, and
 * every change to a paid amount recomputes CanFinish. Finish sends two invoices to the fiscal
 * service in a fixed order: first an advance refund covering all earlier advances, then the final
 * sale carrying the cashier's payments. Each invoice and its fiscal response is saved locally
 * between steps, and both receipts are printed. The current invoice and its items live on the
 * shared AppContext, not in this view model.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using Microsoft.Xaml.Behaviors.Core;

using Velvetro.Esir;
using Velvetro.Esir.Enums;
using Velvetro.Esir.Invoices;
using Velvetro.Framework.Exceptions;
using Velvetro.Mercury.Enums;
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Exceptions;
using Velvetro.Selmero.POS.Fx;
using Velvetro.Selmero.POS.Services;
using Velvetro.Selmero.POS.Services.Printer;

namespace Velvetro.Selmero.POS.ViewModels.Sales
{
    /// <summary>
    /// Until InitAsync runs, all amounts are zero and AdvancePayments is empty, so the totals,
    /// UnpaidAmount and CanFinish mean nothing before it.
    /// </summary>
    public class AdvancedInvoiceViewModel : BindableObject, IInitializableView
    {
        /// <summary>
        /// Taken from AppContext.Current once in the constructor. It supplies the current invoice,
        /// tenant id, fiscal host, status slot and cancellation token used by every operation
        /// below.
        /// </summary>
        private readonly AppContext appContext;
        private readonly IEsirInvoiceRepository esirInvoiceRepository;
        private readonly Velvetro.Selmero.POS.Services.IInvoiceCreationService invoiceCreationService;
        private readonly IEsirInvoiceResponseRepository invoiceResponseRepository;
        private readonly ILocalizationService localizationService;
        private readonly IEsirInvoiceRepository invoiceRepository;
        private readonly IPrintingService printingService;
        /// <summary>
        /// Sends an invoice to the fiscal service and returns its response. OnFinishAsync treats a
        /// null response as a failure and throws.
        /// </summary>
        private readonly Data.Pfr.IPfrDataService pfrDataService;
        private readonly INavigationService navigationService;

        private decimal amount;
        /// <summary>
        /// Starts empty so the tax sums are zero before InitAsync replaces the collection. The sums
        /// are recomputed only when the property is assigned a new collection, not when items are
        /// added to or removed from it.
        /// </summary>
        private ObservableCollection<Invoice> advancePayments = new ObservableCollection<Invoice>();
        private ICommand back;
        /// <summary>
        /// True once the methods' amounts together cover UnpaidAmount. It is recomputed only by the
        /// handler in the constructor, when one of the seven paid amounts changes.
        /// </summary>
        private bool canFinish;
        private decimal cardPayedAmount;
        private decimal cashPayedAmount;
        private decimal chequePayedAmount;
        private ICommand finish;

        private decimal instantPaymentPayedAmount;

        private bool isVatCompany;

        private ICommand keyShortcutCommand;
        private decimal noVatPayment;
        private decimal otherPaymentPayedAmount;

        private ICommand payCard;
        private ICommand payCheque;
        private ICommand payInstant;
        private ICommand payOther;
        private ICommand payVoucher;
        private ICommand payWireTransfer;

        private string? reducedVatLabel;

        private decimal reducedVatPayment;

        private string? regularVatLabel;
        private decimal regularVatPayment;

        private bool selectedCardPayment;

        private bool selectedChequePayment;

        private bool selectedInstantPayment;

        private bool selectedOtherPayment;
        private bool selectedVoucherPayment;

        private bool selectedWireTransferPayment;
        private decimal totalPayment;

        /// <summary>
        /// Amount minus the advance total. Within this class it is set only in InitAsync, so later
        /// changes to Amount or AdvancePayments do not reach it.
        /// </summary>
        private decimal unpaidAmount;

        private decimal voucherPayedAmount;

        private decimal wireTransferPayedAmount;
        private decimal zeroVatPayment;

        public AdvancedInvoiceViewModel(
            INavigationService navigationService,
            IInvoiceCreationService invoiceCreationService,
            IEsirInvoiceRepository esirInvoiceRepository,
            IEsirInvoiceResponseRepository invoiceResponseRepository,
            ILocalizationService localizationService,
            IEsirInvoiceRepository invoiceRepository,
            IPrintingService printingService,
            Data.Pfr.IPfrDataService pfrDataService)
        {
            this.navigationService = navigationService;
            this.invoiceCreationService = invoiceCreationService;
            this.esirInvoiceRepository = esirInvoiceRepository;
            this.invoiceResponseRepository = invoiceResponseRepository;
            this.localizationService = localizationService;
            this.invoiceRepository = invoiceRepository;
            this.printingService = printingService;
            this.pfrDataService = pfrDataService;

            // The same AppContext instance is subscribed to below and read by OnFinishAsync, so
            // tenant, host and current invoice always come from one shared object.
            appContext = AppContext.Current;
            Back = new ActionCommand(_ => this.navigationService.GoBack());
            KeyShortcutCommand = new ActionCommand(OnKeyShortcut);
            PayCard = new RelayCommand(_ => OnCardPay());
            PayCheque = new RelayCommand(_ => OnChequePay());
            PayWireTransfer = new RelayCommand(_ => OnWireTransferPay());
            PayVoucher = new RelayCommand(_ => OnVoucherPay());
            PayInstant = new RelayCommand(_ => OnInstantPay());
            PayOther = new RelayCommand(_ => OnOtherPay());
            // The checks at the start of OnFinishAsync throw InvalidOperationException outside its
            // try block, so only PfrStatusException raised during fiscalization is caught there.
            Finish = new ActionCommand(async () => await OnFinishAsync());

            // IsDevelopmentVsdc is nullable. InitTaxLabels leaves both labels unset while it has
            // no value, and fills them in when AppContext later raises a change for that property.
            var isDevelopmentVsdc = appContext.IsDevelopmentVsdc;
            InitTaxLabels(isDevelopmentVsdc);

            IsVatCompany = appContext.IsVatCompany;

            // Keeps IsVatCompany and the tax column labels in step with AppContext. Only these two
            // property names are handled and every other change is ignored.
            appContext.PropertyChanged += (sender, ea) =>
            {
                switch (ea.PropertyName)
                {
                    case nameof(AppContext.IsVatCompany):
                        IsVatCompany = appContext.IsVatCompany;
                        break;

                    case nameof(AppContext.IsDevelopmentVsdc):
                        InitTaxLabels(appContext.IsDevelopmentVsdc);
                        break;
                }
            };

            // The view model reacts to its own property changes. Both derived values are computed
            // here, so any setter that raises PropertyChanged for these names immediately updates
            // CanFinish or the per-rate totals on the same thread.
            PropertyChanged += (_, ea) =>
            {
                switch (ea.PropertyName)
                {
                    case nameof(CashPayedAmount):
                    case nameof(CardPayedAmount):
                    case nameof(ChequePayedAmount):
                    case nameof(VoucherPayedAmount):
                    case nameof(InstantPaymentPayedAmount):
                    case nameof(WireTransferPayedAmount):
                    case nameof(OtherPaymentPayedAmount):
                        // Checks whether the methods together cover the unpaid amount. For
                        // example, with UnpaidAmount 130, cash 100 and card 30 gives 130 - 130 =
                        // 0, so CanFinish is true; with card 20 the result is 10 and it stays
                        // false. Overpaying also counts as done.
                        CanFinish = UnpaidAmount - GetTotalPaidAmount() <= decimal.Zero;
                        break;

                    case nameof(AdvancePayments):
                        // Each advance invoice must carry AdvancePaymentInfo; the null-forgiving
                        // access throws NullReferenceException for one that doesn't. For example,
                        // advances with regular 50 and 30 and reduced 20 give RegularVatPayment
                        // 80, ReducedVatPayment 20 and TotalPayment 100.
                        RegularVatPayment = AdvancePayments.Sum(p => p.AdvancePaymentInfo!.RegularVatAmount);
                        ReducedVatPayment = AdvancePayments.Sum(p => p.AdvancePaymentInfo!.ReducedVatAmount);
                        ZeroVatPayment = AdvancePayments.Sum(p => p.AdvancePaymentInfo!.ZeroVatAmount);
                        NoVatPayment = AdvancePayments.Sum(p => p.AdvancePaymentInfo!.NoVatAmount);
                        TotalPayment = RegularVatPayment + ReducedVatPayment + ZeroVatPayment + NoVatPayment;
                        break;
                }
            };
        }

        /// <summary>
        /// Builds the column headers for the regular and reduced tax rates by placing each rate's
        /// percentage into a localized format string. A null flag returns early and keeps whatever
        /// labels were set before.
        /// </summary>
        private void InitTaxLabels(bool? devOnly)
        {
            if (!devOnly.HasValue)
            {
                return;
            }

            // The tax identifier, and so the percentage shown, is chosen by the development flag.
            // The two settings can therefore show different rates under the same localized text.
            var regular = PredefinedProductTaxExtensions.GetRegularTaxId(devOnly.Value);
            RegularVatLabel = string.Format(localizationService.GetLocalizedText("ADVANCE_INVOICE_COLUMN_REGULAR"), regular.GetPercentage());

            var reduced = PredefinedProductTaxExtensions.GetLowTaxId(devOnly.Value);
            ReducedVatLabel = string.Format(localizationService.GetLocalizedText("ADVANCE_INVOICE_COLUMN_REDUCED"), reduced.GetPercentage());
        }

        public bool CanFinish
        {
            get => canFinish;
            set
            {
                if (canFinish == value)
                {
                    return;
                }

                canFinish = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<Invoice> AdvancePayments
        {
            get => advancePayments;
            set
            {
                if (advancePayments == value)
                {
                    return;
                }

                advancePayments = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Reads and writes appContext.CurrentInvoice directly, so a change made elsewhere to the
        /// shared current invoice is seen here on the next read. Unlike the other setters, this one
        /// raises PropertyChanged even when the value is unchanged.
        /// </summary>
        public Invoice Invoice
        {
            get => appContext.CurrentInvoice;
            set
            {
                appContext.CurrentInvoice = value;
                OnPropertyChanged();
            }
        }

        public decimal Amount
        {
            get => amount;
            set
            {
                if (amount == value)
                {
                    return;
                }

                amount = value;
                OnPropertyChanged();
            }
        }

        public decimal UnpaidAmount
        {
            get => unpaidAmount;
            set
            {
                if (unpaidAmount == value)
                {
                    return;
                }

                unpaidAmount = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Reads AppContext.Current on every access rather than the captured appContext field. It
        /// is also the collection that Amount is summed from and that the final sale is built from.
        /// </summary>
        public ObservableCollection<InvoiceItem> InvoiceItems => AppContext.Current.CurrentInvoiceItems;

        public ICommand Back
        {
            get => back;
            set
            {
                if (back == value)
                {
                    return;
                }

                back = value;
                OnPropertyChanged();
            }
        }

        public ICommand KeyShortcutCommand
        {
            get => keyShortcutCommand;
            set
            {
                if (keyShortcutCommand == value)
                {
                    return;
                }

                keyShortcutCommand = value;
                OnPropertyChanged();
            }
        }

        public ICommand Finish
        {
            get => finish;
            set
            {
                if (finish == value)
                {
                    return;
                }

                finish = value;
                OnPropertyChanged();
            }
        }

        public bool IsVatCompany
        {
            get => isVatCompany;
            set
            {
                if (isVatCompany == value)
                {
                    return;
                }

                isVatCompany = value;
                OnPropertyChanged();
            }
        }

        public string? RegularVatLabel
        {
            get => regularVatLabel;
            set
            {
                if (regularVatLabel == value)
                {
                    return;
                }

                regularVatLabel = value;
                OnPropertyChanged();
            }
        }

        public string? ReducedVatLabel
        {
            get => reducedVatLabel;
            set
            {
                if (reducedVatLabel == value)
                {
                    return;
                }

                reducedVatLabel = value;
                OnPropertyChanged();
            }
        }

        public decimal RegularVatPayment
        {
            get => regularVatPayment;
            set
            {
                if (regularVatPayment == value)
                {
                    return;
                }

                regularVatPayment = value;
                OnPropertyChanged();
            }
        }

        public decimal ReducedVatPayment
        {
            get => reducedVatPayment;
            set
            {
                if (reducedVatPayment == value)
                {
                    return;
                }

                reducedVatPayment = value;
                OnPropertyChanged();
            }
        }

        public decimal ZeroVatPayment
        {
            get => zeroVatPayment;
            set
            {
                if (zeroVatPayment == value)
                {
                    return;
                }

                zeroVatPayment = value;
                OnPropertyChanged();
            }
        }

        public decimal NoVatPayment
        {
            get => noVatPayment;
            set
            {
                if (noVatPayment == value)
                {
                    return;
                }

                noVatPayment = value;
                OnPropertyChanged();
            }
        }

        public decimal TotalPayment
        {
            get => totalPayment;
            set
            {
                if (totalPayment == value)
                {
                    return;
                }

                totalPayment = value;
                OnPropertyChanged();
            }
        }

        public bool SelectedCardPayment
        {
            get => selectedCardPayment;
            set
            {
                if (selectedCardPayment == value)
                {
                    return;
                }

                selectedCardPayment = value;
                OnPropertyChanged();
            }
        }

        public bool SelectedChequePayment
        {
            get => selectedChequePayment;
            set
            {
                if (selectedChequePayment == value)
                {
                    return;
                }

                selectedChequePayment = value;
                OnPropertyChanged();
            }
        }

        public bool SelectedVoucherPayment
        {
            get => selectedVoucherPayment;
            set
            {
                if (selectedVoucherPayment == value)
                {
                    return;
                }

                selectedVoucherPayment = value;
                OnPropertyChanged();
            }
        }

        public bool SelectedWireTransferPayment
        {
            get => selectedWireTransferPayment;
            set
            {
                if (selectedWireTransferPayment == value)
                {
                    return;
                }

                selectedWireTransferPayment = value;
                OnPropertyChanged();
            }
        }

        public bool SelectedInstantPayment
        {
            get => selectedInstantPayment;
            set
            {
                if (selectedInstantPayment == value)
                {
                    return;
                }

                selectedInstantPayment = value;
                OnPropertyChanged();
            }
        }

        public bool SelectedOtherPayment
        {
            get => selectedOtherPayment;
            set
            {
                if (selectedOtherPayment == value)
                {
                    return;
                }

                selectedOtherPayment = value;
                OnPropertyChanged();
            }
        }

        public ICommand PayCard
        {
            get => payCard;
            set
            {
                if (payCard == value)
                {
                    return;
                }

                payCard = value;
                OnPropertyChanged();
            }
        }

        public ICommand PayCheque
        {
            get => payCheque;
            set
            {
                if (payCheque == value)
                {
                    return;
                }

                payCheque = value;
                OnPropertyChanged();
            }
        }

        public ICommand PayVoucher
        {
            get => payVoucher;
            set
            {
                if (payVoucher == value)
                {
                    return;
                }

                payVoucher = value;
                OnPropertyChanged();
            }
        }

        public ICommand PayWireTransfer
        {
            get => payWireTransfer;
            set
            {
                if (payWireTransfer == value)
                {
                    return;
                }

                payWireTransfer = value;
                OnPropertyChanged();
            }
        }

        public ICommand PayInstant
        {
            get => payInstant;
            set
            {
                if (payInstant == value)
                {
                    return;
                }

                payInstant = value;
                OnPropertyChanged();
            }
        }

        public ICommand PayOther
        {
            get => payOther;
            set
            {
                if (payOther == value)
                {
                    return;
                }

                payOther = value;
                OnPropertyChanged();
            }
        }

        public decimal CashPayedAmount
        {
            get => cashPayedAmount;
            set
            {
                if (cashPayedAmount == value)
                {
                    return;
                }

                cashPayedAmount = value;
                OnPropertyChanged();
            }
        }

        public decimal CardPayedAmount
        {
            get => cardPayedAmount;
            set
            {
                if (cardPayedAmount == value)
                {
                    return;
                }

                cardPayedAmount = value;
                OnPropertyChanged();
            }
        }

        public decimal ChequePayedAmount
        {
            get => chequePayedAmount;
            set
            {
                if (chequePayedAmount == value)
                {
                    return;
                }

                chequePayedAmount = value;
                OnPropertyChanged();
            }
        }

        public decimal VoucherPayedAmount
        {
            get => voucherPayedAmount;
            set
            {
                if (voucherPayedAmount == value)
                {
                    return;
                }

                voucherPayedAmount = value;
                OnPropertyChanged();
            }
        }

        public decimal WireTransferPayedAmount
        {
            get => wireTransferPayedAmount;
            set
            {
                if (wireTransferPayedAmount == value)
                {
                    return;
                }

                wireTransferPayedAmount = value;
                OnPropertyChanged();
            }
        }

        public decimal InstantPaymentPayedAmount
        {
            get => instantPaymentPayedAmount;
            set
            {
                if (instantPaymentPayedAmount == value)
                {
                    return;
                }

                instantPaymentPayedAmount = value;
                OnPropertyChanged();
            }
        }

        public decimal OtherPaymentPayedAmount
        {
            get => otherPaymentPayedAmount;
            set
            {
                if (otherPaymentPayedAmount == value)
                {
                    return;
                }

                otherPaymentPayedAmount = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Loads the sale's total and its advances, then derives what remains to pay. The steps
        /// must run in this order because UnpaidAmount needs TotalPayment, and TotalPayment is
        /// computed when AdvancePayments is assigned.
        /// </summary>
        public async Task InitAsync()
        {
            // Without a tenant the method returns silently, leaving every amount at zero and
            // CanFinish false.
            if (!appContext.TenantId.HasValue)
            {
                return;
            }

            // A missing current invoice is treated as a broken screen state and throws rather than
            // returning.
            if (Invoice == null)
            {
                throw new NeverShouldHappenException("Current invoice should be defined here");
            }

            // Sums the discounted line totals. For example, one line priced 120 with a unit
            // discount of 20 and quantity 2 gives (120 - 20) * 2 = 200.
            Amount = AppContext.Current.CurrentInvoiceItems.Sum(p => (p.UnitPrice - p.UnitDiscount) * p.Quantity);
            var refInvoices = await esirInvoiceRepository.GetReferencedInvoicesAsync(Invoice.Id, Invoice.PartitionKey, false, appContext.CancellationToken);
            // Assigning a new collection raises PropertyChanged, and the constructor's handler
            // synchronously recomputes the four per-rate totals and TotalPayment before the next
            // line reads it.
            AdvancePayments = new ObservableCollection<Invoice>(refInvoices);

            // For example, Amount 200 less advances of 70 leaves UnpaidAmount 130, which the pay
            // toggles then split among the methods.
            UnpaidAmount = Amount - TotalPayment;
        }

        /// <summary>
        /// Fiscalizes the closing of an advance sale in two steps: a refund of every earlier
        /// advance, then the final sale. Each invoice is saved before it is sent and again after
        /// its response arrives, and each receipt is printed once fiscalized. The preconditions are
        /// checked first, so a failure there changes nothing.
        /// </summary>
        private async Task OnFinishAsync()
        {
            if (Invoice == null)
            {
                throw new InvalidOperationException("Invoice undefined");
            }

            var host = appContext.GetPfrHost();
            if (host == null)
            {
                throw new InvalidOperationException("PfrHost config undefined");
            }

            if (!appContext.TenantId.HasValue)
            {
                throw new InvalidOperationException("TenantId undefined");
            }

            // ReferentDocumentNumber names the fiscal response that the refund will point at, so
            // the method cannot go on without it.
            if (string.IsNullOrWhiteSpace(Invoice.ReferentDocumentNumber))
            {
                throw new InvalidOperationException("Undefined ref doc numb on invoice with id:" + Invoice.Id);
            }

            // Cleared before the first await. Nothing later in this method sets it back to true,
            // and it is recomputed only when a paid amount changes again.
            CanFinish = false;

            // Repeats the per-rate sums from the constructor's handler directly from
            // AdvancePayments, so the refund carries totals taken from the collection as it is at
            // this moment.
            var paymentInfo = new InvoiceAdvancePayment
                              {
                                  NoVatAmount = AdvancePayments.Sum(p => p.AdvancePaymentInfo!.NoVatAmount),
                                  ZeroVatAmount = AdvancePayments.Sum(p => p.AdvancePaymentInfo!.ZeroVatAmount),
                                  ReducedVatAmount = AdvancePayments.Sum(p => p.AdvancePaymentInfo!.ReducedVatAmount),
                                  RegularVatAmount = AdvancePayments.Sum(p => p.AdvancePaymentInfo!.RegularVatAmount),
                              };

            // Looks up the stored fiscal response for the current invoice's referent document. Its
            // invoice number and fiscal time become the refund's references below, and later the
            // sale's RefundingDocumentNumber.
            var lastRefundingAdvancePayment = await invoiceResponseRepository.GetAsync(Invoice.ReferentDocumentNumber, Invoice.PartitionKey, appContext.CancellationToken);
            if (lastRefundingAdvancePayment == null)
            {
                throw new InvalidOperationException($"No response found for pfr number {Invoice.ReferentDocumentNumber} (id:{Invoice.Id})");
            }

            // The refund copies business unit, buyer, cost center, cashier and partition key from
            // the sale, so it lands in the same partition and under the same buyer as the sale it
            // accompanies.
            var advancePaymentInvoice = new Invoice
                                        {
                                            BusinessUnitId = Invoice.BusinessUnitId,
                                            BuyerId = Invoice.BuyerId,
                                            BuyerCostCenterId = Invoice.BuyerCostCenterId,
                                            DateAndTimeOfIssue = DateTime.UtcNow,
                                            EsirInvoiceType = PredefinedEsirInvoiceType.ADVANCE,
                                            TransactionType = PredefinedTransactionType.REFUND,
                                            PartitionKey = Invoice.PartitionKey,

                                            ReferentDocumentNumber = lastRefundingAdvancePayment.InvoiceNumber,
                                            ReferentDocumentDT = lastRefundingAdvancePayment.SdcDateTime,
                                            CashierId = Invoice.CashierId,
                                            Cashier = Invoice.Cashier,
                                            AdvancePaymentInfo = paymentInfo,
                                            Payments = new ObservableCollection<InvoicePayment>
                                                       {
                                                           new InvoicePayment
                                                           {
                                                               // The whole refund is booked as one wire-transfer
                                                               // payment whose amount equals the sum of the four
                                                               // tax-group totals. For example, advances of 80
                                                               // regular and 20 reduced give a single payment of
                                                               // 100.
                                                               PaymentType = PredefinedEsirPaymentType.WIRE_TRANSFER,
                                                               Amount = paymentInfo.ZeroVatAmount + paymentInfo.NoVatAmount + paymentInfo.ReducedVatAmount + paymentInfo.RegularVatAmount,
                                                           },
                                                       },
                                        };

            // The refund is transformed and saved locally before it is sent. If fiscalization then
            // fails, a local copy without a fiscal number already exists.
            var refundingAdvance = await invoiceCreationService.TransformToAdvancePaymentInvoiceAsync(advancePaymentInvoice);
            await invoiceRepository.AddOrUpdateAsync(refundingAdvance, appContext.CancellationToken);

            try
            {
                // Any PfrStatusException from here to the end of the try is caught below, and the
                // steps already completed, saves and the refund print included, stay done.
                var refundingInvoiceResponse = await pfrDataService.CreateInvoiceAsync(refundingAdvance, host, appContext.TenantId.Value, appContext.CancellationToken);

                if (refundingInvoiceResponse == null)
                {
                    throw new InvalidOperationException($"No invoice response received for invoice with id:{Invoice.Id}");
                }

                // The response is stored first, so its Id exists when it is linked to the refund
                // on the following lines.
                await invoiceResponseRepository.AddOrUpdateAsync(refundingInvoiceResponse, appContext.CancellationToken);

                refundingAdvance.Request = refundingAdvance.Request;
                refundingAdvance.PfrNumber = refundingInvoiceResponse.InvoiceNumber;
                refundingAdvance.InvoiceResponseId = refundingInvoiceResponse.Id;
                await invoiceRepository.AddOrUpdateAsync(refundingAdvance, appContext.CancellationToken);

                // The refund receipt is printed before the advances are relinked and before the
                // final sale is sent, so it comes out even if the later steps fail.
                await printingService.PrintAsync(refundingInvoiceResponse, appContext.CancellationToken);

                // Each earlier advance is pointed at the refund through its fiscal number and
                // local id and saved one at a time, so a failure partway leaves only some of them
                // linked.
                foreach (var advancePayment in AdvancePayments)
                {
                    advancePayment.RefundingDocumentNumber = refundingAdvance.PfrNumber;
                    advancePayment.ReferringInvoiceId = refundingAdvance.Id;
                    await invoiceRepository.AddOrUpdateAsync(advancePayment, appContext.CancellationToken);
                }

                // From here the sale refers to the new refund as its referent document, and the
                // previously referenced response number moves to RefundingDocumentNumber.
                Invoice.RefundingDocumentNumber = lastRefundingAdvancePayment.InvoiceNumber;
                Invoice.ReferentDocumentNumber = refundingAdvance.PfrNumber;

                // Appends the cashier's payments to the invoice's existing payment collection,
                // then saves the sale before it is fiscalized.
                AddPayments(Invoice.Payments);
                await invoiceRepository.AddOrUpdateAsync(Invoice, appContext.CancellationToken);

                // The final sale is built from the current invoice together with the shared item
                // collection, and that combined object is what the fiscal service receives.
                var invoiceInfo = InvoiceInfo.Create(Invoice, InvoiceItems);
                var finalSaleInvoiceResponse = await pfrDataService.CreateInvoiceAsync(invoiceInfo, host, appContext.TenantId.Value, appContext.CancellationToken);

                if (finalSaleInvoiceResponse == null)
                {
                    throw new InvalidOperationException($"No invoice response received for invoice with id:{Invoice.Id}");
                }

                await invoiceResponseRepository.AddOrUpdateAsync(finalSaleInvoiceResponse, appContext.CancellationToken);
                // Records the request that was sent, together with the fiscal number and response
                // id, on the sale before the final save.
                Invoice.Request = invoiceInfo.Request;
                Invoice.PfrNumber = finalSaleInvoiceResponse.InvoiceNumber;
                Invoice.InvoiceResponseId = finalSaleInvoiceResponse.Id;

                await invoiceRepository.AddOrUpdateAsync(Invoice, appContext.CancellationToken);

                // Called with appContext once the sale is fully saved. The finished sale is no
                // longer a draft, so the reload replaces it as the current invoice; because Invoice
                // reads appContext.CurrentInvoice, later reads of Invoice and InvoiceItems follow.
                await this.invoiceCreationService.GetOrCreateCurrentInvoiceAsync(appContext, true);

                // Navigation to the POS screen happens before the final receipt prints, and the
                // print is the last awaited step.
                this.navigationService.Navigate(PredefinedNavigationDestination.POS, true);
                await printingService.PrintAsync(finalSaleInvoiceResponse, appContext.CancellationToken);
            }
            catch (PfrStatusException x)
            {
                appContext.LpfrStatus = x.Status;
                appContext.LpfrStatus.Tag = "PaymentPageModel";
            }
        }

        /// <summary>
        /// Adds one payment entry per method whose amount is above zero, always in the same order:
        /// cash, card, cheque, wire transfer, voucher, instant, other. Zero or negative amounts add
        /// nothing, and entries already in the collection are kept.
        /// </summary>
        private void AddPayments(ObservableCollection<InvoicePayment> payments)
        {
            if (CashPayedAmount > decimal.Zero)
            {
                var cashPayment = new InvoicePayment
                                  {
                                      Amount = CashPayedAmount,
                                      PaymentType = PredefinedEsirPaymentType.CASH,
                                  };
                payments.Add(cashPayment);
            }

            if (CardPayedAmount > decimal.Zero)
            {
                var cardPayment = new InvoicePayment
                                  {
                                      Amount = CardPayedAmount,
                                      PaymentType = PredefinedEsirPaymentType.CARD,
                                  };
                payments.Add(cardPayment);
            }

            if (ChequePayedAmount > decimal.Zero)
            {
                var chequePayment = new InvoicePayment
                                    {
                                        Amount = ChequePayedAmount,
                                        PaymentType = PredefinedEsirPaymentType.CHECK,
                                    };
                payments.Add(chequePayment);
            }

            if (WireTransferPayedAmount > decimal.Zero)
            {
                var wireTransferPayment = new InvoicePayment
                                          {
                                              Amount = WireTransferPayedAmount,
                                              PaymentType = PredefinedEsirPaymentType.WIRE_TRANSFER,
                                          };
                payments.Add(wireTransferPayment);
            }

            // The voucher amount is recorded as the voucher payment type.
            if (VoucherPayedAmount > decimal.Zero)
            {
                var voucherPayment = new InvoicePayment
                                     {
                                         Amount = VoucherPayedAmount,
                                         PaymentType = PredefinedEsirPaymentType.VOUCHER,
                                     };
                payments.Add(voucherPayment);
            }

            // The instant amount is recorded as the mobile-money payment type.
            if (InstantPaymentPayedAmount > decimal.Zero)
            {
                var instantPayment = new InvoicePayment
                                     {
                                         Amount = InstantPaymentPayedAmount,
                                         PaymentType = PredefinedEsirPaymentType.MOBILE_MONEY,
                                     };
                payments.Add(instantPayment);
            }

            // The other amount is recorded as the other payment type.
            if (OtherPaymentPayedAmount > decimal.Zero)
            {
                var otherPayment = new InvoicePayment
                                   {
                                       Amount = OtherPaymentPayedAmount,
                                       PaymentType = PredefinedEsirPaymentType.OTHER,
                                   };
                payments.Add(otherPayment);
            }
        }

        /// <summary>
        /// F5 switches between the POS screen and the advance invoice screen in either direction. The key is
        /// compared by its lower-cased string, so both "F5" and "f5" match; a null key or any other
        /// destination does nothing.
        /// </summary>
        private void OnKeyShortcut(object key)
        {
            if (key == null)
            {
                return;
            }

            if (key.ToString().ToLowerInvariant() == "f5")
            {
                switch (navigationService.CurrentDestination)
                {
                    case PredefinedNavigationDestination.POS:
                        navigationService.Navigate(PredefinedNavigationDestination.ADVANCE_INVOICE, false);
                        break;

                    case PredefinedNavigationDestination.ADVANCE_INVOICE:
                        navigationService.Navigate(PredefinedNavigationDestination.POS, false);
                        break;
                }
            }
        }

        /// <summary>
        /// Toggles card payment. Turning it off sets its amount to zero, while turning it on fills
        /// it with what the other methods leave unpaid. The changed amount then recomputes
        /// CanFinish through the constructor's handler.
        /// </summary>
        private void OnCardPay()
        {
            if (SelectedCardPayment)
            {
                SelectedCardPayment = false;
                CardPayedAmount = 0;
            }
            else
            {
                SelectedCardPayment = true;

                // For example, with UnpaidAmount 130 and 100 already entered elsewhere, the card
                // is filled with 30. The card's own amount is zero at this point, so it does not
                // count against itself.
                var remainingAmount = UnpaidAmount - GetTotalPaidAmount();

                // When other methods already cover more than the unpaid amount, the card is set to
                // zero rather than a negative amount.
                if (remainingAmount < decimal.Zero)
                {
                    remainingAmount = decimal.Zero;
                }

                CardPayedAmount = remainingAmount;
            }
        }

        /// <summary>
        /// Cheque uses the same toggle as card: off means zero, on means the remainder left by the
        /// other methods, clamped at zero.
        /// </summary>
        private void OnChequePay()
        {
            if (SelectedChequePayment)
            {
                SelectedChequePayment = false;
                ChequePayedAmount = decimal.Zero;
            }
            else
            {
                SelectedChequePayment = true;

                var remainingAmount = UnpaidAmount - GetTotalPaidAmount();

                if (remainingAmount < decimal.Zero)
                {
                    remainingAmount = decimal.Zero;
                }

                ChequePayedAmount = remainingAmount;
            }
        }

        /// <summary>
        /// Wire-transfer toggle. Turning it on sets the amount to UnpaidAmount minus the other
        /// methods' amounts, never below zero, and turning it off clears it.
        /// </summary>
        private void OnWireTransferPay()
        {
            if (SelectedWireTransferPayment)
            {
                SelectedWireTransferPayment = false;
                WireTransferPayedAmount = decimal.Zero;
            }
            else
            {
                SelectedWireTransferPayment = true;

                var remainingAmount = UnpaidAmount - GetTotalPaidAmount();

                if (remainingAmount < decimal.Zero)
                {
                    remainingAmount = decimal.Zero;
                }

                WireTransferPayedAmount = remainingAmount;
            }
        }

        /// <summary>
        /// Voucher toggle with the same remainder rule. If the remainder is zero and the amount is
        /// already zero, the setter raises nothing and CanFinish is left as it was.
        /// </summary>
        private void OnVoucherPay()
        {
            if (SelectedVoucherPayment)
            {
                SelectedVoucherPayment = false;
                VoucherPayedAmount = decimal.Zero;
            }
            else
            {
                SelectedVoucherPayment = true;

                var remainingAmount = UnpaidAmount - GetTotalPaidAmount();

                if (remainingAmount < decimal.Zero)
                {
                    remainingAmount = decimal.Zero;
                }

                VoucherPayedAmount = remainingAmount;
            }
        }

        /// <summary>
        /// Instant-payment toggle. It fills the amount with the remainder, clamped at zero, and
        /// clears it again when deselected.
        /// </summary>
        private void OnInstantPay()
        {
            if (SelectedInstantPayment)
            {
                SelectedInstantPayment = false;
                InstantPaymentPayedAmount = decimal.Zero;
            }
            else
            {
                SelectedInstantPayment = true;

                var remainingAmount = UnpaidAmount - GetTotalPaidAmount();

                if (remainingAmount < decimal.Zero)
                {
                    remainingAmount = decimal.Zero;
                }

                InstantPaymentPayedAmount = remainingAmount;
            }
        }

        /// <summary>
        /// Other-payment toggle, following the same rule as the other methods. Cash has no toggle
        /// here and only changes through its property setter.
        /// </summary>
        private void OnOtherPay()
        {
            if (SelectedOtherPayment)
            {
                SelectedOtherPayment = false;
                OtherPaymentPayedAmount = decimal.Zero;
            }
            else
            {
                SelectedOtherPayment = true;

                var remainingAmount = UnpaidAmount - GetTotalPaidAmount();

                if (remainingAmount < decimal.Zero)
                {
                    remainingAmount = decimal.Zero;
                }

                OtherPaymentPayedAmount = remainingAmount;
            }
        }

        /// <summary>
        /// Adds all seven method amounts, cash included. The pay toggles use it to work out the
        /// remainder, and the constructor's handler uses it to decide CanFinish.
        /// </summary>
        private decimal GetTotalPaidAmount()
        {
            return CashPayedAmount +
                   CardPayedAmount +
                   ChequePayedAmount +
                   WireTransferPayedAmount +
                   VoucherPayedAmount +
                   InstantPaymentPayedAmount +
                   OtherPaymentPayedAmount;
        }
    }
}
