/*
 * Turns an outgoing invoice into archive placement data. The tenant name and invoice number are
 * made web safe, and a folder path is built from the invoice's issue year, month, document type
 * and number. The file name gets a prefix chosen by archive item type. Other document types are
 * logged at debug level and yield null, so callers must handle a null descriptor. A missing
 * invoice, an unsupported archive item type and a description without a document id all throw
 * InvalidOperationException or ArgumentOutOfRangeException.
 */
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Velvetro.Framework.Documents;
using Velvetro.Framework.Enums;
using Velvetro.Framework.i18n;
using Velvetro.Mercury.Documents;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Mercury
{
    public class MercuryDocumentDescribingService : IDocumentDescribingService
    {
        private readonly IDocumentRepository documentRepository;
        private readonly ILogger<MercuryDocumentDescribingService> logger;

        public MercuryDocumentDescribingService(IDocumentRepository documentRepository, ILogger<MercuryDocumentDescribingService> logger)
        {
            this.documentRepository = documentRepository;
            this.logger = logger;
        }

        public async Task<DocumentDescriptorInfo> DescribeAsync(PredefinedArchiveItemType type, PredefinedDocumentType documentType, Guid documentId, Guid tenantId, string tenantName, CancellationToken cancellationToken)
        {
            string webSafeCompanyName = Latinizator.GetWebSafeString(tenantName);
            // The name is cut only when it is longer than 16 characters, and then to 15: a
            // 17-character name becomes 15 characters long, while one of exactly 16 is kept whole.
            if (webSafeCompanyName.Length > 16)
            {
                webSafeCompanyName = webSafeCompanyName.Substring(0, 15);
            }

            DocumentDescription? documentDescription;
            string fileName;
            string folder;

            switch (documentType)
            {
                case PredefinedDocumentType.SERVICE_CUSTOMER_INVOICE:
                case PredefinedDocumentType.WHOLESALE_SALES_INVOICE:
                    {
                        var invoice = await documentRepository.GetAsync(documentId, tenantId, cancellationToken);
                        if (invoice == null) throw new InvalidOperationException($"No document found for id:{documentId}, tenant:{tenantId}");

                        string webSafeNumber = Latinizator.GetWebSafeString(invoice.Number ?? "");
                        // The folder uses the raw invoice number rather than the web-safe one, and
                        // the month is not zero padded. An invoice issued in month 3, with
                        // document type value 5 and number A-1, lands in {year}/3/mercury/5/A-1.
                        folder = $"{invoice.DateIssued.Year}/{invoice.DateIssued.Month}/mercury/{(int)documentType}/{invoice.Number}";
                        fileName = webSafeCompanyName + "_" + webSafeNumber;
                        // Only the three listed archive kinds are accepted, and all get the same
                        // sef_ prefix. Any other kind throws before a description is built, so no
                        // partial descriptor is returned.
                        switch (type)
                        {
                            case PredefinedArchiveItemType.SEF_SIGNATURE_PACKAGE:
                            case PredefinedArchiveItemType.SEF_XML_FILE:
                            case PredefinedArchiveItemType.SEF_PDF_FILE:
                                fileName = "sef_" + fileName;
                                break;
                            default:
                                throw new ArgumentOutOfRangeException(nameof(type), type, null);
                        }

                        documentDescription = invoice.ToDocumentDescription();
                        break;
                    }
                default:
                    logger.LogDebug("[MercuryDocumentDescribingService] - unsupported document type:" + documentType.ToString());
                    return null;

            }

            if (!documentDescription.DocumentId.HasValue)
            {
                throw new InvalidOperationException("No documentId in document description:" + JsonConvert.SerializeObject(documentDescription));
            }

            return new DocumentDescriptorInfo() 
            { 
                FileName = fileName,
                Folder = folder,
                Description = documentDescription
            };
        }
    }
}
