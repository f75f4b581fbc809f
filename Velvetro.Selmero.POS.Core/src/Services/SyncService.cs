/*
 * Keeps the terminal's local store and the cloud service in step for one tenant and its selected
 * store. InitLocalAsync runs once at start-up; it fills the shared AppContext from local data only
 * and seeds LastSyncedTimestamp from the newest sync-history record. SyncAsync then runs its steps
 * in a fixed order: settings, business units, cashiers, products and documents. Each step pushes
 * local changes made since LastSyncedTimestamp, pulls newer remote rows and raises the private
 * high-water mark lastRemoteEntityUpdateTimestamp. When that mark passes LastSyncedTimestamp, a
 * sync-history record is written both remotely and locally, and the following sync uses it as its
 * new cut-off.
 */
using Microsoft.EntityFrameworkCore;
using Velvetro.Atlas.Companies;
using Velvetro.Esir;
using Velvetro.Esir.DbContexts;
using Velvetro.Esir.Enums;
using Velvetro.Esir.Invoices;
using Velvetro.Esir.Sync;
using Velvetro.Framework.Exceptions;
using Velvetro.Framework.Logging;
using Velvetro.Mercury.Auxiliary.BusinessUnits;
using Velvetro.Mercury.Products;
using Velvetro.Selmero.POS.Data;
using Velvetro.Selmero.POS.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Services
{
    /// <summary>
    /// Holds a single piece of its own state, lastRemoteEntityUpdateTimestamp. Everything else
    /// lives in the AppContext passed to each call, or in the injected repositories and services,
    /// whose PreserveTimestamps and IncludeDeletedEntities flags it switches on and never switches
    /// off again.
    /// </summary>
    public class SyncService: ISyncService
    {
        readonly IBusinessUnitDataService businessUnitDataService;
        readonly IBusinessUnitRepository businessUnitRepository;
        readonly IEsirCashierRepository cashierRepository;
        readonly IEsirSettingsRepository esirSettingsRepository;
        readonly IEsirRegistrationRepository esirRegistrationRepository;
        readonly IEsirInvoiceRepository esirInvoiceRepository;
        readonly IEsirInvoiceItemRepository esirInvoiceItemRepository;
        readonly IEsirInvoiceResponseRepository esirInvoiceResponseRepository;
        readonly ISyncHistoryRepository syncHistoryRepository;
        readonly IExceptionHandlingService exceptionHandlingService;
        readonly ISyncHistoryDataService syncHistoryDataService;
        /// <summary>
        /// Used only by InitLocalAsync, which reads the single Settings row directly instead of
        /// going through esirSettingsRepository.
        /// </summary>
        readonly EsirDbContext esirDbContext;
        readonly IEsirInvoicesDataService esirInvoicesDataService;
        readonly IEsirSettingsDataService esirSettingsDataService;
        readonly IMeDataService meDataService;
        readonly IProductRepository productRepository;
        readonly ICompanyRepository companyRepository;
        readonly IProductsDataService productsDataService;
        readonly ICashiersDataService cashiersDataService;
        /// <summary>
        /// Highest DateLastUpdated seen on any remote entity during syncing. Each step only raises
        /// it, and nothing here ever resets it, so on one instance it carries over between
        /// SyncAsync calls. SyncAsync compares it with LastSyncedTimestamp to decide whether a
        /// history record is due.
        /// </summary>
        DateTime lastRemoteEntityUpdateTimestamp = DateTime.MinValue;

        public SyncService(
            IEsirSettingsDataService esirSettingsDataService,
            IEsirInvoicesDataService esirInvoicesDataService,
            IProductsDataService productsDataService,
            ICashiersDataService cashiersDataService,
            IBusinessUnitDataService businessUnitDataService,
            IBusinessUnitRepository businessUnitRepository,
            IProductRepository productRepository,
            ICompanyRepository companyRepository,
            IMeDataService meDataService,
            IEsirCashierRepository cashierRepository,
            IEsirSettingsRepository esirSettingsRepository,
            IEsirRegistrationRepository esirRegistrationRepository,
            IEsirInvoiceRepository esirInvoiceRepository,
            IEsirInvoiceItemRepository esirInvoiceItemRepository,
            IEsirInvoiceResponseRepository esirInvoiceResponseRepository,
            ISyncHistoryRepository syncHistoryRepository,
            IExceptionHandlingService exceptionHandlingService,
            ISyncHistoryDataService syncHistoryDataService,
            EsirDbContext esirDbContext)
        {
            this.esirSettingsDataService = esirSettingsDataService;
            this.productsDataService = productsDataService;
            this.cashiersDataService = cashiersDataService;
            this.businessUnitDataService = businessUnitDataService;
            this.businessUnitRepository = businessUnitRepository;
            this.productRepository = productRepository;
            this.companyRepository = companyRepository;
            this.esirInvoicesDataService = esirInvoicesDataService;
            this.meDataService = meDataService;
            this.cashierRepository = cashierRepository;
            this.esirSettingsRepository = esirSettingsRepository;
            this.esirRegistrationRepository = esirRegistrationRepository;
            this.esirInvoiceRepository = esirInvoiceRepository;
            this.esirInvoiceItemRepository = esirInvoiceItemRepository;
            this.esirInvoiceResponseRepository = esirInvoiceResponseRepository;
            this.syncHistoryRepository = syncHistoryRepository;
            this.exceptionHandlingService = exceptionHandlingService;
            this.syncHistoryDataService = syncHistoryDataService;
            this.esirDbContext = esirDbContext;
        }

        /// <summary>
        /// Returns false when it has already run on this context, or when there is no local
        /// settings row, and true once all local data is loaded. The flag is set before anything is
        /// read, so a run that finds no settings still counts as done, and a second call returns
        /// false straight away.
        /// </summary>
        public async Task<bool> InitLocalAsync(AppContext appContext)
        {
            if (appContext.IsLocalSynced)
                return false;
            appContext.IsLocalSynced = true;
            // MinValue makes every local row count as newer than the last sync until a history
            // record is found below, so a fresh install pushes everything on its first SyncAsync.
            appContext.LastSyncedTimestamp = DateTime.MinValue;
            Trace.WriteLine($"({DateTime.UtcNow}) [SyncService]::InitLocalAsync-> START");
            // SingleOrDefaultAsync throws if more than one settings row exists; with none, the
            // method stops here and leaves the context mostly empty.
            var settings = await esirDbContext.Settings.SingleOrDefaultAsync(appContext.CancellationToken);
            if (settings == null)
                return false;
            
            appContext.PrinterPos = settings.PrinterPOS;
            appContext.PrinterA4 = settings.PrinterA4;
            appContext.PfrHost = settings.PfrHost;
            appContext.PfrTestMode = settings.PfrTestMode;
            // The tenant comes from the settings' PartitionKey, and the registration lookup and
            // every later query depend on it, so .Value throws if it is null.
            appContext.TenantId = settings.PartitionKey;
            Trace.WriteLine($"({DateTime.UtcNow}) [SyncService]::InitLocalAsync-> SETTINGS DONE");
            
            var registration = await esirRegistrationRepository.GetTenantRegistrationAsync(appContext.TenantId.Value, appContext.CancellationToken);
            if (registration != null)
            {
                appContext.CompanyId = registration.CompanyId;
                appContext.Company = await companyRepository.GetAsync(appContext.CompanyId.Value, appContext.CancellationToken);
                // A registration that exists but has no DateConfirmed leaves IsRegistered false,
                // which in turn makes SyncAsync return without doing anything.
                appContext.IsRegistered = registration.DateConfirmed.HasValue;
                appContext.IsVatCompany = registration.VatCompany;
                appContext.RegistrationId = registration.Id;
                appContext.TenantId = registration.TenantId;
            }
            Trace.WriteLine($"({DateTime.UtcNow}) [SyncService]::InitLocalAsync-> REGISTRATION DONE");

            var localStores = await businessUnitRepository.GetAllAsync(appContext.TenantId.Value, appContext.CancellationToken);
            appContext.Stores = new ObservableCollection<BusinessUnit>(localStores);
            // ??= keeps a store that was already selected; otherwise First throws when no local
            // store matches the BusinessUnitId in settings.
            appContext.SelectedStore ??= appContext.Stores.First(p => p.Id == settings.BusinessUnitId);
            Trace.WriteLine($"({DateTime.UtcNow}) [SyncService]::InitLocalAsync-> MERCURY STORES DONE");

            // Deleted products are loaded as well, so they can be split into AllProducts and
            // DeletedProducts. SyncProductsAsync later uses the deleted list to find local copies
            // that are marked deleted.
            productRepository.IncludeDeletedEntities = true;
            var localProducts = await productRepository.GetAllAsync(new[] { appContext.SelectedStore.Id }, appContext.TenantId.Value, appContext.CancellationToken);
            appContext.AllProducts = new ObservableCollection<Product>(localProducts.Where(p => p.DateDeleted == null));
            appContext.DeletedProducts = new ObservableCollection<Product>(localProducts.Where(p => p.DateDeleted != null));
            Trace.WriteLine($"({DateTime.UtcNow}) [SyncService]::InitLocalAsync-> MERCURY PRODUCTS DONE");

            var localCashiers = await cashierRepository.GetAllAsync(appContext.SelectedStore.Id, appContext.TenantId.Value, appContext.CancellationToken);
            appContext.Cashiers = new ObservableCollection<Cashier>(localCashiers);
            // Auto-selection happens only when exactly one cashier exists and that cashier has no
            // PIN; in every other case someone has to pick a cashier.
            if (appContext.Cashiers.Count == 1)
            {
                var onlyCashier = appContext.Cashiers.Single();
                if (string.IsNullOrWhiteSpace(onlyCashier.Pin))
                    appContext.SelectedCashier = onlyCashier;
            }

            // The MinValue argument asks for the store's full history. The newest Timestamp
            // becomes the cut-off for what counts as a local change; with no history it stays at
            // the MinValue set above.
            var localSyncHistory = await syncHistoryRepository.GetAllAsync(appContext.SelectedStore.Id, DateTime.MinValue, appContext.TenantId.Value, appContext.CancellationToken);
            if (localSyncHistory.Any())
            {
                appContext.LastSyncedTimestamp = localSyncHistory.Max(p => p.Timestamp);
            }
            Trace.WriteLine($"({DateTime.UtcNow}) [SyncService]::InitLocalAsync-> END");
            return true;
        }

        /// <summary>
        /// The guards run in order: not registered, API not connected, throttled periodic run, then
        /// a missing tenant. Only the last one throws; the others return quietly. Any exception
        /// inside the sync is caught and handed to exceptionHandlingService, and SyncStatus is then
        /// replaced by the exception text.
        /// </summary>
        public async Task SyncAsync(AppContext appContext, PredefinedSyncType syncType)
        {
            if (!appContext.IsRegistered)
                return;/*not registered device should not call this method explicitly even for the first time manually*/
            
            if (appContext.ApiStatus.State != PredefinedConnectionState.CONNECTED_OK)
                return; /*if API server not connected, don't try to sync*/

            // Only PERIODIC calls are throttled. One that arrives within CLOUD_SYNC_TIMEOUT minus
            // one minute of the last start is skipped, while manual and other sync types always go
            // ahead.
            if (appContext.LastRemoteSync != null && syncType == PredefinedSyncType.PERIODIC && appContext.LastRemoteSync.Value.AddMinutes(EsirClientConstants.CLOUD_SYNC_TIMEOUT - 1) > DateTime.UtcNow)
                return; /*if it's PERIODIC SYNC and it is responding fast enough, don't overload*/

            if (appContext.TenantId == null)
                throw new NotSupportedException();

            appContext.SyncStatus += $"\nData sync starts";
            try
            {
                Trace.WriteLine($"{DateTime.UtcNow} [SyncService][SyncAsync] -> START");
                // This is stamped before any work is done, so a sync that later fails still holds
                // off periodic calls for the throttle window.
                appContext.LastRemoteSync = DateTime.UtcNow;
                
                appContext.Me = await meDataService.GetAsync(appContext.CancellationToken);
                
                appContext.SyncStatus += $"\nSyncing settings...";
                // Settings go first because the store selection on the next lines takes its
                // BusinessUnitId from them. Business units come next so that SelectedStore exists
                // before cashiers, products and documents, which are all scoped to it.
                var settings = await SyncSettingsAsync(appContext);

                appContext.SyncStatus += $"\nSyncing business units...";
                await SyncBusinessUnitsAsync(appContext);
                // Single throws, and the whole sync is abandoned in the catch, if the synced
                // stores contain no unit, or more than one, with the settings' BusinessUnitId.
                appContext.SelectedStore = appContext.Stores.Single(p => p.Id == settings.BusinessUnitId);
                
                appContext.SyncStatus += $"\nSyncing cashiers...";
                await SyncCashiersAsync(appContext);

                appContext.SyncStatus += $"\nSyncing products...";
                await SyncProductsAsync(appContext);

                appContext.SyncStatus += $"\nSyncing documents...";
                await SyncDocumentsAsync(appContext, appContext.SelectedStore.Id);
                Trace.WriteLine($"{DateTime.UtcNow} [SyncService][SyncAsync] -> END");

                // InitLocalAsync always sets this to at least MinValue, so null here means
                // InitLocalAsync never ran on this context.
                if (appContext.LastSyncedTimestamp == null)
                    throw new NeverShouldHappenException();
                appContext.SyncStatus += $"\nSyncing history...";
                
                // A history record is written only when some remote entity is newer than the last
                // recorded sync. For example, with a last sync at 10:00 and a remote product
                // updated at 10:05, the field is 10:05, so a record is written; if nothing remote
                // changed after 10:00, no record is written.
                bool lastSyncTimestampChanged = lastRemoteEntityUpdateTimestamp > appContext.LastSyncedTimestamp.Value;
                if (lastSyncTimestampChanged)
                {
                    var syncHistory = new SyncHistory
                    {
                        Timestamp = DateTime.MinValue,
                        PartitionKey = appContext.TenantId.Value,
                        Anchor = lastRemoteEntityUpdateTimestamp,
                        BusinessUnitId = appContext.SelectedStore.Id,
                        Type = syncType
                    };
                    syncHistory = await syncHistoryDataService.AddAsync(syncHistory, appContext.CancellationToken);

                    // The local copy keeps the returned record's timestamps, so the Timestamp that
                    // becomes LastSyncedTimestamp matches the remote record.
                    syncHistoryRepository.PreserveTimestamps = true;
                    await syncHistoryRepository.AddAsync(syncHistory, appContext.CancellationToken);
                    appContext.LastSyncedTimestamp = syncHistory.Timestamp;
                }

                // Clearing the status only on success leaves the exception text visible after a
                // failed run.
                appContext.SyncStatus = null;
            }
            catch (Exception ex)
            {
                exceptionHandlingService.HandleException(ex);
                appContext.SyncStatus = ex.ToString();
            }
        }

        /// <summary>
        /// Runs in two passes. First it pushes local cashiers changed since the last sync, then, if
        /// anything was pushed, it fetches the remote list again. Second, it pulls remote rows that
        /// are new or newer into the repository and into appContext.Cashiers, and raises the
        /// high-water mark from the remote list.
        /// </summary>
        private async Task SyncCashiersAsync(AppContext appContext)
        {
            if (appContext.TenantId == null)
                throw new NeverShouldHappenException();
            if (appContext.SelectedStore == null)
                throw new NeverShouldHappenException();

            var remoteCashiers = await cashiersDataService.GetAllAsync(appContext.TenantId.Value, true, appContext.CancellationToken);
            cashierRepository.PreserveTimestamps = true;
            // Local deleted cashiers are loaded too, so a local deletion can be pushed and a
            // remote one compared against it; appContext.Cashiers therefore also holds deleted
            // entries.
            cashierRepository.IncludeDeletedEntities = true;
            var localCashiers = await cashierRepository.GetAllAsync(appContext.SelectedStore.Id, appContext.TenantId.Value, appContext.CancellationToken);
            appContext.Cashiers = new ObservableCollection<Cashier>(localCashiers);
            bool remoteChanged = false;

            // Only rows updated after LastSyncedTimestamp are candidates to push; older local rows
            // are assumed to be already known to the remote side.
            var newerCashiers = localCashiers.Where(p => p.DateLastUpdated > appContext.LastSyncedTimestamp.Value).ToList();
            foreach (var localCashier in newerCashiers)
            {
                // SingleOrDefault throws if the remote list holds two cashiers with the same Id.
                var remoteCashier = remoteCashiers.SingleOrDefault(p => p.Id == localCashier.Id);
                if (remoteCashier == null)
                {
                    remoteChanged = true;
                    await cashiersDataService.UpsertAsync(localCashier, appContext.CancellationToken);
                    continue;
                }
                if (localCashier.DateDeleted != null)
                {
                    // GetValueOrDefault turns a missing date into DateTime.MinValue, so a local
                    // deletion always beats a remote cashier that is not deleted, and between two
                    // deletions the later one wins.
                    if (localCashier.DateDeleted.GetValueOrDefault() > remoteCashier.DateDeleted.GetValueOrDefault())
                    {
                        remoteChanged = true;
                        await cashiersDataService.DeleteAsync(localCashier, appContext.CancellationToken);
                    }
                }
                else
                {
                    // The timestamp and the content must both differ before anything is sent, so
                    // rows that carry a newer stamp but hold the same data cause no upload.
                    if (localCashier.DateLastUpdated > remoteCashier.DateLastUpdated && !remoteCashier.Equals(localCashier))
                    {
                        remoteChanged = true;
                        await cashiersDataService.UpsertAsync(localCashier, appContext.CancellationToken);
                    }
                }
            }

            // The list is fetched again so that the next loop and the high-water mark see the rows
            // just pushed with their remote timestamps.
            if (remoteChanged)
                remoteCashiers = await cashiersDataService.GetAllAsync(appContext.TenantId.Value, true, appContext.CancellationToken);
            if (!remoteCashiers.Any())
                return;

            // With no remote cashiers the method has already returned, so Max never runs on an
            // empty list.
            var lastUpdatedCashier = remoteCashiers.Max(p => p.DateLastUpdated);
            if (lastRemoteEntityUpdateTimestamp < lastUpdatedCashier)
                lastRemoteEntityUpdateTimestamp = lastUpdatedCashier;

            foreach (var remoteCashier in remoteCashiers)
            {
                var localCashier = appContext.Cashiers.SingleOrDefault(p => p.Id == remoteCashier.Id);
                if (localCashier == null)
                {
                    // A remote cashier with no local match is stored as is, including one that
                    // arrives already deleted.
                    await cashierRepository.AddAsync(remoteCashier, appContext.CancellationToken);
                    appContext.Cashiers.Add(remoteCashier);
                    continue;
                }
                if (remoteCashier.DateDeleted != null)
                {
                    var remoteDeleted = remoteCashier.DateDeleted.GetValueOrDefault() > localCashier.DateDeleted.GetValueOrDefault();
                    if (remoteDeleted)
                    {
                        // The remote object replaces the local one in the collection instead of
                        // being copied into it, so code holding the old instance keeps stale data.
                        // The same swap happens for a modified cashier below.
                        await cashierRepository.AddOrUpdateAsync(remoteCashier, appContext.CancellationToken);
                        appContext.Cashiers.Remove(localCashier);
                        appContext.Cashiers.Add(remoteCashier);
                    }
                }
                else
                {
                    var remoteModified = remoteCashier.DateLastUpdated > localCashier.DateLastUpdated;
                    if (remoteModified && !remoteCashier.Equals(localCashier))
                    {
                        await cashierRepository.AddOrUpdateAsync(remoteCashier, appContext.CancellationToken);
                        appContext.Cashiers.Remove(localCashier);
                        appContext.Cashiers.Add(remoteCashier);
                    }
                }
            }
        }

        /// <summary>
        /// Works like SyncCashiersAsync but is scoped to the selected store and keeps two lists,
        /// AllProducts for active rows and DeletedProducts for deleted ones. Pushes use CreateAsync
        /// for products that are new to the remote side and UpdateAsync for existing ones.
        /// </summary>
        private async Task SyncProductsAsync(AppContext appContext)
        {
            if (appContext.TenantId == null)
                throw new NeverShouldHappenException();
            if (appContext.SelectedStore == null)
                throw new NeverShouldHappenException();

            var remoteProducts = await productsDataService.GetAllAsync(appContext.SelectedStore.Id, true, appContext.CancellationToken);
            var businessUnitIds = new List<Guid> { appContext.SelectedStore.Id };
            productRepository.PreserveTimestamps = true;
            productRepository.IncludeDeletedEntities = true;
            var localProducts = await productRepository.GetAllAsync(businessUnitIds, appContext.TenantId.Value, appContext.CancellationToken);
            appContext.AllProducts = new ObservableCollection<Product>(localProducts.Where(p => p.DateDeleted == null));
            appContext.DeletedProducts = new ObservableCollection<Product>(localProducts.Where(p => p.DateDeleted != null));
            bool remoteChanged = false;

            // This query is lazy and is evaluated once by the foreach; the repository list it
            // reads is not changed during the loop.
            var newerProducts = localProducts.Where(p => p.DateLastUpdated > appContext.LastSyncedTimestamp.Value);
            foreach (var localProduct in newerProducts)
            {
                var remoteProduct = remoteProducts.SingleOrDefault(p => p.Id == localProduct.Id);
                if (remoteProduct == null)
                {
                    remoteChanged = true;
                    await productsDataService.CreateAsync(localProduct, appContext.CancellationToken);
                    continue;
                }
                if (localProduct.DateDeleted != null)
                {
                    // A missing date counts as DateTime.MinValue, so a local deletion always wins
                    // over a remote product that is not deleted. For example, a local deletion at
                    // 09:00 against a remote product that is not deleted compares 09:00 with
                    // MinValue and gets pushed.
                    if (localProduct.DateDeleted.GetValueOrDefault() > remoteProduct.DateDeleted.GetValueOrDefault())
                    {
                        remoteChanged = true;
                        await productsDataService.DeleteAsync(localProduct, appContext.CancellationToken);
                    }
                }
                else
                {
                    if (localProduct.DateLastUpdated > remoteProduct.DateLastUpdated && !remoteProduct.Equals(localProduct))
                    {
                        remoteChanged = true;
                        await productsDataService.UpdateAsync(localProduct, appContext.CancellationToken);
                    }
                }
            }

            if (remoteChanged)
                remoteProducts = await productsDataService.GetAllAsync(appContext.SelectedStore.Id, true, appContext.CancellationToken);
            if (!remoteProducts.Any())
                return;

            var lastProduct = remoteProducts.Max(p => p.DateLastUpdated);
            if (lastRemoteEntityUpdateTimestamp < lastProduct)
                lastRemoteEntityUpdateTimestamp = lastProduct;

            foreach (var remoteProduct in remoteProducts)
            {
                // Both lists are searched, so a product that is deleted locally is matched and not
                // added again as new.
                var localProduct = appContext.AllProducts.SingleOrDefault(p => p.Id == remoteProduct.Id) ?? appContext.DeletedProducts.SingleOrDefault(p => p.Id == remoteProduct.Id);
                if (localProduct == null)
                {
                    await productRepository.AddAsync(remoteProduct, appContext.CancellationToken);
                    appContext.AllProducts.Add(remoteProduct);
                    continue;
                }
                if (remoteProduct.DateDeleted != null)
                {
                    // A local product that is not deleted has MinValue here, so any remote
                    // deletion is applied; between two deletions the later date wins.
                    var remoteDeleted = remoteProduct.DateDeleted.GetValueOrDefault() > localProduct.DateDeleted.GetValueOrDefault();
                    if (remoteDeleted)
                    {
                        await productRepository.AddOrUpdateAsync(remoteProduct, appContext.CancellationToken);
                        // A product deleted remotely moves from the active list to the deleted
                        // list under its remote instance.
                        appContext.AllProducts.Remove(localProduct);
                        appContext.DeletedProducts.Remove(localProduct);
                        appContext.DeletedProducts.Add(remoteProduct);
                    }
                }
                else
                {
                    var remoteModified = remoteProduct.DateLastUpdated > localProduct.DateLastUpdated;
                    if (remoteModified && !remoteProduct.Equals(localProduct))
                    {
                        await productRepository.AddOrUpdateAsync(remoteProduct, appContext.CancellationToken);
                        appContext.AllProducts.Remove(localProduct);
                        appContext.DeletedProducts.Remove(localProduct);
                        appContext.AllProducts.Add(remoteProduct);
                    }
                }
            }
        }

        /// <summary>
        /// Skipped entirely when settings opt out of sync. Otherwise it uploads local invoices that
        /// were tried since the last sync and that the remote side lacks, downloads remote invoices
        /// that are missing locally, and raises the high-water mark from remote invoices, items and
        /// responses. Invoices that exist on both sides are never compared or overwritten.
        /// </summary>
        private async Task SyncDocumentsAsync(AppContext appContext, Guid businessUnitId)
        {
            if (appContext.TenantId == null)
                throw new NeverShouldHappenException();

            var settings = await esirSettingsRepository.GetDefaultAsync(appContext.TenantId.Value, appContext.CancellationToken);
            // The settings step earlier in SyncAsync stores settings locally, so a missing row
            // here is treated as impossible.
            if (settings == null)
                throw new NeverShouldHappenException();
            if (settings.SyncOptOut) /*local invoices will never be uploaded*/
                return; /*if it doesn't upload, it doesn't download*/

            esirInvoiceRepository.PreserveTimestamps = true;
            esirInvoiceResponseRepository.PreserveTimestamps = true;
            esirInvoiceItemRepository.PreserveTimestamps = true;
            // This list is fetched before anything is uploaded, so invoices uploaded in this pass
            // do not feed into the timestamps computed below.
            var remoteInvoiceResponseInfos = await esirInvoicesDataService.GetAllAsync(businessUnitId, appContext.CancellationToken);

            var localInvoices = await esirInvoiceRepository.GetAllAsync(businessUnitId, appContext.TenantId.Value, appContext.CancellationToken);
            var newerInvoices = localInvoices.Where(p => p.DateLastUpdated > appContext.LastSyncedTimestamp.Value).ToList();

            var localInvoiceResponses = await esirInvoiceResponseRepository.GetAllAsync(businessUnitId, appContext.TenantId.Value, appContext.CancellationToken);
            var newLocalInvoices = new List<EsirInvoiceResponseInfo>();
            foreach (var localInvoice in newerInvoices)
            {
                var localInvoiceResponse = localInvoiceResponses.SingleOrDefault(p => p.InvoiceId == localInvoice.Id);
                // Having a response marks an invoice as already tried. Invoices without one are
                // left to a separate sending path and are not uploaded as plain data.
                if (localInvoiceResponse == null) /* invoice has not been tried to be sent yet, because every invoice that has been tried to be sent gets invoice response for sure*/
                    continue; /*at this point in syncing nonSent and unAcked invoices should be sent*/
                var remoteInvoice = remoteInvoiceResponseInfos.SingleOrDefault(p => p.Invoice.Id == localInvoice.Id);
                if (remoteInvoice == null)
                {
                    // The items are fetched by invoice and partition and then filtered by
                    // InvoiceId once more before being packed with the invoice and its local
                    // response.
                    var localInvoiceItems = await esirInvoiceItemRepository.GetAllAsync(localInvoice.Id, localInvoice.PartitionKey, appContext.CancellationToken);
                    var invoiceResponseInfo = new EsirInvoiceResponseInfo
                    {
                        Invoice = InvoiceInfo.Create(localInvoice, localInvoiceItems.Where(p => p.InvoiceId == localInvoice.Id)),
                        Response = localInvoiceResponse
                    };
                    newLocalInvoices.Add(invoiceResponseInfo);
                }
            }

            if (newLocalInvoices.Any())
            {
                // All new invoices go up in one batch call, and only when there is at least one.
                await esirInvoicesDataService.UploadNewInvoicesAsync(newLocalInvoices, appContext.CancellationToken);
            }
            if (!remoteInvoiceResponseInfos.Any())
                return;/*nothing more to do with remote invoices here*/

            foreach (var remoteInvoice in remoteInvoiceResponseInfos)
            {
                var localInvoice = localInvoices.SingleOrDefault(p => p.Id == remoteInvoice.Invoice.Id);
                if (localInvoice == null)
                {
                    // The invoice, its items and its response are added one by one in that order.
                    // A remote invoice without a response throws only after its invoice and items
                    // have already been written.
                    await esirInvoiceRepository.AddAsync(remoteInvoice.Invoice, appContext.CancellationToken);
                    foreach (var invoiceItem in remoteInvoice.Invoice.Items)
                        await esirInvoiceItemRepository.AddAsync(invoiceItem, appContext.CancellationToken);
                    if (remoteInvoice.Response == null)
                        throw new NeverShouldHappenException();
                    await esirInvoiceResponseRepository.AddAsync(remoteInvoice.Response, appContext.CancellationToken);
                }
            }

            // The mark is raised separately from invoices, from items and from responses. For
            // example, invoices at 10:00, items at 10:02 and responses at 10:01 give 10:02, if
            // that is above the current mark.
            var lastInvoiceUpdateTimestamp = remoteInvoiceResponseInfos.Max(p => p.Invoice.DateLastUpdated);
            if (lastRemoteEntityUpdateTimestamp < lastInvoiceUpdateTimestamp)
                lastRemoteEntityUpdateTimestamp = lastInvoiceUpdateTimestamp;

            // Starts at MinValue, so when no remote invoice has items the comparison below changes
            // nothing.
            var lastInvoiceItemUpdateTimestamp = DateTime.MinValue;
            var invoiceItems = remoteInvoiceResponseInfos.SelectMany(p => p.Invoice.Items);
            foreach (var invoiceItem in invoiceItems)
            {
                if (invoiceItem.DateLastUpdated > lastInvoiceItemUpdateTimestamp)
                    lastInvoiceItemUpdateTimestamp = invoiceItem.DateLastUpdated;
            }
            if (lastRemoteEntityUpdateTimestamp < lastInvoiceItemUpdateTimestamp)
                lastRemoteEntityUpdateTimestamp = lastInvoiceItemUpdateTimestamp;

            // Remote entries may lack a response, so those are left out before taking Max; this
            // also keeps Max away from an empty list.
            var validResponseInfos = remoteInvoiceResponseInfos.Where(p => p.Response != null).ToList();
            if (validResponseInfos.Any())
            {
                var lastResponseUpdateTimestamp = validResponseInfos.Max(p => p.Response.DateLastUpdated);
                if (lastRemoteEntityUpdateTimestamp < lastResponseUpdateTimestamp)
                    lastRemoteEntityUpdateTimestamp = lastResponseUpdateTimestamp;
            }
        }

        /// <summary>
        /// Unlike cashiers and products, every local unit is compared with the remote side, not
        /// only those changed since the last sync. Deletions are not handled, so a unit missing
        /// remotely is created there again. Requires SelectedStore to be set already, which
        /// InitLocalAsync does.
        /// </summary>
        private async Task SyncBusinessUnitsAsync(AppContext appContext)
        {
            if (appContext.TenantId == null)
                throw new NeverShouldHappenException();
            if (appContext.SelectedStore == null)
                throw new NeverShouldHappenException();

            businessUnitRepository.PreserveTimestamps = true; //update remote and local with the exact same timestamps
            var localBusinessUnits = await businessUnitRepository.GetAllAsync(appContext.TenantId.Value, appContext.CancellationToken);
            appContext.Stores = new ObservableCollection<BusinessUnit>(localBusinessUnits);

            var remoteBusinessUnits = await businessUnitDataService.GetAllAsync(appContext.CancellationToken);
            bool remoteChanged = false;
            foreach (var localBusinessUnit in localBusinessUnits)
            {
                var remoteBusinessUnit = remoteBusinessUnits.SingleOrDefault(p => p.Id == localBusinessUnit.Id);
                if (remoteBusinessUnit == null)
                {
                    remoteChanged = true;
                    await businessUnitDataService.CreateAsync(localBusinessUnit, appContext.CancellationToken);
                    continue; //remote created it, but <itemLastUpdated> == localBusinessUnit.LastUpdated
                }
                // A local unit is pushed only when its timestamp is newer and its content differs,
                // so units identical on both sides cause no call.
                if (localBusinessUnit.DateLastUpdated > remoteBusinessUnit.DateLastUpdated && !remoteBusinessUnit.Equals(localBusinessUnit))
                {
                    remoteChanged = true;
                    await businessUnitDataService.UpdateAsync(localBusinessUnit, appContext.CancellationToken);
                }
            }

            if (remoteChanged)
                remoteBusinessUnits = await businessUnitDataService.GetAllAsync(appContext.CancellationToken);

            // With no remote units the local collection stays as loaded, and the high-water mark
            // is not raised.
            if (!remoteBusinessUnits.Any())
                return;
            var lastBusinessUnitUpdateTimestamp = remoteBusinessUnits.Max(p => p.DateLastUpdated);
            if (lastRemoteEntityUpdateTimestamp < lastBusinessUnitUpdateTimestamp)
                lastRemoteEntityUpdateTimestamp = lastBusinessUnitUpdateTimestamp;

            foreach (var remoteBusinessUnit in remoteBusinessUnits)
            {
                // The local unit is looked up in appContext.Stores, which was just loaded from the
                // repository. A unit added in this loop is placed there too, so a second remote
                // entry with the same Id makes SingleOrDefault throw.
                var localBusinessUnit = appContext.Stores.SingleOrDefault(p => p.Id == remoteBusinessUnit.Id);
                if (localBusinessUnit == null)
                {
                    await businessUnitRepository.AddAsync(remoteBusinessUnit, appContext.CancellationToken);
                    appContext.Stores.Add(remoteBusinessUnit);
                    continue;
                }
                // The newer remote version is stored, and its instance replaces the local one in
                // Stores.
                if (remoteBusinessUnit.DateLastUpdated > localBusinessUnit.DateLastUpdated && !remoteBusinessUnit.Equals(localBusinessUnit))
                {
                    await businessUnitRepository.AddOrUpdateAsync(remoteBusinessUnit, appContext.CancellationToken);
                    appContext.Stores.Remove(localBusinessUnit);
                    appContext.Stores.Add(remoteBusinessUnit);
                }
            }
        }
        
        /// <param name="appContext"></param>
        /// <returns>Esir settings(could have been updated locally)</returns>
        private async Task<Settings> SyncSettingsAsync(AppContext appContext)
        {
            // Reconciles one settings row: a missing local row adopts the remote one, a newer
            // remote row that differs overwrites the local one, an older remote row that differs
            // receives the local one, and equal timestamps change nothing. A missing remote row
            // throws. The remote row is then read again, so the local copy and the high-water mark
            // pick up any timestamp it now carries.
            if (appContext.TenantId == null)
                throw new NeverShouldHappenException();
            var remoteEsirSettings = await esirSettingsDataService.GetSettingsAsync(appContext.CancellationToken);
            if (remoteEsirSettings == null)
                throw new InvalidOperationException("No esir setting found");

            esirSettingsRepository.PreserveTimestamps = true; //update remote and local with the exact same timestamps
            var localEsirSetting = await esirSettingsRepository.GetDefaultAsync(appContext.TenantId.Value, appContext.CancellationToken);
            if (localEsirSetting == null)
            {
                await esirSettingsRepository.AddAsync(remoteEsirSettings, appContext.CancellationToken);
                localEsirSetting = remoteEsirSettings;
            }
            else
            {
                // For example, remote at 10:05 against local at 10:00 takes the remote row, while
                // remote at 09:55 against local at 10:00 sends the local row up.
                if (remoteEsirSettings.DateLastUpdated > localEsirSetting.DateLastUpdated)
                {
                    if (!remoteEsirSettings.Equals(localEsirSetting))
                    {
                        await esirSettingsRepository.AddOrUpdateAsync(remoteEsirSettings, appContext.CancellationToken);
                        localEsirSetting = remoteEsirSettings;
                    }
                }
                else if (remoteEsirSettings.DateLastUpdated < localEsirSetting.DateLastUpdated)
                {
                    if (!remoteEsirSettings.Equals(localEsirSetting))
                        await esirSettingsDataService.UpdateAsync(localEsirSetting, appContext.CancellationToken);
                }
            }

            // Read again after a possible upload, so the comparison below sees whatever
            // DateLastUpdated the remote row now has.
            remoteEsirSettings = await esirSettingsDataService.GetSettingsAsync(appContext.CancellationToken);
            if (remoteEsirSettings == null)
                throw new NeverShouldHappenException();
            // When the re-read remote row is newer it is saved locally, but the variable returned
            // below still holds the earlier local or adopted object.
            if (remoteEsirSettings.DateLastUpdated > localEsirSetting.DateLastUpdated)
                await esirSettingsRepository.AddOrUpdateAsync(remoteEsirSettings, appContext.CancellationToken);
            //it will cover when remote esirsettings has not been changed after updated locally
            if (lastRemoteEntityUpdateTimestamp < remoteEsirSettings.DateLastUpdated)
                lastRemoteEntityUpdateTimestamp = remoteEsirSettings.DateLastUpdated;
            // SyncAsync uses this object only for its BusinessUnitId, which picks the selected
            // store.
            return localEsirSetting;
        }
    }
}
