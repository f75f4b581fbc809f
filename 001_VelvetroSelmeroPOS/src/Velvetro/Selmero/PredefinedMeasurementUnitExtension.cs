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
                case PredefinedMeasurementUnit.PIECE: return "KOM";
                case PredefinedMeasurementUnit.KG: return "KG";
                case PredefinedMeasurementUnit.LITER: return "L";
                case PredefinedMeasurementUnit.METER: return "M";
                case PredefinedMeasurementUnit.METER_SQUARED: return "M2";
                case PredefinedMeasurementUnit.METER_CUBED: return "M3";
                // GRAM through PACKAGE have no fiscal code here. Each throws NotSupportedException
                // naming the unit, so a product in one of these units cannot pass through this
                // mapping.
                case PredefinedMeasurementUnit.GRAM: throw new NotSupportedException("Unsupported unit:" + unit.ToString());
                case PredefinedMeasurementUnit.BAG: throw new NotSupportedException("Unsupported unit:" + unit.ToString());
                case PredefinedMeasurementUnit.BOX: throw new NotSupportedException("Unsupported unit:" + unit.ToString());
                case PredefinedMeasurementUnit.HOUR: throw new NotSupportedException("Unsupported unit:" + unit.ToString());
                case PredefinedMeasurementUnit.DAY: throw new NotSupportedException("Unsupported unit:" + unit.ToString());
                case PredefinedMeasurementUnit.WEEK: throw new NotSupportedException("Unsupported unit:" + unit.ToString());
                case PredefinedMeasurementUnit.MONTH: throw new NotSupportedException("Unsupported unit:" + unit.ToString());
                case PredefinedMeasurementUnit.YEAR: throw new NotSupportedException("Unsupported unit:" + unit.ToString());
                case PredefinedMeasurementUnit.PACKAGE: throw new NotSupportedException("Unsupported unit:" + unit.ToString());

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
