/*
 * Keeps the till's current-invoice screen in step with the shared application context. It mirrors
 * the context's invoice and item list, works out the invoice-type flags, the rounded total and
 * which actions are allowed, and tracks the selected line. Changes flow both ways. When the
 * context reports a new invoice, tenant, item list or current item, InitAsync recomputes
 * everything, and when the screen's selected index moves, the matching item is written back to the
 * context as its current item. Commands cancel the invoice, delete the selected item after
 * confirmation, print a quote through the quote service, or navigate to the payment and advance
 * screens.
 */
using System.Windows.Input;
using Velvetro.Esir.Enums;
using Velvetro.Esir.Invoices;
using Velvetro.Selmero.POS.Enums;
using Velvetro.Framework.Exceptions;
using System.Windows;
using System.Diagnostics;
using System.Collections.ObjectModel;
using Velvetro.Selmero.POS.Services;
using Microsoft.Xaml.Behaviors.Core;
using Velvetro.Framework.Domain;
using Velvetro.Esir;
using Velvetro.Selmero.POS.Fx;

namespace Velvetro.Selmero.POS.ViewModels.Sales;

/// <summary>
/// View model for the invoice screen; the invoice data itself lives in the shared context, so this
/// class holds only derived flags, the total and the selection state.
/// </summary>
public class CurrentInvoiceViewModel : BindableObject
{
    /// <summary>
    /// Shared context captured once at construction; its invoice, item collection, current item,
    /// store, cashier and cancellation token are read and written throughout, so every method here
    /// works on the same instance the rest of the app sees.
    /// </summary>
    private readonly AppContext appContext;
    private readonly IEsirInvoiceRepository invoiceRepository;
    private readonly IEsirInvoiceItemRepository invoiceItemRepository;
    private readonly ILocalizationService localizationService;
    private readonly IQuoteFinishingService quoteFinishingService;
    private ICommand advanceInvoice;
    private ICommand advancePayment;
    private bool canAdvanceInvoice;
    private ICommand cancelInvoice;
    private bool canPay;
    private bool canPrintQuote;
    private ICommand deleteItem;
    /// <summary>
    /// Invoice-type flags, all reset and recomputed by InitAsync, which leaves at most one of them
    /// true.
    /// </summary>
    private bool isAdvancedInvoice;
    private bool isAdvancedPayment;
    private bool isQuoteInvoice;
    private bool isSalesInvoice;
    private bool isUnknownReferentDocument;
    private ICommand pay;
    private ICommand printQuote;
    private InvoiceItem? selectedItem;
    /// <summary>
    /// -1 means no line is selected; any other value is an index into the context's item
    /// collection.
    /// </summary>
    private int selectedIndex = -1;
    private decimal totalAmount;
    /// <summary>
    /// Label text rebuilt whenever TotalAmount raises its notice, combining the localized label,
    /// the amount and a "din." suffix.
    /// </summary>
    private string totalAmountString;

    public CurrentInvoiceViewModel(
        IEsirInvoiceRepository invoiceRepository,
        IEsirInvoiceItemRepository invoiceItemRepository,
        ILocalizationService localizationService,
        IQuoteFinishingService quoteFinishingService,
        INavigationService navigationService
    )
    {
        // Initialize commands
        appContext = AppContext.Current;
        // The navigation service is not stored; it is captured only by the three navigation
        // command lambdas below.
        this.invoiceRepository = invoiceRepository;
        this.invoiceItemRepository = invoiceItemRepository;
        this.localizationService = localizationService;
        this.quoteFinishingService = quoteFinishingService;

        // The cancel, print and delete commands run their async work from a plain action, so the
        // command returns as soon as the first awaited call yields.
        CancelInvoice = new ActionCommand(async () => await OnCancelInvoiceAsync());

        PrintQuote = new ActionCommand(async () => await OnQuotePrintingAsync());
        // Only Pay carries a can-execute check, and it reads CanPay, which InitAsync sets from the
        // total.
        Pay = new RelayCommand((obj) => navigationService.Navigate(PredefinedNavigationDestination.PAYMENT, false), (p) => CanPay);
        AdvancePayment = new ActionCommand((obj) => navigationService.Navigate(PredefinedNavigationDestination.ADVANCE_PAYMENT));
        AdvanceInvoice = new ActionCommand((p) => navigationService.Navigate(PredefinedNavigationDestination.ADVANCE_INVOICE));
        DeleteItem = new ActionCommand(async () => await OnDeleteAsync());

        // Reacts to this object's own notifications: a new TotalAmount rebuilds the label text,
        // and a new SelectedIndex picks the matching item or clears it for -1. Every other
        // property name is ignored.
        PropertyChanged += (_, args) =>
        {
            if (args.PropertyName != nameof(SelectedIndex))
            {
                if (args.PropertyName != nameof(TotalAmount))
                    return;
                TotalAmountString =
                    $"{localizationService.GetLocalizedText("INVOICE_TOTAL_LABEL")} {TotalAmount} din.";
            }
            else if (SelectedIndex > -1)
            {
                // Writing the item back makes the screen's selection the context's current item;
                // if the context raises its notice, the handler below runs InitAsync and
                // SetSelectedIndex again, and the equality check in SelectedIndex ends the round
                // trip because the index is unchanged.
                SelectedItem = appContext.CurrentInvoiceItems[SelectedIndex];
                appContext.CurrentInvoiceItem = SelectedItem;
            }
            else
            {
                SelectedItem = null;
            }
        };

        // The context's notices are handled without being awaited by whoever raised them, so
        // InitAsync finishes after the context's setter has already returned.
        appContext.PropertyChanged += async (_, args) =>
        {
            switch (args.PropertyName)
            {
                case nameof(appContext.CurrentInvoice):
                case nameof(appContext.TenantId):
                    await InitAsync();
                    break;
                case nameof(appContext.CurrentInvoiceItems):
                    // The quote button follows whether any item exists; Items is re-raised because
                    // it only forwards the context's collection, so bindings must re-read it when
                    // the collection itself is replaced.
                    CanPrintQuote = appContext.CurrentInvoiceItems.Any();
                    OnPropertyChanged(nameof(Items));
                    await InitAsync();
                    break;
                case nameof(appContext.CurrentInvoiceItem):
                    await InitAsync();
                    // After refreshing, the screen index is aligned to the new current item; a
                    // null item or one not in the list clears the selection to -1.
                    SetSelectedIndex(appContext.CurrentInvoiceItem?.Id);
                    break;
            }
        };
    }

    /// <summary>
    ///     Gets or sets value indicatin that newly made customer is advanced payment
    /// </summary>
    public bool IsAdvancedPayment
    {
        get => isAdvancedPayment;
        set
        {
            if (isAdvancedPayment == value)
                return;
            isAdvancedPayment = value;
            OnPropertyChanged(nameof(IsAdvancedPayment));
        }
    }

    /// <summary>
    ///     Gets or sets a value indicating that unknown referent document is on invoice
    /// </summary>
    public bool IsUnknownReferentDocument
    {
        get => isUnknownReferentDocument;
        set
        {
            if (isUnknownReferentDocument == value)
                return;
            isUnknownReferentDocument = value;
            OnPropertyChanged(nameof(IsUnknownReferentDocument));
        }
    }

    /// <summary>
    ///     Gets value indicating that customer is quote invoice
    /// </summary>
    public bool IsQuoteInvoice
    {
        get => isQuoteInvoice;
        set
        {
            if (isQuoteInvoice == value)
                return;
            isQuoteInvoice = value;
            OnPropertyChanged(nameof(IsQuoteInvoice));
        }
    }

    /// <summary>
    ///     Gets value indicating that referent document is an advance invoice
    /// </summary>
    public bool IsAdvancedInvoice
    {
        get => isAdvancedInvoice;
        set
        {
            if (isAdvancedInvoice == value)
                return;
            isAdvancedInvoice = value;
            OnPropertyChanged(nameof(IsAdvancedInvoice));
        }
    }

    /// <summary>
    ///     Gets value indicating that newly made customer is sales invoice
    /// </summary>
    public bool IsSalesInvoice
    {
        get => isSalesInvoice;
        set
        {
            if (isSalesInvoice == value)
                return;
            isSalesInvoice = value;
            OnPropertyChanged(nameof(IsSalesInvoice));
        }
    }

    /// <summary>
    ///     Gets or sets selected item.
    /// </summary>
    public InvoiceItem? SelectedItem
    {
        get => selectedItem;
        set
        {
            if (selectedItem == value)
                return;
            selectedItem = value;
            OnPropertyChanged(nameof(SelectedItem));
        }
    }

    /// <summary>
    ///     Gets or sets a value indicating total amount string on invoice
    /// </summary>
    public string TotalAmountString
    {
        get => totalAmountString;
        set
        {
            if (totalAmountString == value)
                return;
            totalAmountString = value;
            OnPropertyChanged(nameof(TotalAmountString));
        }
    }

    /// <summary>
    ///     Gets or sets a value indicating total amount on invoice
    /// </summary>
    public decimal TotalAmount
    {
        get => totalAmount;
        set
        {
            // No equality check here, so every InitAsync raises the notice and rebuilds the label
            // text even when the total is unchanged.
            totalAmount = value;
            OnPropertyChanged(nameof(TotalAmount));
        }
    }

    /// <summary>
    ///     Gets or sets selected index of invoie item
    /// </summary>
    public int SelectedIndex
    {
        get => selectedIndex;
        set
        {
            // This check keeps the selection round trip between this object and the context from
            // repeating endlessly.
            if (selectedIndex == value)
                return;
            Trace.WriteLine("[CurrentInvoiceViewModel]::SelectedIndex - set:" + value);
            selectedIndex = value;
            OnPropertyChanged(nameof(SelectedIndex));
        }
    }

    /// <summary>
    ///     Gets or sets a value indicating command for advancing invoice
    /// </summary>
    public ICommand AdvanceInvoice
    {
        get => advanceInvoice;
        set
        {
            if (advanceInvoice == value)
                return;
            advanceInvoice = value;
            OnPropertyChanged(nameof(AdvanceInvoice));
        }
    }

    /// <summary>
    ///     Gets or sets a value indicating command for advanced payment
    /// </summary>
    public ICommand AdvancePayment
    {
        get => advancePayment;
        set
        {
            if (advancePayment == value)
                return;
            advancePayment = value;
            OnPropertyChanged(nameof(AdvancePayment));
        }
    }

    /// <summary>
    ///     Gets or sets command for payment
    /// </summary>
    public ICommand Pay
    {
        get => pay;
        set
        {
            pay = value;
            OnPropertyChanged(nameof(Pay));
        }
    }

    /// <summary>
    ///     Gets or sets value indicating payment command can execute
    /// </summary>
    public bool CanPay
    {
        get => canPay;
        set
        {
            if (canPay == value)
                return;
            canPay = value;
            OnPropertyChanged(nameof(CanPay));
        }
    }

    /// <summary>
    ///     Gets or sets a value indicating command for deleting item
    /// </summary>
    public ICommand DeleteItem
    {
        get => deleteItem;
        set
        {
            if (deleteItem == value)
                return;
            deleteItem = value;
            OnPropertyChanged(nameof(DeleteItem));
        }
    }

    /// <summary>
    ///     Gets or sets a value indicating advance invoice command can execute
    /// </summary>
    public bool CanAdvanceInvoice
    {
        get => canAdvanceInvoice;
        set
        {
            if (canAdvanceInvoice == value)
                return;
            canAdvanceInvoice = value;
            OnPropertyChanged(nameof(CanAdvanceInvoice));
        }
    }

    /// <summary>
    ///     Gets or sets a value indicating command for printing quote
    /// </summary>
    public ICommand PrintQuote
    {
        get => printQuote;
        set
        {
            if (printQuote == value)
                return;
            printQuote = value;
            OnPropertyChanged(nameof(PrintQuote));
        }
    }

    /// <summary>
    ///     Gets or sets a value indicating can print quote
    /// </summary>
    public bool CanPrintQuote
    {
        get => canPrintQuote;
        set
        {
            if (canPrintQuote == value)
                return;
            canPrintQuote = value;
            OnPropertyChanged(nameof(CanPrintQuote));
        }
    }

    /// <summary>
    ///     Gets or sets a valeu indicating command for canceling invoice
    /// </summary>
    public ICommand CancelInvoice
    {
        get => cancelInvoice;
        set
        {
            if (cancelInvoice == value)
                return;
            cancelInvoice = value;
            OnPropertyChanged(nameof(CancelInvoice));
        }
    }

    /// <summary>
    ///     Gets value indicating collection of invoice items
    /// </summary>
    public ObservableCollection<InvoiceItem> Items => appContext.CurrentInvoiceItems;

    /// <summary>
    /// Cancels by resetting the current invoice to an empty normal sale rather than deleting it.
    /// After a Yes confirmation it stamps the selected store, the cashier and the UTC time, and
    /// clears the buyer, cost center and referent document. It then saves the invoice and removes
    /// every item from storage before clearing the list and recomputing. It does nothing without a
    /// current invoice, and a missing store or cashier throws.
    /// </summary>
    private async Task OnCancelInvoiceAsync()
    {
        if (appContext.CurrentInvoice == null)
            return;

        if (appContext.SelectedStore == null)
            throw new NeverShouldHappenException();

        if (appContext.SelectedCashier == null)
            throw new NeverShouldHappenException();

        var title = localizationService.GetLocalizedText("INVOICE_BUTTON_CONFIRM_TITLE");

        var result = MessageBox.Show(localizationService.GetLocalizedText("INVOICE_BUTTON_CONFIRM_TEXT"), title,
            MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No);

        if (result != MessageBoxResult.Yes)
            return;

        appContext.CurrentInvoice.BusinessUnitId = appContext.SelectedStore.Id;
        appContext.CurrentInvoice.Cashier = appContext.SelectedCashier.Name;
        appContext.CurrentInvoice.DateLastUpdated = DateTime.UtcNow;
        appContext.CurrentInvoice.EsirInvoiceType = PredefinedEsirInvoiceType.NORMAL;
        appContext.CurrentInvoice.TransactionType = PredefinedTransactionType.SALE;
        appContext.CurrentInvoice.BuyerId = null;
        appContext.CurrentInvoice.BuyerCostCenterId = null;
        appContext.CurrentInvoice.ReferentDocumentNumber = null;
        appContext.CurrentInvoice.ReferentDocumentDT = null;
        await invoiceRepository.AddOrUpdateAsync(appContext.CurrentInvoice, appContext.CancellationToken);

        // Items are removed from storage one by one while the list is still intact, since this
        // index walk reads the same collection that Clear empties afterwards.
        for (var counter = 0; appContext.CurrentInvoiceItems.Count > counter; counter++)
        {
            var item = appContext.CurrentInvoiceItems[counter];
            await invoiceItemRepository.RemoveAsync(item, appContext.CancellationToken);
        }

        appContext.CurrentInvoiceItems.Clear();

        // Recomputing after the clear resets the flags for a normal sale, drops the total to 0 and
        // turns CanPay off.
        await InitAsync();
    }

    /// <summary>
    /// Hands the invoice and its current items to the quote service; throws when there is no
    /// current invoice.
    /// </summary>
    private async Task OnQuotePrintingAsync()
    {
        if (appContext.CurrentInvoice == null)
            throw new NeverShouldHappenException();

        await quoteFinishingService.FinishAsync(appContext.CurrentInvoice, appContext.CurrentInvoiceItems,
            appContext.CancellationToken);
    }

    /// <summary>
    /// Linear search of the context's items by Id: for items with Ids A, B and C, id B gives index
    /// 1, while null or an Id not in the list gives -1.
    /// </summary>
    private void SetSelectedIndex(Guid? id)
    {
        if (id == null)
        {
            SelectedIndex = -1;
            return;
        }

        // Find index and set property accordingly
        var itemFound = false;
        for (var counter = 0; counter < appContext.CurrentInvoiceItems.Count; counter++)
        {
            if (appContext.CurrentInvoiceItems[counter].Id != id) continue;
            SelectedIndex = counter;
            itemFound = true;
            break;
        }

        if (!itemFound)
            SelectedIndex = -1;
    }

    /// <summary>
    /// Deletes the context's current item, which the selection handler keeps aligned with
    /// SelectedIndex. Nothing happens when no row is selected, and a missing invoice or current
    /// item throws. The confirmation text is the localized template with the product name inserted.
    /// </summary>
    private async Task OnDeleteAsync()
    {
        if (SelectedIndex < 0)
            return;
        var invoice = appContext.CurrentInvoice;
        if (invoice == null)
            throw new NeverShouldHappenException();

        if (appContext.CurrentInvoiceItem == null)
            throw new NeverShouldHappenException();

        var title = localizationService.GetLocalizedText("INVOICE_ITEM_DELETE_CONFIRM_TITLE");
        var text = localizationService.GetLocalizedText("INVOICE_ITEM_DELETE_CONFIRM_TEXT");

        // Single throws unless exactly one product in the context's product list has the item's
        // product id.
        var product =
            appContext.AllProducts.Single(p => p.Id == appContext.CurrentInvoiceItem.ProductId);

        var result = MessageBox.Show(string.Format(text, product.Name), title,
            MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);

        if (result != MessageBoxResult.Yes)
            return;

        var item = appContext.CurrentInvoiceItems.Single(p => p.Id == appContext.CurrentInvoiceItem.Id);
        // Delete and remove from collection
        await invoiceItemRepository.RemoveAsync(item, appContext.CancellationToken);
        appContext.CurrentInvoiceItems.Remove(item);

        // Make new last one current (or null)
        var items = await invoiceItemRepository.GetAllAsync(invoice.Id, invoice.PartitionKey, appContext.CancellationToken);
        // After the removal the item list is reread from storage, and its last entry becomes
        // current, or null when the deleted item was the only one; the context's change handler
        // then recomputes and reselects.
        appContext.CurrentInvoiceItem = items.LastOrDefault();
    }

    /// <summary>
    ///     Initializes current invoice
    /// </summary>
    public async Task InitAsync()
    {
        // Recomputes all derived state from the context. It returns quietly until both a tenant
        // and a cashier are set; after that a missing current invoice throws.
        if (!appContext.TenantId.HasValue)
            return;

        if (appContext.SelectedCashier == null)
            return;

        // Reset indicators
        IsUnknownReferentDocument = false;
        // Resetting all five flags first means only the flags for the current invoice type end up
        // true.
        IsAdvancedInvoice = false;
        IsAdvancedPayment = false;
        IsSalesInvoice = false;
        IsQuoteInvoice = false;
        var invoice = appContext.CurrentInvoice;
        if (invoice == null)
            throw new NeverShouldHappenException();

        // Set indicators
        switch (invoice.EsirInvoiceType)
        {
            // An Advance invoice marks advance payment only; Training and Normal mark a sales
            // invoice; Proforma marks a quote and enables printing when items exist. Any other type
            // leaves every flag false.
            case PredefinedEsirInvoiceType.ADVANCE:
                IsAdvancedPayment = invoice.EsirInvoiceType == PredefinedEsirInvoiceType.ADVANCE;
                break;
            case PredefinedEsirInvoiceType.TRAINING:
                IsSalesInvoice = true;
                break;
            case PredefinedEsirInvoiceType.PROFORMA:
                // Check if quote has any items
                IsQuoteInvoice = true;
                CanPrintQuote = appContext.CurrentInvoiceItems.Any();
                break;
            case PredefinedEsirInvoiceType.NORMAL:
                IsSalesInvoice = true;

                // Check if invoice has referent document and whether it's advanced payment
                if (!string.IsNullOrWhiteSpace(invoice.ReferentDocumentNumber))
                {
                    // A normal invoice whose referent number matches a stored Advance invoice in
                    // the same partition becomes an advance invoice instead of a sales invoice; a
                    // number that finds nothing leaves it a sales invoice.
                    var referentDocument =
                        await invoiceRepository.GetByPfrNumberAsync(invoice.ReferentDocumentNumber, invoice.PartitionKey,
                            appContext.CancellationToken);
                    if (referentDocument != null &&
                        referentDocument.EsirInvoiceType == PredefinedEsirInvoiceType.ADVANCE)
                    {
                        IsSalesInvoice = false;
                        IsAdvancedInvoice = true;
                    }
                }

                break;
        }

        // Update items
        var items = await invoiceItemRepository.GetAllAsync(invoice.Id, invoice.PartitionKey, appContext.CancellationToken);

        // Remove old items
        for (var counter = 0; counter < appContext.CurrentInvoiceItems.Count;)
        {
            var currentInvoiceItem = appContext.CurrentInvoiceItems[counter];
            if (items.Any(p => p.Id == currentInvoiceItem.Id))
                ++counter;
            else
                appContext.CurrentInvoiceItems.RemoveAt(counter);
        }

        // Add and update merged items
        foreach (var invoiceItem in items)
        {
            var existingItem = appContext.CurrentInvoiceItems.SingleOrDefault(p => p.Id == invoiceItem.Id);
            if (existingItem == null)
            {
                appContext.CurrentInvoiceItems.Add(invoiceItem);
            }
            else
            {
                existingItem.Quantity = invoiceItem.Quantity;
                existingItem.PercentageDiscount = invoiceItem.PercentageDiscount;
                existingItem.TotalAmount = invoiceItem.TotalAmount;
                existingItem.UnitDiscount = invoiceItem.UnitDiscount;
                existingItem.UnitPrice = invoiceItem.UnitPrice;
            }
        }

        // Set total amount
        TotalAmount = Math.Round(
            appContext.CurrentInvoiceItems
                .Sum(p => p.Quantity * (p.UnitPrice - p.UnitDiscount)),
            2
        );
        // The total above is the sum of Quantity × (UnitPrice − UnitDiscount), rounded to two
        // places with Math.Round's default midpoint-to-even rule: 3 × (10.50 − 0.25) + 1 × 4.999 =
        // 35.749 gives 35.75. Paying is allowed for any non-zero total, negative included.
        CanPay = TotalAmount != decimal.Zero;

        // Moving on to an advance invoice needs the advance flag plus a non-blank buyer and a
        // non-blank referent document number.
        CanAdvanceInvoice = IsAdvancedInvoice &&
                            !string.IsNullOrWhiteSpace(invoice.BuyerId) &&
                            !string.IsNullOrWhiteSpace(invoice.ReferentDocumentNumber);

        // An existing current item wins and the index follows it; otherwise an unset index
        // defaults to the last row, so 3 items give index 2 and an empty list leaves -1.
        if (appContext.CurrentInvoiceItem != null)
        {
            SetSelectedIndex(appContext.CurrentInvoiceItem.Id);
        }
        else
        {
            // Initialize selected index
            if (SelectedIndex < 0)
                SelectedIndex = appContext.CurrentInvoiceItems.Count - 1;

            if (SelectedIndex < appContext.CurrentInvoiceItems.Count - 1)
                appContext.CurrentInvoiceItem = appContext.CurrentInvoiceItems[SelectedIndex];
        }
    }

    /// <summary>
    ///     Selects next invoice item
    /// </summary>
    public void SelectNextItem()
    {
        // Moves one row down and makes that item current; at the last row it does nothing, so with
        // 3 items index 2 stays 2, and an empty list never moves.
        if (SelectedIndex >= appContext.CurrentInvoiceItems.Count - 1)
            return;
        SelectedIndex++;
        appContext.CurrentInvoiceItem = appContext.CurrentInvoiceItems[SelectedIndex];
    }

    /// <summary>
    ///     Selects previous invoice item
    /// </summary>
    public void SelectPreviousItem()
    {
        // Moves one row up and makes that item current; at row 0, or with no selection (-1), it
        // does nothing.
        if (SelectedIndex <= 0)
            return;
        SelectedIndex--;
        appContext.CurrentInvoiceItem = appContext.CurrentInvoiceItems[SelectedIndex];
    }
}
