/*
 * Loads one tenant's default receipt settings into five bindable properties and writes each edit
 * straight back to the repository. The constructor subscribes to the object's own PropertyChanged,
 * so a setter that stores a new value triggers the matching Update method. That method re-reads
 * the tenant's default settings, copies the one changed field onto them and saves only if the
 * stored value differs. InitAsync fills the properties through their setters, so each load also
 * passes through the update path. Both printer names are also pushed into the shared AppContext.
 */
using Microsoft.Extensions.Logging;
using Velvetro.Esir;
using Velvetro.Esir.Enums;
using Velvetro.Framework.Exceptions;

namespace Velvetro.Selmero.POS.ViewModels.Settings
{
    public class PrintSettingsViewModel : BindableObject, IInitializableView
    {
        /// <summary>
        /// Shared application state: it supplies the tenant id and cancellation token for every
        /// repository call and receives the chosen printer names.
        /// </summary>
        private readonly AppContext appContext;
        private readonly IEsirSettingsRepository esirSettingsRepository;
        private string messageBottom;
        private PredefinedPaperWidth paperWidth;
        private string printerA4;
        private string printerPOS;
        private string messageTop;

        public PrintSettingsViewModel(IEsirSettingsRepository esirSettingsRepository)
        {
            this.esirSettingsRepository = esirSettingsRepository;

            appContext = AppContext.Current;

            // The self-subscription turns each property change into a save. The lambda is async,
            // so the setter returns before the save finishes.
            PropertyChanged += async (_, ea) =>
            {
                switch (ea.PropertyName)
                {
                    case nameof(PaperWidth):
                        await UpdatePaperWidthAsync();
                        break;

                    case nameof(PrinterA4):
                        await UpdatePrinterA4Async();
                        break;

                    case nameof(PrinterPOS):
                        await UpdatePrinterPOSAsync();
                        break;

                    case nameof(MessageBottom):
                        await UpdateMessageBottomAsync();
                        break;

                    case nameof(MessageTop):
                        await UpdateMessageTopAsync();
                        break;

                    default:
                        break;
                }
            };
        }

        public PredefinedPaperWidth PaperWidth
        {
            get => paperWidth;
            set
            {
                // The equality guard keeps an unchanged value from raising PropertyChanged, so
                // assigning the same width again starts no save.
                if (paperWidth == value)
                    return;

                paperWidth = value;
                OnPropertyChanged(nameof(PaperWidth));
            }
        }

        public string PrinterA4
        {
            get => printerA4;
            set
            {
                if (printerA4 == value)
                    return;

                printerA4 = value;
                OnPropertyChanged(nameof(PrinterA4));
            }
        }

        public string PrinterPOS
        {
            get => printerPOS;
            set
            {
                if (printerPOS == value)
                    return;

                printerPOS = value;
                OnPropertyChanged(nameof(PrinterPOS));
            }
        }
        public string MessageBottom
        {
            get => messageBottom;
            set
            {
                if (messageBottom == value)
                    return;

                messageBottom = value;
                OnPropertyChanged(nameof(MessageBottom));
            }
        }
        public string MessageTop
        {
            get => messageTop;
            set
            {
                if (messageTop == value)
                    return;

                messageTop = value;
                OnPropertyChanged(nameof(MessageTop));
            }
        }

        /// <summary>
        /// With no tenant, or no default settings stored for it, the properties keep their current
        /// values and nothing is saved. Otherwise each assignment below fires PropertyChanged. For
        /// example, loading a stored width runs UpdatePaperWidthAsync, which reads the same record,
        /// finds settings.PaperWidth equal to PaperWidth and skips AddOrUpdateAsync.
        /// </summary>
        public async Task InitAsync()
        {
            if (!appContext.TenantId.HasValue)
                return;

            var settings = await esirSettingsRepository.GetDefaultAsync(appContext.TenantId.Value, appContext.CancellationToken);

            if (settings is null)
                return;

            PaperWidth = settings.PaperWidth;
            PrinterA4 = settings.PrinterA4;
            PrinterPOS = settings.PrinterPOS;
            MessageBottom = settings.MessageBottom;
            MessageTop = settings.MessageTop;
        }

        /// <summary>
        /// Unlike InitAsync, which returns quietly, the update path throws when the tenant or its
        /// settings are missing.
        /// </summary>
        private async Task UpdatePaperWidthAsync()
        {
            if (!appContext.TenantId.HasValue)
                throw new InvalidOperationException("Undefined tenant");

            // Settings are fetched again on every change rather than cached, so the save writes
            // the record as it is currently stored with only this one field replaced.
            var settings = await esirSettingsRepository.GetDefaultAsync(appContext.TenantId.Value, appContext.CancellationToken);

            if (settings is null)
                throw new InvalidOperationException("Tenant settings not defined for tenant:" + appContext.TenantId.Value);


            // Comparing against the stored value avoids a write when the property was set to what
            // the repository already holds, as happens during InitAsync.
            if (settings.PaperWidth != PaperWidth)
            {
                settings.PaperWidth = PaperWidth;

                await esirSettingsRepository.AddOrUpdateAsync(settings, appContext.CancellationToken);
            }
        }
        private async Task UpdatePrinterA4Async()
        {
            if (!appContext.TenantId.HasValue)
                throw new NeverShouldHappenException("Undefined tenant");

            var settings = await esirSettingsRepository.GetDefaultAsync(appContext.TenantId.Value, appContext.CancellationToken);

            if (settings is null)
                throw new NeverShouldHappenException("Tenant settings not defined for tenant:" + appContext.TenantId.Value);


            if (settings.PrinterA4 != PrinterA4)
            {
                settings.PrinterA4 = PrinterA4;

                await esirSettingsRepository.AddOrUpdateAsync(settings, appContext.CancellationToken);
            }
            
            // This runs whether or not a save happened, so the shared context also receives the
            // printer name when InitAsync loads it.
            appContext.PrinterA4 = PrinterA4;
        }

        private async Task UpdatePrinterPOSAsync()
        {
            if (!appContext.TenantId.HasValue)
                throw new NeverShouldHappenException("Undefined tenant");

            var settings = await esirSettingsRepository.GetDefaultAsync(appContext.TenantId.Value, appContext.CancellationToken);

            if (settings is null)
                throw new NeverShouldHappenException("Tenant settings not defined for tenant:" + appContext.TenantId.Value);


            if (settings.PrinterPOS != PrinterPOS)
            {
                settings.PrinterPOS = PrinterPOS;

                await esirSettingsRepository.AddOrUpdateAsync(settings, appContext.CancellationToken);
            }
            
            // As with the A4 printer, the POS printer name reaches the shared context on every
            // change, including the initial load.
            appContext.PrinterPos = PrinterPOS;
        }

        private async Task UpdateMessageBottomAsync()
        {
            if (!appContext.TenantId.HasValue)
                throw new NeverShouldHappenException("Undefined tenant");

            var settings = await esirSettingsRepository.GetDefaultAsync(appContext.TenantId.Value, appContext.CancellationToken);

            if (settings is null)
                throw new NeverShouldHappenException("Tenant settings not defined for tenant:" + appContext.TenantId.Value);


            // The receipt footer text is only persisted; unlike the printer names, it is not
            // copied into the shared context.
            if (settings.MessageBottom != MessageBottom)
            {
                settings.MessageBottom = MessageBottom;

                await esirSettingsRepository.AddOrUpdateAsync(settings, appContext.CancellationToken);
            }
        }

        private async Task UpdateMessageTopAsync()
        {
            if (!appContext.TenantId.HasValue)
                throw new NeverShouldHappenException("Undefined tenant");

            var settings = await esirSettingsRepository.GetDefaultAsync(appContext.TenantId.Value, appContext.CancellationToken);

            if (settings is null)
                throw new NeverShouldHappenException("Tenant settings not defined for tenant:" + appContext.TenantId.Value);


            if (settings.MessageTop != MessageTop)
            {
                settings.MessageTop = MessageTop;

                await esirSettingsRepository.AddOrUpdateAsync(settings, appContext.CancellationToken);
            }
        }
    }
}
