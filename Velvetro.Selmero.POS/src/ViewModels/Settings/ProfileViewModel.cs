/*
 * Exposes the signed-in user's profile and a command that signs out and returns to the login page.
 * Me reads and writes AppContext.Me directly and keeps no copy of its own; InitAsync re-announces
 * it so a shown view reads the current value. The command clears the session in AppContext before
 * navigating and asks for no confirmation.
 */
using Microsoft.Xaml.Behaviors.Core;
using Velvetro.Selmero.POS.Data;
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Fx;
using Velvetro.Selmero.POS.Services;
using System.Windows.Input;

namespace Velvetro.Selmero.POS.ViewModels.Settings
{
    public class ProfileViewModel : BindableObject, IInitializableView
    {
        private readonly AppContext appContext;
        private ICommand signOut;

        public ProfileViewModel(INavigationService navigationService)
        {
            appContext = AppContext.Current;

            SignOut = new RelayCommand(_ =>
            {
                appContext.SignOut();

                navigationService.Navigate(PredefinedNavigationDestination.CASHIER_LOGIN, true);
            }, null);
        }

        public MeInfo Me
        {
            get => appContext.Me;
            set
            {
                // PropertyChanged fires only when this setter replaces the context value with a
                // different one. This class does not subscribe to AppContext, so changes made to
                // AppContext.Me elsewhere raise no notification for Me.
                if (appContext.Me == value)
                    return;

                appContext.Me = value;
                OnPropertyChanged(nameof(Me));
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

        public async Task InitAsync()
        {
            OnPropertyChanged(nameof(Me));
            await Task.CompletedTask;
        }
    }
}
