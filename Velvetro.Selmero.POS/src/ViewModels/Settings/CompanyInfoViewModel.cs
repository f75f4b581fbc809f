/*
 * Shows the tenant's registration details with the matching company record and its location, and
 * stores changes to the VAT flag. InitAsync loads the registration by tenant and copies its fields
 * into the bindable properties. It then looks up the company by its identifier and the location
 * from the company's address. A handler on the view model's own PropertyChanged turns every change
 * of VatCompany, whether it comes from the user or from InitAsync, into a read-modify-write of the
 * registration that also updates AppContext.IsVatCompany.
 */
using Velvetro.Atlas.Companies;
using Velvetro.Atlas.Locations;
using Velvetro.Esir;
using Velvetro.Esir.Enums;
using Velvetro.Framework.Exceptions;
using Velvetro.Selmero.POS.Data;

namespace Velvetro.Selmero.POS.ViewModels.Settings;

/// <summary>
/// Represents the view model for the <see cref="CompanyInfoView" /> view.
/// </summary>
public class CompanyInfoViewModel : BindableObject, IInitializableView
{
    private readonly AppContext appContext;

    private readonly ICompanyDataService companyDataService;

    private readonly IEsirRegistrationRepository esirRegistrationRepository;

    private readonly ILocationsDataService locationsDataService;

    private string companyIdentifier;

    private Company companyInfo;

    private string email;

    private string firstName;

    private string lastName;

    private Location location;

    /// <summary>
    /// Backing field for the flag that is written back to the registration on every change.
    /// </summary>
    private bool vatCompany;
    private bool isAdminUser;

    /// <summary>
    /// Initializes a new instance of the <see cref="CompanyInfoViewModel"/> class.
    /// </summary>
    /// <param name="esirRegistrationRepository">The esir registration repository.</param>
    /// <param name="companyDataService">The company data service.</param>
    /// <param name="locationsDataService">The locations data service.</param>
    public CompanyInfoViewModel(
        IEsirRegistrationRepository esirRegistrationRepository,
        ICompanyDataService companyDataService,
        ILocationsDataService locationsDataService)
    {
        this.appContext = AppContext.Current;
        this.esirRegistrationRepository = esirRegistrationRepository;
        this.companyDataService = companyDataService;
        this.locationsDataService = locationsDataService;
        // With no selected cashier the null-conditional yields null, which is not ADMIN, so
        // IsAdminUser is false.
        this.IsAdminUser = this.appContext.SelectedCashier?.Role == PredefinedCashierRole.ADMIN;
        this.appContext.PropertyChanged += async (_, args) =>
        {
            switch (args.PropertyName)
            {
                // A new tenant reloads everything from that tenant's registration.
                case nameof(AppContext.TenantId):
                {
                    await this.InitAsync();
                    break;
                }
                case nameof(AppContext.License):
                {
                    // License has no backing field, so re-raising its name is enough for bindings
                    // to read AppContext.License again.
                    this.OnPropertyChanged(nameof(this.License));
                    break;
                }
                case nameof(AppContext.SelectedCashier):
                {
                    this.IsAdminUser = this.appContext.SelectedCashier?.Role == PredefinedCashierRole.ADMIN;
                    break;
                }
            }
        };
        // Because this listens to the view model's own notifications, anything that changes
        // VatCompany triggers a save, including the load in InitAsync. For example, with the field
        // false and a registration flag of true, InitAsync sets true, the setter raises, and
        // UpdateRegistrationAsync writes true back and sets AppContext.IsVatCompany. Loading a
        // value equal to the current one raises nothing and saves nothing.
        this.PropertyChanged += async (_, args) =>
        {
            if (args.PropertyName == nameof(this.VatCompany))
            {
                await this.UpdateRegistrationAsync();
            }
        };
    }

    /// <summary>
    /// Gets or sets the company identifier.
    /// </summary>
    public string CompanyIdentifier
    {
        get => this.companyIdentifier;

        set
        {
            if (this.companyIdentifier == value)
            {
                return;
            }

            this.companyIdentifier = value;
            this.OnPropertyChanged(nameof(this.CompanyIdentifier));
        }
    }

    /// <summary>
    /// Gets or sets the first name.
    /// </summary>
    public string FirstName
    {
        get => this.firstName;

        set
        {
            if (this.firstName == value)
            {
                return;
            }

            this.firstName = value;
            this.OnPropertyChanged(nameof(this.FirstName));
        }
    }

    /// <summary>
    /// Gets or sets the last name.
    /// </summary>
    public string LastName
    {
        get => this.lastName;

        set
        {
            if (this.lastName == value)
            {
                return;
            }

            this.lastName = value;
            this.OnPropertyChanged(nameof(this.LastName));
        }
    }

    /// <summary>
    /// Gets or sets the email.
    /// </summary>
    public string Email
    {
        get => this.email;

        set
        {
            if (this.email == value)
            {
                return;
            }

            this.email = value;
            this.OnPropertyChanged(nameof(this.Email));
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this is vat company.
    /// </summary>
    public bool VatCompany
    {
        get => this.vatCompany;

        set
        {
            if (this.vatCompany == value)
            {
                return;
            }

            this.vatCompany = value;
            this.OnPropertyChanged(nameof(this.VatCompany));
        }
    }

    /// <summary>
    /// Gets or sets the company information.
    /// </summary>
    public Company CompanyInfo
    {
        get => this.companyInfo;

        // This setter always raises, even for the same company or for null.
        set
        {
            this.companyInfo = value;
            this.OnPropertyChanged(nameof(this.CompanyInfo));
        }
    }

    /// <summary>
    /// Gets or sets the location.
    /// </summary>
    public Location Location
    {
        get => this.location;

        set
        {
            if (this.location == value)
            {
                return;
            }

            this.location = value;
            this.OnPropertyChanged(nameof(this.Location));
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the selected cashier is admin.
    /// </summary>
    public bool IsAdminUser
    {
        get => this.isAdminUser;

        set
        {
            if (this.isAdminUser == value)
            {
                return;
            }

            this.isAdminUser = value;
            this.OnPropertyChanged(nameof(this.IsAdminUser));
        }
    }

    /// <summary>
    /// Gets the license.
    /// </summary>
    public SubscriptionTicket License => AppContext.Current.License;

    /// <inheritdoc />
    public async Task InitAsync()
    {
        // Without a tenant there is nothing to load, and the fields keep their previous values.
        if (!this.appContext.TenantId.HasValue)
        {
            return;
        }

        var registration =
            await this.esirRegistrationRepository.GetTenantRegistrationAsync(this.appContext.TenantId.Value,
                this.appContext.CancellationToken);

        // A tenant is expected to have a registration; a missing one throws instead of showing
        // empty fields.
        if (registration == null)
        {
            throw new NeverShouldHappenException();
        }

        this.Email = registration.Email;
        this.FirstName = registration.FirstName;
        this.LastName = registration.LastName;
        this.CompanyIdentifier = registration.CompanyIdentifier;
        this.VatCompany = registration.VatCompany;
        // The search may return several companies; only the first is shown, and CompanyInfo
        // becomes null when none match.
        var companyInfo = await this.companyDataService.SearchAsync(this.CompanyIdentifier, this.appContext.CancellationToken);
        this.CompanyInfo = companyInfo.FirstOrDefault();
        // With no company found, Location is cleared.
        if (this.companyInfo != null)
        {
            this.Location = await this.locationsDataService.GetAsync(this.companyInfo.Address.LocationId, this.appContext.CancellationToken);
        }
        else
        {
            this.Location = null;
        }
    }

    /// <summary>
    /// The registration is read again rather than reused from InitAsync, and only its VAT flag is
    /// changed before it is stored.
    /// </summary>
    private async Task UpdateRegistrationAsync()
    {
        if (!this.appContext.TenantId.HasValue)
        {
            // Runs only from the VatCompany handler; a missing tenant or registration throws
            // instead of saving.
            throw new NeverShouldHappenException();
        }

        var registration =
            await this.esirRegistrationRepository.GetTenantRegistrationAsync(this.appContext.TenantId.Value,
                this.appContext.CancellationToken);
        if (registration == null)
        {
            throw new NeverShouldHappenException();
        }

        registration.VatCompany = this.VatCompany;
        await this.esirRegistrationRepository.AddOrUpdateAsync(registration, this.appContext.CancellationToken);
        // AppContext is updated only after the save completes, so a failed save leaves the
        // app-wide flag unchanged.
        this.appContext.IsVatCompany = registration.VatCompany;
    }
}
