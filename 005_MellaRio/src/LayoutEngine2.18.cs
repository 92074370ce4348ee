/*
 * Checks a value axis's bounds and units, throwing ArgumentException at the first broken rule.
 * Manual bounds must be non-negative and ordered. Positive units whose scale is at least the base
 * scale get SetAutoXUnit(false), so the manual-unit checks below then apply to them. Manual units
 * must be positive and, under a Months or Years base, avoid finer scales. When both units are
 * manual, the major span must not be smaller than the minor.
 */
using System;

internal partial class LayoutEngine2
{
    private static void ReadRecordTable(ValueAxis axis)
    {
        if (!axis.IsAutoMin)
        {
            if (axis.MinValue < 0d)
                throw new ArgumentException();

            // Ordering is checked only when both bounds are manual.
            if (!axis.IsAutoMax && axis.MinValue > axis.MaxValue)
                throw new ArgumentException();
        }

        if (!axis.IsAutoMax && axis.MaxValue < 0d)
            throw new ArgumentException();

        if (axis.MajorUnit > 0d && axis.MajorUnitScale >= axis.BaseUnitScale)
            axis.SetAutoMajorUnit(false);

        if (axis.MinorUnit > 0d && axis.MinorUnitScale >= axis.BaseUnitScale)
            axis.SetAutoMinorUnit(false);

        if (!axis.IsAutoMajorUnit)
        {
            if (axis.MajorUnit <= 0d)
                throw new ArgumentException();

            if (axis.BaseUnitScale == AxisScale.Months && axis.MajorUnitScale == AxisScale.Days)
                throw new ArgumentException();

            if (axis.BaseUnitScale == AxisScale.Years
                && (axis.MajorUnitScale == AxisScale.Days || axis.MajorUnitScale == AxisScale.Months))
                throw new ArgumentException();
        }

        if (!axis.IsAutoMinorUnit)
        {
            if (axis.MinorUnit <= 0d)
                throw new ArgumentException();

            if (axis.BaseUnitScale == AxisScale.Months && axis.MinorUnitScale == AxisScale.Days)
                throw new ArgumentException();

            if (axis.BaseUnitScale == AxisScale.Years
                && (axis.MinorUnitScale == AxisScale.Days || axis.MinorUnitScale == AxisScale.Months))
                throw new ArgumentException();
        }

        if (!axis.IsAutoMajorUnit && !axis.IsAutoMinorUnit)
        {
            bool date1904 = axis.GetParentBook().Date1904;
            // The int cast truncates fractional units, so 2.7 is measured as 2.
            var majorSpan = DashPainter.AddDateUnits(axis.BaseUnitScale, axis.MajorUnitScale, (int)axis.MajorUnit, 1, date1904);
            var minorSpan = DashPainter.AddDateUnits(axis.BaseUnitScale, axis.MinorUnitScale, (int)axis.MinorUnit, 1, date1904);

            // Equal spans pass.
            if (!(majorSpan >= minorSpan))
                throw new ArgumentException();
        }
    }
}
