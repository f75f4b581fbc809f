/*
 * Edits the colour of the selected product's shortcut and saves it. State is shared through
 * ProductContext: the constructor copies the context's selected product, shortcut and visibility
 * flag, then keeps them in step through a PropertyChanged subscription. ShowShortcutSettings
 * writes back to the context. Save assigns the product id to the shortcut, persists it, stamps
 * LastUpdated and hides the settings panel. The LastUpdated stamp and a tenant change both lead to
 * InitAsync.
 */
using Microsoft.Xaml.Behaviors.Core;
using System.ComponentModel;
using Velvetro.Mercury.Products;
using Velvetro.Selmero.POS.Contexts;
using System.Windows.Input;

namespace Velvetro.Selmero.POS.ViewModels.Settings
{
    public class ProductShortcutViewModel : BindableObject, IInitializableView
    {
        private readonly AppContext appContext;
        private readonly ProductContext productContext;
        private readonly IProductShortcutRepository productShortcutRepository;
        private Product product;
        private ICommand save;
        private ProductShortcut shortcut;
        private bool showShortcutSettings;
        private ICommand updateColor;

        public ProductShortcutViewModel(IProductShortcutRepository productShortcutRepository)
        {
            this.productShortcutRepository = productShortcutRepository;

            appContext = AppContext.Current;

            productContext = ProductContext.Current;
            // Initial values are read before the subscriptions below, so a view model created
            // while a shortcut is already selected shows that shortcut at once.
            Product = productContext.SelectedProduct;
            Shortcut = productContext.Shortcut;
            ShowShortcutSettings = productContext.ShortcutSettingsVisible;

            UpdateColor = new ActionCommand(HandleUpdateColor);
            Save = new ActionCommand(HandleSave);

            appContext.PropertyChanged += async (_, ea) =>
            {
                if (ea.PropertyName == nameof(AppContext.TenantId))
                {
                    await InitAsync();
                }
            };

            // Mirrors context changes into the local properties. Setting ShowShortcutSettings here
            // writes the same value back to the context, and the equality guard in its setter
            // stops that round trip from looping.
            productContext.PropertyChanged += async (_, e) =>
            {
                switch (e.PropertyName)
                {
                    case nameof(ProductContext.LastUpdated):
                        await InitAsync();
                        break;

                    case nameof(ProductContext.Shortcut):
                        Shortcut = productContext.Shortcut;
                        break;

                    case nameof(ProductContext.SelectedProduct):
                        Product = productContext.SelectedProduct;
                        break;

                    case nameof(ProductContext.ShortcutSettingsVisible):
                        ShowShortcutSettings = productContext.ShortcutSettingsVisible;
                        break;

                    default:
                        break;
                }
            };
        }

        public bool ShowShortcutSettings
        {
            get => showShortcutSettings;
            set
            {
                if (showShortcutSettings == value)
                    return;

                showShortcutSettings = value;
                // Writing through to ProductContext lets every subscriber of the shared context
                // see whether the panel is open.
                productContext.ShortcutSettingsVisible = value;

                OnPropertyChanged(nameof(ShowShortcutSettings));
            }
        }

        public Product Product
        {
            get => product;
            set
            {
                // There is no equality guard here, so assigning the same product still raises
                // PropertyChanged.
                product = value;

                OnPropertyChanged(nameof(Product));
            }
        }

        public ProductShortcut Shortcut
        {
            get => shortcut;
            set
            {
                if (shortcut == value)
                    return;

                if (shortcut is not null)
                    shortcut.PropertyChanged -= HandleShortcutPropertyChanged;

                shortcut = value;

                // Forwarding the shortcut's own change events as a Shortcut change makes bindings
                // on its members, such as the colour, refresh.
                if (shortcut is not null)
                    shortcut.PropertyChanged += HandleShortcutPropertyChanged;

                OnPropertyChanged(nameof(Shortcut));
            }
        }

        private void HandleShortcutPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(Shortcut));
        }

        public ICommand UpdateColor
        {
            get => updateColor;
            set
            {
                if (updateColor == value)
                    return;

                updateColor = value;
                OnPropertyChanged(nameof(UpdateColor));
            }
        }

        public ICommand Save
        {
            get => save;
            set
            {
                if (save == value)
                    return;

                save = value;

                OnPropertyChanged(nameof(Save));
            }
        }

        public async Task InitAsync()
        {
            await Task.CompletedTask;
        }

        /// <summary>
        /// The command parameter is stored as its string form. A missing shortcut throws before
        /// anything changes. The colour reaches the repository only when Save runs.
        /// </summary>
        private void HandleUpdateColor(object color)
        {
            if (Shortcut is null)
                throw new InvalidOperationException();

            Shortcut.Color = color.ToString();
        }

        /// <summary>
        /// The steps run in order: link the shortcut to the product, save it, then set LastUpdated
        /// so the productContext handler calls InitAsync. Last, hide the panel, which also clears
        /// ShortcutSettingsVisible in the context.
        /// </summary>
        private async void HandleSave()
        {
            if (shortcut is null)
                throw new InvalidOperationException("Undefined shortcut");

            if (Product is null)
                throw new InvalidOperationException("Undefined product");

            shortcut.ProductId = Product.Id;

            await productShortcutRepository.AddOrUpdateAsync(shortcut, appContext.CancellationToken);
            
            productContext.LastUpdated = DateTime.UtcNow;

            ShowShortcutSettings = false;
        }
    }
}
