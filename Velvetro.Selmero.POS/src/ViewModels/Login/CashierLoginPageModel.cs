/*
 * Drives the cashier login screen from the shared AppContext. It mirrors the context's cashier
 * list and selection, picks the oldest cashier by default, and checks the typed PIN against the
 * selected cashier. A correct PIN marks the context as logged in, makes sure a current invoice
 * exists and navigates away. A wrong PIN shows a localized error and clears the entry. Changes to
 * the context's Cashiers reload the list through InitAsync.
 */
namespace Velvetro.Selmero.POS.ViewModels.Login;

using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors.Core;
using Velvetro.Esir;
using Velvetro.Framework.Exceptions;
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Services;

internal class CashierLoginPageModel : BindableObject, IInitializableView
{
    private readonly AppContext appContext;
    private readonly ILocalizationService localizationService;
    private readonly IInvoiceCreationService invoiceCreationService;
    private readonly INavigationService navigationService;
    private string errorMessage;
    private ICommand login;
    private string pinCode;
    private Cashier selectedCashier;
    /// <summary>
    /// Starts as an empty collection, so bindings have a list before InitAsync replaces it with the
    /// context's own instance.
    /// </summary>
    private ObservableCollection<Cashier> cashiers = new();

    public CashierLoginPageModel(
        INavigationService navigationService,
        ILocalizationService localizationService,
        IInvoiceCreationService invoiceCreationService)
    {
        appContext = AppContext.Current;
        this.navigationService = navigationService;
        this.localizationService = localizationService;
        this.invoiceCreationService = invoiceCreationService;
        Login = new ActionCommand(async _ => await OnLoginAsync());
        // Starting with an empty string matters to OnLoginAsync: a cashier whose Pin is null is
        // compared as "", so such a cashier logs in without typing anything.
        PinCode = string.Empty;
        // Keeps this page in step with the shared context. A selection made elsewhere is copied
        // in, and a new cashier list reruns InitAsync, which resets the selection to the oldest
        // cashier.
        appContext.PropertyChanged += async (_, ea) =>
        {
            switch (ea.PropertyName)
            {
                case "SelectedCashier":
                    SelectedCashier = appContext.SelectedCashier;
                    break;
                case "Cashiers":
                    await InitAsync();
                    break;
            }
        };
    }

    public ObservableCollection<Cashier> Cashiers
    {
        get => cashiers;
        set
        {
            if (cashiers == value)
            {
                return;
            }

            cashiers = value;
            OnPropertyChanged(nameof(Cashiers));
        }
    }

    public Cashier SelectedCashier
    {
        get => selectedCashier;
        set
        {
            if (selectedCashier == value)
            {
                return;
            }

            selectedCashier = value;
            OnPropertyChanged(nameof(SelectedCashier));
        }
    }

    public string PinCode
    {
        get => pinCode;
        set
        {
            if (pinCode == value)
            {
                return;
            }

            pinCode = value;
            OnPropertyChanged(nameof(PinCode));
        }
    }

    public string ErrorMessage
    {
        get => errorMessage;
        set
        {
            if (errorMessage == value)
            {
                return;
            }

            errorMessage = value;
            OnPropertyChanged(nameof(ErrorMessage));
        }
    }

    public ICommand Login
    {
        get => login;
        set
        {
            if (login == value)
            {
                return;
            }

            login = value;
            OnPropertyChanged(nameof(Login));
        }
    }

    public async Task InitAsync()
    {
        // When a cashier is already selected, this goes to Dashboard, but the method still goes on
        // to load the list and selection below.
        if (appContext.SelectedCashier != null)
        {
            navigationService.Navigate(PredefinedNavigationDestination.POS, true);
        }

        Cashiers = appContext.Cashiers;
        // Defaults to the earliest created cashier. Cashiers must hold at least one entry, because
        // First throws on an empty sequence.
        SelectedCashier = appContext.Cashiers.OrderBy(p => p.DateCreated).First();

        await Task.CompletedTask;
    }

    private async Task OnLoginAsync()
    {
        if (SelectedCashier == null)
        {
            // Login needs a selected cashier; InitAsync always sets one before the command can be
            // used.
            throw new NeverShouldHappenException();
        }

        ErrorMessage = "";
        // This is a plain string comparison. For example, Pin "1234" and PinCode "1234" succeed,
        // while Pin null and PinCode "" also succeed because of the ?? "".
        if ((SelectedCashier.Pin ?? "") == PinCode)
        {
            // The context flags and the selected cashier are set before the invoice call, so
            // GetOrCreateCurrentInvoiceAsync sees the logged-in cashier.
            appContext.IsLoggedIn = true;
            appContext.SelectedCashier = SelectedCashier;
            await invoiceCreationService.GetOrCreateCurrentInvoiceAsync(appContext, false);
            // Goes to Products when the current store has no products and to Dashboard otherwise,
            // with the flag set to true, as InitAsync does.
            var destination = !appContext.HasProductsInCurrentStore() ? PredefinedNavigationDestination.PRODUCTS : PredefinedNavigationDestination.POS;
            navigationService.Navigate(destination, true);
            return;
        }

        ErrorMessage = localizationService.GetLocalizedText("CASHIER_ERROR_WRONG_PIN");
        // Clears the entry so the cashier types the whole PIN again after a failure.
        PinCode = "";
    }
}
