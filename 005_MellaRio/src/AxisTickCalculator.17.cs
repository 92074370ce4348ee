/*
 * Validates a series' axis bounds and date units, throwing ArgumentException on the first invalid
 * setting. It first checks the minimum and maximum, then may switch the major and minor units off
 * auto, and then checks each unit that is explicit. Only when both units are explicit does it
 * compare their spans.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class AxisTickCalculator
{
    private static void ScanRecordTable(ChartSeries2 series)
    {
        // Bounds are checked only when explicit. A minimum equal to the maximum passes, for
        // example 5 and 5; only a minimum greater than the maximum fails.
        if (!series.IsMinimumAuto())
        {
            if (series.GetMinimum() < 0.0)
            {
                throw new ArgumentException(RecordTableEnumerator.b("", 14));
            }
            if (!series.IsMaximumAuto() && series.GetMinimum() > series.GetMaximum())
            {
                throw new ArgumentException(RecordTableEnumerator.b("", 14));
            }
        }
        if (!series.IsMaximumAuto() && series.GetMaximum() < 0.0)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 14));
        }

        // This runs before the unit checks below, so a positive unit whose scale is at or above
        // the base unit, by the enum's underlying order, becomes explicit and is then validated.
        if (series.GetMajorUnit() > 0.0 && series.GetMajorUnitScale() >= series.GetBaseUnit())
        {
            series.SetMajorUnitAuto(false);
        }
        if (series.GetMinorUnit() > 0.0 && series.GetMinorUnitScale() >= series.GetBaseUnit())
        {
            series.SetMinorUnitAuto(false);
        }

        if (!series.IsMajorUnitAuto())
        {
            if (series.GetMajorUnit() <= 0.0)
            {
                throw new ArgumentException(RecordTableEnumerator.b("", 14));
            }
            // A unit may not be measured in days when the base unit is months.
            if (series.GetBaseUnit() == AxisScale2.Months && series.GetMajorUnitScale() == AxisScale2.Days)
            {
                throw new ArgumentException(RecordTableEnumerator.b("", 14));
            }
            // With a base unit of years, a unit in days or months is rejected.
            if (series.GetBaseUnit() == AxisScale2.Years
                && (series.GetMajorUnitScale() == AxisScale2.Days || series.GetMajorUnitScale() == AxisScale2.Months))
            {
                throw new ArgumentException(RecordTableEnumerator.b("", 14));
            }
        }

        if (!series.IsMinorUnitAuto())
        {
            if (series.GetMinorUnit() <= 0.0)
            {
                throw new ArgumentException(RecordTableEnumerator.b("", 14));
            }
            if (series.GetBaseUnit() == AxisScale2.Months && series.GetMinorUnitScale() == AxisScale2.Days)
            {
                throw new ArgumentException(RecordTableEnumerator.b("", 14));
            }
            if (series.GetBaseUnit() == AxisScale2.Years
                && (series.GetMinorUnitScale() == AxisScale2.Days || series.GetMinorUnitScale() == AxisScale2.Months))
            {
                throw new ArgumentException(RecordTableEnumerator.b("", 14));
            }
        }

        // The span comparison needs both units explicit, so it is skipped if either is auto.
        if (series.IsMajorUnitAuto() || series.IsMinorUnitAuto())
        {
            return;
        }

        bool date1904 = series.GetChart().IsDate1904();
        // Both spans use the same base unit, the count 1 and the chart's 1904 date setting, so
        // they can be compared directly.
        double majorSpan = ChartRenderer4.AddDateInterval(series.GetBaseUnit(), series.GetMajorUnitScale(), (int)series.GetMajorUnit(), 1, date1904);
        double minorSpan = ChartRenderer4.AddDateInterval(series.GetBaseUnit(), series.GetMinorUnitScale(), (int)series.GetMinorUnit(), 1, date1904);
        // Equal spans pass; only a major span shorter than the minor span fails.
        if (majorSpan < minorSpan)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 14));
        }
    }
}
