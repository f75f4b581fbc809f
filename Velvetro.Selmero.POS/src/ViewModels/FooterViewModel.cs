/*
 * Backs the footer bar. Store and cashier are bound straight through Context (the shared
 * AppContext); the API, internet and fiscal-processor states are shown as the FOOTER_* texts named
 * after each state. The licence flags are read on every showing and on each licence change, and the
 * licence indicators repeat the licence notices. Sign-out clears the session and returns to cashier
 * login.
 */
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Services;

namespace Velvetro.Selmero.POS.ViewModels;

/// <summary>
/// Turns changes on the shared AppContext into bindable footer properties. The constructor
/// subscribes to Context.PropertyChanged. A licence change reruns InitAsync to recompute both
/// licence flags, and a status change re-raises the matching Text property so its localized text is
/// read again. The toast methods and SignOut act on that same Context.
/// </summary>
public class FooterViewModel : BindableObject, IInitializableView
{
    private readonly ILocalizationService localizationService;
    private readonly INavigationService navigationService;
    private readonly INotificationService notificationService;
    private bool isDead;
    private bool isExpired;

    public FooterViewModel(
        ILocalizationService localizationService,
        INavigationService navigationService,
        INotificationService notificationService)
    {
        this.localizationService = localizationService;
        this.navigationService = navigationService;
        this.notificationService = notificationService;
        Context = AppContext.Current;
        // Each status property has a computed partner named after it plus "Text", so raising that
        // name makes bindings re-read it. For example, a change to ApiStatus raises ApiStatusText.
        Context.PropertyChanged += async (_, ea) =>
        {
            switch (ea.PropertyName)
            {
                case nameof(AppContext.License):
                    await InitAsync();
                    break;
                case nameof(AppContext.ApiStatus):
                case nameof(AppContext.LpfrStatus):
                case nameof(AppContext.InternetOnline):
                    OnPropertyChanged(ea.PropertyName + "Text");
                    break;
            }
        };
    }

    public AppContext Context { get; }

    /// <summary>
    /// The key is built from the state's name: a State of X gives FOOTER_API_X, and LpfrStatusText
    /// does the same with FOOTER_PFR_.
    /// </summary>
    public string ApiStatusText => localizationService.GetLocalizedText($"FOOTER_API_{Context.ApiStatus.State}");

    public string LpfrStatusText => localizationService.GetLocalizedText($"FOOTER_PFR_{Context.LpfrStatus.State}");

    /// <summary>
    /// A null InternetOnline, before any check has set it, shows the connecting text instead of a
    /// connected or failed one.
    /// </summary>
    public string InternetOnlineText => localizationService.GetLocalizedText(Context.InternetOnline switch
    {
        true => "FOOTER_INTERNET_CONNECTED_OK",
        false => "FOOTER_INTERNET_CONNECTED_ERR",
        null => "FOOTER_INTERNET_CONNECTING"
    });

    public bool IsExpired
    {
        get => isExpired;
        set
        {
            if (isExpired == value)
            {
                return;
            }

            isExpired = value;
            OnPropertyChanged(nameof(IsExpired));
        }
    }

    public bool IsDead
    {
        get => isDead;
        set
        {
            if (isDead == value)
            {
                return;
            }

            isDead = value;
            OnPropertyChanged(nameof(IsDead));
        }
    }

    public async Task InitAsync()
    {
        // With no licence, both comparisons with true give false, so both flags clear. The setters
        // raise notices only when a flag actually changes.
        IsExpired = Context.License?.IsExpired() == true;
        IsDead = Context.License?.IsDead() == true;
        await Task.CompletedTask;
    }

    public void SignOut()
    {
        Context.SignOut();
        // Passing true removes the Frame's back entries once the login page is shown, so Back
        // cannot return to a signed-in screen.
        navigationService.Navigate(PredefinedNavigationDestination.CASHIER_LOGIN, true);
    }

    public void ShowExpiredLicenseToast() => ShowLicenseToast("SUBSCRIPTION_EXPIRED_LICENSE_MESSAGE", PredefinedNotificationType.WARNING);

    public void ShowDeadLicenseToast() => ShowLicenseToast("SUBSCRIPTION_DEAD_LICENSE_MESSAGE", PredefinedNotificationType.ERROR);

    /// <summary>
    /// Both notices share the expired title. Context.License must be set here, because its
    /// ExpiresAt is the first format argument of the message.
    /// </summary>
    private void ShowLicenseToast(string messageKey, PredefinedNotificationType type)
    {
        notificationService.NotifyAsync(
            localizationService.GetLocalizedText("SUBSCRIPTION_EXPIRED_LICENSE_TITLE"),
            string.Format(localizationService.GetLocalizedText(messageKey), Context.License.ExpiresAt),
            type);
    }
}
