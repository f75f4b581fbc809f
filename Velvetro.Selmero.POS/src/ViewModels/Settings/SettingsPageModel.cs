/*
 * Drives the settings page. A numeric section index picks which one of eight section panels is
 * visible, and IsAdminUser tells the view whether the selected cashier has the admin role. The
 * constructor subscribes to AppContext so the admin flag follows the selected cashier. It also
 * subscribes to its own PropertyChanged, so each SelectedIndex change resets every section flag
 * and sets just one. SignOut asks for confirmation through a localized message box before it
 * clears the session and navigates to login.
 */
using Microsoft.Xaml.Behaviors.Core;
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Services;
using System.Windows;
using System.Windows.Input;

namespace Velvetro.Selmero.POS.ViewModels.Settings
{
    public class SettingsPageModel : BindableObject, IInitializableView
    {
        private readonly ILocalizationService localizationService;
        private readonly INavigationService navigationService;
        private bool isAdminUser;
        private int selectedIndex;
        private bool showAboutSettings;
        private bool showCashiersSettings;
        private bool showGeneralSettings;
        private bool showLpfrSettings;
        private bool showSelmeroAPISettings;
        private bool showStores;
        private ICommand signOut;
        private readonly AppContext appContext;
        private bool showPrintSection;
        private bool showSubscription;

        public SettingsPageModel(ILocalizationService localizationService, INavigationService navigationService)
        {
            this.localizationService = localizationService;
            this.navigationService = navigationService;

            appContext = AppContext.Current;

            SignOut = new ActionCommand(OnSignOut);
            // A null cashier, or a cashier with any other role, yields false.
            IsAdminUser = appContext.SelectedCashier?.Role == Esir.Enums.PredefinedCashierRole.ADMIN;

            // The flag is recomputed when the cashier changes, so admin-only sections appear or
            // hide without reopening the page.
            appContext.PropertyChanged += (object? _, System.ComponentModel.PropertyChangedEventArgs args)=>
            {
                if(args.PropertyName == nameof(appContext.SelectedCashier))
                {
                    IsAdminUser = appContext.SelectedCashier?.Role == Esir.Enums.PredefinedCashierRole.ADMIN;
                }
            };

            // The handler is on the object's own event, so it runs synchronously inside the
            // SelectedIndex setter, after the field has been updated.
            PropertyChanged += (object? sender, System.ComponentModel.PropertyChangedEventArgs args) =>
            {
                if (args.PropertyName == nameof(SelectedIndex))
                {
                    // All flags are cleared first so that exactly one is true afterwards. Clearing
                    // the old flag raises its change before the new flag is set.
                    ShowGeneralSettings = false;
                    ShowStores = false;
                    ShowCashiersSettings = false;
                    ShowLpfrSettings = false;
                    ShowSelmeroAPISettings = false;
                    ShowAboutSettings = false;
                    ShowPrintSection = false;
                    ShowSubscription = false;

                    // The mapping is positional: index 3 sets ShowCashiersSettings and index 1
                    // sets ShowPrintSection. Any index outside 0 to 7, such as -1, leaves every
                    // flag false and throws.
                    switch (SelectedIndex)
                    {
                        case 0: ShowGeneralSettings = true; break;
                        case 1: ShowPrintSection = true; break;
                        case 2: ShowStores = true; break;
                        case 3: ShowCashiersSettings = true; break;
                        case 4: ShowLpfrSettings = true; break;
                        case 5: ShowSelmeroAPISettings = true; break;
                        case 6: ShowSubscription = true; break;
                        case 7: ShowAboutSettings = true; break;
                        default: throw new NotSupportedException("Unsupported setting with index:" + SelectedIndex);
                    }
                }
            };
        }

        /// <summary>
        /// Because of the setter guard, the view is notified only when the role check actually
        /// flips.
        /// </summary>
        public bool IsAdminUser
        {
            get => isAdminUser;
            set
            {
                if (isAdminUser == value)
                    return;

                isAdminUser = value;
                OnPropertyChanged(nameof(IsAdminUser));
            }
        }

        /// <summary>
        /// The field starts at 0 and equal values are ignored, so no section flag is set until the
        /// index first changes to a different value.
        /// </summary>
        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                if (selectedIndex == value)
                    return;

                selectedIndex = value;
                OnPropertyChanged(nameof(SelectedIndex));
            }
        }

        public bool ShowPrintSection
        {
            get => showPrintSection;
            set
            {
                if (showPrintSection == value)
                    return;

                showPrintSection = value;
                OnPropertyChanged(nameof(ShowPrintSection));
            }
        }
        
        public bool ShowGeneralSettings
        {
            get => showGeneralSettings;
            set
            {
                if (showGeneralSettings == value)
                    return;

                showGeneralSettings = value;
                OnPropertyChanged(nameof(ShowGeneralSettings));
            }
        }
        
        public bool ShowCashiersSettings
        {
            get => showCashiersSettings;
            set
            {
                if (showCashiersSettings == value)
                    return;

                showCashiersSettings = value;
                OnPropertyChanged(nameof(ShowCashiersSettings));
            }
        }

        public bool ShowLpfrSettings
        {
            get => showLpfrSettings;
            set
            {
                if (showLpfrSettings == value)
                    return;

                showLpfrSettings = value;
                OnPropertyChanged(nameof(ShowLpfrSettings));
            }
        }

        public bool ShowAboutSettings
        {
            get => showAboutSettings;
            set
            {
                if (showAboutSettings == value)
                    return;

                showAboutSettings = value;
                OnPropertyChanged(nameof(ShowAboutSettings));
            }
        }

        public bool ShowStores
        {
            get => showStores;
            set
            {
                if (showStores == value)
                    return;

                showStores = value;
                OnPropertyChanged(nameof(ShowStores));
            }
        }

        public bool ShowSelmeroAPISettings
        {
            get => showSelmeroAPISettings;
            set
            {
                if (showSelmeroAPISettings == value)
                    return;

                showSelmeroAPISettings = value;
                OnPropertyChanged(nameof(ShowSelmeroAPISettings));
            }
        }

        public bool ShowSubscription
        {
            get => showSubscription;
            set
            {
                if (showSubscription == value)
                    return;

                showSubscription = value;
                OnPropertyChanged(nameof(ShowSubscription));
            }
        }

        public ICommand SignOut
        {
            get => signOut;
            set
            {
                if (signOut == value)
                    return;

                signOut = value;
                OnPropertyChanged(nameof(SignOut));
            }
        }

        /// <summary>
        /// Anything but an explicit Yes returns. The default button is No, so pressing Enter keeps
        /// the session.
        /// </summary>
        private void OnSignOut()
        {
            var title = localizationService.GetLocalizedText("SIGNOUT_CONFIRMATION_TITLE");


            if (MessageBox.Show(localizationService.GetLocalizedText("SIGNOUT_CONFIRMATION_MESSAGE"), title, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
                return;

            // The session is cleared before navigating. This login navigation passes false,
            // whereas ProfileViewModel passes true.
            appContext.SignOut();

            navigationService.Navigate(PredefinedNavigationDestination.CASHIER_LOGIN, false);
        }

        /// <summary>
        /// There is nothing to load; the method satisfies IInitializableView.
        /// </summary>
        public async Task InitAsync()
        {
            await Task.CompletedTask;
        }
    }
}
