/*
 * Notification severity passed to INotificationService; zero means UNDEFINED.
 */
namespace Velvetro.Selmero.POS.Enums;

public enum PredefinedNotificationType
{
    UNDEFINED = 0,
    SUCCES = 1,
    INFORMATION = 2,
    WARNING = 3,
    ERROR = 4,
}
