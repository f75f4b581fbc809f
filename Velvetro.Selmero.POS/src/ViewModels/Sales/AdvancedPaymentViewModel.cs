/*
 * Lets the cashier split an advance payment across VAT rates, checks each entered amount against
 * what is still open for that rate, and then issues the advance invoice. InitAsync works out the
 * open amounts by summing the current invoice's lines per tax label and subtracting what earlier
 * advances referencing the invoice already paid. Each change to a payment property runs
 * ValidateProperty, which fills ValidationErrors and raises ErrorsChanged for the binding;
 * CanFinish is then recomputed from those errors. OnFinishAsync writes the rounded amounts onto
 * the invoice, saves it, sends it to the fiscal processor, stores and links the response, starts a
 * new current invoice, prints and navigates to the POS screen. Shared application state is read and
 * watched through AppContext.Current.
 */
using System;
using System.Collections;
using Velvetro.Selmero.POS.Services.Printer;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors.Core;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Velvetro.Esir;
using Velvetro.Esir.Enums;
using Velvetro.Esir.Invoices;
using Velvetro.Selmero.POS.Data.Pfr;
using Velvetro.Mercury.Enums;
using Velvetro.Selmero.POS.Services;
using System.ComponentModel;
using Velvetro.Framework.Exceptions;
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Exceptions;
using Velvetro.Selmero.POS.Fx;

namespace Velvetro.Selmero.POS.ViewModels.Sales;

public class AdvancedPaymentViewModel : BindableObject, IInitializableView, INotifyDataErrorInfo
{
    private readonly AppContext appContext;
    private readonly IInvoiceCreationService invoiceCreationService;
    private readonly IEsirInvoiceRepository invoiceRepository;
    private readonly IEsirInvoiceResponseRepository invoiceResponseRepository;
    private readonly ILocalizationService localizationService;
    private readonly INavigationService navigationService;
    private readonly IPfrDataService pfrDataService;
    private readonly IPrintingService printingService;
    /// <summary>
    /// The Amount* fields hold what is still open per rate, as computed by InitAsync, and the
    /// *Payment fields hold what the cashier enters; validation compares each payment with its open
    /// amount.
    /// </summary>
    private decimal amountNoVat;
    private decimal amountReducedVat;
    private decimal amountRegularVat;
    private ICommand back;
    private bool canFinish;
    private ICommand finish;
    private bool isVatCompany;
    private ICommand keyShortcutCommand;
    private decimal noVatPayment;
    private string reducedVatLabel;
    private decimal reducedVatPayment;
    private string regularVatLabel;
    private decimal regularVatPayment;
    private decimal totalInvoiceAmount;
    private decimal zeroVatPayment;

    /// <summary>
    /// Keyed by property name with a single message per key, so GetErrors returns at most one
    /// message and HasErrors is true while any key exists.
    /// </summary>
    public Dictionary<string, string> ValidationErrors { get; set; } = new();

    public AdvancedPaymentViewModel(INavigationService navigationService, IEsirInvoiceRepository invoiceRepository,
        IInvoiceCreationService invoiceCreationService, IEsirInvoiceResponseRepository invoiceResponseRepository,
        ILocalizationService localizationService, IPrintingService printingService, IPfrDataService pfrDataService)
    {
        this.navigationService = navigationService;
        this.invoiceRepository = invoiceRepository;
        this.invoiceCreationService = invoiceCreationService;
        this.invoiceResponseRepository = invoiceResponseRepository;
        this.localizationService = localizationService;
        this.printingService = printingService;
        this.pfrDataService = pfrDataService;
        appContext = AppContext.Current;

        // Keeps the open amounts, VAT flag and rate labels in step with the shared context; item,
        // tenant or invoice changes rerun InitAsync, and item changes also refresh the
        // InvoiceItems binding first.
        appContext.PropertyChanged += async (_, ea) =>
        {
            switch (ea.PropertyName)
            {
                case nameof(AppContext.CurrentInvoiceItems):
                    OnPropertyChanged(nameof(InvoiceItems));

                    await InitAsync();
                    break;
                case nameof(AppContext.TenantId):
                case nameof(AppContext.CurrentInvoice):

                    await InitAsync();
                    break;
                case nameof(AppContext.IsVatCompany):

                    IsVatCompany = appContext.IsVatCompany;
                    break;
                case nameof(AppContext.IsDevelopmentVsdc):

                    InitTaxLabels(appContext.IsDevelopmentVsdc);
                    break;
            }
        };

        // Validation runs before CanFinish is recomputed in the same handler, so HasErrors already
        // reflects the value just entered. Properties other than the four payments produce no
        // message, so ValidateProperty only clears their entry and raises ErrorsChanged.
        PropertyChanged += (_, ea) =>
        {
            if (!string.IsNullOrWhiteSpace(ea.PropertyName))
            {
                ValidateProperty(ea.PropertyName);
            }
            
            switch (ea.PropertyName)
            {
                case nameof(HasErrors):
                case nameof(ZeroVatPayment):
                case nameof(NoVatPayment):
                case nameof(ReducedVatPayment):
                case nameof(RegularVatPayment):
                    // Finishing needs no validation error and at least one positive payment; for
                    // example all four at 0 keeps the button disabled even with no errors.
                    CanFinish = !HasErrors && (ZeroVatPayment > 0 || NoVatPayment > 0 || ReducedVatPayment > 0 || RegularVatPayment > 0);
                    break;
            }
        };
        
        Back = new RelayCommand(_ => { this.navigationService.GoBack(); });
        KeyShortcutCommand = new RelayCommand(OnKeyShortcut);
        Finish = new ActionCommand(async () => { await OnFinishAsync(); });
        
        // Copies the current context values once, because the context handler above only reacts to
        // later changes.
        IsVatCompany = appContext.IsVatCompany;
        InitTaxLabels(appContext.IsDevelopmentVsdc);
    }
    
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
            OnPropertyChanged(nameof(Back));
        }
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
            OnPropertyChanged(nameof(CanFinish));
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
            OnPropertyChanged(nameof(KeyShortcutCommand));
        }
    }
    
    
    public decimal TotalInvoiceAmount
    {
        get => totalInvoiceAmount;
        set
        {
            if (totalInvoiceAmount == value)
            {
                return;
            }

            totalInvoiceAmount = value;
            OnPropertyChanged(nameof(TotalInvoiceAmount));
        }
    }


    /// <summary>
    /// Reads AppContext.Current on every access instead of keeping a copy, which is why the context
    /// handler raises a change notification for it when the items change.
    /// </summary>
    public ObservableCollection<InvoiceItem> InvoiceItems => AppContext.Current.CurrentInvoiceItems;

    public string RegularVatLabel
    {
        get => regularVatLabel;
        set
        {
            if (regularVatLabel == value)
            {
                return;
            }

            regularVatLabel = value;
            OnPropertyChanged(nameof(RegularVatLabel));
        }
    }

    public string ReducedVatLabel
    {
        get => reducedVatLabel;
        set
        {
            if (reducedVatLabel == value)
            {
                return;
            }

            reducedVatLabel = value;
            OnPropertyChanged(nameof(ReducedVatLabel));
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
            OnPropertyChanged(nameof(RegularVatPayment));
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
            OnPropertyChanged(nameof(ReducedVatPayment));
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
            OnPropertyChanged(nameof(ZeroVatPayment));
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
            OnPropertyChanged(nameof(NoVatPayment));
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
            OnPropertyChanged(nameof(IsVatCompany));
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
            OnPropertyChanged(nameof(Finish));
        }
    }
    
    public decimal AmountRegularVat
    {
        get => amountRegularVat;
        set
        {
            if (amountRegularVat == value)
            {
                return;
            }

            amountRegularVat = value;
            OnPropertyChanged(nameof(AmountRegularVat));
        }
    }
    
    public decimal AmountReducedVat
    {
        get => amountReducedVat;
        set
        {
            if (amountReducedVat == value)
            {
                return;
            }

            amountReducedVat = value;
            OnPropertyChanged(nameof(AmountReducedVat));
        }
    }
    
    
    public decimal AmountNoVat
    {
        get => amountNoVat;
        set
        {
            if (amountNoVat == value)
            {
                return;
            }

            amountNoVat = value;
            OnPropertyChanged(nameof(AmountNoVat));
        }
    }    

    /// <summary>
    /// Called from the context handler and through IInitializableView; it recomputes the total and
    /// the three open amounts each time, so the values never accumulate across calls.
    /// </summary>
    public async Task InitAsync()
    {
        // if tenant is null, there is nothing to initialize
        if (appContext.TenantId == null)
        {
            return;
        }

        var invoice = appContext.CurrentInvoice;
        
        if (invoice == null)
        {
            // Unlike the missing tenant above, a missing invoice with a tenant present is treated
            // as an impossible state and throws.
            throw new NeverShouldHappenException("Current invoice should be defined here");
        }
        
        // Total is the net value of every line whatever its label: UnitPrice 100, UnitDiscount 10,
        // Quantity 2 gives 180.
        TotalInvoiceAmount = InvoiceItems.Sum(p => (p.UnitPrice - p.UnitDiscount) * p.Quantity);

        var isDevelopmentVsdc = appContext.IsDevelopmentVsdc;

        // InitTaxLabels treats a missing flag as false, but here it throws, because the labels
        // used for matching items must come from the real setting.
        if (isDevelopmentVsdc == null)
        {
            throw  new NeverShouldHappenException();
        }
        
        var regularTaxLabel = PredefinedProductTaxExtensions.GetRegularTaxId(isDevelopmentVsdc.Value).GetLabel();
        var lowTaxLabel = PredefinedProductTaxExtensions.GetLowTaxId(isDevelopmentVsdc.Value).GetLabel();
        // The no-tax label also depends on whether the company is a VAT payer, so the same item
        // can fall into this bucket or not depending on that flag.
        var zeroTaxLabel = PredefinedProductTaxExtensions.GetNoTaxId(isDevelopmentVsdc.Value, appContext.IsVatCompany)
            .GetLabel();

        // A line counts toward a bucket when its Labels contain that label; a line with several
        // labels counts in each, and one with none counts only in the total.
        AmountNoVat = InvoiceItems.Where(p => p.Labels.Contains(zeroTaxLabel)).Sum(p => (p.UnitPrice - p.UnitDiscount) * p.Quantity);
        AmountReducedVat = InvoiceItems.Where(p => p.Labels.Contains(lowTaxLabel)).Sum(p => (p.UnitPrice - p.UnitDiscount) * p.Quantity);
        AmountRegularVat = InvoiceItems.Where(p => p.Labels.Contains(regularTaxLabel)).Sum(p => (p.UnitPrice - p.UnitDiscount) * p.Quantity);
        
        // Fetches the invoices that reference the current one, which here are earlier advances
        // whose AdvancePaymentInfo holds what was already paid per rate.
        var invoices = await invoiceRepository.GetReferencedInvoicesAsync(invoice.Id, invoice.PartitionKey, false,
            appContext.CancellationToken);

        if (invoices.Any())
        {
            var noVatAmount = invoices.Sum(p => p.AdvancePaymentInfo.NoVatAmount);
            var zeroVatAmount = invoices.Sum(p => p.AdvancePaymentInfo.ZeroVatAmount);
            var reducedVatAmount = invoices.Sum(p => p.AdvancePaymentInfo.ReducedVatAmount);
            var regularVatAmount = invoices.Sum(p => p.AdvancePaymentInfo.RegularVatAmount);

            // Earlier no-VAT and zero-VAT advances both reduce the same open amount; with 180
            // open, earlier payments of 50 no-VAT and 30 zero-VAT leave 100.
            AmountNoVat -= noVatAmount + zeroVatAmount;
            AmountReducedVat -= reducedVatAmount;
            AmountRegularVat -= regularVatAmount;
        }
    }

    /// <summary>
    /// Part of INotifyDataErrorInfo; a null, blank or unknown name gives an empty sequence instead
    /// of null.
    /// </summary>
    public IEnumerable GetErrors(string? propertyName)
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
    
    public event EventHandler<DataErrorsChangedEventArgs>? ErrorsChanged;

    /// <summary>
    /// A null flag falls back to false. Each localized text takes the rate's percentage as its
    /// single format argument.
    /// </summary>
    private void InitTaxLabels(bool? devOnly)
    {
        var regularVat = PredefinedProductTaxExtensions.GetRegularTaxId(devOnly ?? false);
        RegularVatLabel = string.Format(
            localizationService.GetLocalizedText("ADVANCE_REGULAR_VAT_LABEL", null),
            regularVat.GetPercentage());

        var lowTax = PredefinedProductTaxExtensions.GetLowTaxId(devOnly ?? false);
        ReducedVatLabel = string.Format(
            localizationService.GetLocalizedText("ADVANCE_REDUCED_VAT_LABEL", null),
            lowTax.GetPercentage());
    }

    /// <summary>
    /// Guards run before CanFinish is cleared, so a failed guard throws with the button state
    /// unchanged.
    /// </summary>
    private async Task OnFinishAsync()
    {
        if (appContext.TenantId == null)
        {
            throw new InvalidOperationException("No tenant id value in ctx");
        }
        
        var host = appContext.GetPfrHost();

        if (host == null)
        {
            throw new InvalidOperationException("No lpfr host in ctx");
        }


        if (appContext.LpfrConfig == null)
        {
            throw new InvalidOperationException("No lpfr config in ctx");
        }

        var invoice = appContext.CurrentInvoice;

        if (invoice == null)
        {
            throw new NeverShouldHappenException("Current invoice should be defined here");
        }

        if (InvoiceItems == null)
        {
            throw new InvalidOperationException("InvoiceItems are undefined");
        }

        // Cleared to block a second submission while the calls below are pending. It is not set
        // back on failure, so after a processor error it stays false until a payment value changes
        // and the handler recomputes it.
        CanFinish = false;

        if (invoice.EsirInvoiceType == PredefinedEsirInvoiceType.ADVANCE &&
            invoice.TransactionType == PredefinedTransactionType.SALE)
        {
            // Only advance invoices for a sale get a fresh issue time; other invoice types keep
            // the time they already carry.
            invoice.DateAndTimeOfIssue = DateTime.UtcNow;
        }

        // Rounded to four decimals with banker's rounding before storing, so 12.34567 becomes
        // 12.3457 and the payment total below is built from these stored values, not from the raw
        // input.
        invoice.AdvancePaymentInfo.NoVatAmount = Math.Round(NoVatPayment, 4);
        invoice.AdvancePaymentInfo.ZeroVatAmount = Math.Round(ZeroVatPayment, 4);
        invoice.AdvancePaymentInfo.ReducedVatAmount = Math.Round(ReducedVatPayment, 4);
        invoice.AdvancePaymentInfo.RegularVatAmount = Math.Round(RegularVatPayment, 4);

        // A single non-cash payment records the sum of the four rounded amounts; for example 100
        // regular plus 20 reduced gives 120. It replaces any payment of an earlier failed attempt.
        invoice.Payments = new();
        invoice.Payments.Add(new InvoicePayment
        {
            PaymentType = PredefinedEsirPaymentType.OTHER,
            Amount = invoice.AdvancePaymentInfo.NoVatAmount +
                     invoice.AdvancePaymentInfo.ZeroVatAmount +
                     invoice.AdvancePaymentInfo.ReducedVatAmount +
                     invoice.AdvancePaymentInfo.RegularVatAmount
        });

        // store the invoice to get required invoice identifier
        await invoiceRepository.AddOrUpdateAsync(invoice, appContext.CancellationToken);

        // The transformed advance invoice carries the request that is sent to the processor and
        // later copied back onto the stored invoice.
        var advancePayment = await invoiceCreationService.TransformToAdvancePaymentInvoiceAsync(invoice);

        try
        {
            var invoiceResponse =
                await pfrDataService.CreateInvoiceAsync(advancePayment, host, appContext.TenantId.Value,
                    appContext.CancellationToken);

            // A null response becomes an exception, so nothing below it is saved for this invoice.
            if (invoiceResponse == null)
            {
                throw new InvalidOperationException(
                    $"No invoice response received for invoice with id:{invoice.Id}");
            }

            // The response is stored before the invoice is updated, so the invoice only ever
            // points to a response id that already exists.
            await invoiceResponseRepository.AddOrUpdateAsync(invoiceResponse, appContext.CancellationToken);

            invoice.Request = advancePayment.Request;
            invoice.PfrNumber = invoiceResponse.InvoiceNumber;
            invoice.InvoiceResponseId = invoiceResponse.Id;

            //store updated request for connected invoice
            await invoiceRepository.AddOrUpdateAsync(invoice, appContext.CancellationToken);

            // Links back to the earlier document by its processor number: the earlier invoice gets
            // this invoice's id as its ReferringInvoiceId. If no invoice has that number, no link
            // is written.
            if (!string.IsNullOrWhiteSpace(invoice.ReferentDocumentNumber))
            {
                var referencedInvoice = await invoiceRepository.GetByPfrNumberAsync(invoice.ReferentDocumentNumber, invoice.PartitionKey,
                    appContext.CancellationToken);
                if (referencedInvoice != null)
                {
                    referencedInvoice.ReferringInvoiceId = invoice.Id;
                    await invoiceRepository.AddOrUpdateAsync(referencedInvoice, appContext.CancellationToken);
                }
            }


            // Starts the next current invoice before printing; the print uses the invoiceResponse
            // kept in this method, not the context's current invoice.
            await invoiceCreationService.NewCurrentInvoiceAsync(appContext);

            await printingService.PrintAsync(invoiceResponse, appContext.CancellationToken);


            navigationService.Navigate(PredefinedNavigationDestination.POS, true);
        }
        catch (PfrStatusException ex)
        {
            appContext.LpfrStatus = ex.Status;
            appContext.LpfrStatus.Tag = "PaymentPageModel";
        }
    }
    
    /// <summary>
    /// F5 toggles between the POS screen and the advance payment screen; the key's text is compared in
    /// lower case, so both "F5" and "f5" match, and on any other screen the key does nothing.
    /// </summary>
    private void OnKeyShortcut(object? key)
    {
        if (key == null)
        {
            return;
        }


        if (key.ToString()!.ToLowerInvariant() == "f5")
        {
            switch (navigationService.CurrentDestination)
            {
                case PredefinedNavigationDestination.POS:
                    navigationService.Navigate(PredefinedNavigationDestination.ADVANCE_PAYMENT, false);

                    break;
                case PredefinedNavigationDestination.ADVANCE_PAYMENT:

                    navigationService.Navigate(PredefinedNavigationDestination.POS, false);
                    break;
            }
           
        }
    }
    
    /// <summary>
    /// Each payment may equal its open amount but not exceed it; for example 180 entered against
    /// 180 open passes, while 180.01 fails with a message showing 180. Zero-VAT and no-VAT payments
    /// together are checked against the same no-VAT open amount.
    /// </summary>
    private void ValidateProperty(string propertyName)
    {
        string? error = null;

        switch (propertyName)
        {
            case nameof(ZeroVatPayment):
            case nameof(NoVatPayment):
                if (ZeroVatPayment + NoVatPayment > AmountNoVat)
                {
                    error = string.Format(localizationService.GetLocalizedText("ADVANCE_PAYMENT_ERROR_NO_VAT_AMOUNT_TOO_BIG", null), AmountNoVat);
                }
                else
                {
                    // A sum back in range also clears the twin field's earlier error.
                    RemoveValidationError(nameof(ZeroVatPayment));
                    RemoveValidationError(nameof(NoVatPayment));
                }
                break;
            case nameof(ReducedVatPayment):
                if (ReducedVatPayment > AmountReducedVat)
                {
                    error = string.Format(localizationService.GetLocalizedText("ADVANCE_PAYMENT_ERROR_REDUCED_VAT_AMOUNT_TOO_BIG", null), AmountReducedVat);
                }
                break;
            case nameof(RegularVatPayment):
                if (RegularVatPayment > AmountRegularVat)
                {
                    error = string.Format(localizationService.GetLocalizedText("ADVANCE_PAYMENT_ERROR_REGULAR_VAT_AMOUNT_TOO_BIG", null), AmountRegularVat);
                }
                break;
        }

        // A property with no message has its entry cleared, so a corrected value removes the
        // earlier error.
        if (string.IsNullOrWhiteSpace(error))
        {
            RemoveValidationError(propertyName);

            return;
        }

        AddValidationError(propertyName, error);
    }

    /// <summary>
    /// ErrorsChanged is raised even when no entry existed, so the binding queries GetErrors again
    /// after every check.
    /// </summary>
    private void RemoveValidationError(string propertyName)
    {
        if (ValidationErrors.ContainsKey(propertyName))
        {
            ValidationErrors.Remove(propertyName);
        }

        RaiseErrorsChanged(new DataErrorsChangedEventArgs(propertyName));
    }

    /// <summary>
    /// A newer message for the same property replaces the older one, since each property keeps one
    /// message.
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

        RaiseErrorsChanged(new DataErrorsChangedEventArgs(propertyName));
    }

    protected virtual void RaiseErrorsChanged(DataErrorsChangedEventArgs e)
    {
        ErrorsChanged?.Invoke(this, e);
    }
}
