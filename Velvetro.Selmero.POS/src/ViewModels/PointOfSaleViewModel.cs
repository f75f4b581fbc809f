/*
 * Keeps the sales screen's input enabled only while the till can sell, and switches between the
 * sales and payment views with F5. Enabled is recomputed from the shared AppContext
 * whenever the invoice, tenant, LPFR status or first-run flag changes. The key command reads the
 * navigation service's current destination to decide which way to switch.
 */
using System.ComponentModel;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors.Core;
using Velvetro.Esir.Enums;
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Services;

namespace Velvetro.Selmero.POS.ViewModels;

/// <summary>
/// Represents the view model for the <see cref="PointOfSaleView" /> view.
/// </summary>
public class PointOfSaleViewModel : BindableObject, IInitializableView
{
    private readonly INavigationService navigationService;

    private readonly AppContext appContext;

    private bool enabled;

    private ICommand keyShortcutCommand;

    /// <summary>
    /// Initializes a new instance of the <see cref="PointOfSaleViewModel"/> class.
    /// </summary>
    /// <param name="navigationService">The navigation service.</param>
    public PointOfSaleViewModel(INavigationService navigationService)
    {
        this.navigationService = navigationService;
        this.appContext = AppContext.Current;
        // The command is created once and receives the pressed key from the view as its parameter.
        this.KeyShortcutCommand = new ActionCommand(this.OnKeyShortcut);

        var licenseIsDead = this.appContext.License != null && this.appContext.License.IsDead();
        var enabled = !this.appContext.IsFirstRun && !licenseIsDead &&
                      this.appContext.LpfrStatus.State == PredefinedConnectionState.CONNECTED_OK;
        this.Enabled = enabled;
        this.appContext.PropertyChanged += (_, e) =>
        {
            switch (e.PropertyName)
            {
                case nameof(AppContext.CurrentInvoice):
                case nameof(AppContext.TenantId):
                case nameof(AppContext.LpfrStatus):
                case nameof(AppContext.IsFirstRun):
                {
                    this.InitViewModel();
                    break;
                }
            }
        };
        this.InitViewModel();
    }

    /// <summary>
    /// Gets or sets a value indicating whether all the user controls are enabled for input.
    /// </summary>
    public bool Enabled
    {
        get => this.enabled;

        set
        {
            if (this.enabled == value)
            {
                return;
            }

            this.enabled = value;
            this.OnPropertyChanged(nameof(this.Enabled));
        }
    }

    /// <inheritdoc />
    public async Task InitAsync()
    {
        if (!this.appContext.TenantId.HasValue)
        {
            return;
        }

        await Task.CompletedTask;
    }

    /// <summary>
    /// Enabled is true only when it is not the first run, the licence is not dead and the LPFR
    /// connection has succeeded; a missing licence counts as not dead. For example, a null licence,
    /// IsFirstRun false and state CONNECTED_OK give true, while state CONNECTING gives false.
    /// </summary>
    private void InitViewModel()
    {
        var licenseIsDead = this.appContext.License != null && this.appContext.License.IsDead();
        var enabled = !this.appContext.IsFirstRun && !licenseIsDead &&
                      this.appContext.LpfrStatus.State == PredefinedConnectionState.CONNECTED_OK;
        this.Enabled = enabled;
    }

    /// <summary>
    /// Gets or sets the key shortcut command.
    /// </summary>
    public ICommand KeyShortcutCommand
    {
        get => this.keyShortcutCommand;

        set
        {
            if (this.keyShortcutCommand == value)
            {
                return;
            }

            this.keyShortcutCommand = value;
            this.OnPropertyChanged(nameof(this.KeyShortcutCommand));
        }
    }

    /// <summary>
    /// Null keys, and any key pressed while the LPFR state is not CONNECTED_OK, are ignored, so the view
    /// cannot be switched during an error.
    /// </summary>
    private void OnKeyShortcut(object key)
    {
        if (key == null)
        {
            return;
        }

        if (this.appContext.LpfrStatus.State != PredefinedConnectionState.CONNECTED_OK)
        {
            return;
        }

        // The key is matched by its text, case-insensitively, so "F5" and "f5" both work.
        if (key.ToString().ToLowerInvariant() == "f5")
        {
            // Only the two sales destinations switch; from any other destination F5 does nothing.
            switch (this.navigationService.CurrentDestination)
            {
                case PredefinedNavigationDestination.POS:
                {
                    // Payment opens only where the Pay command could: a current invoice whose
                    // total, computed as CurrentInvoiceViewModel does, is not zero.
                    if (this.appContext.CurrentInvoice != null &&
                        Math.Round(this.appContext.CurrentInvoiceItems.Sum(p => p.Quantity * (p.UnitPrice - p.UnitDiscount)), 2) != decimal.Zero)
                    {
                        this.navigationService.Navigate(PredefinedNavigationDestination.PAYMENT, false);
                    }

                    break;
                }
                case PredefinedNavigationDestination.PAYMENT:
                {
                    this.navigationService.Navigate(PredefinedNavigationDestination.POS);
                    break;
                }
            }
        }
    }
}
