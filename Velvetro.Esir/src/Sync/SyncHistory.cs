/*
 * Sync history entry tying a sync type and business unit to two moments, Timestamp and Anchor.
 * Setters raise change notifications only on real changes. Clone copies the four properties before
 * calling Apply, and Equals adds them to BaseEqual.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Velvetro.Esir.Enums;
using Velvetro.Framework.Domain.Partitions;
using Velvetro.Framework.Validation;

namespace Velvetro.Esir.Sync
{
   public class SyncHistory : PartitionedEntity<SyncHistory>
   {

      /// <summary>
      /// DateTime fields start at DateTime.MinValue until assigned.
      /// </summary>
      private DateTime anchor;
      private Guid businessUnitId;
      private DateTime timestamp;

      private PredefinedSyncType type;

      public DateTime Timestamp
      {
         get => timestamp;
         set
         {
            // DateTime == compares ticks and ignores Kind, so switching a value between UTC and
            // local with the same ticks is treated as no change.
            if (timestamp == value) return;
            timestamp = value;
            OnPropertyChanged();
         }
      }

      public DateTime Anchor
      {
         get => anchor;
         set
         {
            if (anchor == value) return;
            anchor = value;
            OnPropertyChanged();
         }
      }

      [IsPositive]
      public PredefinedSyncType Type
      {
         get => type;
         set
         {
            if (type == value) return;
            type = value;
            OnPropertyChanged();
         }
      }

      [IsPositive]
      public Guid BusinessUnitId
      {
         get => businessUnitId;
         set
         {
            if (businessUnitId == value) return;
            businessUnitId = value;
            OnPropertyChanged();
         }
      }


      public override object Clone()
      {
         return new SyncHistory
         {
            Anchor = Anchor,
            BusinessUnitId = BusinessUnitId,
            Timestamp = Timestamp,
            Type = Type

         }.Apply(this);
      }

      public override bool Equals(SyncHistory other)
      {
         // The same ticks-only rule applies here, so Equals does not distinguish DateTimeKind.
         return other != null && BaseEqual(other) && Anchor == other.Anchor && BusinessUnitId == other.BusinessUnitId &&
                Timestamp == other.Timestamp && Type == other.Type;
      }
   }
}
