/*
 * Maps measurement units to the unit codes used on fiscal receipts. Only six units have a code;
 * every other value throws, with a different exception type for each kind of failure.
 */
using Velvetro.Framework.Enums;
using System;

namespace Velvetro.Selmero
{
    public static class PredefinedMeasurementUnitExtension
    {
        public static string ToEsirMeasurement(this PredefinedMeasurementUnit unit)
        {
            switch (unit)
            {
                case PredefinedMeasurementUnit.H87: return "KOM";
                case PredefinedMeasurementUnit.KGM: return "KG";
                case PredefinedMeasurementUnit.LTR: return "L";
                case PredefinedMeasurementUnit.MTR: return "M";
                case PredefinedMeasurementUnit.MTK: return "M2";
                case PredefinedMeasurementUnit.MTQ: return "M3";
                // The other units have no fiscal code here. Each throws NotSupportedException
                // naming the unit, so a product in one of these units cannot pass through this
                // mapping.
                case PredefinedMeasurementUnit.GRM: throw new NotSupportedException("Unsupported unit:" + unit.ToString());
                case PredefinedMeasurementUnit.KMT: throw new NotSupportedException("Unsupported unit:" + unit.ToString());
                case PredefinedMeasurementUnit.TNE: throw new NotSupportedException("Unsupported unit:" + unit.ToString());
                case PredefinedMeasurementUnit.HUR: throw new NotSupportedException("Unsupported unit:" + unit.ToString());
                case PredefinedMeasurementUnit.DAY: throw new NotSupportedException("Unsupported unit:" + unit.ToString());
                case PredefinedMeasurementUnit.MIN: throw new NotSupportedException("Unsupported unit:" + unit.ToString());
                case PredefinedMeasurementUnit.MON: throw new NotSupportedException("Unsupported unit:" + unit.ToString());
                case PredefinedMeasurementUnit.ANN: throw new NotSupportedException("Unsupported unit:" + unit.ToString());
                case PredefinedMeasurementUnit.KWH: throw new NotSupportedException("Unsupported unit:" + unit.ToString());

                // UNDEFINED is reported as InvalidOperationException, separate from the
                // unsupported units, because it means no unit was set rather than an unmapped one.
                case PredefinedMeasurementUnit.UNDEFINED: throw new InvalidOperationException("Undefined unit");
                // Reached only by integers cast to the enum that match no declared member. The
                // exception carries the offending value.
                default: throw new ArgumentOutOfRangeException(nameof(unit), unit, null);
            }
        }
    }
}
