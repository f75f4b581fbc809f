/*
 * Hosts the application workspace: the constructor puts a navigation Frame with hidden navigation
 * UI into the Workspace element, and hamburger menu picks navigate that Frame by item Tag. Setting
 * the main page model as DataContext starts app initialization, and the page model initializes
 * again each time the window is shown. When initialization reports that a newer version is
 * required, the user is told, the installer is started and the application shuts down.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using MahApps.Metro.Controls;
using Microsoft.Extensions.Logging;
using Velvetro.Framework.Enums;
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Exceptions;
using Velvetro.Selmero.POS.Services;
using Velvetro.Selmero.POS.ViewModels;
using Application = System.Windows.Application;
using NavigationService = Velvetro.Selmero.POS.Services.NavigationService;

namespace Velvetro.Selmero.POS;

public partial class MainWindow : Window
{
    private readonly AppInitializer appInitializer;
    private readonly ILocalizationService localizationService;

    private readonly ILogger<MainWindow> logger;
    private readonly NavigationService navigationService;

    public MainWindow(AppInitializer appInitializer,
        ILocalizationService localizationService,
        ILogger<MainWindow> logger)
    {
        this.appInitializer = appInitializer;
        this.localizationService = localizationService;
        this.logger = logger;

        // The concrete type is needed to assign its Frame, so the cast throws if another
        // INavigationService implementation is registered.
        navigationService = (NavigationService)ServicesProvider.GetService<INavigationService>();
        navigationService.Frame = new Frame { NavigationUIVisibility = NavigationUIVisibility.Hidden };

        InitializeComponent();

        // Workspace exists only after InitializeComponent, so the Frame can be attached only here.
        Workspace.Content = navigationService.Frame;

        var viewModel = ServicesProvider.GetService<MainPageModel>();

        // Runs on every show, not only the first, while hide transitions are ignored.
        IsVisibleChanged += async (_, ea) =>
        {
            if ((bool)ea.NewValue == false)
            {
                return;
            }

            await viewModel.InitAsync();
        };

        // Subscribed before DataContext is assigned on the last constructor line, so that
        // assignment is what starts app initialization.
        DataContextChanged += async (_, _) =>
        {
            try
            {
                await appInitializer.InitAsync();
            }
            catch (ApplicationUpdateRequiredException exc)
            {
                logger.LogWarning(exc, "Forcing update");
                ForceUpdate(exc.NewVersion, exc.FilePath);
            }
        };

        DataContext = viewModel;
    }

    private void ForceUpdate(string version, string installerPath)
    {
        var caption = localizationService.GetLocalizedText("UPDATER_VERSION_TITLE");
        // The version fills the placeholder in the localized message.
        var messageBoxText = string.Format(localizationService.GetLocalizedText("UPDATER_VERSION_MESSAGE_INFORM"), version);
        // The modal box blocks until dismissed, so the installer starts only after the user
        // acknowledges it.
        MessageBox.Show(messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.Hand);

        var processInfo = new ProcessStartInfo
        {
            CreateNoWindow = false,
            UseShellExecute = false,
            FileName = installerPath,
            WindowStyle = ProcessWindowStyle.Hidden,
            Arguments = "/silent /nocancel"
        };

        using (Process.Start(processInfo)) // run installer and close this application
        {
            Application.Current.Shutdown();
        }
    }

    private void HamburgerMenuControl_OnItemInvoked(object sender, HamburgerMenuItemInvokedEventArgs e)
    {
        var menuItem = (HamburgerMenuIconItem)e.InvokedItem;

        // Items without a Tag do nothing, and while the app is unregistered every item does
        // nothing.
        if (menuItem.Tag == null || AppContext.Current.IsRegistered == false)
        {
            return;
        }

        navigationService.Navigate((PredefinedNavigationDestination)menuItem.Tag);
    }

    public void SetTheme(ControlzEx.Theming.Theme theme)
    {
        appInitializer.SetTheme(theme);
    }
}
