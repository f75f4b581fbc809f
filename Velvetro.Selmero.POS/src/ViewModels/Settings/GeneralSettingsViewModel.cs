/*
 * Keeps the general settings screen in step with the tenant's default settings record. When the
 * shared app context reports a new tenant, InitAsync copies language, theme, payment restriction
 * and cloud sync from the repository into the properties. Every later property change reaches the
 * view model's own PropertyChanged handler, which applies it to the running app where needed and
 * writes it back. Each update method reads the record fresh, changes one field and saves only when
 * that field differs. Because InitAsync assigns through the setters, a load also fires the update
 * handlers: they apply the theme and culture, then find nothing to save.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Velvetro.Framework.Enums;
using Velvetro.Mercury.Auxiliary.BusinessUnits;
using Velvetro.Esir;
using Velvetro.Selmero.POS.Fx;
using Velvetro.Selmero.POS.Services;

namespace Velvetro.Selmero.POS.ViewModels.Settings
{
    public class GeneralSettingsViewModel : BindableObject, IInitializableView
    {
        /// <summary>
        /// Shared app context; its TenantId picks which settings record every read and write uses.
        /// </summary>
        private readonly AppContext appContext;
        private readonly IEsirSettingsRepository esirSettingsRepository;

        /// <summary>
        /// Backing fields for the bound properties, which raise change notification only on a real
        /// change.
        /// </summary>
        private PredefinedLocale locale;
        private Dictionary<string, PredefinedLocale> locales;
        private PredefinedTheme theme;
        private bool restrictedPaymentTypes;
        /// <summary>
        /// Cloud sync is shown as enabled here but stored inverted, as SyncOptOut in the settings
        /// record.
        /// </summary>
        private bool cloudSyncEnabled;
        
        public GeneralSettingsViewModel(IEsirSettingsRepository esirSettingsRepository, ILocalizationService localizationService)
        {
            this.esirSettingsRepository = esirSettingsRepository;

            this.appContext = AppContext.Current;
            // Keys are localized display names resolved once at construction, so they stay in the
            // language active then. Two identical localized texts would make the initializer throw
            // ArgumentException on the duplicate key.
            this.Locales = new Dictionary<string, PredefinedLocale>
            {
                { localizationService.GetLocalizedText("SETTINGS_GENERAL_LANGUAGE_SR_LATIN"), PredefinedLocale.SERBIAN_LATIN },
                { localizationService.GetLocalizedText("SETTINGS_GENERAL_LANGUAGE_SR_CYRILIC"), PredefinedLocale.SERBIAN_CYRILLIC },
                { localizationService.GetLocalizedText("SETTINGS_GENERAL_LANGUAGE_SR_ENGLISH"), PredefinedLocale.ENGLISH }
            };
            // A tenant switch reloads all four values from that tenant's record.
            this.appContext.PropertyChanged += async (_, ea) =>
            {
                if (ea.PropertyName == nameof(AppContext.TenantId))
                    await InitAsync();
            };

            // Routes each property change to its persistence method. Changes to Locales are not
            // routed, so replacing the dictionary saves nothing.
            this.PropertyChanged += async (_, ea) =>
            {
                switch (ea.PropertyName)
                {
                    case nameof(this.Theme):
                        await UpdateThemeAsync();
                        break;
                    case nameof(this.Locale):
                        await UpdateLocaleAsync();
                        break;
                    case nameof(this.RestrictedPaymentTypes):
                        await UpdateRestrictedPaymentTypes();
                        break;
                    case nameof(this.CloudSyncEnabled):
                        await UpdateSyncOptOutAsync();
                        break;
                }
            };
        }

        public PredefinedTheme Theme
        {
            get => this.theme;
            set
            {
                // The equality guard means setting the same value again raises no event and so
                // causes no repository access.
                if (this.theme == value) return;
                this.theme = value;
                OnPropertyChanged();
            }
        }

        public PredefinedLocale Locale
        {
            get => this.locale;
            set
            {
                if (this.locale == value) return;
                this.locale = value;
                OnPropertyChanged();
            }
        }

        public Dictionary<string, PredefinedLocale> Locales
        {
            get => this.locales;
            set
            {
                if (this.locales == value) return;
                this.locales = value;
                OnPropertyChanged();
            }
        }
        
        public bool RestrictedPaymentTypes
        {
            get => this.restrictedPaymentTypes;
            set
            {
                if (this.restrictedPaymentTypes == value) return;
                this.restrictedPaymentTypes = value;
                OnPropertyChanged();
            }
        }
        
        public bool CloudSyncEnabled
        {
            get => this.cloudSyncEnabled;
            set
            {
                if (this.cloudSyncEnabled == value) return;
                this.cloudSyncEnabled = value;
                OnPropertyChanged();
            }
        }

        public async System.Threading.Tasks.Task InitAsync()
        {
            // Without a tenant there is no record to read, so the properties keep their current
            // values.
            if (!this.appContext.TenantId.HasValue)
                return;

            var settings = await this.esirSettingsRepository.GetDefaultAsync(
                this.appContext.TenantId.Value,
                this.appContext.CancellationToken);
            // A tenant with no settings record also leaves the properties as they are.
            if (settings == null)
                return;

            this.Locale = settings.Locale;
            this.Theme = settings.Theme;
            this.RestrictedPaymentTypes = settings.RestrictedPaymentTypes;
            // Example: a stored SyncOptOut of false shows as CloudSyncEnabled true.
            this.CloudSyncEnabled = !settings.SyncOptOut;
        }

        private async System.Threading.Tasks.Task UpdateThemeAsync()
        {
            // Unlike the other update methods, a missing tenant here returns quietly instead of
            // throwing.
            if (!this.appContext.TenantId.HasValue)
                return;

            // The theme is applied to the app before the record is read. If the record is missing,
            // the exception comes after the UI has already switched.
            ThemeExtensions.SetApp(this.Theme);

            var settings = await this.esirSettingsRepository.GetDefaultAsync(
                this.appContext.TenantId.Value,
                this.appContext.CancellationToken);
            if (settings is null)
                throw new InvalidOperationException(
                    $"Tenant settings not defined for tenant:{this.appContext.TenantId.Value}");
            
            // On a load, the record already holds this theme, so the write is skipped.
            if (settings.Theme != this.Theme)
            {
                settings.Theme = this.Theme;
                await this.esirSettingsRepository.AddOrUpdateAsync(
                    settings,
                    this.appContext.CancellationToken);
            }

            // The app context gets the theme even when nothing was written.
            this.appContext.Theme = Theme;
        }

        private async System.Threading.Tasks.Task UpdateLocaleAsync()
        {
            if (!this.appContext.TenantId.HasValue)
                throw new InvalidOperationException("Undefined tenant");

            // Maps the enum to a culture name and switches the translation source. UNDEFINED and
            // unknown values throw before the repository is touched, so nothing is saved for them.
            switch (this.Locale)
            {
                case PredefinedLocale.ENGLISH:
                    TranslationSource.Instance.CurrentCulture = new CultureInfo("en-US");
                    break;
                case PredefinedLocale.SERBIAN_CYRILLIC:
                    TranslationSource.Instance.CurrentCulture = new CultureInfo("sr-Cyrl");
                    break;
                case PredefinedLocale.SERBIAN_LATIN:
                    TranslationSource.Instance.CurrentCulture = new CultureInfo("sr-Latn");
                    break;
                case PredefinedLocale.UNDEFINED:
                    throw new InvalidOperationException("Undefined locale value");
                default:
                    throw new ArgumentOutOfRangeException();
            }

            var settings = await this.esirSettingsRepository.GetDefaultAsync(this.appContext.TenantId.Value,
                this.appContext.CancellationToken);
            if (settings is null)
                throw new InvalidOperationException(
                    $"Tenant settings not defined for tenant:{this.appContext.TenantId.Value}");

            // Compares with the stored locale so a value that came from InitAsync is not written
            // back.
            if (settings.Locale != this.Locale)
            {
                settings.Locale = this.Locale;
                await this.esirSettingsRepository.AddOrUpdateAsync(settings, this.appContext.CancellationToken);
            }
        }
        
        private async System.Threading.Tasks.Task UpdateSyncOptOutAsync()
        {
            if (!this.appContext.TenantId.HasValue)
                throw new InvalidOperationException("Undefined tenant");
            
            var settings = await this.esirSettingsRepository.GetDefaultAsync(this.appContext.TenantId.Value,
                this.appContext.CancellationToken);
            if (settings is null)
                throw new InvalidOperationException(
                    $"Tenant settings not defined for tenant:{this.appContext.TenantId.Value}");

            // Converts back to the stored form; for example, unticking cloud sync gives optOut
            // true, and the record is saved only if it held false.
            var optOut = !this.CloudSyncEnabled;
            if (settings.SyncOptOut != optOut)
            {
                settings.SyncOptOut = optOut;
                await this.esirSettingsRepository.AddOrUpdateAsync(settings, this.appContext.CancellationToken);
            }
        }
        
        private async System.Threading.Tasks.Task UpdateRestrictedPaymentTypes()
        {
            if (!this.appContext.TenantId.HasValue)
                throw new InvalidOperationException("Undefined tenant");

            var settings = await this.esirSettingsRepository.GetDefaultAsync(this.appContext.TenantId.Value,
                this.appContext.CancellationToken);
            if (settings is null)
                throw new InvalidOperationException(
                    $"Tenant settings not defined for tenant:{this.appContext.TenantId.Value}");

            // Same read–compare–write pattern as the other settings; the flag is stored as is.
            if (settings.RestrictedPaymentTypes != this.RestrictedPaymentTypes)
            {
                settings.RestrictedPaymentTypes = this.RestrictedPaymentTypes;
                await this.esirSettingsRepository.AddOrUpdateAsync(settings, this.appContext.CancellationToken);
            }
        }
    }
}
