using Microsoft.EntityFrameworkCore;
using Velvetro.Atlas.Companies;
using Velvetro.Atlas.Documents;
using Velvetro.Framework;
using Velvetro.Framework.Data;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Logging;

namespace Velvetro.Atlas.DbContexts;

public partial class AtlasSeeder : IDbContextSeeder
{
    private readonly AtlasDbContext atlasDbContext;
    private readonly IExceptionHandlingService exceptionHandlingService;

    public AtlasSeeder(AtlasDbContext atlasDbContext, IExceptionHandlingService exceptionHandlingService)
    {
        this.atlasDbContext = atlasDbContext;
        this.exceptionHandlingService = exceptionHandlingService;
    }

    public async Task SeedAsync(CancellationToken cancellationToken)
    {
        try
        {
            await atlasDbContext.Database.MigrateAsync(cancellationToken);
        }
        catch (Exception ex)
        {
            exceptionHandlingService.HandleException(ex);
            if (ApplicationContext.Environment == PredefinedEnvironment.Dev) throw;
        }

        await this.SeedCompaniesAsync(cancellationToken);
        await this.SeedGeneralLedgerAccountMasters(cancellationToken);
        await this.SeedDefaultDocumentTypes(cancellationToken);
        await this.SeedGeneralAccountSchema(cancellationToken);
        await this.SeedTaxExemptionReasonsAsync(cancellationToken);
        await this.SeedMeasurementUnitsAsync(cancellationToken);
        await atlasDbContext.SaveChangesAsync(cancellationToken);
    }

    private async Task SeedCompaniesAsync(CancellationToken cancellationToken)
    {
        if (await atlasDbContext.Companies.FindAsync(Framework.Enums.PredefinedCompanyId.DEMO_COMPANY) == null)
        {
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
                        IsDomesticAccount = true,
                        Number = "160-6000000944317-80",
                        Status = Atlas.Enums.PredefinedBankAccountStatus.Active,
                    }
                },
                Status = Atlas.Companies.PredefinedCompanyStatus.Active,
                LongName = "Demo preduzeće za testiranje",
                NationalIdentifier = "20999999",
                TaxIdentifier = "101111111",
                Type = Framework.Enums.PredefinedCompanyType.JTL_PRESENTATION,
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
                        Status = Atlas.Enums.PredefinedBankAccountStatus.Active,
                    }
                },
                Status = Atlas.Companies.PredefinedCompanyStatus.Active,
                LongName = "VELVETRO DOO ZA RAČUNARSKO PROGRAMIRANJE SVILAJNAC",
                NationalIdentifier = "20949490",
                TaxIdentifier = "108191192",
                Type = Framework.Enums.PredefinedCompanyType.JTL_PRESENTATION,
            };

            await atlasDbContext.AddAsync(alkCompany, cancellationToken);
        }
    }

    private async Task SeedDefaultDocumentTypes(CancellationToken cancellationToken)
    {
        if (await atlasDbContext.DocumentTypes.AnyAsync(cancellationToken)) return;

        await atlasDbContext.DocumentTypes.AddAsync(new DocumentType
        {
            TypeId = PredefinedDocumentType.INVOICE,
            Code = 1,
            Acronym = "PLATA",
            Schema = $"({(decimal)PredefinedAccountGroup._1})-({(decimal)PredefinedAccountGroup._30})-({(decimal)PredefinedAccountGroup._32})-({(decimal)PredefinedAccountGroup._44})",
        }, cancellationToken);

        await atlasDbContext.DocumentTypes.AddAsync(new DocumentType
        {
            TypeId = PredefinedDocumentType.CUSTOMER_INVOICE,
            Code = 8,
            Acronym = "UFAK",
            Schema = $"({(decimal)PredefinedAccountGroup._1})-({(decimal)PredefinedAccountGroup._40})",
        }, cancellationToken);

        await atlasDbContext.DocumentTypes.AddAsync(new DocumentType
        {
            TypeId = PredefinedDocumentType.CUSTOMER_CREDIT_NOTE,
            Code = 11,
            Acronym = "VKAL",
            Schema = $"({(decimal)PredefinedAccountGroup._1})-({(decimal)PredefinedAccountGroup._40})",
        }, cancellationToken);

        await atlasDbContext.DocumentTypes.AddAsync(new DocumentType
        {
            TypeId = PredefinedDocumentType.PRE_INVOICE_SERVICES_INCOME,
            Code = 18,
            Acronym = "VPOVD",
            Schema = $"({(decimal)PredefinedAccountGroup._1})-({(decimal)PredefinedAccountGroup._40})",
        }, cancellationToken);

        await atlasDbContext.DocumentTypes.AddAsync(new DocumentType
        {
            TypeId = PredefinedDocumentType.SUPPLIER_CREDIT_NOTE,
            Code = 31,
            Acronym = "MKAL",
            Schema = $"({(decimal)PredefinedAccountGroup._1})-({(decimal)PredefinedAccountGroup._40})",
        }, cancellationToken);

        await atlasDbContext.DocumentTypes.AddAsync(new DocumentType
        {
            TypeId = PredefinedDocumentType.SUPPLIER_INVOICE,
            Code = 33,
            Acronym = "MFAK",
            Schema = $"({(decimal)PredefinedAccountGroup._1})-({(decimal)PredefinedAccountGroup._40})",
        }, cancellationToken);

        await atlasDbContext.DocumentTypes.AddAsync(new DocumentType
        {
            TypeId = PredefinedDocumentType.PRE_INVOICE_SERVICES_COST,
            Code = 38,
            Acronym = "MPOVD",
            Schema = $"({(decimal)PredefinedAccountGroup._1})-({(decimal)PredefinedAccountGroup._40})",
        }, cancellationToken);

        await atlasDbContext.DocumentTypes.AddAsync(new DocumentType
        {
            TypeId = PredefinedDocumentType.ORDER,
            Code = 20,
            Acronym = "NALG",
            Schema = $"({(decimal)PredefinedAccountGroup._2})({(decimal)PredefinedAccountGroup._4})({(decimal)PredefinedAccountGroup._33})({(decimal)PredefinedAccountGroup._32})",
        }, cancellationToken);
    }
}
