/*
 * Exposes the application version for the About settings page, read once when the view model is
 * built.
 */
namespace Velvetro.Selmero.POS.ViewModels.Settings;

/// <summary>
/// Represents the view model for the <see cref="AboutView" /> view.
/// </summary>
public class AboutViewModel : BindableObject
{
    private string appVersion;

    /// <summary>
    /// Initializes a new instance of the <see cref="AboutViewModel"/> class.
    /// </summary>
    public AboutViewModel()
    {
        // The value is not refreshed later; the setter still raises a change notification if a new
        // string is assigned.
        this.AppVersion = Framework.ApplicationContext.GetAppVersion();
    }

    /// <summary>
    /// Gets or sets the App version.
    /// </summary>
    public string AppVersion
    {
        get => this.appVersion;

        set
        {
            if (this.appVersion == value)
            {
                return;
            }

            this.appVersion = value;
            this.OnPropertyChanged(nameof(this.AppVersion));
        }
    }
}
