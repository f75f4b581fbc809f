/*
 * Declares one void notification call. The click and close actions, expiration and force are
 * optional and default to null or false.
 */
using Velvetro.Selmero.POS.Enums;
using System;

namespace Velvetro.Selmero.POS.Services;

public interface INotificationService
{
    void NotifyAsync(string title, string message, PredefinedNotificationType type,
        Action onClick = null, Action onClose = null, TimeSpan? expiration = null, bool force = false);
}
