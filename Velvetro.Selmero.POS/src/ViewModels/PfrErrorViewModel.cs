/*
 * Shows why the till cannot work with the LPFR connection or licence, and moves the user on once
 * the connection succeeds. The constructor subscribes to the shared AppContext and reruns
 * InitAsync whenever the test mode, LPFR status or current invoice changes, so the view follows
 * the status without polling. InitAsync first clears the flags, then either navigates away on a
 * fresh successful connection or maps the status code onto one specific flag, with GeneralError as
 * the fallback. LastState is the only memory kept between runs, and it limits navigation to once
 * per change into success.
 */
using System.ComponentModel;
using Velvetro.Esir.Enums;
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Services;

namespace Velvetro.Selmero.POS.ViewModels;

/// <summary>
/// Represents the view model for the <see cref="PfrErrorView" /> view.
/// </summary>
public class PfrErrorViewModel : BindableObject, IInitializableView
{
    private readonly AppContext appContext;

    private readonly INavigationService navigationService;

    private string errorCode;

    private string errorMessage;

    private DateTime expirationDate;

    private bool generalError;

    private bool invalidLpfrHost;

    private bool isConnecting;

    /// <summary>
    /// Last LPFR state seen by InitAsync; comparing against it stops a repeated success
    /// notification from navigating again.
    /// </summary>
    private PredefinedConnectionState lastState;

    private bool missingLpfrHost;

    private bool missingLpfrPinCode;

    private bool noActiveLicense;

    /// <summary>
    /// Initializes a new instance of the <see cref="PfrErrorViewModel"/> class.
    /// </summary>
    /// <param name="navigationService">The navigation service.</param>
    public PfrErrorViewModel(INavigationService navigationService)
    {
        this.navigationService = navigationService;
        this.appContext = AppContext.Current;
        // Shows the current message before InitAsync has ever run; InitAsync later clears and
        // resets it.
        this.ErrorMessage = this.appContext.LpfrStatus.Message;
        // Each listed AppContext change reruns the whole of InitAsync, so the flags are always
        // rebuilt from the current status rather than patched.
        this.appContext.PropertyChanged += async (sender, e) =>
        {
            switch (e.PropertyName)
            {
                case nameof(AppContext.PfrTestMode):
                case nameof(AppContext.LpfrStatus):
                case nameof(AppContext.CurrentInvoice):
                {
                    await this.InitAsync();
                    break;
                }
            }
        };
    }

    /// <summary>
    /// Gets or sets the error message.
    /// </summary>
    public string ErrorMessage
    {
        get => this.errorMessage;

        set
        {
            if (this.errorMessage == value)
            {
                return;
            }

            this.errorMessage = value;
            this.OnPropertyChanged(nameof(this.ErrorMessage));
        }
    }

    /// <summary>
    /// Gets or sets the error code.
    /// </summary>
    public string ErrorCode
    {
        get => this.errorCode;

        set
        {
            if (this.errorCode == value)
            {
                return;
            }

            this.errorCode = value;
            this.OnPropertyChanged(nameof(this.ErrorCode));
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this should show missing LPFR pin code.
    /// </summary>
    public bool MissingLpfrPinCode
    {
        get => this.missingLpfrPinCode;

        set
        {
            if (this.missingLpfrPinCode == value)
            {
                return;
            }

            this.missingLpfrPinCode = value;
            this.OnPropertyChanged(nameof(this.MissingLpfrPinCode));
        }
    }


    /// <summary>
    /// Gets or sets a value indicating whether this should show missing LPFR host.
    /// </summary>
    public bool MissingLpfrHost
    {
        get => this.missingLpfrHost;

        set
        {
            if (this.missingLpfrHost == value)
            {
                return;
            }

            this.missingLpfrHost = value;
            this.OnPropertyChanged(nameof(this.MissingLpfrHost));
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this should show invalid LPFR host.
    /// </summary>
    public bool InvalidLpfrHost
    {
        get => this.invalidLpfrHost;

        set
        {
            if (this.invalidLpfrHost == value)
            {
                return;
            }

            this.invalidLpfrHost = value;
            this.OnPropertyChanged(nameof(this.InvalidLpfrHost));
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this should show that LPFR is connecting.
    /// </summary>
    public bool IsConnecting
    {
        get => this.isConnecting;

        set
        {
            if (this.isConnecting == value)
            {
                return;
            }

            this.isConnecting = value;
            this.OnPropertyChanged(nameof(this.IsConnecting));
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this should show no active license.
    /// </summary>
    public bool NoActiveLicense
    {
        get => this.noActiveLicense;

        set
        {
            if (this.noActiveLicense == value)
            {
                return;
            }

            this.noActiveLicense = value;
            this.OnPropertyChanged(nameof(this.NoActiveLicense));
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this should show general error.
    /// </summary>
    public bool GeneralError
    {
        get => this.generalError;

        set
        {
            if (this.generalError == value)
            {
                return;
            }

            this.generalError = value;
            this.OnPropertyChanged(nameof(this.GeneralError));
        }
    }

    /// <summary>
    /// Gets or sets the last connection state.
    /// </summary>
    /// <value>
    /// The last state.
    /// </value>
    public PredefinedConnectionState LastState
    {
        get => this.lastState;

        set
        {
            if (this.lastState == value)
            {
                return;
            }

            this.lastState = value;
            this.OnPropertyChanged(nameof(this.LastState));
        }
    }

    /// <summary>
    /// Gets or sets the expiration date.
    /// </summary>
    /// <value>
    /// The value available only when <see cref="NoActiveLicense"/> is true.
    /// </value>
    public DateTime ExpirationDate
    {
        get => this.expirationDate;

        set
        {
            if (this.expirationDate == value)
            {
                return;
            }

            this.expirationDate = value;
            this.OnPropertyChanged(nameof(this.ExpirationDate));
        }
    }

    /// <inheritdoc />
    public async Task InitAsync()
    {
        // Without a tenant nothing is reset, so the flags keep whatever the last run set.
        if (!this.appContext.TenantId.HasValue)
        {
            return;
        }

        this.ErrorMessage = string.Empty;
        this.ErrorCode = string.Empty;
        this.GeneralError = false;
        this.InvalidLpfrHost = false;
        // On first run the missing-host flag starts on; the error branch below overwrites it from
        // the code, while the success branch leaves it as set here.
        this.MissingLpfrHost = this.appContext.IsFirstRun;
        this.MissingLpfrPinCode = false;

        // With no licence loaded, NoActiveLicense and ExpirationDate keep their previous values.
        if (this.appContext.License != null)
        {
            this.NoActiveLicense = this.appContext.License.IsDead();
            this.ExpirationDate = this.appContext.License.ExpiresAt;
        }

        this.IsConnecting = this.appContext.LpfrStatus.State == PredefinedConnectionState.CONNECTING;
        if (this.appContext.LpfrStatus.State == PredefinedConnectionState.CONNECTED_OK)
        {
            // Navigation happens only on the change into Succeed: a second notification with the
            // same state returns here and leaves the user where they are.
            if (this.LastState == this.appContext.LpfrStatus.State)
            {
                return;
            }

            // LastState is recorded before the first-run and cashier checks, so a success skipped
            // for first run does not navigate later unless the state leaves Succeed and comes
            // back.
            this.LastState = this.appContext.LpfrStatus.State;
            if (this.appContext.IsFirstRun)
            {
                return;
            }

            // A connected till with no cashier chosen sends the user to pick one first.
            if (this.appContext.SelectedCashier == null)
            {
                this.navigationService.Navigate(PredefinedNavigationDestination.CASHIER_LOGIN);
                return;
            }

            // Products is chosen only when the current store has no products and the tenant is
            // registered; every other case, such as a store with products, goes to PointOfSale.
            var needsProducts = !this.appContext.HasProductsInCurrentStore() && this.appContext.IsRegistered;
            this.navigationService.Navigate(
                !needsProducts ? PredefinedNavigationDestination.POS : PredefinedNavigationDestination.PRODUCTS);
            return;
        }

        this.LastState = this.appContext.LpfrStatus.State;
        this.ErrorMessage = this.appContext.LpfrStatus.Message;
        this.ErrorCode = this.appContext.LpfrStatus.Code;
        // Each literal code switches on one dedicated flag; any other code leaves these three
        // flags false.
        this.InvalidLpfrHost = this.ErrorCode == "9404";
        this.MissingLpfrHost = this.ErrorCode == "9999";
        this.MissingLpfrPinCode = this.ErrorCode is "1500" or "2100";
        // GeneralError shows only when no specific flag applies, including the dead-licence flag,
        // and the message is not blank. For example, code "1500" with a message gives
        // MissingLpfrPinCode true and GeneralError false.
        this.GeneralError = !this.MissingLpfrHost && !this.MissingLpfrPinCode && !this.InvalidLpfrHost && !this.noActiveLicense &&
                            !string.IsNullOrWhiteSpace(this.ErrorMessage);
        // The method has no other await; this line only satisfies the async Task signature.
        await Task.CompletedTask;
    }
}
