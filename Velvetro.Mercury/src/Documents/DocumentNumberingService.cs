/*
 * Turns a tenant's numbering pattern for a document type into the next document number.
 * GetNumberAsync loads the type's schema and finds every digit run in it. It reads each run as a
 * numbering option and replaces each "(n)" token with a value: the type's own acronym or code, a
 * related document's type acronym or code, partner or business unit data, parts of the given date,
 * or one more than a count of existing documents. The private helpers load partners and business
 * units and throw when one is missing, and GetCountableDocument picks the counter for a type.
 * Lookups run only for options the schema holds, so an optional id is needed only when its option
 * appears.
 */
using Velvetro.Atlas.Companies;
using Velvetro.Atlas.Documents;
using Velvetro.Atlas.Enums;
using Velvetro.Atlas.People;
using Velvetro.Framework.Documents;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Exceptions;
using Velvetro.Mercury.Auxiliary.BusinessUnits;
using Velvetro.Mercury.Enums;
using Velvetro.Mercury.i18n;
using Velvetro.Mercury.Partners;
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Velvetro.Mercury.Documents
{
    /// <summary>
    /// Holds no state between calls except the injected repositories and the compiled pattern, so
    /// one instance can serve many GetNumberAsync calls.
    /// </summary>
    public class DocumentNumberingService : IDocumentNumberingService
    {
        /// <summary>
        /// Document types are read twice in some paths: once for the requested type and again for
        /// the type of a related document.
        /// </summary>
        private readonly IDocumentTypeRepository documentTypeRepository;
        private readonly IPartnerRepository partnerRepository;
        private readonly IBusinessUnitRepository businessUnitRepository;
        private readonly ICompanyRepository companyRepository;
        private readonly IPeopleRepository peopleRepository;
        private readonly IDocumentRepository documentRepository;

        /// <summary>
        /// Matches any run of digits, inside parentheses or not, so every number written in a
        /// schema is treated as an option number.
        /// </summary>
        private readonly Regex numberingMatch = new Regex(@"(\d+)", RegexOptions.Compiled);

        public DocumentNumberingService(IDocumentTypeRepository documentTypeRepository,
                                        IPartnerRepository partnerRepository,
                                        IBusinessUnitRepository businessUnitRepository,
                                        ICompanyRepository companyRepository,
                                        IPeopleRepository peopleRepository,
                                        IDocumentRepository documentRepository)
        {
            this.documentTypeRepository = documentTypeRepository;
            this.partnerRepository = partnerRepository;
            this.businessUnitRepository = businessUnitRepository;
            this.companyRepository = companyRepository;
            this.peopleRepository = peopleRepository;
            this.documentRepository = documentRepository;
        }

        /// <summary>
        /// Loads a partner within the tenant and turns a missing one into an
        /// InvalidOperationException, so callers never see null.
        /// </summary>
        private async Task<Partner> GetPartnerAsync(Guid partnerId, Guid tenantId, System.Threading.CancellationToken cancellationToken)
        {
            var partner = await partnerRepository.GetAsync(partnerId, tenantId, cancellationToken);
            if (partner == null)
            {
                throw new InvalidOperationException($"No partner found for id:{partnerId}, tenant:{tenantId}");
            }
            return partner;
        }

        /// <summary>
        /// Same pattern as GetPartnerAsync for business units: a missing unit throws rather than
        /// returning null.
        /// </summary>
        private async Task<BusinessUnit> GetBusinessUnitAsync(Guid businessUnitId, Guid tenantId, System.Threading.CancellationToken cancellationToken)
        {
            var businessUnit = await businessUnitRepository.GetAsync(businessUnitId, tenantId, cancellationToken);
            if (businessUnit == null)
            {
                throw new InvalidOperationException($"No business unit found for id:{businessUnitId}, tenant:{tenantId}");
            }
            return businessUnit;
        }

        /// <summary>
        /// Picks the source for the running counts. The document types that the Atlas seeder numbers
        /// with a count all share documentRepository, and any other type throws
        /// NotImplementedException as soon as a count option is evaluated.
        /// </summary>
        private ICountableDocument GetCountableDocument(PredefinedDocumentType documentType)
        {
            switch (documentType)
            {
                case PredefinedDocumentType.SERVICE_CUSTOMER_INVOICE:
                case PredefinedDocumentType.WHOLESALE_PURCHASE_INVOICE:
                case PredefinedDocumentType.WHOLESALE_PURCHASE_INVOICE_RETURN:
                case PredefinedDocumentType.RETAIL_PURCHASE_INVOICE:
                case PredefinedDocumentType.RETAIL_SALES_INVOICE:
                case PredefinedDocumentType.RETAIL_PURCHASE_INVOICE_RETURN:
                case PredefinedDocumentType.SALARIES:
                    return this.documentRepository;
                default:
                    throw new NotImplementedException("Document type not supported, yet! " + documentType);
            }
        }

        /// <summary>
        /// Builds the number in a single pass over the schema's matches, in the order they appear.
        /// Each option either supplies its text or throws, so a schema that needs an id the caller
        /// left null fails instead of returning a partial number.
        /// </summary>
        public async Task<string> GetNumberAsync(Guid tenantId, PredefinedDocumentType type, DateTime date,
                                                    Guid? businessUnitId, Guid? partnerId, Guid? documentId,
                                                    System.Threading.CancellationToken cancellationToken)
        {
            // Get document type definition
            var documentType = await documentTypeRepository.GetAsync(type, tenantId, cancellationToken);
            // Without a type definition there is no schema, acronym or code to work from.
            if (documentType == null)
            {
                throw new InvalidOperationException($"No document type found for type:{type}");
            }

            // Process number schema
            var parsedSchema = documentType.Schema;
            // The matches are taken from the original schema string, so digits inside replacement
            // values (such as a year or a count) are never read as further options.
            var matches = numberingMatch.Matches(parsedSchema);
            // A token repeated in the schema is replaced everywhere at its first match. Later
            // matches of the same number find nothing left to replace, but count options still
            // query again.
            foreach (Match match in matches)
            {
                // A digit run larger than a long throws OverflowException here. A number with no
                // case below reaches the default branch and throws NotSupportedException.
                var option= (PredefinedDocumentNumberingOption)long.Parse(match.Value);
                switch (option)
                {
                    case PredefinedDocumentNumberingOption.DOC_TYPE_ACC:
                        // Only the parenthesised form "(n)" is replaced, so the surrounding
                        // literal text of the schema stays as written.
                        parsedSchema = parsedSchema.Replace($"({match.Value})", documentType.Acronym);
                        break;
                    case PredefinedDocumentNumberingOption.DOC_TYPE_CODE:
                        // Pads the code to at least two digits, for example code 7 gives "07" and
                        // 123 stays "123".
                        parsedSchema = parsedSchema.Replace($"({match.Value})", documentType.Code.ToString("00"));
                        break;
                    case PredefinedDocumentNumberingOption.REL_DOC_TYPE_ACC:
                        // Both related-document options need documentId and load that document,
                        // then its type, failing on any missing link.
                        if (!documentId.HasValue)
                        {
                            throw new InvalidOperationException($"No related document found for id: {documentId}, tid:{tenantId}");

                        }
                        var document = await documentRepository.GetAsync(documentId.Value, tenantId, cancellationToken);
                        if (document == null)
                        {
                            throw new InvalidOperationException($"No document found for id: {documentId.Value}, tid:{tenantId}");
                        }

                        // Uses the acronym of the related document's type, not of the type being
                        // numbered.
                        var documentTypeToEvaluate = await documentTypeRepository.GetAsync(document.DocumentTypeId, tenantId, cancellationToken);
                        if (documentTypeToEvaluate == null)
                        {
                            throw new InvalidOperationException($"No document type found for type:{document.DocumentTypeId}");
                        }

                        parsedSchema = parsedSchema.Replace($"({match.Value})", documentTypeToEvaluate.Acronym);
                        break;
                    case PredefinedDocumentNumberingOption.REL_DOC_TYPE_CODE:
                        if (!documentId.HasValue)
                        {
                            throw new InvalidOperationException($"No related document found for id: {documentId}, tid:{tenantId}");
                        }
                        var anotherDocument = await documentRepository.GetAsync(documentId.Value, tenantId, cancellationToken);
                        if (anotherDocument == null)
                        {
                            throw new InvalidOperationException($"No document found for id: {documentId.Value}, tid:{tenantId}");
                        }
                        var anotherDocumentType = await documentTypeRepository.GetAsync(anotherDocument.DocumentTypeId, tenantId, cancellationToken);
                        if (anotherDocumentType == null)
                        {
                            throw new InvalidOperationException($"No document type found for type:{anotherDocument.DocumentTypeId}");
                        }
                        // Same two-digit padding as DOC_TYPE_CODE, applied to the related document's
                        // type code.
                        parsedSchema = parsedSchema.Replace($"({match.Value})", anotherDocumentType.Code.ToString("00"));
                        break;
                    case PredefinedDocumentNumberingOption.PAR_CODE:
                        if (!partnerId.HasValue)
                        {
                            throw new ArgumentException("partnerId is needed but not provided");
                        }
                        var partnerA= await GetPartnerAsync(partnerId.Value, tenantId, cancellationToken);
                        parsedSchema = parsedSchema.Replace($"({match.Value})", partnerA.Code);
                        break;
                    case PredefinedDocumentNumberingOption.PAR_CMP_ID:
                        if (!partnerId.HasValue)
                        {
                            throw new ArgumentException("PartnerId is needed but not provided");
                        }
                        var partnerB = await GetPartnerAsync(partnerId.Value, tenantId, cancellationToken);
                        // A partner with a company uses the company's identifier, and one with a
                        // person uses the person's identification number. If both are set, the
                        // company value is written first, so the person replacement finds no token
                        // left. If neither is set, the token stays in the result.
                        if(partnerB.CompanyId is not null)
                        {
                            var company  = await companyRepository.GetAsync(partnerB.CompanyId.Value, cancellationToken);
                            if (company == null)
                            {
                                throw new NeverShouldHappenException("No company found for partner:" + partnerB.Id);
                            }
                            parsedSchema = parsedSchema.Replace($"({match.Value})", company.NationalIdentifier);
                        }
                        if(partnerB.PersonId is not null)
                        {
                            var person = await peopleRepository.GetAsync(partnerB.PersonId.Value, cancellationToken);
                            if (person == null)
                            {
                                throw new NeverShouldHappenException("No person found for partner:" + partnerB.Id);
                            }
                            parsedSchema = parsedSchema.Replace($"({match.Value})", person.IdentificationNumber);
                        }                        
                        break;
                    case PredefinedDocumentNumberingOption.PAR_TAX_ID:
                        if (!partnerId.HasValue)
                        {
                            throw new ArgumentException("partnerId is needed but not provided");
                        }
                        var partner = await GetPartnerAsync(partnerId.Value, tenantId, cancellationToken);
                        // Follows the same company-then-person order as the national identifier
                        // case, but takes the company's tax identifier; for a person it uses the
                        // identification number.
                        if (partner.CompanyId is not null)
                        {
                            var company = await companyRepository.GetAsync(partner.CompanyId.Value, cancellationToken);
                            if (company == null)
                            {
                                throw new NeverShouldHappenException("No company found for partner:" + partner.Id);
                            }
                            parsedSchema = parsedSchema.Replace($"({match.Value})", company.TaxIdentifier);
                        }
                        if (partner.PersonId is not null)
                        {
                            var person = await peopleRepository.GetAsync(partner.PersonId.Value, cancellationToken);
                            if (person == null)
                            {
                                throw new NeverShouldHappenException("No person found for partner:" + partner.Id);
                            }
                            parsedSchema = parsedSchema.Replace($"({match.Value})", person.IdentificationNumber);
                        }
                        break;
                    case PredefinedDocumentNumberingOption.UNIT_TYPE_ACC:
                        if(!businessUnitId.HasValue)
                        {
                            throw new ArgumentException("businessUnitId is needed but not provided");
                        }
                        var businessUnit = await this.GetBusinessUnitAsync(businessUnitId.Value, tenantId, cancellationToken);
                        // Maps the business unit's type to a fixed resource string rather than to
                        // data stored on the unit itself.
                        switch(businessUnit.TypeId)
                        {
                            case PredefinedBusinessUnitType.WHOLESALE:
                                parsedSchema = parsedSchema.Replace($"({match.Value})", Resources.BusinessUnit_Acronym_Wholesale);
                                break;
                            case PredefinedBusinessUnitType.RETAIL:
                                parsedSchema = parsedSchema.Replace($"({match.Value})", Resources.BusinessUnit_Acronym_Retail);
                                break;
                            case PredefinedBusinessUnitType.SERVICES:
                                parsedSchema = parsedSchema.Replace($"({match.Value})", Resources.BusinessUnit_Acronym_Services);
                                break;
                            case PredefinedBusinessUnitType.WAREHOUSE:
                                parsedSchema = parsedSchema.Replace($"({match.Value})", Resources.BusinessUnit_Acronym_Warehouse);
                                break;
                            case PredefinedBusinessUnitType.OTHER:
                                parsedSchema = parsedSchema.Replace($"({match.Value})", Resources.BusinessUnit_Acronym_Other);
                                break;
                            // Any business unit type without a mapped acronym stops numbering
                            // instead of leaving the token in place.
                            default:
                                throw new InvalidOperationException($"Unsupported business unit type:{businessUnit.TypeId}");
                        }
                        break;
                    case PredefinedDocumentNumberingOption.UNIT_TYPE_CODE:
                        if (!businessUnitId.HasValue)
                        {
                            throw new ArgumentException("businessUnitId is needed but not provided");
                        }
                        var businessUnitA = await this.GetBusinessUnitAsync(businessUnitId.Value, tenantId, cancellationToken);
                        parsedSchema = parsedSchema.Replace($"({match.Value})", businessUnitA.Code);
                        break;
                    case PredefinedDocumentNumberingOption.DATE_YEAR_4:
                        // Writes the full year of the given date, for example 2024.
                        parsedSchema = parsedSchema.Replace($"({match.Value})", date.Year.ToString());
                        break;
                    case PredefinedDocumentNumberingOption.DATE_YEAR_2:
                        var year = date.Year.ToString();
                        // Drops the first two characters of the year, so 2024 gives "24".
                        parsedSchema = parsedSchema.Replace($"({match.Value})", year.Substring(2, year.Length - 2));
                        break;
                    case PredefinedDocumentNumberingOption.DATE_MONTH_2:                        
                        // Month and day below 10 are zero-padded, so March gives "03" and the 5th
                        // gives "05".
                        parsedSchema = parsedSchema.Replace($"({match.Value})", date.Month.ToString("00"));
                        break;
                    case PredefinedDocumentNumberingOption.DATE_DAY_2:                        
                        parsedSchema = parsedSchema.Replace($"({match.Value})", date.Day.ToString("00"));
                        break;
                    case PredefinedDocumentNumberingOption.COUNT_BUSINESS_UNIT:
                        // Counts with the tenant and business unit only, leaving the type argument
                        // null. The next number is the existing count plus one, so 41 documents
                        // give "42". A null businessUnitId is passed through as null.
                        var count = await GetCountableDocument(documentType.TypeId).CountAsync(tenantId, null, null, businessUnitId, null, null, cancellationToken);
                        parsedSchema = parsedSchema.Replace($"({match.Value})", (count + 1).ToString());
                        break;
                    case PredefinedDocumentNumberingOption.COUNT_DOC_TYPE:
                        // Counts with the tenant and document type only, so the sequence runs
                        // across all business units.
                        var typeCount = await GetCountableDocument(documentType.TypeId).CountAsync(tenantId, documentType.TypeId, null, null, null, null, cancellationToken);
                        parsedSchema = parsedSchema.Replace($"({match.Value})", (typeCount + 1).ToString());
                        break;
                    case PredefinedDocumentNumberingOption.COUNT_DOC_TYPE_OBJ:
                        // Narrows the count to the type and business unit together, so each unit
                        // keeps its own sequence.
                        var typeAndUnitCount = await GetCountableDocument(documentType.TypeId).CountAsync(tenantId, documentType.TypeId, null, businessUnitId, null, null, cancellationToken);
                        parsedSchema = parsedSchema.Replace($"({match.Value})", (typeAndUnitCount + 1).ToString());
                        break;
                    case PredefinedDocumentNumberingOption.COUNT_DOC_TYPE_OBJ_DATE:
                        // Adds the given date to the type and business unit filters. How the date
                        // narrows the count is left to CountAsync.
                        var typeUnitAndDateCount = await GetCountableDocument(documentType.TypeId).CountAsync(tenantId, documentType.TypeId, null, businessUnitId, date, null, cancellationToken);
                        parsedSchema = parsedSchema.Replace($"({match.Value})", (typeUnitAndDateCount + 1).ToString());
                        break;
                    case PredefinedDocumentNumberingOption.COUNT_DOC_TYPE_OBJ_MONTH:
                        // Counts the type and business unit within the month of the given date.
                        var monthCount = await GetCountableDocument(documentType.TypeId).CountAsync(tenantId, documentType.TypeId, null, businessUnitId, date, true, cancellationToken);
                        parsedSchema = parsedSchema.Replace($"({match.Value})", (monthCount + 1).ToString());
                        break;
                    case PredefinedDocumentNumberingOption.COUNT_PARTNER:
                        // Counts by tenant and partner, with the type argument null. A null
                        // partnerId is passed through as null rather than rejected.
                        var partnerCount = await GetCountableDocument(documentType.TypeId).CountAsync(tenantId, null, partnerId, null, null, null, cancellationToken);
                        parsedSchema = parsedSchema.Replace($"({match.Value})", (partnerCount + 1).ToString());
                        break;
                    case PredefinedDocumentNumberingOption.COUNT_DOC_TYPE_OBJ_YEAR:
                        // Passes exactly the same arguments as COUNT_DOC_TYPE_OBJ, so both
                        // options yield the same value.
                        var yearCount = await GetCountableDocument(documentType.TypeId).CountAsync(tenantId, documentType.TypeId, null, businessUnitId, null, null, cancellationToken);
                        parsedSchema = parsedSchema.Replace($"({match.Value})", (yearCount + 1).ToString());
                        break;
                    default:
                        // Reached for a parsed number that is not one of the handled options,
                        // including stray digits written literally in a schema.
                        throw new NotSupportedException("Unsupported numbering option:" + option);
                }
            }
            // Returns the schema text with every handled token replaced. Tokens that a branch left
            // untouched, such as a partner with neither company nor person, remain as "(n)".
            return parsedSchema;
        }
    }
}
