/*
 * Validates an axis range's bounds and tick units before layout and throws ArgumentException on
 * the first invalid setting. Explicit bounds must be non-negative and ordered, and explicit units
 * must be positive. A unit may not use days under a month base scale, nor days or months under a
 * year base scale. When both units are explicit, the major unit converted to the base scale must
 * not be smaller than the minor one. The range is also changed: a positive unit whose scale is at
 * least the base scale has its adjust flag cleared.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ArrangeLayoutHelper
{
    private static void ProcessRecords(AxisRange range)
    {
        // Every failure below passes these same arguments to the message lookup.
        int b = 15;

        if (!range.IsMinAuto())
        {
            if (range.GetMinValue() < 0)
            {
                throw new ArgumentException(RecordTableEnumerator.GetString(string.Empty, b));
            }
            // Ordering is only checked when both ends are explicit; for example, min 10 with max 5
            // throws.
            if (!range.IsMaxAuto())
            {
                if (range.GetMinValue() > range.GetMaxValue())
                {
                    throw new ArgumentException(RecordTableEnumerator.GetString(string.Empty, b));
                }
            }
        }

        // The maximum's sign is checked whether or not the minimum is automatic.
        if (!range.IsMaxAuto())
        {
            if (range.GetMaxValue() < 0)
            {
                throw new ArgumentException(RecordTableEnumerator.GetString(string.Empty, b));
            }
        }

        // The adjust flags are cleared before the unit checks, so the range may already be changed
        // when a later check throws.
        if (range.GetMajorUnit() > 0 && range.GetMajorUnitScale() >= range.GetBaseUnitScale())
        {
            range.SetAdjustMajorUnit(false);
        }

        if (range.GetMinorUnit() > 0 && range.GetMinorUnitScale() >= range.GetBaseUnitScale())
        {
            range.SetAdjustMinorUnit(false);
        }

        if (!range.IsMajorUnitAuto())
        {
            if (range.GetMajorUnit() <= 0)
            {
                throw new ArgumentException(RecordTableEnumerator.GetString(string.Empty, b));
            }
            if (range.GetBaseUnitScale() == ScaleInfo.Months && range.GetMajorUnitScale() == ScaleInfo.Days)
            {
                throw new ArgumentException(RecordTableEnumerator.GetString(string.Empty, b));
            }
            if (range.GetBaseUnitScale() == ScaleInfo.Years
                && (range.GetMajorUnitScale() == ScaleInfo.Days || range.GetMajorUnitScale() == ScaleInfo.Months))
            {
                throw new ArgumentException(RecordTableEnumerator.GetString(string.Empty, b));
            }
        }

        if (!range.IsMinorUnitAuto())
        {
            if (range.GetMinorUnit() <= 0)
            {
                throw new ArgumentException(RecordTableEnumerator.GetString(string.Empty, b));
            }
            if (range.GetBaseUnitScale() == ScaleInfo.Months && range.GetMinorUnitScale() == ScaleInfo.Days)
            {
                throw new ArgumentException(RecordTableEnumerator.GetString(string.Empty, b));
            }
            if (range.GetBaseUnitScale() == ScaleInfo.Years
                && (range.GetMinorUnitScale() == ScaleInfo.Days || range.GetMinorUnitScale() == ScaleInfo.Months))
            {
                throw new ArgumentException(RecordTableEnumerator.GetString(string.Empty, b));
            }
        }

        // The major/minor comparison needs both units fixed, so any automatic unit ends validation
        // here.
        if (range.IsMajorUnitAuto() || range.IsMinorUnitAuto())
        {
            return;
        }

        // Both units are cast to int before conversion, so a major unit of 1.9 counts as 1, and
        // both use the owner's base date.
        if (Arithmetic.ConvertUnits(range.GetBaseUnitScale(), range.GetMajorUnitScale(), (int)range.GetMajorUnit(), 1, range.GetOwner().GetBaseDate())
            < Arithmetic.ConvertUnits(range.GetBaseUnitScale(), range.GetMinorUnitScale(), (int)range.GetMinorUnit(), 1, range.GetOwner().GetBaseDate()))
        {
            throw new ArgumentException(RecordTableEnumerator.GetString(string.Empty, b));
        }
    }
}
