/*
 * Declares navigation within a settable Frame, either to a view object or to a destination with
 * optional history clearing. It also covers back and forward moves, and a Navigated handler that
 * receives the destination.
 */
using Velvetro.Selmero.POS.Enums;
using System;

namespace Velvetro.Selmero.POS.Services;

public interface INavigationService
{
    object Frame { get; set; }
    bool CanGoBack { get; }
    bool CanGoForward { get; }
    bool Navigate(object view);
    bool Navigate(PredefinedNavigationDestination destination, bool clearHistory = false);
    void GoBack();
    void GoForward();
    PredefinedNavigationDestination CurrentDestination { get; }


    EventHandler<PredefinedNavigationDestination> Navigated { get; set; }

}
