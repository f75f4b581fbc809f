/*
 * Builds the ten quick shortcut buttons from the tenant's saved product shortcuts and gives each
 * one Select, Customize and Remove actions. InitAsync rebuilds the whole set. It runs again when
 * the translation, theme or tenant changes, and when ProductContext.LastUpdated is set, which
 * OnRemoveAsync does after a delete. None of the three actions does anything unless
 * ProductContext.SelectedProduct is set. Customize only stores the shortcut in ProductContext and
 * raises the settings flag, while Select loads the shortcut's own product and adds it to the
 * invoice.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Xaml.Behaviors.Core;
using Velvetro.Mercury.Products;
using Velvetro.Selmero.POS.Attributes;
using Velvetro.Selmero.POS.Contexts;
using Velvetro.Selmero.POS.Fx;
using Velvetro.Selmero.POS.Services;
using Velvetro.Selmero.POS.ViewModels.Settings;

namespace Velvetro.Selmero.POS.ViewModels.Sales
{
    [EvbevikInject(InjectionType.Transient, RegistrationType = typeof(QuickShortcutsViewModel))]
    public class QuickShortcutsViewModel : BindableObject, IInitializableView
    {
        private readonly AppContext appContext;
        private readonly IProductShortcutRepository productShortcutRepository;
        private readonly IInvoiceCreationService invoiceCreationService;
        private readonly IProductRepository productRepository;
        private readonly ProductContext productContext;
        private ObservableCollection<ProductShortcutInfo> shortcutInfos = new();

        public QuickShortcutsViewModel(IProductShortcutRepository productShortcutRepository, IInvoiceCreationService invoiceCreationService, IProductRepository productRepository)
        {
            this.productShortcutRepository = productShortcutRepository;
            this.invoiceCreationService = invoiceCreationService;
            this.productRepository = productRepository;


            appContext = AppContext.Current;
            productContext = ProductContext.Current;

            TranslationSource.Instance.PropertyChanged += async (_, _) =>
            {
                await InitAsync();
            };

            appContext.PropertyChanged += async (_, ea) =>
            {
                switch (ea.PropertyName)
                {
                    // A theme or tenant change rebuilds the buttons; other properties are ignored.
                    case nameof(AppContext.Theme) or nameof(AppContext.TenantId):
                        await InitAsync();
                        break;
                    default:
                        break;
                }
            };

            productContext.PropertyChanged += async (_, e) =>
            {
                if (e.PropertyName is nameof(ProductContext.LastUpdated))
                    await InitAsync();
            };
        }

        /// <summary>
        /// Adds the product the shortcut points to, not the selected product, which only has to
        /// exist. Throws when the shortcut has no product, when the tenant is unset, or when the
        /// repository returns nothing.
        /// </summary>
        private async Task OnSelectAsync(ProductShortcut shortcut)
        {
            if (productContext.SelectedProduct is null)
                return;

            productContext.Shortcut = shortcut;

            if (productContext.Shortcut.ProductId == Guid.Empty)
            {
                throw new InvalidOperationException("Undefined shortcut product");
            }

            if (appContext.TenantId == null)
            {
                throw new InvalidOperationException("Undefined tenant");
            }

            var product = await productRepository.GetAsync (productContext.Shortcut.ProductId, appContext.TenantId.Value, appContext.CancellationToken);

            if (product is null)
            {
                throw new InvalidOperationException ("Undefined product with id:" + productContext.Shortcut.ProductId);
            }

            await invoiceCreationService.AddProductAsync(product, appContext);
        }

        private async Task OnRemoveAsync(ProductShortcut shortcut)
        {
            if (appContext.TenantId == null)
                return;

            if (productContext.SelectedProduct is null)
                return;

            await productShortcutRepository.RemoveAsync(shortcut, appContext.CancellationToken);
            // Setting LastUpdated fires the ProductContext handler in the constructor, which calls
            // InitAsync and rebuilds the buttons without the removed shortcut.
            productContext.LastUpdated = DateTime.UtcNow;
        }

        private void OnCustomize(ProductShortcut shortcut)
        {
            if (productContext.SelectedProduct is null)
                return;

            productContext.Shortcut = shortcut;
            // Raising this flag is the whole of customization here; the shortcut is left
            // unchanged.
            productContext.ShortcutSettingsVisible = true;
        }


        public ObservableCollection<ProductShortcutInfo> ShortcutInfos
        {
            get => shortcutInfos;
            set
            {
                if (shortcutInfos == value)
                    return;
                shortcutInfos = value;
                OnPropertyChanged();
            }
        }

        public async Task InitAsync()
        {
            // Without a tenant it returns early, and the previous buttons stay as they were.
            if (appContext.TenantId == null)
                return;

            var productShortcuts = await productShortcutRepository.GetAllAsync(appContext.TenantId.Value, appContext.CancellationToken);

            // A new collection is assigned before it is filled, so bound views switch to it and
            // then receive the ten additions.
            ShortcutInfos = new ObservableCollection<ProductShortcutInfo>();

            // Slots go by Order 0 to 9. A saved shortcut with any other Order is not shown, and
            // two saved shortcuts with the same Order make SingleOrDefault throw.
            for (int i = 0; i < 10; i++)
            {
                var shortcut = productShortcuts.SingleOrDefault(p => p.Order == i);
                // An empty slot gets a placeholder that is never saved here, with a transparent
                // color and the tenant as its PartitionKey.
                if (shortcut is null)
                {
                    shortcut = new ProductShortcut
                               {
                                   Order = i,
                                   Color = "Transparent",
                                   PartitionKey = appContext.TenantId.Value
                               };
                }

                var info = new ProductShortcutInfo
                           {
                               Shortcut = shortcut,
                               Customize = new ActionCommand(() => OnCustomize(shortcut)),
                               Remove = new ActionCommand(async () => await OnRemoveAsync(shortcut)),
                               Select = new ActionCommand(async () => await OnSelectAsync(shortcut))
                           };

                // A shortcut with an empty Id counts as unsaved: pressing it opens customization,
                // and it has no Remove command.
                if (info.Shortcut.Id == Guid.Empty)
                {
                    info.Select = info.Customize;
                    info.Remove = null;
                }

                ShortcutInfos.Add(info);
            }
        }
    }
}
