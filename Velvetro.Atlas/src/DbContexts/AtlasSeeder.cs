/*
 * Brings the database schema up to date, then fills it with startup data such as two predefined
 * companies, document types and tax exemption reasons. SeedAsync runs the migration first and then
 * each seed step in a fixed order. The shown steps only stage entities on the shared
 * AtlasDbContext through AddAsync, and one SaveChangesAsync at the end writes everything staged.
 * The company, document type and tax exemption steps check the database first, so running the
 * seeder again on a seeded database stages none of their rows.
 */
using Microsoft.EntityFrameworkCore;
using Velvetro.Atlas.Companies;
using Velvetro.Atlas.Documents;
using Velvetro.Atlas.Enums;
using Velvetro.Framework;
using Velvetro.Framework.Data;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Logging;

namespace Velvetro.Atlas.DbContexts;

public partial class AtlasSeeder : IDbContextSeeder
{
    /// <summary>
    /// Shared by the seed steps here; entities added to it stay in its change tracker until the
    /// final save in SeedAsync.
    /// </summary>
    private readonly AtlasDbContext atlasDbContext;
    private readonly IExceptionHandlingService exceptionHandlingService;

    public AtlasSeeder(AtlasDbContext atlasDbContext, IExceptionHandlingService exceptionHandlingService)
    {
        this.atlasDbContext = atlasDbContext;
        this.exceptionHandlingService = exceptionHandlingService;
    }

    /// <summary>
    /// The migration must come first because the steps' AnyAsync and FindAsync calls read tables it
    /// creates. If any step throws, nothing staged so far is written, since the only save is the
    /// last call.
    /// </summary>
    public async Task SeedAsync(CancellationToken cancellationToken)
    {
        try
        {
            // Applies pending migrations such as Init, creating the tables the seed steps read and
            // fill.
            await atlasDbContext.Database.MigrateAsync(cancellationToken);
        }
        catch (Exception ex)
        {
            // A failed migration is always reported, but it is rethrown only in DEVELOPMENT;
            // elsewhere seeding goes on against whatever schema exists, so a later step may fail
            // instead.
            exceptionHandlingService.HandleException(ex);
            if (ApplicationContext.Environment == PredefinedEnvironment.DEVELOPMENT) throw;
        }

        await this.SeedCompaniesAsync(cancellationToken);
        await this.SeedGeneralLedgerAccountMasters(cancellationToken);
        await this.SeedDefaultDocumentTypes(cancellationToken);
        await this.SeedGeneralAccountSchema(cancellationToken);
        // Stages five reasons with ReasonId 1 to 5; the unique ReasonId index would reject a
        // second copy, which the step avoids by staging only into an empty table.
        await this.SeedTaxExemptionReasonsAsync(cancellationToken);
        await this.SeedMeasurementUnitsAsync(cancellationToken);
        // Writes every row staged by all steps in one call; relational providers wrap SaveChanges
        // in a transaction by default, so a failure here saves none of them.
        await atlasDbContext.SaveChangesAsync(cancellationToken);
    }

    /// <summary>
    /// Each company is added separately when its fixed Id is absent, so a database holding one gets
    /// only the other. Their NationalIdentifier values, 20999999 and 20949490, must stay distinct
    /// because the Init migration makes that column unique.
    /// </summary>
    private async Task SeedCompaniesAsync(CancellationToken cancellationToken)
    {
        // FindAsync looks in the change tracker before querying, so an entity already staged under
        // this Id counts as present.
        if (await atlasDbContext.Companies.FindAsync(Framework.Enums.PredefinedCompanyId.DEMO_COMPANY) == null)
        {
            // Contact and Address match the Contact_ and Address_ columns of the migration's
            // Companies table, where Address_LocationId is required. TaxIdentifier uses 9 of its
            // 13 allowed characters, IndustryCode 4 of 4.
            var demoCompany = new Company
            {
                Id = Framework.Enums.PredefinedCompanyId.DEMO_COMPANY,
                Contact = new()
                {
                    Email = "office@company.example",
                    Telephone = "+000 00 0000 000",
                    Website = "https://company.example",
                },

                Address = new()
                {
                    AddressLine1 = "Ulica Proke Pronalazaca 221b",
                    LocationId = Framework.Enums.PredefinedLocationId.BELGRADE
                },

                ShortName = $"DEMO doo",
                IndustryCode = "6201",
                IndustryDescription = "Računarsko programiranje",
                FoundingDate = new DateTime(2013, 8, 14),
                BankAccounts = new List<BankAccount>()
                {
                    new()
                    {
                        // The Init migration creates no bank account table, only the required
                        // BankAccountsJson column on Companies. Status is set because an unset
                        // PredefinedBankAccountStatus is UNDEFINED (0).
                        IsDomesticAccount = true,
                        Number = "160-6000000944317-80",
                        Status = Atlas.Enums.PredefinedBankAccountStatus.ACTIVE,
                    }
                },
                Status = Atlas.Companies.PredefinedCompanyStatus.ACTIVE,
                LongName = "Demo preduzeće za testiranje",
                NationalIdentifier = "20999999",
                TaxIdentifier = "101111111",
                Type = Framework.Enums.PredefinedCompanyType.LLC_1,
            };

            await atlasDbContext.AddAsync(demoCompany, cancellationToken);
        }

        if (await atlasDbContext.Companies.FindAsync(Framework.Enums.PredefinedCompanyId.VELVETRO_COMPANY) == null)
        {
            var alkCompany = new Company
            {
                Id = Framework.Enums.PredefinedCompanyId.VELVETRO_COMPANY,
                Contact = new()
                {
                    Email = "office@company.example",
                    Telephone = "+000 00 0000 000",
                    Website = "https://company.example",
                },

                Address = new()
                {
                    AddressLine1 = "Primerna ulica 1",
                    LocationId = Framework.Enums.PredefinedLocationId.SVILAJNAC
                },

                ShortName = $"VELVETRO DOO",
                IndustryCode = "6201",
                IndustryDescription = "Računarsko programiranje",
                FoundingDate = new DateTime(2013, 8, 14),
                BankAccounts = new List<BankAccount>()
                {
                    new()
                    {
                        IsDomesticAccount = true,
                        Number = "160-6000000944317-80",
                        Status = Atlas.Enums.PredefinedBankAccountStatus.ACTIVE,
                    }
                },
                Status = Atlas.Companies.PredefinedCompanyStatus.ACTIVE,
                LongName = "VELVETRO DOO ZA RAČUNARSKO PROGRAMIRANJE SVILAJNAC",
                NationalIdentifier = "20949490",
                TaxIdentifier = "108191192",
                Type = Framework.Enums.PredefinedCompanyType.LLC_1,
            };

            await atlasDbContext.AddAsync(alkCompany, cancellationToken);
        }
    }

    /// <summary>
    /// All-or-nothing: types are staged only into an empty table, so a database holding even one
    /// type gets none of these and a missing predefined type is not restored.
    /// </summary>
    private async Task SeedDefaultDocumentTypes(CancellationToken cancellationToken)
    {
        if (await atlasDbContext.DocumentTypes.AnyAsync(cancellationToken)) return;

        // Schema is a numbering pattern of PredefinedDocumentNumberingOption values, each in
        // parentheses; the decimal cast makes the interpolation write the number, not the member
        // name. With values a, b, c, d it reads (a)-(b)-(c)-(d).
        await atlasDbContext.DocumentTypes.AddAsync(new DocumentType
        {
            TypeId = PredefinedDocumentType.SALARIES,
            Code = 1,
            Acronym = "PLATA",
            Schema = $"({(decimal)PredefinedDocumentNumberingOption.DOC_TYPE_ACC})-({(decimal)PredefinedDocumentNumberingOption.DATE_YEAR_4})-({(decimal)PredefinedDocumentNumberingOption.DATE_MONTH_2})-({(decimal)PredefinedDocumentNumberingOption.COUNT_DOC_TYPE_OBJ_MONTH})",
        }, cancellationToken);

        // This and the next five types share one two-part pattern and differ only in TypeId, Code
        // and Acronym.
        await atlasDbContext.DocumentTypes.AddAsync(new DocumentType
        {
            TypeId = PredefinedDocumentType.SERVICE_CUSTOMER_INVOICE,
            Code = 8,
            Acronym = "UFAK",
            Schema = $"({(decimal)PredefinedDocumentNumberingOption.DOC_TYPE_ACC})-({(decimal)PredefinedDocumentNumberingOption.COUNT_DOC_TYPE})",
        }, cancellationToken);

        await atlasDbContext.DocumentTypes.AddAsync(new DocumentType
        {
            TypeId = PredefinedDocumentType.WHOLESALE_PURCHASE_INVOICE,
            Code = 11,
            Acronym = "VKAL",
            Schema = $"({(decimal)PredefinedDocumentNumberingOption.DOC_TYPE_ACC})-({(decimal)PredefinedDocumentNumberingOption.COUNT_DOC_TYPE})",
        }, cancellationToken);

        await atlasDbContext.DocumentTypes.AddAsync(new DocumentType
        {
            TypeId = PredefinedDocumentType.WHOLESALE_PURCHASE_INVOICE_RETURN,
            Code = 18,
            Acronym = "VPOVD",
            Schema = $"({(decimal)PredefinedDocumentNumberingOption.DOC_TYPE_ACC})-({(decimal)PredefinedDocumentNumberingOption.COUNT_DOC_TYPE})",
        }, cancellationToken);

        await atlasDbContext.DocumentTypes.AddAsync(new DocumentType
        {
            TypeId = PredefinedDocumentType.RETAIL_PURCHASE_INVOICE,
            Code = 31,
            Acronym = "MKAL",
            Schema = $"({(decimal)PredefinedDocumentNumberingOption.DOC_TYPE_ACC})-({(decimal)PredefinedDocumentNumberingOption.COUNT_DOC_TYPE})",
        }, cancellationToken);

        await atlasDbContext.DocumentTypes.AddAsync(new DocumentType
        {
            TypeId = PredefinedDocumentType.RETAIL_SALES_INVOICE,
            Code = 33,
            Acronym = "MFAK",
            Schema = $"({(decimal)PredefinedDocumentNumberingOption.DOC_TYPE_ACC})-({(decimal)PredefinedDocumentNumberingOption.COUNT_DOC_TYPE})",
        }, cancellationToken);

        await atlasDbContext.DocumentTypes.AddAsync(new DocumentType
        {
            TypeId = PredefinedDocumentType.RETAIL_PURCHASE_INVOICE_RETURN,
            Code = 38,
            Acronym = "MPOVD",
            Schema = $"({(decimal)PredefinedDocumentNumberingOption.DOC_TYPE_ACC})-({(decimal)PredefinedDocumentNumberingOption.COUNT_DOC_TYPE})",
        }, cancellationToken);

        // This pattern has no dashes between its four groups, giving the form (a)(b)(c)(d).
        await atlasDbContext.DocumentTypes.AddAsync(new DocumentType
        {
            TypeId = PredefinedDocumentType.GENERAL_LEDGER_ENTRY,
            Code = 20,
            Acronym = "NALG",
            Schema = $"({(decimal)PredefinedDocumentNumberingOption.DOC_TYPE_CODE})({(decimal)PredefinedDocumentNumberingOption.UNIT_TYPE_CODE})({(decimal)PredefinedDocumentNumberingOption.DATE_DAY_2})({(decimal)PredefinedDocumentNumberingOption.DATE_MONTH_2})",
        }, cancellationToken);
    }
}
