/*
 * Stores one string value under a key for one user as a partitioned entity. Change notification
 * fires only on real changes, and Clone and Equals work by value.
 */
using System;
using Velvetro.Framework.Domain.Partitions;

namespace Velvetro.Atlas.Settings;

public class UserSetting : PartitionedEntity<UserSetting>
{
    private string key;

    private Guid userId;

    private string value;

    public UserSetting() {}

    public Guid UserId
    {
        get => userId;
        set
        {
            if (userId == value) return;
            userId = value;
            OnPropertyChanged();
        }
    }

    public string Key
    {
        get => key;
        set
        {
            if (key == value) return;
            key = value;
            OnPropertyChanged();
        }
    }

    public string Value
    {
        get => value;
        set
        {
            // The setter's implicit parameter is also named value, so this.value is needed to
            // reach the field; without it the setter would compare the parameter with itself.
            if (this.value == value) return;
            this.value = value;
            OnPropertyChanged();
        }
    }

    public override bool Equals(UserSetting other)
    {
        return other != null &&
               BaseEqual(other) &&
               Key == other.Key &&
               UserId == other.UserId &&
               Value == other.Value;
    }

    public override object Clone()
    {
        return new UserSetting
        {
            Key = Key,
            Value = Value,
            UserId = UserId
        }.Apply(this);
    }
}
