/*
 * Reads documents through the Data set of its partitioned base repository, always keeping only
 * rows whose PartitionKey equals the given tenant id. Every method that returns documents eagerly
 * loads Items, so each document comes back with its line items. CountAsync skips that loading and
 * instead stacks its optional filters onto one query that the database counts. The class keeps no
 * state of its own beyond what the base receives from the service provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Velvetro.Framework.Domain.Partitions;
using Velvetro.Framework.Documents;
using Velvetro.Framework.Enums;
using Velvetro.Mercury.DBContexts;

namespace Velvetro.Mercury.Documents
{
    public class DocumentRepository : PartitionedRepository<Document, MercuryDbContext>, IDocumentRepository
    {
        public DocumentRepository(IServiceProvider serviceProvider) : base(serviceProvider)
        {
        }

        /// <summary>
        /// Returns null when no document with this id exists in the tenant, so an id from another
        /// tenant behaves as not found.
        /// </summary>
        public override async Task<Document> GetAsync(Guid id, Guid tenantId, CancellationToken cancellationToken)
        {
            return await Data.Include(p => p.Items).SingleOrDefaultAsync(p => p.Id == id && p.PartitionKey == tenantId, cancellationToken);
        }

        /// <summary>
        /// Loads every document of the tenant with all its items in one unpaged query.
        /// </summary>
        public async Task<IList<Document>> GetAllAsync(Guid tenantId, CancellationToken cancellationToken)
        {
            return await Data.Include(p => p.Items).Where(p => p.PartitionKey == tenantId).ToListAsync(cancellationToken);
        }

        public async Task<IList<Document>> GetAllAsync(PredefinedDocumentType type, Guid tenantId, CancellationToken cancellationToken)
        {
            return await Data.Include(p => p.Items).Where(p => p.PartitionKey == tenantId && p.DocumentTypeId == type).ToListAsync(cancellationToken);
        }

        public async Task<Document> GetLastAsync(PredefinedDocumentType type, PredefinedDocumentStatus status, Guid tenantId, CancellationToken cancellationToken)
        {
            return await Data
                .Include(p => p.Items)
                .Where(p => p.PartitionKey == tenantId && p.DocumentTypeId == type && p.Status == status)
                .OrderByDescending(p => p.DateCreated)
                .FirstOrDefaultAsync(cancellationToken);
        }

        public async Task<IList<Document>> GetDailyJournalsAsync(int days, PredefinedDocumentType type, Guid tenantId, CancellationToken cancellationToken)
        {
            // Counting back from the current UTC time and then truncating to midnight means a call
            // at 15:00 with days 2 keeps documents created after midnight two days earlier; days 0
            // gives today's midnight.
            DateTime minDate = DateTime.UtcNow.AddDays(-1 * days);
            // The rebuilt value has no time part and is compared strictly, so a document created
            // exactly at that midnight is excluded.
            minDate = new DateTime(minDate.Year, minDate.Month, minDate.Day, 0, 0, 0);
            return await Data
                .Include(p => p.Items)
                .Where(p => p.PartitionKey == tenantId && p.DocumentTypeId == type && p.DateCreated > minDate)
                .OrderByDescending(p => p.Id)
                .ToListAsync(cancellationToken);
        }

        /// <summary>
        /// The number is only matched within one document type and tenant; SingleOrDefaultAsync
        /// throws if two such documents share it.
        /// </summary>
        public async Task<Document> GetAsync(string number, PredefinedDocumentType type, Guid tenantId, CancellationToken cancellationToken)
        {
            return await Data.Include(p => p.Items).SingleOrDefaultAsync(p => p.PartitionKey == tenantId && p.DocumentTypeId == type && p.Number == number, cancellationToken);
        }

        /// <summary>
        /// The id counts as a match in any of the four integration fields, and documents without
        /// IntegrationInfo are never returned.
        /// </summary>
        public async Task<Document> GetByEFakturaInfoAsync(long integrationId, Guid tenantId, CancellationToken cancellationToken)
        {
            return await Data.Include(p => p.Items).SingleOrDefaultAsync(p => p.PartitionKey == tenantId &&
                                                                              p.IntegrationInfo != null &&
                                                                              (p.IntegrationInfo.PurchaseInvoiceId == integrationId ||
                                                                               p.IntegrationInfo.SalesInvoiceId == integrationId ||
                                                                               p.IntegrationInfo.InvoiceId == integrationId ||
                                                                               p.IntegrationInfo.IndividualVatId == integrationId), cancellationToken);
        }
        /// <summary>
        /// Each supplied filter narrows the same query, so the filters combine with AND, and
        /// omitting all of them counts the whole tenant.
        /// </summary>
        public async Task<int> CountAsync(Guid tenantId, PredefinedDocumentType? type = null, Guid? partnerId = null, Guid? businessUnitId = null, DateTime? date = null, bool? month = null, CancellationToken cancellationToken = default)
        {
            var data = Data.Where(p => p.PartitionKey == tenantId);
            if (type.HasValue)
                data = data.Where(p => p.DocumentTypeId == type);
            if (partnerId.HasValue)
                data = data.Where(p => p.PartnerId == partnerId.Value);
            if (businessUnitId.HasValue)
                data = data.Where(p => p.BusinessUnitId == businessUnitId.Value);
            if (date.HasValue)
            {
                // A null or false month compares DateIssued for exact equality, time included.
                // With month true and a date in March, the count covers everything issued in March
                // of that year.
                if (month != true)
                    data = data.Where(p => p.DateIssued == date.Value);
                else
                    data = data.Where(p => p.DateIssued.Year == date.Value.Year && p.DateIssued.Month == date.Value.Month);
            }

            // The filtered query is counted in the database without loading documents.
            return await data.CountAsync(cancellationToken);
        }
    }
}
