/*
 * Builds and saves one general ledger entry for a stored document. The entry is chosen by the
 * document's type: supplier retail invoices, wholesale customer invoices and service customer
 * invoices. Each path first totals the document items, splitting tax by rate where needed. It then
 * loads the business unit and partner, reserves an entry number, and adds debit and credit
 * transactions. Account codes are built from per-tenant schema rows by
 * GetGeneralLedgerAccountAsync, which also creates any account that is missing. The finished entry
 * is stored through the entry repository with AddOrUpdateAsync and returned.
 */
using Velvetro.Atlas.Accounting;
using Velvetro.Atlas.Enums;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Exceptions;
using Velvetro.Mercury.Auxiliary.BusinessUnits;
using Velvetro.Mercury.Documents;
using Velvetro.Mercury.Enums;
using Velvetro.Mercury.Partners;
using Velvetro.Mercury.Products;

namespace Velvetro.Mercury.Accounting;

public class GeneralLedgerEntryFactory : IGeneralLedgerEntryFactory
{
    /// <summary>
    /// Repositories and the numbering service come in through the constructor and are only read
    /// after that. Every lookup uses the document's PartitionKey as the tenant scope.
    /// </summary>
    private readonly IBusinessUnitRepository businessUnitRepository;
    private readonly Atlas.Documents.IDocumentNumberingService documentNumberingService;
    private readonly IDocumentRepository documentRepository;
    private readonly IGeneralLedgerAccountRepository generalLedgerAccountRepository;
    private readonly IGeneralLedgerEntryRepository generalLedgerEntryRepository;
    private readonly IPartnerRepository partnerRepository;
    private readonly IProductRepository productRepository;
    private readonly IGeneralLedgerAccountSchemaRepository schemaRepository;

    /// <summary>
    /// Stores each dependency as given, with no null checks. A missing dependency therefore only
    /// fails later, as a NullReferenceException on first use.
    /// </summary>
    public GeneralLedgerEntryFactory(IGeneralLedgerAccountSchemaRepository schemaRepository, IGeneralLedgerEntryRepository generalLedgerEntryRepository, IGeneralLedgerAccountRepository generalLedgerAccountRepository, IDocumentRepository documentRepository,
        IBusinessUnitRepository businessUnitRepository, IProductRepository productRepository, IPartnerRepository partnerRepository, Atlas.Documents.IDocumentNumberingService documentNumberingService)
    {
        this.schemaRepository = schemaRepository;
        this.generalLedgerEntryRepository = generalLedgerEntryRepository;
        this.generalLedgerAccountRepository = generalLedgerAccountRepository;
        this.documentRepository = documentRepository;
        this.businessUnitRepository = businessUnitRepository;
        this.productRepository = productRepository;
        this.partnerRepository = partnerRepository;
        this.documentNumberingService = documentNumberingService;
    }

    /// <summary>
    /// Loads the document for the tenant and sends it to the builder for its DocumentTypeId. Each
    /// builder saves the entry itself before returning it, so callers get an entry that is already
    /// stored.
    /// </summary>
    public async Task<GeneralLedgerEntry> CreateDocumentEntryAsync(Guid documentId, Guid tenantId, CancellationToken cancellationToken)
    {
        var document = await documentRepository.GetAsync(documentId, tenantId, cancellationToken);
        if (document is null)
        {
            // A missing document stops the process before any numbering or account work is done.
            throw new InvalidOperationException("No document found for id:" + documentId + ", tenant:" + tenantId);
        }

        switch (document.DocumentTypeId)
        {
            case PredefinedDocumentType.RETAIL_PURCHASE_INVOICE:
                return await ProcessVendorInvoiceRetailAsync(document, cancellationToken);

            case PredefinedDocumentType.WHOLESALE_SALES_INVOICE:
                return await ProcessWholesaleSalesInvoiceAsync(document, cancellationToken);

            case PredefinedDocumentType.SERVICE_CUSTOMER_INVOICE:
                return await ProcessServiceCustomerInvoiceAsync(document, cancellationToken);

            default:
                // Only the three invoice types above are handled; any other document type ends
                // here with NotImplementedException.
                throw new NotImplementedException("Not implemented, yet! " + document.DocumentTypeId);
        }
    }

    /// <summary>
    /// Service invoice: debits the receivable for the gross total and credits service income and VAT
    /// for the net and tax parts. The two credits add up to the debit, so the entry balances
    /// whatever the item values are.
    /// </summary>
    private async Task<GeneralLedgerEntry> ProcessServiceCustomerInvoiceAsync(Document document, CancellationToken cancellationToken)
    {
        // Gross is (price − discount + tax) × quantity per item, and tax is tax × quantity.
        // Example: price 100, tax 20, quantity 2 gives gross 240 and tax 40.
        var totalValue = document.Items.Sum(p => (p.OutputPrice - p.OutputDiscount + p.OutputTax) * p.OutputQuantity);
        var totalTaxAmount = document.Items.Sum(p => p.OutputTax * p.OutputQuantity);

        // The business unit and partner are needed for their Code values, which
        // GetGeneralLedgerAccountAsync may add to account numbers; a missing one throws.
        var businessUnit = await businessUnitRepository.GetAsync(document.BusinessUnitId, document.PartitionKey, cancellationToken);
        if (businessUnit is null)
        {
            throw new InvalidOperationException("Missing business unit of document with id:" + document.Id);
        }

        var partner = await partnerRepository.GetAsync(document.PartnerId, document.PartitionKey, cancellationToken);
        if (partner is null)
        {
            throw new InvalidOperationException("Missing partner of document with id:" + document.Id);
        }

        // The entry number comes from the numbering service for the GeneralLedgerEntry type,
        // scoped by date, unit, partner and source document. A null, empty or whitespace result
        // aborts before any account is resolved.
        var generalLedgerEntryNumber = await documentNumberingService.GetNumberAsync(document.PartitionKey, PredefinedDocumentType.GENERAL_LEDGER_ENTRY, document.DateIssued, document.BusinessUnitId, document.PartnerId,
            document.Id, cancellationToken);
        if (string.IsNullOrWhiteSpace(generalLedgerEntryNumber))
        {
            throw new InvalidOperationException("Missing genera ledger entry document numbering for id:" + document.Id);
        }

        // The entry links back to the source document by DocumentId and is created with APPROVED
        // status.
        var entry = new GeneralLedgerEntry
        {
            BusinessUnitId = document.BusinessUnitId,
            DocumentId = document.Id,
            DocumentType = PredefinedDocumentType.SERVICE_CUSTOMER_INVOICE,
            Number = generalLedgerEntryNumber,
            Note = "Automatski generisan nalog",
            PartitionKey = document.PartitionKey,
            PartnerId = document.PartnerId,
            Status = PredefinedDocumentStatus.APPROVED,
            Tags = ""
        };

        // Null is passed as the tax, so this call throws if the AccountsReceivable schema has the
        // tax-group dimension. The same holds for every call in this file that passes null.
        var generalLedgerAccount = await GetGeneralLedgerAccountAsync(PredefinedGeneralLedgerAccountSchema.BYERS_2040, document.PartitionKey, businessUnit.Code, partner.Code, null, cancellationToken);
        entry.Transactions.Add(new GeneralLedgerTransaction
        {
            PartitionKey = document.PartitionKey,
            Account = generalLedgerAccount,
            Debit = totalValue,
            Credit = 0.0m,
            BusinessUnitId = document.BusinessUnitId,
            PartnerId = document.PartnerId
        });

        // Credits the net amount. With the example above this is 240 − 40 = 200.
        generalLedgerAccount = await GetGeneralLedgerAccountAsync(PredefinedGeneralLedgerAccountSchema.VAT_SERVICES_TAX_614, document.PartitionKey, businessUnit.Code, partner.Code, null, cancellationToken);
        entry.Transactions.Add(new GeneralLedgerTransaction
        {
            PartitionKey = document.PartitionKey,
            Account = generalLedgerAccount,
            Debit = 0.0m,
            Credit = totalValue - totalTaxAmount,
            BusinessUnitId = document.BusinessUnitId,
            PartnerId = document.PartnerId
        });

        // All tax goes to the general-rate VAT account, whatever rate each item actually carries.
        generalLedgerAccount = await GetGeneralLedgerAccountAsync(PredefinedGeneralLedgerAccountSchema.VAT_OUTPUT_TAX_20_470, document.PartitionKey, businessUnit.Code, partner.Code, null, cancellationToken);
        entry.Transactions.Add(new GeneralLedgerTransaction
        {
            PartitionKey = document.PartitionKey,
            Account = generalLedgerAccount,
            Debit = 0.0m,
            Credit = totalTaxAmount,
            BusinessUnitId = document.BusinessUnitId,
            PartnerId = document.PartnerId
        });

        // Saving happens only after every account lookup has succeeded, so a failure along the way
        // leaves no entry stored.
        await generalLedgerEntryRepository.AddOrUpdateAsync(entry, cancellationToken);

        return entry;
    }

    /// <summary>
    /// Supplier retail invoice: totals purchase and sale values, and splits tax and profit between
    /// the general and reduced VAT rates by each product's TaxId. Then posts goods, VAT, cost and
    /// income lines.
    /// </summary>
    private async Task<GeneralLedgerEntry> ProcessVendorInvoiceRetailAsync(Document document, CancellationToken cancellationToken)
    {
        // Running totals filled by the item loop. The tax and profit totals only grow for the two
        // rates handled in the switch below.
        var totalPurchaseValue = 0.0m;
        var totalSaleValue = 0.0m;
        var totalTaxesGeneralVat = 0.0m;
        var totalTaxesReducedVat = 0.0m;
        var totalProfitGeneralVat = 0.0m;
        var totalProfitReducedVat = 0.0m;

        foreach (var documentItem in document.Items)
        {
            // Purchase value is input quantity × (input price − input discount). Example: quantity
            // 3, price 50, discount 5 gives 135.
            totalPurchaseValue += documentItem.InputQuantity * (documentItem.InputPrice - documentItem.InputDiscount);

            // Sale value uses the output price but the input quantity, with no tax added. Example:
            // quantity 3 at price 80 gives 240.
            totalSaleValue += documentItem.InputQuantity * (documentItem.OutputPrice);

            // Fetches each item's product one at a time, only to read its TaxId. A missing product
            // aborts the whole entry.
            var product = await productRepository.GetAsync(documentItem.ProductId, documentItem.PartitionKey, cancellationToken);
            if (product is null)
            {
                throw new InvalidOperationException("Missing product of documentItem with id:" + documentItem.Id);
            }

            switch (product.TaxId)
            {
                // Continuing the example, input tax 10 and output profit 20 at the general rate
                // add 30 to the general-rate tax and 60 to the general-rate profit.
                case PredefinedProductTax.VAT_20_Ђ:
                    totalTaxesGeneralVat += documentItem.InputTax * documentItem.InputQuantity;
                    totalProfitGeneralVat += documentItem.InputQuantity * documentItem.OutputProfit;
                    break;

                case PredefinedProductTax.VAT_10_Е:
                    totalTaxesReducedVat += documentItem.InputTax * documentItem.InputQuantity;
                    totalProfitReducedVat += documentItem.InputQuantity * documentItem.OutputProfit;
                    break;

                // Zero-rate items still count in the purchase and sale totals, but their profit is
                // not collected into either profit total.
                case PredefinedProductTax.VAT_0_Г:
                    // No need to do anything specific due to zero tax rate
                    break;

                default:
                    // Any other tax id, including VAT_EXCL_0_A, is rejected here, although the
                    // wholesale path accepts it.
                    throw new NotSupportedException("Unsupported tax id of product with id:" + product.Id);
            }
        }

        // The unit and partner are loaded only after every item has been checked, so product and
        // tax errors are reported first.
        var businessUnit = await businessUnitRepository.GetAsync(document.BusinessUnitId, document.PartitionKey, cancellationToken);
        if (businessUnit is null)
        {
            throw new InvalidOperationException("Missing business unit of document with id:" + document.Id);
        }

        var partner = await partnerRepository.GetAsync(document.PartnerId, document.PartitionKey, cancellationToken);
        if (partner is null)
        {
            throw new InvalidOperationException("Missing partner of document with id:" + document.Id);
        }

        var generalLedgerEntryNumber = await documentNumberingService.GetNumberAsync(document.PartitionKey, PredefinedDocumentType.GENERAL_LEDGER_ENTRY, document.DateIssued, document.BusinessUnitId, document.PartnerId,
            document.Id, cancellationToken);
        if (string.IsNullOrWhiteSpace(generalLedgerEntryNumber))
        {
            throw new InvalidOperationException("Missing genera ledger entry document numbering for id:" + document.Id);
        }

        var entry = new GeneralLedgerEntry
        {
            BusinessUnitId = document.BusinessUnitId,
            DocumentId = document.Id,
            DocumentType = PredefinedDocumentType.RETAIL_PURCHASE_INVOICE,
            Number = generalLedgerEntryNumber,
            Note = "Automatski generisan nalog",
            PartitionKey = document.PartitionKey,
            PartnerId = document.PartnerId,
            Status = PredefinedDocumentStatus.APPROVED,
            Tags = ""
        };

        // Goods is debited with the sale value, not the purchase value.
        var generalLedgerAccount = await GetGeneralLedgerAccountAsync(PredefinedGeneralLedgerAccountSchema.PRODUCTS_RETAIL_1340, document.PartitionKey, businessUnit.Code, partner.Code, null, cancellationToken);
        entry.Transactions.Add(new GeneralLedgerTransaction
        {
            PartitionKey = document.PartitionKey,
            Account = generalLedgerAccount,
            Debit = totalSaleValue,
            Credit = 0.0m,
            BusinessUnitId = document.BusinessUnitId,
            PartnerId = document.PartnerId
        });

        // The VAT lines for a rate are added only when its tax total is positive. Each pair debits
        // VAT payable and credits the profit-calculation group with the same amount, so the pair
        // nets to zero.
        if (totalTaxesGeneralVat > 0.0m)
        {
            generalLedgerAccount = await GetGeneralLedgerAccountAsync(PredefinedGeneralLedgerAccountSchema.VAT_INPUT_TAX_20_270, document.PartitionKey, businessUnit.Code, partner.Code, PredefinedProductTax.VAT_20_Ђ, cancellationToken);
            entry.Transactions.Add(new GeneralLedgerTransaction
            {
                PartitionKey = document.PartitionKey,
                Account = generalLedgerAccount,
                Debit = totalTaxesGeneralVat,
                Credit = 0.0m,
                BusinessUnitId = document.BusinessUnitId,
                PartnerId = document.PartnerId
            });

            // The tax is passed so that, when the schema has the tax-group dimension, the account
            // code ends in "2".
            generalLedgerAccount = await GetGeneralLedgerAccountAsync(PredefinedGeneralLedgerAccountSchema.PRODUCTS_RETAIL_TAX_1344, document.PartitionKey, businessUnit.Code, partner.Code, PredefinedProductTax.VAT_20_Ђ, cancellationToken);
            entry.Transactions.Add(new GeneralLedgerTransaction
            {
                PartitionKey = document.PartitionKey,
                Account = generalLedgerAccount,
                Debit = 0.0m,
                Credit = totalTaxesGeneralVat,
                BusinessUnitId = document.BusinessUnitId,
                PartnerId = document.PartnerId
            });
        }

        if (totalTaxesReducedVat > 0.0m)
        {
            generalLedgerAccount = await GetGeneralLedgerAccountAsync(PredefinedGeneralLedgerAccountSchema.VAT_INPUT_TAX_10_271, document.PartitionKey, businessUnit.Code, partner.Code, PredefinedProductTax.VAT_10_Е, cancellationToken);
            entry.Transactions.Add(new GeneralLedgerTransaction
            {
                PartitionKey = document.PartitionKey,
                Account = generalLedgerAccount,
                Debit = totalTaxesReducedVat,
                Credit = 0.0m,
                BusinessUnitId = document.BusinessUnitId,
                PartnerId = document.PartnerId
            });

            // Same schema as the general-rate pair, but the reduced tax makes the code end in "1"
            // when the tax-group dimension is set, so the two rates post to different accounts.
            generalLedgerAccount = await GetGeneralLedgerAccountAsync(PredefinedGeneralLedgerAccountSchema.PRODUCTS_RETAIL_TAX_1344, document.PartitionKey, businessUnit.Code, partner.Code, PredefinedProductTax.VAT_10_Е, cancellationToken);
            entry.Transactions.Add(new GeneralLedgerTransaction
            {
                PartitionKey = document.PartitionKey,
                Account = generalLedgerAccount,
                Debit = 0.0m,
                Credit = totalTaxesReducedVat,
                BusinessUnitId = document.BusinessUnitId,
                PartnerId = document.PartnerId
            });
        }

        // Credits the purchase value, which is net of discount.
        generalLedgerAccount = await GetGeneralLedgerAccountAsync(PredefinedGeneralLedgerAccountSchema.PRODUCTS_COST_VALUE_5010, document.PartitionKey, businessUnit.Code, partner.Code, null, cancellationToken);
        entry.Transactions.Add(new GeneralLedgerTransaction
        {
            PartitionKey = document.PartitionKey,
            Account = generalLedgerAccount,
            Debit = 0.0m,
            Credit = totalPurchaseValue,
            BusinessUnitId = document.BusinessUnitId,
            PartnerId = document.PartnerId
        });

        // The two OtherIncome lines are always added, even when their profit total is zero. The
        // tax argument only decides their account suffix. Debits total the sale value plus taxes,
        // and credits total the taxes plus purchase plus both profits. So the entry balances only
        // when the sale value equals the purchase value plus the collected profits.
        generalLedgerAccount = await GetGeneralLedgerAccountAsync(PredefinedGeneralLedgerAccountSchema.PRODUCTS_RETAIL_PROFIT_1349, document.PartitionKey, businessUnit.Code, partner.Code, PredefinedProductTax.VAT_20_Ђ, cancellationToken);
        entry.Transactions.Add(new GeneralLedgerTransaction
        {
            PartitionKey = document.PartitionKey,
            Account = generalLedgerAccount,
            Debit = 0.0m,
            Credit = totalProfitGeneralVat,
            BusinessUnitId = document.BusinessUnitId,
            PartnerId = document.PartnerId
        });

        generalLedgerAccount = await GetGeneralLedgerAccountAsync(PredefinedGeneralLedgerAccountSchema.PRODUCTS_RETAIL_PROFIT_1349, document.PartitionKey, businessUnit.Code, partner.Code, PredefinedProductTax.VAT_10_Е, cancellationToken);
        entry.Transactions.Add(new GeneralLedgerTransaction
        {
            PartitionKey = document.PartitionKey,
            Account = generalLedgerAccount,
            Debit = 0.0m,
            Credit = totalProfitReducedVat,
            BusinessUnitId = document.BusinessUnitId,
            PartnerId = document.PartnerId
        });

        // Saved only after all accounts have been resolved, as in the other builders.
        await generalLedgerEntryRepository.AddOrUpdateAsync(entry, cancellationToken);

        return entry;
    }

    /// <summary>
    /// Wholesale customer invoice: moves the cost of goods out of the warehouse and records the
    /// receivable against income and VAT split by rate.
    /// </summary>
    private async Task<GeneralLedgerEntry> ProcessWholesaleSalesInvoiceAsync(Document document, CancellationToken cancellationToken)
    {
        var totalCostValue = 0.0m;
        var totalSaleValue = 0.0m;
        var totalTaxesGeneralVat = 0.0m;
        var totalTaxesReducedVat = 0.0m;

        foreach (var documentItem in document.Items)
        {
            // Cost value is output quantity × input price, with no discount. Example: quantity 2
            // at input price 40 gives 80.
            totalCostValue += documentItem.OutputQuantity * (documentItem.InputPrice);

            // Sale value is gross: output quantity × (price − discount + tax). Example: quantity
            // 2, price 100, discount 10, tax 18 gives 2 × 108 = 216.
            totalSaleValue += documentItem.OutputQuantity * (documentItem.OutputPrice - documentItem.OutputDiscount + documentItem.OutputTax);

            var product = await productRepository.GetAsync(documentItem.ProductId, documentItem.PartitionKey, cancellationToken);
            if (product is null)
            {
                // This path reports missing product, unit or partner with
                // NeverShouldHappenException rather than InvalidOperationException.
                throw new NeverShouldHappenException("Missing product of documentItem with id:" + documentItem.Id);
            }

            switch (product.TaxId)
            {
                case PredefinedProductTax.VAT_20_Ђ:
                    // With the example, general-rate tax grows by 18 × 2 = 36.
                    totalTaxesGeneralVat += documentItem.OutputTax * documentItem.OutputQuantity;
                    break;

                case PredefinedProductTax.VAT_10_Е:
                    totalTaxesReducedVat += documentItem.OutputTax * documentItem.OutputQuantity;
                    break;

                case PredefinedProductTax.VAT_0_Г:
                    // No need to do anything specific due to zero tax rate
                    break;

                // Unlike the retail path, VAT_EXCL_0_A is accepted here and treated like the zero
                // rate.
                case PredefinedProductTax.VAT_EXCL_0_A:
                    // No need to do anything specific due to zero tax rate
                    break;

                default:
                    throw new NotSupportedException("Unsupported tax id of product with id:" + product.Id);
            }
        }

        var businessUnit = await businessUnitRepository.GetAsync(document.BusinessUnitId, document.PartitionKey, cancellationToken);
        if (businessUnit is null)
        {
            throw new NeverShouldHappenException("Missing business unit of document with id:" + document.Id);
        }

        var partner = await partnerRepository.GetAsync(document.PartnerId, document.PartitionKey, cancellationToken);
        if (partner is null)
        {
            throw new NeverShouldHappenException("Missing partner of document with id:" + document.Id);
        }

        var generalLedgerEntryNumber = await documentNumberingService.GetNumberAsync(document.PartitionKey, PredefinedDocumentType.GENERAL_LEDGER_ENTRY, document.DateIssued, document.BusinessUnitId, document.PartnerId,
            document.Id, cancellationToken);
        // A blank entry number aborts with InvalidOperationException, as in the other builders.
        if (String.IsNullOrWhiteSpace(generalLedgerEntryNumber))
        {
            throw new InvalidOperationException("Missing genera ledger entry document numbering for id:" + document.Id);
        }

        var entry = new GeneralLedgerEntry
        {
            BusinessUnitId = document.BusinessUnitId,
            DocumentId = document.Id,
            DocumentType = PredefinedDocumentType.WHOLESALE_SALES_INVOICE,
            Number = generalLedgerEntryNumber,
            Note = "Automatski generisan nalog",
            PartitionKey = document.PartitionKey,
            PartnerId = document.PartnerId,
            Status = PredefinedDocumentStatus.APPROVED,
            Tags = ""
        };

        // The schemas are read once here only for the income account built by hand below.
        // GetGeneralLedgerAccountAsync reads them again on each call.
        var schemas = await schemaRepository.GetAllAsync(document.PartitionKey, cancellationToken);

        // 1 - Transaction (sale) '6000-{OJ}-{VK}' debit 'BV' credit '0.0'
        var generalLedgerAccount = await GetGeneralLedgerAccountAsync(PredefinedGeneralLedgerAccountSchema.PRODUCTS_COST_VALUE_5010, document.PartitionKey, businessUnit.Code, partner.Code, null, cancellationToken);
        // Debits the cost value; the next line credits the same amount, so this pair always
        // balances on its own.
        entry.Transactions.Add(new GeneralLedgerTransaction
        {
            PartitionKey = document.PartitionKey,
            Account = generalLedgerAccount,
            Debit = totalCostValue,
            Credit = 0.0m,
            BusinessUnitId = document.BusinessUnitId,
            PartnerId = document.PartnerId
        });

        // 2 - Transaction '1000-{OJ}-{VK}' debit '0.0' credit 'BV' (methods 'Select recepts and documents' and 'Select invoice products')
        generalLedgerAccount = await GetGeneralLedgerAccountAsync(PredefinedGeneralLedgerAccountSchema.PRODUCTS_WHOLESALE_1320, document.PartitionKey, businessUnit.Code, partner.Code, null, cancellationToken);
        // Credits the warehouse goods account with the cost value, 80 in the example.
        entry.Transactions.Add(new GeneralLedgerTransaction
        {
            PartitionKey = document.PartitionKey,
            Account = generalLedgerAccount,
            Debit = 0.0m,
            Credit = totalCostValue,
            BusinessUnitId = document.BusinessUnitId,
            PartnerId = document.PartnerId
        });

        // 3 - Transaction '1200-{OJ}-{VK}' debit 'TA' credit '0.0' (methods 'Select recepts and documents' and 'Select invoice products')
        generalLedgerAccount = await GetGeneralLedgerAccountAsync(PredefinedGeneralLedgerAccountSchema.BYERS_2040, document.PartitionKey, businessUnit.Code, partner.Code, null, cancellationToken);
        // Debits the receivable with the gross sale value, 216 in the example.
        entry.Transactions.Add(new GeneralLedgerTransaction
        {
            PartitionKey = document.PartitionKey,
            Account = generalLedgerAccount,
            Debit = totalSaleValue,
            Credit = 0.0m,
            BusinessUnitId = document.BusinessUnitId,
            PartnerId = document.PartnerId
        });

        // 4 - Transaction '6040-{OJ}' debit '0.0' credit 'TA - NetoZapadKupca - 20% - 10%' (methods 'Select recepts and documents' and 'Select invoice products')
        var schema6040 = schemas.Single(p => p.Schema == PredefinedGeneralLedgerAccountSchema.PRODUCTS_SALES_VALUE_6040);

        var accountNumber6040 = schema6040.Code;
        // Only the object dimension is applied to this code. Any partner or tax-group flags on the
        // schema are not read here, unlike in GetGeneralLedgerAccountAsync.
        if (schema6040.HasObjectDimension)
        {
            accountNumber6040 += businessUnit.Code;
        }

        // If the account does not exist, a new one is built in memory and only attached to the
        // transaction. No AddOrUpdateAsync call is made for it here, unlike in
        // GetGeneralLedgerAccountAsync.
        generalLedgerAccount = await generalLedgerAccountRepository.GetAsync(accountNumber6040, document.PartitionKey, cancellationToken);
        if (generalLedgerAccount is null)
        {
            generalLedgerAccount = new GeneralLedgerAccount
            {
                Code = accountNumber6040,
                GeneralLedgerAccountMasterId = null,
                PartitionKey = document.PartitionKey,
                Name = schema6040.Name ?? "N/A",
                IsReadOnly = false,
                Note = "Auto kreirano za potrebe knjizenja VP fakture"
            };
        }

        // Credits the net income, which is gross minus both tax totals. In the example, 216 − 36 =
        // 180. If the taxes are not negative, this credit plus the VAT credits below add up to the
        // receivable debit.
        entry.Transactions.Add(new GeneralLedgerTransaction
        {
            PartitionKey = document.PartitionKey,
            Account = generalLedgerAccount,
            Debit = 0.0m,
            Credit = totalSaleValue - totalTaxesGeneralVat - totalTaxesReducedVat,
            BusinessUnitId = document.BusinessUnitId,
            PartnerId = document.PartnerId
        });

        // 4/a - Transaction '4700-{OJ}-{PDV_0}' debit '0.0' credit 'TA - NetoZapadKupca - 20%' (methods 'Select recepts and documents' and 'Select invoice products') !!
        if (totalTaxesGeneralVat > 0.0m)
        {
            generalLedgerAccount = await GetGeneralLedgerAccountAsync(PredefinedGeneralLedgerAccountSchema.VAT_OUTPUT_TAX_20_470, document.PartitionKey, businessUnit.Code, partner.Code, PredefinedProductTax.VAT_20_Ђ, cancellationToken);
            entry.Transactions.Add(new GeneralLedgerTransaction
            {
                PartitionKey = document.PartitionKey,
                Account = generalLedgerAccount,
                Debit = 0.0m,
                Credit = totalTaxesGeneralVat,
                BusinessUnitId = document.BusinessUnitId,
                PartnerId = document.PartnerId
            });
        }

        // 4/b - Transaction '4700-{OJ}-{PDV_1}' debit '0.0' credit 'TaNetoZapadKupca10' (methods 'Select recepts and documents' and 'Select invoice products')
        if (totalTaxesReducedVat > 0.0m)
        {
            // The reduced tax makes the code end in "1" when the schema has the tax-group
            // dimension.
            generalLedgerAccount = await GetGeneralLedgerAccountAsync(PredefinedGeneralLedgerAccountSchema.VAT_OUTPUT_TAX_10_471, document.PartitionKey, businessUnit.Code, partner.Code, PredefinedProductTax.VAT_10_Е, cancellationToken);
            entry.Transactions.Add(new GeneralLedgerTransaction
            {
                PartitionKey = document.PartitionKey,
                Account = generalLedgerAccount,
                Debit = 0.0m,
                Credit = totalTaxesReducedVat,
                BusinessUnitId = document.BusinessUnitId,
                PartnerId = document.PartnerId
            });
        }

        // Stores the entry with all its transactions.
        await generalLedgerEntryRepository.AddOrUpdateAsync(entry, cancellationToken);

        return entry;
    }

    /// <summary>
    /// Finds the account for one schema role, building its code by plain string concatenation:
    /// schema code, then the unit code if HasObjectDimension, then the partner code if
    /// HasPartnerDimension, then a tax suffix if HasTaxGroupDimension. Example: schema code "A",
    /// unit "U", partner "P" and a reduced-rate tax with all three flags set gives "AUP1". A
    /// missing account is created and saved before it is returned.
    /// </summary>
    private async Task<GeneralLedgerAccount> GetGeneralLedgerAccountAsync(PredefinedGeneralLedgerAccountSchema schemaId, Guid tenantId, string businessUnitCode, string partnerCode, PredefinedProductTax? tax, CancellationToken cancellationToken)
    {
        // The schemas are re-read from the repository on every call, with nothing cached between
        // calls.
        var schemas = await schemaRepository.GetAllAsync(tenantId, cancellationToken);

        // Throws unless the tenant has exactly one schema row for the requested role.
        var schema = schemas.Single(p => p.Schema == schemaId);

        var accountNumber = schema.Code;
        if (schema.HasObjectDimension)
        {
            accountNumber += businessUnitCode;
        }

        if (schema.HasPartnerDimension)
        {
            accountNumber += partnerCode;
        }

        // The tax argument is only looked at when this flag is set. Callers may pass null for
        // schemas without the tax-group dimension, but null throws here when the flag is set.
        if (schema.HasTaxGroupDimension)
        {
            switch (tax)
            {
                case PredefinedProductTax.VAT_0_Г:
                case PredefinedProductTax.VAT_EXCL_0_A:
                case PredefinedProductTax._TEST_VAT_0_B:
                    // The zero-rate and excluded-rate taxes all map to the suffix "0".
                    accountNumber += "0";
                    break;

                case PredefinedProductTax.VAT_10_Е:
                case PredefinedProductTax._TEST_VAT_9_A:
                    accountNumber += "1";
                    break;

                case PredefinedProductTax.VAT_20_Ђ:
                case PredefinedProductTax._TEST_VAT_19_Ж:
                    accountNumber += "2";
                    break;

                case PredefinedProductTax._TEST_VAT_11_F:
                case PredefinedProductTax._TEST_VAT_0_50_P:
                case PredefinedProductTax._TEST_VAT_6_E:
                case PredefinedProductTax._TEST_VAT_2_T:
                case PredefinedProductTax._TEST_VAT_EXCL_0_C:
                    // Adding a nullable enum to a string appends the enum member's name, so these
                    // values add their full name instead of a single digit.
                    accountNumber += tax;
                    break;

                case null:
                    throw new InvalidOperationException("No tax info passed for schema:" + schemaId);

                // UNDEFINED is refused explicitly, and any enum value not listed falls to
                // ArgumentOutOfRangeException.
                case PredefinedProductTax.UNDEFINED:
                    throw new InvalidOperationException("Undefined tax info passed for schema:" + schemaId);

                default:
                    throw new ArgumentOutOfRangeException(nameof(tax), tax, null);
            }
        }

        // The account is looked up by its exact built code within the tenant.
        var generalLedgerAccount = await generalLedgerAccountRepository.GetAsync(accountNumber, tenantId, cancellationToken);
        if (generalLedgerAccount is null)
        {
            // The new account takes the schema's name, or "N/A" when the schema name is null. It
            // has no master account and is not read-only.
            generalLedgerAccount = new GeneralLedgerAccount
            {
                Code = accountNumber,
                GeneralLedgerAccountMasterId = null,
                PartitionKey = tenantId,
                Name = schema.Name ?? "N/A",
                IsReadOnly = false,
                Note = "Auto kreirano"
            };

            // The new account is saved at once, so later lookups for the same code during this
            // entry find it instead of creating it again.
            await generalLedgerAccountRepository.AddOrUpdateAsync(generalLedgerAccount, cancellationToken);
        }

        return generalLedgerAccount;
    }
}
