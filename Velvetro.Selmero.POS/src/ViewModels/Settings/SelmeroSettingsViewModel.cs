/*
 * Edits the service API key and secret stored in the tenant's default settings record. InitAsync
 * fills both fields when a tenant is set and the app is registered, and it runs again whenever the
 * context's tenant changes. The Save command writes both fields back unchanged, including null or
 * empty values.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors.Core;
using Velvetro.Framework.Exceptions;
using Velvetro.Esir;

namespace Velvetro.Selmero.POS.ViewModels.Settings
{
    public class SelmeroSettingsViewModel : BindableObject, IInitializableView
    {
        private readonly IEsirSettingsRepository esirSettingsRepository;
        private readonly AppContext appContext;
        
        private string apiKey;
        private string apiSecret;
        private ICommand save;

        public SelmeroSettingsViewModel(IEsirSettingsRepository esirSettingsRepository)
        {
            this.esirSettingsRepository = esirSettingsRepository;

            this.appContext = AppContext.Current;
            // The command starts the async save; a thrown exception is not reported back to the
            // caller.
            this.Save = new ActionCommand(async () =>
            {
                await this.OnSaveAsync();
            });
            this.appContext.PropertyChanged += async (_, e) =>
            {
                if (e.PropertyName == nameof(AppContext.TenantId))
                    await InitAsync();
            };
        }
        
        private async Task OnSaveAsync()
        {
            // Saving needs a tenant and its settings record; without either it throws instead of
            // creating a record.
            if (!this.appContext.TenantId.HasValue)
                throw new NeverShouldHappenException("No tenant");

            var setting = await esirSettingsRepository.GetDefaultAsync(this.appContext.TenantId.Value,
                this.appContext.CancellationToken);
            if (setting == null) throw new NeverShouldHappenException("No default settings for tenant:" + this.appContext.TenantId.Value);

            // Both values are copied as typed, with no trimming or validation, and overwrite what
            // was stored.
            setting.ApiKey = this.ApiKey;
            setting.ApiSecret = this.ApiSecret;

            await this.esirSettingsRepository.AddOrUpdateAsync(setting, this.appContext.CancellationToken);
        }

        public string ApiKey
        {
            get => this.apiKey;
            set
            {
                if (this.apiKey == value) return;
                this.apiKey = value;
                OnPropertyChanged();
            }
        }

        public string ApiSecret
        {
            get => this.apiSecret;
            set
            {
                if (this.apiSecret == value) return;
                this.apiSecret = value;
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

        public async System.Threading.Tasks.Task InitAsync()
        {
            if (!appContext.TenantId.HasValue) return;
            // Before registration the fields are not loaded, so they keep whatever they held
            // before.
            if (!this.appContext.IsRegistered) return;
            
            var settings = await this.esirSettingsRepository.GetDefaultAsync(appContext.TenantId.Value, appContext.CancellationToken);
            if (settings == null) return;
            
            this.ApiKey = settings.ApiKey;
            this.ApiSecret = settings.ApiSecret;
        }
    }
}
