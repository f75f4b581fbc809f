/*
 * Works out where an archived document is filed and what describes it. For eSIR invoice document
 * types it loads the invoice by id and tenant and files it under the invoice's issue year and
 * month. For eSIR reports it uses the current UTC time. Any other document type yields null, and
 * a description without a DocumentId is rejected.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using Velvetro.Esir.Invoices;
using Velvetro.Framework.Documents;
using Newtonsoft.Json;
using System.Threading;
using Velvetro.Framework.Enums;
using Velvetro.Framework.i18n;

namespace Velvetro.Esir
{
   public class EsirDocumentDescribingService: IDocumentDescribingService
   {
      private readonly IEsirInvoiceRepository esirInvoiceRepository;

      public EsirDocumentDescribingService(IEsirInvoiceRepository esirInvoiceRepository)
      {
         this.esirInvoiceRepository = esirInvoiceRepository;
      }


      public async Task<DocumentDescriptorInfo> DescribeAsync(PredefinedArchiveItemType type, PredefinedDocumentType documentType, 
         Guid documentId, Guid tenantId, string tenantName, CancellationToken cancellationToken)
      {

         var webSafeCompanyName = Latinizator.GetWebSafeString(tenantName);
         // A 20-character name is cut to its first 15; a name of exactly 16 characters passes
         // unchanged.
         if (webSafeCompanyName.Length > 16)
         {
            webSafeCompanyName = webSafeCompanyName.Substring(0, 15);
         }

         string folder;
         string fileName;
         DocumentDescription documentDescription;

         switch (documentType)
         {
            case >= PredefinedDocumentType.ESIR_INVOICE_SALE and <= PredefinedDocumentType.ESIR_TRAINING_REFUND:

               // A missing invoice throws rather than returning null, unlike an unknown document
               // type.
               var esirInvoice = await esirInvoiceRepository.GetAsync(documentId, tenantId, cancellationToken);
               if (esirInvoice == null)
                  throw new InvalidOperationException();

               // A null PfrNumber becomes an empty string, leaving the file name as the company
               // part plus a trailing underscore.
               var webSafeNumber = Latinizator.GetWebSafeString(esirInvoice.PfrNumber ?? "");

               // Issue date must be set, since .Value throws on null. Months are not zero-padded,
               // and the last segment is the numeric document type, giving year/month/esir/type.
               folder =
                  $"{esirInvoice.DateAndTimeOfIssue.Value.Year}/{esirInvoice.DateAndTimeOfIssue.Value.Month}/esir/{((int) documentType).ToString()}";
               fileName = webSafeCompanyName + "_" + webSafeNumber;
               documentDescription = esirInvoice.ToDocumentDescription();

               break;

            case PredefinedDocumentType.ESIR_REPORTS:

               folder = $"{DateTime.UtcNow.Year}/{DateTime.UtcNow.Month}/esir/reports";
               fileName =
                  $"{webSafeCompanyName}_{DateTime.UtcNow.Day}-{DateTime.UtcNow.Hour}-{DateTime.UtcNow.Minute}";

               // Guid.Empty is a set value, so the DocumentId check below passes for reports.
               documentDescription = new DocumentDescription
               {
                  Year = DateTime.UtcNow.Year,
                  Month = (byte)DateTime.UtcNow.Month,
                  DocumentNumber = fileName,
                  TypeId = PredefinedDocumentType.ESIR_REPORTS,
                  DateUtc = DateTime.UtcNow,
                  DocumentId = Guid.Empty
               };
               break;

            default:
               return null;
         }

         if (!documentDescription.DocumentId.HasValue)
         {
            throw new InvalidOperationException("No documentId in document description:" + JsonConvert.SerializeObject(documentDescription));
         }

         return new DocumentDescriptorInfo
         {
            FileName = fileName,
            Folder = folder,
            Description = documentDescription
         };

      }
   }
}
