/*
 * Backs the company registration form. A single PropertyChanged handler validates each edited
 * field into ValidationErrors, which feeds INotifyDataErrorInfo, and it recomputes CanRegister,
 * which gates the Register command. Typing a tax or national identifier of at least eight
 * characters looks the company up and caches it in the local repository. Changing Locale switches
 * the UI culture and rebuilds the localized combos. Changing the theme index applies that theme at
 * once. Registering sends the details to the registration service, stores the returned record in
 * the ESIR database, copies its ids into AppContext and moves on to company confirmation.
 */
namespace Velvetro.Selmero.POS.ViewModels.Login;

using System.Collections;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Input;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Velvetro.Atlas.Companies;
using Velvetro.Esir.DbContexts;
using Velvetro.Framework.Data;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Exceptions;
using Velvetro.Selmero.POS.Data;
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Fx;
using Velvetro.Selmero.POS.Services;

public class RegistrationPageModel : BindableObject, IInitializableView, INotifyDataErrorInfo
{
    private readonly AppContext appContext;
    private readonly ICompanyDataService companyDataService;
    private readonly ICompanyRepository companyRepository;
    private readonly EsirDbContext esirDbContext;
    private readonly ILocalizationService localizationService;
    private readonly ILogger<RegistrationPageModel> logger;
    private readonly INavigationService navigationService;
    private readonly INotificationService notificationService;
    private readonly IEsirRegistrationDataService registrationDataService;
    private bool canRegister;
    private Company company;
    private string companyIdentifier;
    private string email;
    /// <summary>
    /// A shared instance used for IsValidEmail; HasValidData and ValidateProperty create their own
    /// attributes for the same check.
    /// </summary>
    private readonly EmailAddressAttribute emailAttribute = new();
    private string firstName;
    private bool isInvalidCompany;
    private bool isNameFilled;
    private bool isRegistering;
    private bool isValidEmail;
    private string lastName;
    private PredefinedLocale locale;
    /// <summary>
    /// Keys are localized labels and values are locales. InitCombos rebuilds both this and Themes
    /// whenever the culture changes.
    /// </summary>
    private Dictionary<string, PredefinedLocale> locales = new();
    private ICommand register;
    /// <summary>
    /// -1 means no theme is chosen; the PropertyChanged handler applies a theme only for indexes 0
    /// and above.
    /// </summary>
    private int selectedThemeIndex = -1;
    private Dictionary<string, PredefinedTheme> themes = new();

    public RegistrationPageModel(
        EsirDbContext esirDbContext,
        ICompanyDataService companyDataService,
        ICompanyRepository companyRepository,
        INavigationService navigationService,
        INotificationService notificationService,
        ILocalizationService localizationService,
        ILogger<RegistrationPageModel> logger,
        IEsirRegistrationDataService registrationDataService)
    {
        appContext = AppContext.Current;
        this.esirDbContext = esirDbContext;
        this.companyDataService = companyDataService;
        this.companyRepository = companyRepository;
        this.navigationService = navigationService;
        this.notificationService = notificationService;
        this.localizationService = localizationService;
        this.logger = logger;
        this.registrationDataService = registrationDataService;

        logger.LogDebug("[RegistrationPageModel]::ctor - START");

        // The combos are filled before the handler is attached, so building them here does not
        // trigger validation or theme changes.
        InitCombos();

        // Execution is gated by CanRegister, which the PropertyChanged handler keeps in step with
        // HasValidData.
        Register = new RelayCommand(async _ => await OnRegisterAsync(), _ => CanRegister);
        PropertyChanged += OnPropertyChanged;
        // Runs after the handler is attached, so a locale that differs from the field's default
        // sets the culture and rebuilds the combos; if it matches the current field value, the
        // setter returns early and nothing happens.
        Locale = TranslationSource.Instance.CurrentCulture.ToLocale();
        // Selects Windows by its position in Themes.Values, the same order the handler uses to
        // index into the themes, so the handler applies it immediately.
        SelectedThemeIndex = Themes.Values.ToList().IndexOf(PredefinedTheme.SYSTEM);

        logger.LogDebug("[RegistrationPageModel]::ctor - END");
    }

    public PredefinedLocale Locale
    {
        get => locale;
        set
        {
            if (locale == value)
            {
                return;
            }

            locale = value;
            OnPropertyChanged(nameof(Locale));
        }
    }

    public Dictionary<string, PredefinedLocale> Locales
    {
        get => locales;
        set
        {
            if (locales == value)
            {
                return;
            }

            locales = value;
            OnPropertyChanged(nameof(Locales));
        }
    }

    public int SelectedThemeIndex
    {
        get => selectedThemeIndex;
        set
        {
            if (selectedThemeIndex == value)
            {
                return;
            }

            selectedThemeIndex = value;
            OnPropertyChanged(nameof(SelectedThemeIndex));
        }
    }

    public Dictionary<string, PredefinedTheme> Themes
    {
        get => themes;
        set
        {
            if (themes == value)
            {
                return;
            }

            themes = value;
            OnPropertyChanged(nameof(Themes));
        }
    }

    public bool VatCompany
    {
        // Stored on AppContext rather than in this model, so the VAT flag outlives the page and is
        // shared with other code.
        get => appContext.IsVatCompany;
        set
        {
            appContext.IsVatCompany = value;
            OnPropertyChanged(nameof(VatCompany));
        }
    }

    public string CompanyIdentifier
    {
        get => companyIdentifier;
        set
        {
            if (companyIdentifier == value)
            {
                return;
            }

            // The equality check compares the raw input, but the stored value is trimmed. For
            // example, typing " 12345678 " over a stored "12345678" still stores "12345678" and
            // raises the event again.
            companyIdentifier = value?.Trim();
            OnPropertyChanged(nameof(CompanyIdentifier));
        }
    }

    public Company Company
    {
        get => company;
        set
        {
            // This setter has no equality check, so assigning a company always raises
            // PropertyChanged.
            company = value;
            OnPropertyChanged(nameof(Company));
        }
    }

    [EmailAddress]
    public string Email
    {
        get => email;
        set
        {
            if (email == value)
            {
                return;
            }

            email = value;
            OnPropertyChanged(nameof(Email));
        }
    }

    public bool IsValidEmail
    {
        get { return isValidEmail; }
        set
        {
            if (isValidEmail == value)
            {
                return;
            }

            isValidEmail = value;
            OnPropertyChanged(nameof(IsValidEmail));
        }
    }

    public string FirstName
    {
        get => firstName;
        set
        {
            if (firstName == value)
            {
                return;
            }

            firstName = value;
            OnPropertyChanged(nameof(FirstName));
        }
    }

    public string LastName
    {
        get => lastName;
        set
        {
            if (lastName == value)
            {
                return;
            }

            lastName = value;
            OnPropertyChanged(nameof(LastName));
        }
    }

    public ICommand Register
    {
        get => register;
        set
        {
            register = value;
            OnPropertyChanged(nameof(Register));
        }
    }

    public bool CanRegister
    {
        get => canRegister;
        set
        {
            if (canRegister == value)
            {
                return;
            }

            canRegister = value;
            OnPropertyChanged(nameof(CanRegister));
        }
    }

    public bool IsInvalidCompany
    {
        get => isInvalidCompany;
        set
        {
            if (isInvalidCompany == value)
            {
                return;
            }

            isInvalidCompany = value;
            OnPropertyChanged(nameof(IsInvalidCompany));
        }
    }

    public bool IsNameFilled
    {
        get => isNameFilled;
        set
        {
            if (isNameFilled == value)
            {
                return;
            }

            isNameFilled = value;
            OnPropertyChanged(nameof(IsNameFilled));
        }
    }

    public bool IsRegistering
    {
        get => isRegistering;
        set
        {
            if (isRegistering == value)
            {
                return;
            }

            isRegistering = value;
            OnPropertyChanged(nameof(IsRegistering));
        }
    }

    public async Task InitAsync()
    {
        await Task.CompletedTask;
    }

    /// <summary>
    /// Returns at most one message per property, because ValidationErrors keeps a single string for
    /// each key.
    /// </summary>
    public IEnumerable GetErrors(string propertyName)
    {
        if (string.IsNullOrWhiteSpace(propertyName))
        {
            return Enumerable.Empty<string>();
        }

        if (!ValidationErrors.ContainsKey(propertyName))
        {
            return Enumerable.Empty<string>();
        }

        return new List<string>
        {
            ValidationErrors[propertyName]
        };
    }

    /// <summary>
    /// HasErrors is derived from the dictionary, so removing the last entry clears it without a
    /// separate flag.
    /// </summary>
    public bool HasErrors => ValidationErrors.Any();
    public Dictionary<string, string> ValidationErrors { get; set; } = new();

    public bool HasValidData()
    {
        // All five conditions must hold. While a registration runs, this is false, which disables
        // the command.
        return !IsRegistering && Company != null && new EmailAddressAttribute().IsValid(Email) && !string.IsNullOrWhiteSpace(FirstName) && !string.IsNullOrWhiteSpace(LastName);
    }

    private async Task OnRegisterAsync()
    {
        // Raises the IsRegistering case of the handler, which sets CanRegister to false until the
        // flag is cleared below.
        IsRegistering = true;

        var request = new EsirRegistrationRequest
        {
            FirstName = FirstName,
            LastName = LastName,
            Email = Email,
            CompanyIdentifier = CompanyIdentifier,
            SessionId = appContext.SessionId,
            CorrelationId = KeyGenerator.GetUniqueKey(6, false),
            VatCompany = VatCompany
        };

        try
        {
            var response = await registrationDataService.RegisterAsync(request, appContext.CancellationToken);

            // The returned registration is saved before AppContext is updated, so a database
            // failure skips the ids and the navigation and ends up in the catch block.
            await esirDbContext.Registrations.AddAsync(response.RegistrationInfo, appContext.CancellationToken);
            await esirDbContext.SaveChangesAsync(appContext.CancellationToken);

            appContext.RegistrationId = response.RegistrationInfo.Id;
            appContext.SessionId = response.SessionId;
            appContext.TenantId = response.RegistrationInfo.TenantId;

            navigationService.Navigate(PredefinedNavigationDestination.CASHIER_VERIFY, false);
        }
        catch (Exception ex)
        {
            // Any failure in the call, the save or the navigation is shown as an error
            // notification carrying the exception message.
            notificationService.NotifyAsync(string.Empty, ex.Message, PredefinedNotificationType.ERROR);
        }

        // Reached on both success and failure; this recomputes CanRegister so the form can be
        // submitted again.
        IsRegistering = false;
    }

    private void InitCombos()
    {
        // The theme index is kept across the rebuild; the new Themes holds the same three themes
        // in the same order, so the index still names the same theme.
        var previousThemeIndex = SelectedThemeIndex;
        // Dictionary initializers call Add, so if two lookups return the same label, building the
        // combo throws ArgumentException.
        Locales = new Dictionary<string, PredefinedLocale>
        {
            {
                localizationService.GetLocalizedText("SETTINGS_GENERAL_LANGUAGE_SR_LATIN"), PredefinedLocale.SERBIAN_LATIN
            },
            {
                localizationService.GetLocalizedText("SETTINGS_GENERAL_LANGUAGE_SR_CYRILIC"), PredefinedLocale.SERBIAN_CYRILLIC
            },
            {
                localizationService.GetLocalizedText("SETTINGS_GENERAL_LANGUAGE_SR_ENGLISH"), PredefinedLocale.ENGLISH
            }
        };
        Themes = new Dictionary<string, PredefinedTheme>
        {
            {
                localizationService.GetLocalizedText("SETTINGS_GENERAL_THEME_WINDOWS"), PredefinedTheme.SYSTEM
            },
            {
                localizationService.GetLocalizedText("SETTINGS_GENERAL_THEME_DARK"), PredefinedTheme.DARK
            },
            {
                localizationService.GetLocalizedText("SETTINGS_GENERAL_THEME_LIGHT"), PredefinedTheme.LIGHT
            }
        };
        SelectedThemeIndex = previousThemeIndex;
    }

    /// <summary>
    /// Central reaction to every property change of this model, including the ones it raises
    /// itself. It validates first, then updates derived flags or runs side effects per property. It
    /// is async void because it awaits lookups inside an event handler.
    /// </summary>
    private async void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == null)
        {
            throw new NeverShouldHappenException();
        }

        // Runs for every property. Only four properties can produce errors; for the rest it
        // removes any entry and still raises ErrorsChanged.
        ValidateProperty(e.PropertyName);

        switch (e.PropertyName)
        {
            case nameof(IsRegistering):
                CanRegister = HasValidData();
                break;
            case nameof(CompanyIdentifier):
                // Only searches at eight or more characters, which matches the TOO_SHORT rule in
                // ValidateProperty. For example, "1234567" skips the search and gets a too-short
                // error, while "12345678" triggers the lookup.
                if (CompanyIdentifier?.Length > 7)
                {
                    var identifier = CompanyIdentifier;
                    try
                    {
                        var companies = await companyDataService.SearchAsync(identifier, appContext.CancellationToken);
                        if (identifier != CompanyIdentifier)
                        {
                            return;
                        }

                        if (!companies.Any())
                        {
                            var isEq = false;
                            if (Company != null)
                            {
                                // With no search hits, the identifier still counts as valid when it is
                                // a prefix of the company already chosen. For example,
                                // Company.TaxIdentifier "123456789" and the input "12345678" give isEq
                                // true.
                                isEq = Company.NationalIdentifier.StartsWith(CompanyIdentifier) || Company.TaxIdentifier.StartsWith(CompanyIdentifier);
                            }

                            if (isEq)
                            {
                                RemoveValidationError("CompanyIdentifier");
                                // This early return skips the CanRegister recompute at the end of this
                                // case.
                                return;
                            }
                            else
                            {
                                IsInvalidCompany = true;
                                Company = null;
                                AddValidationError(nameof(CompanyIdentifier), localizationService.GetLocalizedText("REGISTRATION_ERROR_COMPANY_NOT_FOUND"));
                            }
                        }
                        else
                        {
                            RemoveValidationError("CompanyIdentifier");
                            IsInvalidCompany = false;
                            // Takes the first search result; any others are ignored.
                            Company = companies.First();
                            // The company is written to the local repository only when no record with
                            // its tax identifier exists yet. Its Id is reset to Guid.Empty before
                            // AddOrUpdateAsync.
                            if (await companyRepository.GetAsync(Company.TaxIdentifier, appContext.CancellationToken) == null)
                            {
                                Company.Id = Guid.Empty;
                                await companyRepository.AddOrUpdateAsync(Company, appContext.CancellationToken);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.LogError(ex, "[RegistrationPageModel]::OnPropertyChanged - company lookup failed");
                    }
                }
                else
                {
                    Company = null;
                }

                CanRegister = HasValidData();
                break;
            case nameof(Email):
                CanRegister = HasValidData();
                // CanRegister and IsValidEmail both apply the same EmailAddressAttribute rule,
                // through separate instances.
                IsValidEmail = emailAttribute.IsValid(Email);
                break;
            case nameof(FirstName):
            case nameof(LastName):
                // IsNameFilled needs both names to be non-blank, so filling only one of them
                // leaves it false.
                IsNameFilled = !string.IsNullOrWhiteSpace(FirstName) && !string.IsNullOrWhiteSpace(LastName);
                CanRegister = HasValidData();
                break;
            case nameof(Locale):
                TranslationSource.Instance.CurrentCulture = Locale.ToCultureInfo();
                // Rebuilds the combo labels in the newly set culture; this must come after the
                // culture change so the lookups return the new language.
                InitCombos();
                break;
            case nameof(SelectedThemeIndex):
                if (SelectedThemeIndex > -1)
                {
                    // Uses the index into Themes.Values in insertion order, so it has to stay
                    // within the three entries built by InitCombos.
                    Themes.Values.ToList()[SelectedThemeIndex].SetApp();
                }

                break;
        }
    }

    private void ValidateProperty(string propertyName)
    {
        // Stays null for valid input and for properties without rules, which sends the method down
        // the remove path below.
        string error = null;
        switch (propertyName)
        {
            case nameof(Email):
                if (string.IsNullOrWhiteSpace(Email))
                {
                    error = localizationService.GetLocalizedText("REGISTRATION_ERROR_EMAIL_REQUIRED");
                }
                else if (!new EmailAddressAttribute().IsValid(Email))
                {
                    error = localizationService.GetLocalizedText("REGISTRATION_ERROR_EMAIL_INVALID");
                }

                break;
            case nameof(FirstName):
                if (string.IsNullOrWhiteSpace(FirstName))
                {
                    error = localizationService.GetLocalizedText("REGISTRATION_ERROR_FIRST_NAME_REQUIRED");
                }

                break;
            case nameof(LastName):
                if (string.IsNullOrWhiteSpace(LastName))
                {
                    error = localizationService.GetLocalizedText("REGISTRATION_ERROR_LAST_NAME_REQUIRED");
                }

                break;
            case nameof(CompanyIdentifier):
                if (string.IsNullOrWhiteSpace(CompanyIdentifier))
                {
                    error = localizationService.GetLocalizedText("REGISTRATION_ERROR_COMPANY_REQUIRED");
                }
                else if (CompanyIdentifier.Length < 8)
                {
                    error = localizationService.GetLocalizedText("REGISTRATION_ERROR_COMPANY_TOO_SHORT");
                }

                break;
        }

        if (string.IsNullOrWhiteSpace(error))
        {
            RemoveValidationError(propertyName);
        }
        else
        {
            AddValidationError(propertyName, error);
        }
    }

    private void RemoveValidationError(string propertyName)
    {
        if (ValidationErrors.ContainsKey(propertyName))
        {
            ValidationErrors.Remove(propertyName);
        }

        // ErrorsChanged is raised even when there was nothing to remove, so bindings always
        // recheck the property.
        RaiseErrorsChanged(new DataErrorsChangedEventArgs(propertyName));
    }

    private void AddValidationError(string propertyName, string error)
    {
        if (ValidationErrors.ContainsKey(propertyName))
        {
            // Overwrites the existing message, keeping one error per property; the newest failing
            // rule wins.
            ValidationErrors[propertyName] = error;
        }
        else
        {
            ValidationErrors.Add(propertyName, error);
        }

        RaiseErrorsChanged(new DataErrorsChangedEventArgs(propertyName));
    }

    #region INotifyDataErrorInfo Implementation

    public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

    protected virtual void RaiseErrorsChanged(DataErrorsChangedEventArgs e)
    {
        ErrorsChanged?.Invoke(this, e);
    }

    #endregion
}
