/*
 * Keeps a paged, searchable list of the current store's products and tracks which one is selected.
 * A search, a store or catalog change, or adding a product reruns FilterProducts, which rebuilds
 * Products and resets the selection to the first entry, or to -1 when the list is empty. Every
 * change of SelectedProductIndex is copied into the shared ProductContext.SelectedProduct, and the
 * quick shortcut buttons check that value before they act.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Velvetro.Mercury.Products;
using Velvetro.Selmero.POS.Attributes;
using Velvetro.Selmero.POS.Contexts;
using Velvetro.Selmero.POS.Fx;
using Velvetro.Selmero.POS.Services;

namespace Velvetro.Selmero.POS.ViewModels.Sales
{
    [EvbevikInject(InjectionType.Transient, RegistrationType = typeof(ProductSelectorViewModel))]
    public class ProductSelectorViewModel : BindableObject, IInitializableView
    {
        private readonly AppContext appContext;
        private readonly IInvoiceCreationService invoiceCreationService;
        private bool canSearch;
        private ObservableCollection<Product> products = new();
        private ICommand search;
        private string searchCriteria;
        /// <summary>
        /// Index into Products; -1 means nothing is selected.
        /// </summary>
        private int selectedProductIndex;

        public ProductSelectorViewModel(IInvoiceCreationService invoiceCreationService)
        {
            CanSearch = true;
            appContext = AppContext.Current;
            var productContext = ProductContext.Current;
            this.invoiceCreationService = invoiceCreationService;

            // Starts with the first PRODUCTS_PAGE_COUNT products of the current store, and selects
            // the first one if there is any.
            Products = new ObservableCollection<Product> (appContext.GetCurrentStoreProducts ().Take (EsirClientConstants.PRODUCTS_PAGE_COUNT));
            SelectedProductIndex = Products.Count > 0 ? 0 : -1;

            Search = new RelayCommand(FilterProducts, _ => CanSearch);

            // Mirrors the index into ProductContext.SelectedProduct, where -1 clears it to null.
            // The handler reads Products when the index changes, so Products must already hold the
            // new list before the index is set.
            PropertyChanged += (_, ea) =>
            {
                if (ea.PropertyName == nameof(SelectedProductIndex))
                    productContext.SelectedProduct = SelectedProductIndex > -1 ? Products[SelectedProductIndex] : null;
            };

            // A store switch or a catalog reload applies the current search text again to the new
            // product set.
            appContext.PropertyChanged += (_, ea) =>
            {
                switch (ea.PropertyName)
                {
                    case nameof(AppContext.AllProducts) or nameof(AppContext.SelectedStore):
                        FilterProducts();
                        break;
                }
            };

            TranslationSource.Instance.PropertyChanged += async (_, _) =>
            {
                await InitAsync();
            };
        }

        public int SelectedProductIndex
        {
            get => selectedProductIndex;
            set
            {
                if (selectedProductIndex == value)
                    return;
                selectedProductIndex = value;
                OnPropertyChanged();
            }
        }

        public bool CanSearch
        {
            get => canSearch;
            set
            {
                if (canSearch == value)
                    return;
                canSearch = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<Product> Products
        {
            get => products;
            set
            {
                if (products == value)
                    return;
                products = value;
                OnPropertyChanged();
            }
        }

        public string SearchCriteria
        {
            get => searchCriteria;
            set
            {
                if (searchCriteria == value)
                    return;
                searchCriteria = value;
                OnPropertyChanged();
            }
        }

        public ICommand Search
        {
            get => search;
            set
            {
                search = value;
                OnPropertyChanged();
            }
        }

        public async Task InitAsync() => await Task.CompletedTask;

        /// <summary>
        /// The criteria argument is ignored and SearchCriteria is read instead. CanSearch stays
        /// false while this runs, which disables the Search command, and it is set back to true on
        /// both exit paths.
        /// </summary>
        private void FilterProducts(object criteria = null)
        {
            CanSearch = false;

            // Text that is blank or only whitespace brings back the unfiltered first page instead
            // of matching everything.
            if (string.IsNullOrWhiteSpace(SearchCriteria))
            {
                Products = new ObservableCollection<Product> (appContext.GetCurrentStoreProducts ().Take (EsirClientConstants.PRODUCTS_PAGE_COUNT));
                SelectedProductIndex = -1;
                SelectedProductIndex = Products.Count > 0 ? 0 : -1;
                CanSearch = true;
                return;
            }

            Products.Clear();

            // Matches a case-insensitive substring in Code or Name, and in Description, Note or
            // Tags when they are set. For example, the text "mil" matches a product named "Milk".
            // Only the first page-count matches are kept.
            var filtered = appContext
                           .GetCurrentStoreProducts()
                           .Where(p => p.Code.IndexOf(SearchCriteria, StringComparison.InvariantCultureIgnoreCase) > -1
                                       || p.Name.IndexOf(SearchCriteria, StringComparison.InvariantCultureIgnoreCase) > -1
                                       || (p.Description != null && p.Description.IndexOf(SearchCriteria, StringComparison.InvariantCultureIgnoreCase) > -1)
                                       || (p.Note != null && p.Note.IndexOf(SearchCriteria, StringComparison.InvariantCultureIgnoreCase) > -1)
                                       || (p.Tags != null && p.Tags.IndexOf(SearchCriteria, StringComparison.InvariantCultureIgnoreCase) > -1))
                           .Take(EsirClientConstants.PRODUCTS_PAGE_COUNT)
                           .ToList();

            Products = new ObservableCollection<Product>(filtered);
            SelectedProductIndex = -1;
            SelectedProductIndex = Products.Count > 0 ? 0 : -1;
            CanSearch = true;
        }

        /// <summary>
        /// Stops at 0, and does nothing when the index is -1.
        /// </summary>
        public void SelectPreviousProduct()
        {
            if (SelectedProductIndex > 0)
                --SelectedProductIndex;
        }

        /// <summary>
        /// With 3 products the index moves 0, 1, 2 and then stays at 2. With an empty list Count -
        /// 1 is -1, so the index never moves.
        /// </summary>
        public void SelectNextProduct()
        {
            if (SelectedProductIndex < Products.Count - 1)
                ++SelectedProductIndex;
        }

        public async Task AddSelectedProductAsync()
        {
            var product = GetSelectedProduct();
            if (product is null)
                return;

            await invoiceCreationService.AddProductAsync(product, appContext);
            // With the search cleared, the FilterProducts call after the half-second pause takes
            // the blank-text branch and reloads the unfiltered first page.
            SearchCriteria = string.Empty;
            SelectedProductIndex = Products.Count > 0 ? 0 : -1;
            await Task.Delay(500);
            FilterProducts();
        }

        public Product GetSelectedProduct()
        {
            // Checks the index against the current list, so an index past the end returns null
            // instead of throwing.
            if (selectedProductIndex > -1 && selectedProductIndex < Products.Count)
                return Products[SelectedProductIndex];
            return null;
        }
    }
}
