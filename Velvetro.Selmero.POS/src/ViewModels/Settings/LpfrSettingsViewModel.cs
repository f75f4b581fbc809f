/*
 * Lets the user pick a local fiscal receipt processor, either a preset or a custom name and host,
 * or turn on test mode. Saving stores the choice in the tenant's default settings, restarts the
 * processor health service against it and, on first run, seeds sample products and navigates on.
 * The constructor builds the preset list and subscribes to the shared app context. A tenant change
 * reloads the form and tries seeding; test-mode or config changes recompute ShowPfrInfo and retry
 * seeding; status changes update PfrConnected. Seeding is attempted from several triggers, but
 * once the tenant has products every later call stops at the count check.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors.Core;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Exceptions;
using Velvetro.Mercury.Auxiliary.BusinessUnits;
using Velvetro.Mercury.Enums;
using Velvetro.Mercury.Products;
using Velvetro.Esir;
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Services;

namespace Velvetro.Selmero.POS.ViewModels.Settings
{
    public class LpfrSettingsViewModel : BindableObject, IInitializableView
    {
        /// <summary>
        /// Shared app context; it supplies the tenant, the store, processor state and the in-memory
        /// product list.
        /// </summary>
        private readonly AppContext appContext;
        private readonly IEsirSettingsRepository esirSettingsRepository;
        private readonly INavigationService navigationService;
        /// <summary>
        /// Stopped and restarted around a save so the service picks up the new host.
        /// </summary>
        private readonly IPfrHealthService pfrHealthService;
        private readonly IProductRepository productRepository;
        /// <summary>
        /// Host and Name back the text fields that are used only for the custom entry.
        /// </summary>
        private string host;
        private string name;
        private bool pfrConnected;
        private bool pfrTestMode;
        private ICommand save;
        private readonly SemaphoreSlim productSeedLock = new SemaphoreSlim(1, 1);

        public LpfrSettingsViewModel(IEsirSettingsRepository esirSettingsRepository, IPfrHealthService pfrHealthService,
            IProductRepository productRepository, INavigationService navigationService)
        {
            this.appContext = AppContext.Current;
            this.esirSettingsRepository = esirSettingsRepository;
            this.pfrHealthService = pfrHealthService;
            this.productRepository = productRepository;
            this.navigationService = navigationService;
            // The command starts the async save; callers don't wait for it to finish.
            this.Save = new ActionCommand(async () => await this.OnSaveAsync());
            // Presets have fixed hosts. The last entry has no SupportUrl, and OnSaveAsync treats
            // that as the custom choice, taking Name and Host from the text fields. InitAsync also
            // falls back to this last entry for hosts that match no preset.
            this.LpfrConfigs = new System.Collections.ObjectModel.ObservableCollection<LpfrConfigInfo>
            {
                new()
                {
                    Name = "DVSoftware StoreBuddy L-PFR",
                    Host = "http://localhost:8889",
                    SupportUrl = "https://dvsoftware.rs/proizvodi/storebuddy-lpfr/"
                },
                new()
                {
                    Name = "myOffice myLPFR",
                    Host = "http://localhost:8989",
                    SupportUrl = "https://www.mylpfr.rs/#lokalni-procesor-fiskalnih-racuna"
                },
                new()
                {
                    Name = "Allegra Symphony L-PFR",
                    Host = "http://localhost:8888",
                    SupportUrl = "https://allegrapos.rs/#tutorial"
                },
                new()
                {
                    Name = "Drugi LPFR",
                    Host = "http://localhost:0000"
                }
            };
            // Until a stored setting is loaded, the first preset is selected.
            this.SelectedLpfrConfig = this.LpfrConfigs.First();
            this.PfrConnected = this.appContext.LpfrStatus.State == PredefinedConnectionState.CONNECTED_OK;

            this.appContext.PropertyChanged += async (_, ea) =>
            {
                switch (ea.PropertyName)
                {
                    case nameof(AppContext.TenantId):
                        // Reload first, so the form shows the new tenant's choice, then seed
                        // products if the tenant has none.
                        await InitAsync();
                        await InitProductStoreIfNeededAsync(this.appContext.TenantId,
                            this.appContext.CancellationToken);
                        break;
                    case nameof(AppContext.PfrTestMode):
                    case nameof(AppContext.LpfrConfig):
                        // Processor info is shown only outside test mode and only while a config
                        // is present in the context.
                        this.ShowPfrInfo = !this.appContext.PfrTestMode && this.appContext.LpfrConfig != null;
                        await InitProductStoreIfNeededAsync(this.appContext.TenantId,
                            this.appContext.CancellationToken);
                        break;
                    case nameof(AppContext.LpfrStatus):
                        // Any state other than CONNECTED_OK shows as not connected.
                        this.PfrConnected = this.appContext.LpfrStatus.State == PredefinedConnectionState.CONNECTED_OK;
                        break;
                }
            };
        }

        private LpfrConfigInfo selectedLpfrConfig;
        public LpfrConfigInfo SelectedLpfrConfig
        {
            get => this.selectedLpfrConfig;
            set
            {
                if (this.selectedLpfrConfig == value) return;
                this.selectedLpfrConfig = value;
                OnPropertyChanged();
            }
        }

        public bool PfrTestMode
        {
            get => this.pfrTestMode;
            set
            {
                if (this.pfrTestMode == value) return;
                this.pfrTestMode = value;
                OnPropertyChanged();
            }
        }

        public ICommand Save
        {
            get => this.save;
            set
            {
                if (this.save == value) return;
                this.save = value;
                OnPropertyChanged();
            }
        }
        
        public string Host
        {
            get => this.host; 
            set
            {
                if (this.host == value) return;
                if (!string.IsNullOrWhiteSpace(value))
                {
                    if (!value.StartsWith("http"))
                        value = value.Contains("localhost") ? "http://" + value : "https://" + value;

                    // Only one slash is removed: a value ending in // keeps one.
                    if (value.EndsWith("/"))
                        value = value.Substring(0, value.Length - 1);
                }
                this.host = value;
                OnPropertyChanged();
            }
        }

        public string Name
        {
            get => this.name;
            set
            {
                if (this.name == value) return;
                this.name = value;
                OnPropertyChanged();
            }
        }
        
        public bool PfrConnected
        {
            get => this.pfrConnected;
            set
            {
                if (this.pfrConnected == value) return;
                this.pfrConnected = value;
                OnPropertyChanged();
            }
        }
        
        private bool showPfrInfo;
        public bool ShowPfrInfo
        {
            get => this.showPfrInfo;
            set
            {
                if (this.showPfrInfo == value) return;
                this.showPfrInfo = value;
                OnPropertyChanged();
            }
        }
        
        private System.Collections.ObjectModel.ObservableCollection<LpfrConfigInfo> lpfrConfigs = new System.Collections.ObjectModel.ObservableCollection<LpfrConfigInfo>();
        public System.Collections.ObjectModel.ObservableCollection<LpfrConfigInfo> LpfrConfigs
        {
            get => this.lpfrConfigs;
            set
            {
                if (this.lpfrConfigs == value) return;
                this.lpfrConfigs = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Selects the preset whose host equals the stored host exactly. Otherwise it selects the
        /// custom entry and fills the text fields, or selects the first preset when no host is
        /// stored.
        /// </summary>
        public async System.Threading.Tasks.Task InitAsync()
        {
            // Without a tenant or a settings record the form keeps its current values.
            if (!this.appContext.TenantId.HasValue) return;

            var setting = await esirSettingsRepository.GetDefaultAsync(this.appContext.TenantId.Value,
                this.appContext.CancellationToken);
            if (setting == null) return;

            this.PfrTestMode = setting.PfrTestMode;
            if (setting.PfrHost != null)
            {
                // Matching is by exact string, so a stored host that differs only by case or a
                // trailing slash falls through to the custom entry. SingleOrDefault throws if two
                // presets share a host.
                this.SelectedLpfrConfig = this.LpfrConfigs.SingleOrDefault(p => p.Host == setting.PfrHost);
                if (this.SelectedLpfrConfig == null)
                {
                    this.SelectedLpfrConfig = this.LpfrConfigs.Last();
                    this.Name = setting.PfrName;
                    this.Host = setting.PfrHost;
                }
            }
            else
            {
                // With no stored host, the Name and Host fields are left untouched.
                this.SelectedLpfrConfig = this.LpfrConfigs.First();
            }

            this.ShowPfrInfo = !this.PfrTestMode && this.appContext.LpfrConfig != null;
        }

        /// <summary>
        /// Saves the processor choice, updates the app context, restarts health checks with a ping
        /// and handles first-run seeding and navigation.
        /// </summary>
        private async System.Threading.Tasks.Task OnSaveAsync()
        {
            if (!this.appContext.TenantId.HasValue)
                throw new NeverShouldHappenException("TenantId not initialized");

            // A non-empty host that is not an absolute URI ends the save silently: nothing is
            // stored and the health service is not touched. Because the setter already added a
            // scheme, plain input such as localhost:8889 passes this check.
            if (!string.IsNullOrWhiteSpace(this.Host) && !Uri.TryCreate(this.Host, UriKind.Absolute, out _)) return;

            var setting = await this.esirSettingsRepository.GetDefaultAsync(this.appContext.TenantId.Value,
                this.appContext.CancellationToken);
            if (setting == null) throw new NeverShouldHappenException("No default setting");

            // Stops health checks before the host changes; they are restarted further down, once
            // the context holds the new values.
            await this.pfrHealthService.StopAsync();

            this.Host = this.Host?.Replace("/api", "");

            setting.PfrTestMode = this.PfrTestMode;
            // In test mode the stored name and host stay as they were; only the test-mode flag
            // changes.
            if (!setting.PfrTestMode)
            {
                if (this.SelectedLpfrConfig == null)
                    throw new NeverShouldHappenException();
                
                // An empty SupportUrl marks the custom entry, so the typed name and host are
                // stored; a preset stores its own fixed name and host.
                if (string.IsNullOrWhiteSpace(this.SelectedLpfrConfig.SupportUrl))
                {
                    setting.PfrName = this.Name;
                    setting.PfrHost = this.Host;
                }
                else
                {
                    setting.PfrName = this.SelectedLpfrConfig.Name;
                    setting.PfrHost = this.SelectedLpfrConfig.Host;
                }
            }

            await this.esirSettingsRepository.AddOrUpdateAsync(setting, this.appContext.CancellationToken);
            // Pushes the saved values into the context and clears LpfrConfig, so nothing from the
            // previous processor is kept.
            this.appContext.PfrTestMode = setting.PfrTestMode;
            this.appContext.PfrHost = setting.PfrHost;
            this.appContext.LpfrConfig = null;

            this.pfrHealthService.StartAsync();

            Trace.WriteLine($"{DateTime.UtcNow} [LpfrSettingsViewModel][OnSaveAsync] -> pfrHealthService.PingAsync()");
            // Pings right away so the connection state is refreshed without waiting for the
            // service's own cycle.
            await this.pfrHealthService.PingAsync();

            // Only on first run: the flag is cleared and products are seeded. The app then goes to
            // the products screen when the current store has no products and the app is registered, and
            // to the point of sale otherwise.
            if (this.appContext.IsFirstRun)
            {
                this.appContext.IsFirstRun = false;
                await this.InitProductStoreIfNeededAsync(this.appContext.TenantId.Value,
                    this.appContext.CancellationToken);
                var needsProducts = !this.appContext.HasProductsInCurrentStore() && this.appContext.IsRegistered;
                this.navigationService.Navigate(needsProducts ? PredefinedNavigationDestination.PRODUCTS : PredefinedNavigationDestination.POS);
            }
        }

        /// <summary>
        /// Creates three sample products for the tenant, but only when the tenant has none, a store
        /// is selected and the development flag is known. Any failed condition returns without
        /// creating anything.
        /// </summary>
        private async Task InitProductStoreIfNeededAsync(Guid? tenantId, CancellationToken cancellationToken)
        {
            if (!tenantId.HasValue) return;

            // Runs one at a time, so a later call sees the products an earlier call created.
            await this.productSeedLock.WaitAsync(cancellationToken);
            try
            {
            if (await this.productRepository.CountAsync(tenantId.Value, cancellationToken) > 0) return;
            if (this.appContext.SelectedStore == null) return;
            if (!this.appContext.IsDevelopmentVsdc.HasValue) return;
            // The development flag picks which tax identifiers the products get.
            var devPfr = this.appContext.IsDevelopmentVsdc.Value;

            // First sample product, code 0001, with the no-tax identifier.
            var productZero = new Product
            {
                Code = "0001",
                Name = "Test artikal (0% PDV)",
                MeasurementUnitId = PredefinedMeasurementUnit.H87,
                BusinessUnitId = this.appContext.SelectedStore.Id,
                PartitionKey = tenantId.Value,
                TaxId = PredefinedProductTaxExtensions.GetNoTaxId(devPfr, true),
                Price = 123.45m,
                Note = "Auto kreiran test proizvod bez PDV-a"
            };
            // Each product is saved, then added to the context's in-memory list, so the running
            // app sees it without reloading. A failure partway leaves the earlier products in
            // place.
            await this.productRepository.AddOrUpdateAsync(productZero, cancellationToken);
            this.appContext.AllProducts.Add(productZero);
            
            var lowTaxId = PredefinedProductTaxExtensions.GetLowTaxId(devPfr);
            var productReduced = new Product
            {
                Code = "0002",
                Name = $"Test artikal ({PredefinedProductTaxExtensions.GetPercentage(lowTaxId)}% PDV)",
                MeasurementUnitId = PredefinedMeasurementUnit.H87,
                BusinessUnitId = this.appContext.SelectedStore.Id,
                PartitionKey = tenantId.Value,
                TaxId = lowTaxId,
                Price = 50.14m,
                Note = "Auto kreiran test proizvod sa povlašćenom stopom PDV-a"
            };
            await this.productRepository.AddOrUpdateAsync(productReduced, cancellationToken);
            this.appContext.AllProducts.Add(productReduced);
            
            // Third product, code 0003, with the regular tax identifier for the same development
            // flag.
            var regularTaxId = PredefinedProductTaxExtensions.GetRegularTaxId(devPfr);
            var productRegular = new Product
            {
                Code = "0003",
                Name = $"Test artikal ({PredefinedProductTaxExtensions.GetPercentage(regularTaxId)}% PDV)",
                MeasurementUnitId = PredefinedMeasurementUnit.H87,
                BusinessUnitId = this.appContext.SelectedStore.Id,
                PartitionKey = tenantId.Value,
                TaxId = regularTaxId,
                Price = 753.50m,
                Note = "Auto kreiran test proizvod se normalnom stopom PDV-a"
            };
            await this.productRepository.AddOrUpdateAsync(productRegular, cancellationToken);
            this.appContext.AllProducts.Add(productRegular);
            }
            finally
            {
                this.productSeedLock.Release();
            }
        }
    }

    /// <summary>
    /// One processor choice: display name, base host URL and support page. The only entry with an
    /// empty SupportUrl is the one the settings view model treats as custom.
    /// </summary>
    public class LpfrConfigInfo : BindableObject
    {
        private string host;
        private string name;
        private string supportUrl;

        [Required]
        public string Name
        {
            get => this.name;
            set
            {
                if (this.name == value) return;
                this.name = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The attributes are data-annotation metadata; the setters themselves accept any string.
        /// </summary>
        [Required]
        [Url]
        public string Host
        {
            get => this.host;
            set
            {
                if (this.host == value) return;
                this.host = value;
                OnPropertyChanged();
            }
        }

        [Required]
        [Url]
        public string SupportUrl
        {
            get => this.supportUrl;
            set
            {
                if (this.supportUrl == value) return;
                this.supportUrl = value;
                OnPropertyChanged();
            }
        }
    }
}
