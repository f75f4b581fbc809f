/*
 * Shows each destination's view in the Frame that MainWindow gives it. A view (and with it its
 * transient view model) is built anew on each visit, so no screen carries a finished sale's amounts
 * into the next one; back and forward show the views the Frame's journal keeps. Calls may come
 * from any thread; the Frame is always driven on its own dispatcher. CurrentDestination follows the Frame, back and forward moves included, and
 * Navigated reports each change. Destinations without a view return false.
 */
using System.Windows.Controls;
using System.Windows.Navigation;
using Velvetro.Selmero.POS.Enums;

namespace Velvetro.Selmero.POS.Services;

public class NavigationService : INavigationService
{
    private static readonly Dictionary<PredefinedNavigationDestination, Type> viewTypes = new()
    {
        [PredefinedNavigationDestination.POS] = typeof(Views.Main.PointOfSale),
        [PredefinedNavigationDestination.SETTINGS] = typeof(Views.Settings.SettingsPage),
        [PredefinedNavigationDestination.CASHIER_REGISTER] = typeof(Views.Login.RegistrationPage),
        [PredefinedNavigationDestination.CASHIER_VERIFY] = typeof(Views.Login.VerificationPage),
        [PredefinedNavigationDestination.CASHIER_LOGIN] = typeof(Views.Login.CashierLogin),
        [PredefinedNavigationDestination.PAYMENT] = typeof(Views.PointOfSale.Payment),
        [PredefinedNavigationDestination.ADVANCE_PAYMENT] = typeof(Views.PointOfSale.AdvancePayment),
        [PredefinedNavigationDestination.ADVANCE_INVOICE] = typeof(Views.PointOfSale.AdvanceInvoice),
        [PredefinedNavigationDestination.DOCUMENTS] = typeof(Views.Documents.DocumentsPage),
        [PredefinedNavigationDestination.PRODUCTS] = typeof(Views.Settings.Products),
    };

    private Frame frame;
    private bool clearHistory;

    public Frame Frame
    {
        get => frame;
        set
        {
            frame = value;
            frame.Navigated += OnNavigated;
        }
    }

    object INavigationService.Frame
    {
        get => Frame;
        set => Frame = (Frame)value;
    }

    public bool CanGoBack => frame.Dispatcher.Invoke(() => frame.CanGoBack);

    public bool CanGoForward => frame.Dispatcher.Invoke(() => frame.CanGoForward);

    public PredefinedNavigationDestination CurrentDestination { get; private set; }

    public EventHandler<PredefinedNavigationDestination> Navigated { get; set; }

    public bool Navigate(object view) => frame.Dispatcher.Invoke(() => frame.Navigate(view));

    public bool Navigate(PredefinedNavigationDestination destination, bool clearHistory = false)
    {
        if (!viewTypes.TryGetValue(destination, out var viewType))
        {
            return false;
        }

        return frame.Dispatcher.Invoke(() =>
        {
            this.clearHistory = clearHistory;
            return frame.Navigate(Activator.CreateInstance(viewType));
        });
    }

    public void GoBack() => frame.Dispatcher.Invoke(() =>
    {
        if (frame.CanGoBack)
        {
            frame.GoBack();
        }
    });

    public void GoForward() => frame.Dispatcher.Invoke(() =>
    {
        if (frame.CanGoForward)
        {
            frame.GoForward();
        }
    });

    private void OnNavigated(object sender, NavigationEventArgs e)
    {
        if (clearHistory)
        {
            clearHistory = false;
            while (frame.CanGoBack)
            {
                frame.RemoveBackEntry();
            }
        }

        // A view that no destination owns (Navigate(object)) leaves UNDEFINED.
        CurrentDestination = viewTypes.FirstOrDefault(p => p.Value == e.Content?.GetType()).Key;
        Navigated?.Invoke(this, CurrentDestination);
    }
}
