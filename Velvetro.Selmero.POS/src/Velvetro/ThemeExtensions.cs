/*
 * Applies one of the predefined colour themes to the running WPF application through the
 * ControlzEx theme manager, then records the choice on the shared app context so other code can
 * read which theme is active.
 */
using Velvetro.Framework.Enums;
using System;
using ControlzEx.Theming;
using System.Windows;

namespace Velvetro
{
    public static class ThemeExtensions
    {
        public static void SetApp(this PredefinedTheme theme)
        {
            switch (theme)
            {
                case PredefinedTheme.UNDEFINED:
                    break;
                case PredefinedTheme.SYSTEM:
                    ThemeManager.Current.ThemeSyncMode = ThemeSyncMode.SyncAll;
                    ThemeManager.Current.SyncTheme();
                    break;
                // Switching to the opposite base colour first makes the second call always a real
                // change to the wanted colour, whatever the theme was before; LIGHT below does the
                // same in reverse.
                case PredefinedTheme.DARK:
                    ThemeManager.Current.ChangeThemeBaseColor(Application.Current, Theme.LightBaseColor);
                    ThemeManager.Current.ChangeThemeBaseColor(Application.Current, Theme.DarkBaseColor);
                    break;
                case PredefinedTheme.LIGHT:
                    ThemeManager.Current.ChangeThemeBaseColor(Application.Current, Theme.DarkBaseColor);
                    ThemeManager.Current.ChangeThemeBaseColor(Application.Current, Theme.LightBaseColor);
                    break;
                default:
                    // Unknown values throw here, before the app context is touched, while UNDEFINED
                    // still falls through and is recorded.
                    throw new ArgumentOutOfRangeException();
            }

            Selmero.POS.AppContext.Current.Theme = theme;
        }
    }
}
