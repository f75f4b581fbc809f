/*
 * Shows a notice as a small window in the bottom right corner of the work area, stacked above the
 * notices still open. Callers may be on any thread, so the window is built on the UI dispatcher.
 * A click runs onClick and closes the notice; otherwise it closes after the expiration (five
 * seconds by default, never for TimeSpan.MaxValue). onClose runs whenever the notice closes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Velvetro.Selmero.POS.Enums;

namespace Velvetro.Selmero.POS.Services;

public class NotificationService : INotificationService
{
    private const double ToastHeight = 110;
    private int openCount;

    public void NotifyAsync(string title, string message, PredefinedNotificationType type,
        Action onClick = null, Action onClose = null, TimeSpan? expiration = null, bool force = false)
    {
        Application.Current?.Dispatcher.BeginInvoke(() =>
        {
            var workArea = SystemParameters.WorkArea;
            var toast = new Window
            {
                Title = title,
                Content = new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(10) },
                Background = type switch
                {
                    PredefinedNotificationType.SUCCES => Brushes.Honeydew,
                    PredefinedNotificationType.WARNING => Brushes.LightYellow,
                    PredefinedNotificationType.ERROR => Brushes.MistyRose,
                    _ => Brushes.AliceBlue
                },
                Width = 360,
                Height = ToastHeight,
                WindowStyle = WindowStyle.ToolWindow,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                ShowActivated = false,
                Topmost = true,
                WindowStartupLocation = WindowStartupLocation.Manual
            };
            toast.Left = workArea.Right - toast.Width - 10;
            toast.Top = workArea.Bottom - (++openCount * (ToastHeight + 10));
            toast.MouseLeftButtonUp += (_, _) =>
            {
                onClick?.Invoke();
                toast.Close();
            };
            toast.Closed += (_, _) =>
            {
                openCount--;
                onClose?.Invoke();
            };

            var lifetime = expiration ?? TimeSpan.FromSeconds(5);
            // DispatcherTimer takes at most int.MaxValue milliseconds; longer notices stay until clicked.
            if (lifetime.TotalMilliseconds < int.MaxValue)
            {
                var timer = new DispatcherTimer { Interval = lifetime };
                timer.Tick += (_, _) =>
                {
                    timer.Stop();
                    toast.Close();
                };
                timer.Start();
            }

            toast.Show();
        });
    }
}
