/*
 * Holds a subscription's id, issue time and expiry time as a bindable value, and classifies the
 * subscription against the current UTC clock. It counts as expired during the five days after
 * expiry and as dead once those five days are over. Clone and Equals both cover all three values,
 * so a clone equals its source.
 */
using Velvetro.Framework.Domain;

namespace Velvetro.Selmero.POS.Data;

public class SubscriptionTicket : BindableBase<SubscriptionTicket>
{
    #region Private Fields

    private DateTime expiresAt;

    private Guid id;

    private DateTime issuedAt;

    #endregion Private Fields

    #region Public Properties

    public Guid Id
    {
        get => id;
        set
        {
            // An unchanged value returns early, so a change notification fires only on a real
            // change.
            if (id == value) return;
            id = value;
            OnPropertyChanged(nameof(Id));
        }
    }

    public DateTime IssuedAt
    {
        get => issuedAt;
        set
        {
            if (issuedAt == value) return;
            issuedAt = value;
            OnPropertyChanged(nameof(IssuedAt));
        }
    }

    public DateTime ExpiresAt
    {
        get => expiresAt;

        set
        {
            if (expiresAt == value) return;
            expiresAt = value;
            OnPropertyChanged(nameof(ExpiresAt));
        }
    }

    /// <summary>
    /// For example, three days past expiry counts as expired and six days past counts as dead. Both
    /// comparisons are strict, so at exactly the expiry instant, or exactly five days after it,
    /// both methods return false.
    /// </summary>
    public bool IsExpired() => (ExpiresAt < DateTime.UtcNow) && (ExpiresAt.AddDays(5) > DateTime.UtcNow);
    public bool IsDead() => (ExpiresAt < DateTime.UtcNow) && (ExpiresAt.AddDays(5) < DateTime.UtcNow);

    #endregion Public Properties

    #region Public Methods

    public override object Clone() =>
        new SubscriptionTicket() { ExpiresAt = ExpiresAt, IssuedAt = IssuedAt, Id = Id };

    public override bool Equals(SubscriptionTicket other) => other is not null &&
                                                             Id == other.Id &&
                                                             ExpiresAt == other.ExpiresAt &&
                                                             IssuedAt == other.IssuedAt;

    #endregion Public Methods
}
