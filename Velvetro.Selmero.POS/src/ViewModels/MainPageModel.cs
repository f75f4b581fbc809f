/*
 * MainWindow's model. InitAsync picks the first screen from the shared AppContext: registration
 * while the till is not registered, cashier login while nobody is logged in, else the point of
 * sale. The local data load sets IsRegistered after the window is shown, so a change of it picks
 * again. ShowPfrError puts the fiscal-processor error panel over a registered till whose processor
 * is not connected or whose licence is dead.
 */
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Services;

namespace Velvetro.Selmero.POS.ViewModels;

public class MainPageModel : BindableObject, IInitializableView
{
    private readonly AppContext appContext;
    private readonly INavigationService navigationService;

    public MainPageModel(INavigationService navigationService)
    {
        appContext = AppContext.Current;
        this.navigationService = navigationService;
        appContext.PropertyChanged += async (_, ea) =>
        {
            switch (ea.PropertyName)
            {
                case nameof(AppContext.IsRegistered):
                    OnPropertyChanged(nameof(ShowPfrError));
                    await InitAsync();
                    break;
                case nameof(AppContext.LpfrStatus):
                case nameof(AppContext.License):
                    OnPropertyChanged(nameof(ShowPfrError));
                    break;
            }
        };
    }

    public bool ShowPfrError => appContext.IsRegistered &&
                                (appContext.LpfrStatus.State != PredefinedConnectionState.CONNECTED_OK || appContext.License?.IsDead() == true);

    public async Task InitAsync()
    {
        var destination = !appContext.IsRegistered ? PredefinedNavigationDestination.CASHIER_REGISTER
            : !appContext.IsLoggedIn ? PredefinedNavigationDestination.CASHIER_LOGIN
            : PredefinedNavigationDestination.POS;
        navigationService.Navigate(destination, true);
        await Task.CompletedTask;
    }
}
