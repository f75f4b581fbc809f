/*
 * View model for the cashier's edit panel, tracking the application context's current invoice line
 * and saving edits back to it. When the context's current line changes, it re-announces
 * SelectedInvoiceItem and reloads the line's product through InitAsync. Its own PropertyChanged
 * handler copies quantity and discount from the newly selected line, and routes later changes to
 * Quantity or DiscountPercentage into UpdateInvoiceItemAsync. The add and remove unit commands
 * set Quantity, so they reach that same update. The update finds the matching line in the context's invoice
 * lines, changes it in place, and stores it only if a value actually differs.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors.Core;
using Velvetro.Framework.Domain;
using Velvetro.Esir;
using Velvetro.Esir.Invoices;
using Velvetro.Framework.Exceptions;
using Velvetro.Mercury.Products;

namespace Velvetro.Selmero.POS.ViewModels.Sales;

public class CurrentInvoiceItemViewModel : BindableObject, IInitializableView
{
    private readonly AppContext appContext;
    private readonly IEsirInvoiceItemRepository esirInvoiceItemRepository;
    private readonly IProductRepository productRepository;
    private ICommand addUnit;

    private decimal discountPercentage;
    private decimal quantity;
    private ICommand removeUnit;
    private Product selectedInvoiceItemProduct;

    public CurrentInvoiceItemViewModel(
        IEsirInvoiceItemRepository esirInvoiceItemRepository,
        IProductRepository productRepository
    )
    {
        appContext = AppContext.Current;
        this.esirInvoiceItemRepository = esirInvoiceItemRepository;
        this.productRepository = productRepository;

        AddUnit = new ActionCommand(OnAddUnitAsync);
        RemoveUnit = new ActionCommand(OnRemoveUnitAsync);

        // Runs on every context change, so selecting another line both refreshes bindings on
        // SelectedInvoiceItem and fetches that line's product.
        appContext.PropertyChanged += async (_, args) =>
        {
            if (args.PropertyName == nameof(AppContext.CurrentInvoiceItem))
            {
                // relay selected invoice item
                OnPropertyChanged(nameof(SelectedInvoiceItem));
                await InitAsync();
            }
        };

        // The view model listens to its own notifications, so a bound edit to Quantity or
        // DiscountPercentage triggers a save without further wiring. Copying values from a newly
        // selected line also raises these notifications, but the update compares against the
        // stored line and saves only on a real difference.
        PropertyChanged += async (sender, args) =>
        {
            switch (args.PropertyName)
            {
                case nameof(SelectedInvoiceItem):
                    Quantity = SelectedInvoiceItem?.Quantity ?? 0;
                    DiscountPercentage = SelectedInvoiceItem?.PercentageDiscount ?? 0;
                    break;
                case nameof(Quantity):
                    await UpdateInvoiceItemAsync(newQuantity: Quantity);
                    break;
                case nameof(DiscountPercentage):
                    await UpdateInvoiceItemAsync(newDiscount: DiscountPercentage);
                    break;
            }
        };
    }

    public ICommand AddUnit
    {
        get => addUnit;
        set
        {
            if (addUnit == value)
            {
                return;
            }

            addUnit = value;
            OnPropertyChanged(nameof(AddUnit));
        }
    }

    public ICommand RemoveUnit
    {
        get => removeUnit;
        set
        {
            if (removeUnit == value)
            {
                return;
            }

            removeUnit = value;
            OnPropertyChanged(nameof(RemoveUnit));
        }
    }

    public Product SelectedInvoiceItemProduct
    {
        get => selectedInvoiceItemProduct;
        set
        {
            // When the current product is null the equality check is skipped, so assigning null
            // again still raises a notification.
            if (selectedInvoiceItemProduct != null && selectedInvoiceItemProduct.Equals(value))
            {
                return;
            }

            selectedInvoiceItemProduct = value!;
            OnPropertyChanged(nameof(SelectedInvoiceItemProduct));
        }
    }

    public InvoiceItem? SelectedInvoiceItem => appContext.CurrentInvoiceItem;

    public decimal Quantity
    {
        get => quantity;
        set
        {
            if (quantity == value)
            {
                return;
            }

            quantity = value;
            OnPropertyChanged(nameof(Quantity));
        }
    }

    public decimal DiscountPercentage
    {
        get => discountPercentage;
        set
        {
            if (discountPercentage == value)
            {
                return;
            }

            // The clamp runs after the equality check, so with a current discount of 100, a value
            // of 150 passes the check, becomes 100 and notifies again, and the update then finds
            // nothing to save. Values below zero are not bounded here.
            if (value > 100)
            {
                value = 100;
            }

            discountPercentage = value;
            OnPropertyChanged(nameof(DiscountPercentage));
        }
    }


    public async Task InitAsync()
    {
        // Without a tenant the product lookup cannot be scoped, so the shown product is left as it
        // was.
        if (appContext.TenantId == null)
        {
            return;
        }

        if (appContext.CurrentInvoiceItem != null)
        {
            var product = await productRepository.GetAsync(
                appContext.CurrentInvoiceItem.ProductId,
                appContext.TenantId.Value,
                appContext.CancellationToken
            );
            SelectedInvoiceItemProduct = product;
        }
        else
        {
            // No selected line means no product to show.
            SelectedInvoiceItemProduct = null!;
        }
    }

    private void OnAddUnitAsync()
    {
        if (SelectedInvoiceItem == null)
        {
            return;
        }

        // Starts from the line's stored quantity rather than the Quantity property, so 2 becomes 3
        // and is saved.
        Quantity = SelectedInvoiceItem!.Quantity + 1;
    }

    private void OnRemoveUnitAsync()
    {
        // Stops at zero: a quantity of 1 becomes 0, and a further removal does nothing.
        if (SelectedInvoiceItem == null || SelectedInvoiceItem!.Quantity <= 0)
        {
            return;
        }

        Quantity = SelectedInvoiceItem!.Quantity - 1;
    }

    private async Task UpdateInvoiceItemAsync(decimal? newQuantity = default, decimal? newDiscount = default)
    {
        if (SelectedInvoiceItem == null)
        {
            return;
        }

        var invoiceItemChanged = false;
        if (appContext.CurrentInvoice == null)
        {
            // A selected line without a current invoice is treated as an impossible state and
            // fails loudly.
            throw new NeverShouldHappenException("Current invoice should be defined here");
        }

        // Lines are matched by product id, so Single throws if no line or more than one line
        // carries the selected product.
        var invoiceItem = appContext.CurrentInvoiceItems.Single(p => p.ProductId == SelectedInvoiceItem.ProductId);

        // Each argument is optional, so a call changes only the values it was given.
        if (newQuantity.HasValue)
        {
            if (newQuantity != invoiceItem.Quantity)
            {
                invoiceItemChanged = true;
                invoiceItem.Quantity = newQuantity.Value;
            }
        }

        if (newDiscount.HasValue)
        {
            if (newDiscount.Value != invoiceItem.PercentageDiscount)
            {
                invoiceItemChanged = true;
                invoiceItem.PercentageDiscount = newDiscount.Value;
            }
        }

        // Writing only on change keeps repeated or echoed values from hitting the repository.
        if (invoiceItemChanged)
        {
            // The percentage is read by the totals as a per-unit discount.
            invoiceItem.UnitDiscount = Math.Round(invoiceItem.UnitPrice * invoiceItem.PercentageDiscount / 100, 2);
            invoiceItem.TotalAmount = Math.Round(invoiceItem.Quantity * (invoiceItem.UnitPrice - invoiceItem.UnitDiscount), 2);
            await esirInvoiceItemRepository.AddOrUpdateAsync(
                invoiceItem,
                appContext.CancellationToken
            );
        }
    }
}
