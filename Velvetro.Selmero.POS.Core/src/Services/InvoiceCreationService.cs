/*
 * Keeps the cashier's open receipt in the shared AppContext and builds new receipts from receipts
 * that were already issued. GetOrCreateCurrentInvoiceAsync loads the store's last stored receipt
 * and its items into CurrentInvoice and CurrentInvoiceItems. When there is none, it calls
 * NewCurrentInvoiceAsync to store an empty sales receipt. AddProductAsync makes that call first,
 * then adds or increments an item and reloads the item list from the repository. CopyInvoiceAsync
 * and RefundInvoiceAsync both need a stored response for the source receipt; they save a new
 * header, stamp its Id onto cloned items and save each item. Advance-payment refunds then go
 * through TransformToAdvancePaymentInvoiceAsync, which builds one line per nonzero tax amount and
 * validates the result without saving it.
 */
#nullable enable
using System.Collections.ObjectModel;
using Velvetro.Esir;
using Velvetro.Esir.Enums;
using Velvetro.Esir.Invoices;
using Velvetro.Framework.Data;
using Velvetro.Framework.Exceptions;
using Velvetro.Framework.Validation;
using Velvetro.Mercury.Enums;
using Velvetro.Mercury.Products;
using Velvetro.Selmero.POS.Domain;
using Velvetro.Selmero.POS.Enums;
using Guard = Velvetro.Framework.Exceptions.Guard;

namespace Velvetro.Selmero.POS.Services;

internal class InvoiceCreationService : IInvoiceCreationService
{
    private readonly IEsirInvoiceItemRepository esirInvoiceItemRepository;
    private readonly IEsirInvoiceRepository esirInvoiceRepository;
    private readonly IEsirInvoiceResponseRepository esirInvoiceResponseRepository;
    private readonly IEsirRegistrationRepository esirRegistrationRepository;
    private readonly ILocalizationService localizationService;
    private readonly INotificationService notificationService;

    public InvoiceCreationService(IEsirInvoiceRepository esirInvoiceRepository, IEsirInvoiceResponseRepository esirInvoiceResponseRepository, IEsirInvoiceItemRepository esirInvoiceItemRepository, IEsirRegistrationRepository esirRegistrationRepository, INotificationService notificationService, ILocalizationService localizationService)
    {
        this.esirInvoiceRepository = esirInvoiceRepository;
        this.esirInvoiceResponseRepository = esirInvoiceResponseRepository;
        this.esirInvoiceItemRepository = esirInvoiceItemRepository;
        this.esirRegistrationRepository = esirRegistrationRepository;
        this.notificationService = notificationService;
        this.localizationService = localizationService;
    }

    /// <summary>
    /// A missing tenant or store throws, but a missing cashier makes this return quietly without
    /// loading anything. With ignoreCache false, a CurrentInvoice that is already set is kept as
    /// is; true forces a reload from the repository.
    /// </summary>
    public async Task GetOrCreateCurrentInvoiceAsync(AppContext appContext, bool ignoreCache)
    {
        if (!appContext.TenantId.HasValue)
        {
            throw new NeverShouldHappenException("No tenantId on app context");
        }

        if (appContext.SelectedStore == null)
        {
            throw new NeverShouldHappenException();
        }

        if (appContext.SelectedCashier == null)
        {
            return;
        }

        if (appContext.CurrentInvoice != null && !ignoreCache)
        {
            return;
        }

        // The last receipt of the selected store and tenant becomes the current one. Its items are
        // read by its Id and PartitionKey and replace CurrentInvoiceItems with a new collection.
        Invoice? invoice = await esirInvoiceRepository.GetLastAsync(true, appContext.SelectedStore.Id, appContext.TenantId.Value, appContext.CancellationToken);
        if (invoice != null)
        {
            appContext.CurrentInvoice = invoice;
            IList<InvoiceItem> invoiceItems = await esirInvoiceItemRepository.GetAllAsync(appContext.CurrentInvoice.Id, appContext.CurrentInvoice.PartitionKey, appContext.CancellationToken);
            appContext.CurrentInvoiceItems = new ObservableCollection<InvoiceItem>(invoiceItems);

            return;
        }

        // Reached only when the store has no stored receipt at all.
        await NewCurrentInvoiceAsync(appContext);
    }

    /// <summary>
    /// Unlike GetOrCreateCurrentInvoiceAsync, a missing cashier throws here. The receipt is saved
    /// before it is put on the context, and the item list is reset to an empty collection. The
    /// tenant id becomes the PartitionKey, which AddProductAsync later uses to read this receipt's
    /// items.
    /// </summary>
    public async Task NewCurrentInvoiceAsync(AppContext appContext)
    {
        if (!appContext.TenantId.HasValue)
        {
            throw new NeverShouldHappenException("No tenantId on app context");
        }

        if (appContext.SelectedCashier == null)
        {
            throw new NeverShouldHappenException("No selected cashier on app context");
        }

        if (appContext.SelectedStore == null)
        {
            throw new NeverShouldHappenException();
        }

        Invoice invoice = new Invoice
        {
            BusinessUnitId = appContext.SelectedStore.Id,
            Cashier = appContext.SelectedCashier.Name,
            CashierId = appContext.SelectedCashier.Id,
            DateCreated = DateTime.UtcNow,
            DateLastUpdated = DateTime.UtcNow,
            EsirInvoiceType = PredefinedEsirInvoiceType.NORMAL,
            TransactionType = PredefinedTransactionType.SALE,
            PartitionKey = appContext.TenantId.Value,
            Tags = KeyGenerator.GetUniqueKey(6, false).ToLowerInvariant()
        };
        await esirInvoiceRepository.AddOrUpdateAsync(invoice, appContext.CancellationToken);
        appContext.CurrentInvoice = invoice;
        appContext.CurrentInvoiceItems = new ObservableCollection<InvoiceItem>();
    }

    /// <summary>
    /// Returns null when the source has no response id. Throws when the id is set but no response
    /// is stored for it. The copy points at the response's SdcDateTime and InvoiceNumber as its
    /// referent document and keeps the source's TransactionType and buyer fields.
    /// </summary>
    public async Task<InvoiceInfo?> CopyInvoiceAsync(InvoiceInfo invoice, AppContext appContext)
    {
        if (!invoice.InvoiceResponseId.HasValue)
        {
            return null;
        }

        InvoiceResponse? invoiceResponse = await esirInvoiceResponseRepository.GetAsync(invoice.InvoiceResponseId.Value, invoice.PartitionKey, appContext.CancellationToken);
        if (invoiceResponse == null)
        {
            throw new InvalidOperationException("No response found for invoice with id:" + invoice.Id);
        }

        // The source payments go through Clone into a new collection that the copy owns.
        ObservableCollection<InvoicePayment> payments = new ObservableCollection<InvoicePayment>(invoice.Payments.Clone());

        Invoice copyInvoice = new()
        {
            BusinessUnitId = invoice.BusinessUnitId,
            BuyerId = invoice.BuyerId,
            BuyerCostCenterId = invoice.BuyerCostCenterId,
            Cashier = invoice.Cashier,
            CashierId = invoice.CashierId,
            DateCreated = DateTime.UtcNow,
            DateLastUpdated = DateTime.UtcNow,
            Tags = KeyGenerator.GetUniqueKey(6, false).ToLowerInvariant(),
            InvoiceResponseId = invoiceResponse.Id,
            EsirInvoiceType = PredefinedEsirInvoiceType.COPY,
            PartitionKey = invoice.PartitionKey,
            Payments = payments,
            ReferentDocumentDT = invoiceResponse.SdcDateTime,
            ReferentDocumentNumber = invoiceResponse.InvoiceNumber,
            TransactionType = invoice.TransactionType
        };

        // The header is saved before the loop because each item below is stamped with
        // copyInvoice.Id.
        await esirInvoiceRepository.AddOrUpdateAsync(copyInvoice, AppContext.Current.CancellationToken);
        ObservableCollection<InvoiceItem> copiedItems = new ObservableCollection<InvoiceItem>(invoice.Items.Clone());
        foreach (InvoiceItem copiedItem in copiedItems)
        {
            // The Id is reset to Guid.Empty so that the clone does not carry the source item's Id
            // into AddOrUpdateAsync.
            copiedItem.Id = Guid.Empty;
            copiedItem.InvoiceId = copyInvoice.Id;
            await esirInvoiceItemRepository.AddOrUpdateAsync(copiedItem, AppContext.Current.CancellationToken);
        }

        notificationService.NotifyAsync(localizationService.GetLocalizedText("NOTIFICATION_COPY_TITLE"),
            string.Format(localizationService.GetLocalizedText("NOTIFICATION_COPY_MESSAGE"), invoice.PfrNumber), PredefinedNotificationType.SUCCES);
        // The result is built from the in-memory header and cloned items; nothing is read back
        // from the repository.
        return InvoiceInfo.Create(copyInvoice, copiedItems);
    }

    /// <summary>
    /// Returns null without saving anything in four cases: the source has no response id, the
    /// context has no tenant, the source is a COPY, or a refund already exists for its PfrNumber.
    /// Throws when the response id points at nothing. Advance payments take their own branch; every
    /// other type goes through the refundType switch.
    /// </summary>
    public async Task<InvoiceInfo?> RefundInvoiceAsync(InvoiceInfo invoice, AppContext appContext, PredefinedRefundingType refundType)
    {
        if (!invoice.InvoiceResponseId.HasValue)
        {
            return null;
        }

        if (!appContext.TenantId.HasValue)
        {
            return null;
        }

        InvoiceResponse? invoiceResponse = await esirInvoiceResponseRepository.GetAsync(invoice.InvoiceResponseId.Value, invoice.PartitionKey, appContext.CancellationToken);
        if (invoiceResponse == null)
        {
            throw new InvalidOperationException("No response found for invoice with id:" + invoice.Id);
        }

        if (invoice.EsirInvoiceType == PredefinedEsirInvoiceType.COPY)
        {
            return null;
        }

        // Check for refunded invoice since they can only be refunded once
        IList<Invoice> relatedDocs = await esirInvoiceRepository.GetAllByPfrNumberAsync(invoice.PfrNumber, invoice.PartitionKey, appContext.CancellationToken);
        // Only TransactionType is checked, so sales and copies with the same PfrNumber do not
        // block the refund.
        if (relatedDocs.Any(p => p.TransactionType == PredefinedTransactionType.REFUND))
        {
            return null;
        }

        // This branch needs LpfrConfig, ignores refundType and keeps the source BuyerId, unlike
        // the switch further down.
        if (invoice.EsirInvoiceType == PredefinedEsirInvoiceType.ADVANCE)
        {
            if (appContext.LpfrConfig == null)
            {
                throw new InvalidOperationException("Undefined lpfr config");
            }

            ObservableCollection<InvoicePayment> payments = new ObservableCollection<InvoicePayment>(invoice.Payments.Clone());

            // AdvancePaymentInfo is cloned onto the refund because
            // TransformToAdvancePaymentInvoiceAsync reads the per-rate amounts from it.
            var refundInvoice = new Invoice
            {
                BusinessUnitId = invoice.BusinessUnitId,
                BuyerId = invoice.BuyerId,
                BuyerCostCenterId = invoice.BuyerCostCenterId,
                Cashier = invoice.Cashier,
                CashierId = invoice.CashierId,
                DateCreated = DateTime.UtcNow,
                DateLastUpdated = DateTime.UtcNow,
                Tags = KeyGenerator.GetUniqueKey(6, false).ToLowerInvariant(),
                EsirInvoiceType = invoice.EsirInvoiceType,
                PartitionKey = invoice.PartitionKey,
                Payments = payments,
                ReferentDocumentDT = invoiceResponse.SdcDateTime,
                ReferentDocumentNumber = invoiceResponse.InvoiceNumber,
                TransactionType = PredefinedTransactionType.REFUND,
                AdvancePaymentInfo = (InvoiceAdvancePayment)invoice.AdvancePaymentInfo.Clone()
            };

            // As in the copy path, the header is saved first so that its Id can be stamped on the
            // cloned items.
            await esirInvoiceRepository.AddOrUpdateAsync(refundInvoice, AppContext.Current.CancellationToken);
            ObservableCollection<InvoiceItem> copiedItems = new ObservableCollection<InvoiceItem>(invoice.Items.Clone());
            foreach (InvoiceItem copiedItem in copiedItems)
            {
                copiedItem.Id = Guid.Empty;
                copiedItem.InvoiceId = refundInvoice.Id;
                await esirInvoiceItemRepository.AddOrUpdateAsync(copiedItem, AppContext.Current.CancellationToken);
            }

            notificationService.NotifyAsync(localizationService.GetLocalizedText("NOTIFICATION_REFUND_TITLE"),
                string.Format(localizationService.GetLocalizedText("NOTIFICATION_REFUND_MESSAGE"), invoice.PfrNumber), PredefinedNotificationType.SUCCES);

            // The stored refund keeps the cloned source items. The returned InvoiceInfo instead
            // carries the per-rate advance lines built in memory by the transform.
            return await TransformToAdvancePaymentInvoiceAsync(refundInvoice);
        }

        // Chooses the refund buyer. NO_BUYER_ID and WITH_BUYER_ID_NO_PAYMENT both use the tenant's
        // own registration identifier behind the "10:" prefix. WITH_BUYER_ID_AND_PAYMENT keeps the
        // source buyer. UNDEFINED and unknown values throw before anything is saved.
        string buyerId;
        switch (refundType)
        {
            case PredefinedRefundingType.NO_BUYER_ID:
            case PredefinedRefundingType.WITH_BUYER_ID_NO_PAYMENT:
                {
                    // TenantId.Value cannot throw here because of the HasValue check at the start
                    // of the method.
                    Registration? registration = await esirRegistrationRepository.GetTenantRegistrationAsync(appContext.TenantId.Value, appContext.CancellationToken);
                    if (registration == null)
                    {
                        throw new InvalidOperationException("No tenant registration");
                    }

                    buyerId = $"{(int)PredefinedIdentityType.COMPANY_TAX_ID}:{registration.CompanyIdentifier}";
                    break;
                }

            case PredefinedRefundingType.WITH_BUYER_ID_AND_PAYMENT:
                buyerId = invoice.BuyerId;
                break;
            case PredefinedRefundingType.UNDEFINED:
                throw new InvalidOperationException(nameof(refundType));
            default:
                throw new ArgumentOutOfRangeException(nameof(refundType), refundType, null);
        }

        {
            // Mirrors the copy path, with three differences: TransactionType is REFUND,
            // EsirInvoiceType is kept from the source, and BuyerId comes from the switch.
            ObservableCollection<InvoicePayment> payments = new ObservableCollection<InvoicePayment>(invoice.Payments.Clone());
            var refundInvoice = new Invoice
            {
                BusinessUnitId = invoice.BusinessUnitId,
                BuyerId = buyerId,
                BuyerCostCenterId = invoice.BuyerCostCenterId,
                Cashier = invoice.Cashier,
                CashierId = invoice.CashierId,
                DateCreated = DateTime.UtcNow,
                DateLastUpdated = DateTime.UtcNow,
                Tags = KeyGenerator.GetUniqueKey(6, false).ToLowerInvariant(),
                EsirInvoiceType = invoice.EsirInvoiceType,
                PartitionKey = invoice.PartitionKey,
                Payments = payments,
                ReferentDocumentDT = invoiceResponse.SdcDateTime,
                ReferentDocumentNumber = invoiceResponse.InvoiceNumber,
                TransactionType = PredefinedTransactionType.REFUND
            };
            await esirInvoiceRepository.AddOrUpdateAsync(refundInvoice, AppContext.Current.CancellationToken);

            ObservableCollection<InvoiceItem> copiedItems = new ObservableCollection<InvoiceItem>(invoice.Items.Clone());
            foreach (InvoiceItem copiedItem in copiedItems)
            {
                copiedItem.Id = Guid.Empty;
                copiedItem.InvoiceId = refundInvoice.Id;
                await esirInvoiceItemRepository.AddOrUpdateAsync(copiedItem, AppContext.Current.CancellationToken);
            }

            notificationService.NotifyAsync(localizationService.GetLocalizedText("NOTIFICATION_REFUND_TITLE"),
                string.Format(localizationService.GetLocalizedText("NOTIFICATION_REFUND_MESSAGE"), invoice.PfrNumber), PredefinedNotificationType.SUCCES);
            // The result is built from the in-memory refund and its cloned items.
            return InvoiceInfo.Create(refundInvoice, copiedItems);
        }
    }

    /// <summary>
    /// Reads AppContext.Current rather than taking a context parameter. IsDevelopmentVsdc must be
    /// set, because it selects the tax ids. The source header is cloned, and all new lines take the
    /// clone's Id and PartitionKey. Nothing is saved here.
    /// </summary>
    public async Task<InvoiceInfo> TransformToAdvancePaymentInvoiceAsync(Invoice invoice)
    {
        AppContext appContext = AppContext.Current;
        bool? devOnly = appContext.IsDevelopmentVsdc;
        if (!devOnly.HasValue)
        {
            throw new NeverShouldHappenException();
        }

        bool isVatTenant = appContext.IsVatCompany;

        Invoice advanceInvoice = (Invoice)invoice.Clone();

        ObservableCollection<InvoiceItem> advanceInvoiceItems = new ObservableCollection<InvoiceItem>();

        // Each nonzero amount adds one line with quantity 1 and with unit price and total equal to
        // that amount. The order is vat-excluded, no-tax, low, then regular. Example: NoVat 0,
        // ZeroVat 0, Reduced 100, Regular 500 gives two lines: 100 as REDUCED with the low-tax
        // label, then 500 as REGULAR with the regular label. The test is != 0, so negative amounts
        // also produce lines.
        if (invoice.AdvancePaymentInfo.NoVatAmount != 0)
        {
            var tax = PredefinedProductTaxExtensions.GetVatExcludedTaxId(devOnly.Value);
            advanceInvoiceItems.Add(new InvoiceItem
            {
                PartitionKey = advanceInvoice.PartitionKey,
                InvoiceId = advanceInvoice.Id,
                Quantity = 1.0m,
                UnitPrice = invoice.AdvancePaymentInfo.NoVatAmount,
                Labels = new ObservableCollection<string>
                {
                    tax.GetLabel()
                },
                Name = "13:Аванс",
                TotalAmount = invoice.AdvancePaymentInfo.NoVatAmount,
                TaxType = PredefinedTaxType.NO_VAT
            });
        }

        if (invoice.AdvancePaymentInfo.ZeroVatAmount != 0)
        {
            // Only this tax id also depends on whether the tenant is a VAT company.
            var tax = PredefinedProductTaxExtensions.GetNoTaxId(devOnly.Value, isVatTenant);
            advanceInvoiceItems.Add(new InvoiceItem
            {
                PartitionKey = advanceInvoice.PartitionKey,
                InvoiceId = advanceInvoice.Id,
                Quantity = 1.0m,
                UnitPrice = invoice.AdvancePaymentInfo.ZeroVatAmount,
                Labels = new ObservableCollection<string>
                {
                    tax.GetLabel()
                },
                Name = "12:Аванс",
                TotalAmount = invoice.AdvancePaymentInfo.ZeroVatAmount,
                TaxType = PredefinedTaxType.ZERO
            });
        }

        if (invoice.AdvancePaymentInfo.ReducedVatAmount != 0)
        {
            var tax = PredefinedProductTaxExtensions.GetLowTaxId(devOnly.Value);
            advanceInvoiceItems.Add(new InvoiceItem
            {
                PartitionKey = advanceInvoice.PartitionKey,
                InvoiceId = advanceInvoice.Id,
                Quantity = 1.0m,
                UnitPrice = invoice.AdvancePaymentInfo.ReducedVatAmount,
                Labels = new ObservableCollection<string>
                {
                    tax.GetLabel()
                },
                Name = "11:Аванс",
                TotalAmount = invoice.AdvancePaymentInfo.ReducedVatAmount,
                TaxType = PredefinedTaxType.REDUCED
            });
        }

        if (invoice.AdvancePaymentInfo.RegularVatAmount != 0)
        {
            var tax = PredefinedProductTaxExtensions.GetRegularTaxId(devOnly.Value);
            advanceInvoiceItems.Add(new InvoiceItem
            {
                PartitionKey = advanceInvoice.PartitionKey,
                InvoiceId = advanceInvoice.Id,
                Quantity = 1.0m,
                UnitPrice = invoice.AdvancePaymentInfo.RegularVatAmount,
                Labels = new ObservableCollection<string>
                {
                    tax.GetLabel()
                },
                Name = "10:Аванс",
                TotalAmount = invoice.AdvancePaymentInfo.RegularVatAmount,
                TaxType = PredefinedTaxType.REGULAR
            });
        }

        // Throws when all four amounts are zero, so the result always has one to four lines.
        if (advanceInvoiceItems.Count == 0)
        {
            throw new InvalidOperationException("Can't process advance payment invoices with zero advance payment amounts");
        }

        await Task.CompletedTask;
        InvoiceInfo invoiceInfo = InvoiceInfo.Create(advanceInvoice, advanceInvoiceItems);
        // The assembled header and lines are validated together before the caller gets them.
        LightEntityValidator.Current.Validate(invoiceInfo);
        return invoiceInfo;
    }

    /// <summary>
    /// Adds one unit of the product to the current receipt, creating the receipt first if needed.
    /// Afterwards the context's item list and CurrentInvoiceItem reflect the stored state.
    /// </summary>
    public async Task AddProductAsync(Product product, AppContext appContext)
    {
        if (!appContext.TenantId.HasValue)
        {
            throw new InvalidOperationException("No tenant in context");
        }

        // If no cashier is selected and no receipt was loaded before, CurrentInvoice stays null
        // and the next check throws.
        await GetOrCreateCurrentInvoiceAsync(appContext, false);

        Invoice? invoice = appContext.CurrentInvoice;
        if (invoice == null)
        {
            throw new NeverShouldHappenException();
        }

        // Every product added to an advance-payment sale refreshes DateAndTimeOfIssue to the
        // current UTC time and saves the header again.
        if (invoice.EsirInvoiceType == PredefinedEsirInvoiceType.ADVANCE && invoice.TransactionType == PredefinedTransactionType.SALE)
        {
            invoice.DateAndTimeOfIssue = DateTime.UtcNow;
            await esirInvoiceRepository.AddOrUpdateAsync(invoice, appContext.CancellationToken);
        }

        // Items are matched by ProductId. SingleOrDefault throws if two items in the current list
        // share the product.
        InvoiceItem? invoiceItem = appContext.CurrentInvoiceItems.SingleOrDefault(p => p.ProductId == product.Id);
        if (invoiceItem != null)
        {
            // Price and discount are rounded to two decimals before the total is computed. Decimal
            // Math.Round rounds midpoints to even, so 2.345 becomes 2.34. Example: price 4.99,
            // discount 0.50, quantity going from 2 to 3 gives a total of 3 × 4.49 = 13.47.
            invoiceItem.Quantity += 1;
            invoiceItem.UnitPrice = Math.Round(invoiceItem.UnitPrice, 2);
            invoiceItem.UnitDiscount = Math.Round(invoiceItem.UnitDiscount, 2);
            invoiceItem.TotalAmount = Math.Round(invoiceItem.Quantity * (invoiceItem.UnitPrice - invoiceItem.UnitDiscount), 2);
            await esirInvoiceItemRepository.AddOrUpdateAsync(invoiceItem, appContext.CancellationToken);
        }
        else
        {
            // The default label is the one from the tax named VAT-EXCL. VAT companies use the
            // product's own tax label instead.
            string label = GetNotInVatNoTaxLabel();
            if (appContext.IsVatCompany)
            {
                label = product.TaxId.GetLabel();
            }

            // Above 10 percent gives REGULAR and above zero up to 10 gives REDUCED. At zero or
            // below, VAT companies get ZERO and other tenants get NO_VAT. Example: 20 gives
            // REGULAR; 0 for a non-VAT tenant gives NO_VAT.
            decimal taxPercentage = product.TaxId.GetPercentage();
            PredefinedTaxType taxType;
            if (taxPercentage > 10)
            {
                taxType = PredefinedTaxType.REGULAR;
            }
            else if (taxPercentage > 0)
            {
                taxType = PredefinedTaxType.REDUCED;
            }
            else
            {
                if (appContext.IsVatCompany)
                {
                    taxType = PredefinedTaxType.ZERO;
                }
                else
                {
                    taxType = PredefinedTaxType.NO_VAT;
                }
            }

            // A new item starts at quantity 1, with a total equal to the rounded price and no
            // discount set. Its PartitionKey comes from the product rather than the tenant.
            invoiceItem = new InvoiceItem
            {
                InvoiceId = invoice.Id,
                PartitionKey = product.PartitionKey,
                ProductId = product.Id,
                Name = product.Name,
                Quantity = 1,
                UnitPrice = Math.Round(product.Price, 2),
                TotalAmount = Math.Round(product.Price, 2),
                Labels = new ObservableCollection<string>
                {
                    label
                },
                TaxType = taxType
            };
            // Gtin is filled only when the product code passes the check; otherwise it stays
            // unset.
            if (Guard.IsValidGtin(product.Code))
            {
                invoiceItem.Gtin = product.Code;
            }

            await esirInvoiceItemRepository.AddOrUpdateAsync(invoiceItem, appContext.CancellationToken);
        }

        // Items are reloaded with TenantId as the partition, and the list is replaced by a new
        // collection. CurrentInvoiceItem is then found by Id in the reloaded list and is null if
        // the item is not there.
        IList<InvoiceItem> newItems = await esirInvoiceItemRepository.GetAllAsync(invoice.Id, appContext.TenantId.Value, appContext.CancellationToken);
        appContext.CurrentInvoiceItems = new ObservableCollection<InvoiceItem>(newItems);
        appContext.CurrentInvoiceItem = appContext.CurrentInvoiceItems.SingleOrDefault(p => p.Id == invoiceItem.Id);
    }

#pragma warning disable CS0618
    private static string GetNotInVatNoTaxLabel()
    {
        Tax tax = AppContext.Current.Taxes.Single(p => p.Name == "VAT-EXCL");
        return tax.Label;
    }
#pragma warning restore CS0618
}
