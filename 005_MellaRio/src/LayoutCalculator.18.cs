/*
 * Validates an axis scale's settings in place, throwing ArgumentException when a combination is
 * invalid. Explicit minimum and maximum bounds are checked first. Then the auto flags for the unit
 * scales are cleared where a positive unit is set. Explicit major and minor units are checked
 * against the base unit. Finally, when both units are explicit, their step sizes are compared.
 */
using System;

internal partial class LayoutCalculator
{
    private static void Walk(AxisScale scale)
    {
        // Bounds are checked only when explicit; the min-greater-than-max check also needs an
        // explicit maximum.
        if (!scale.IsAutoMin)
        {
            if (scale.MinValue < 0.0)
                throw new ArgumentException("index.StartRow should be greater or equal 0");
            if (!scale.IsAutoMax && scale.MinValue > scale.MaxValue)
                throw new ArgumentException("index.StartCol should be greater or equal 0");
        }
        if (!scale.IsAutoMax && scale.MaxValue < 0.0)
            throw new ArgumentException("index.EndRow should be lesser than XlsConstants.UsualMaxRowCount");

        // This runs before the explicit-unit checks, so it can clear a flag even when validation
        // later throws.
        if (scale.MajorUnit > 0.0 && scale.MajorUnitScale >= scale.BaseUnit)
            scale.IsMajorUnitScaleAuto = false;
        if (scale.MinorUnit > 0.0 && scale.MinorUnitScale >= scale.BaseUnit)
            scale.IsMinorUnitScaleAuto = false;

        if (!scale.IsAutoMajor)
        {
            if (scale.MajorUnit <= 0.0)
                throw new ArgumentException("index.EndCol should be lesser than XlsConstants.UsualMaxColumnCount");
            // A unit scale finer than the base unit is rejected, such as a Days step on a Months
            // axis.
            if (scale.BaseUnit == Affine2D.Months && scale.MajorUnitScale == Affine2D.Days)
                throw new ArgumentException("value should be greater than 0");
            if (scale.BaseUnit == Affine2D.Years && (scale.MajorUnitScale == Affine2D.Days || scale.MajorUnitScale == Affine2D.Months))
                throw new ArgumentException("index.StartRow should be less or equal index.EndRow");
        }
        if (!scale.IsAutoMinor)
        {
            if (scale.MinorUnit <= 0.0)
                throw new ArgumentException("index.StartCol should be less or equal index.EndCol");
            if (scale.BaseUnit == Affine2D.Months && scale.MinorUnitScale == Affine2D.Days)
                throw new ArgumentException("value should be greater or equal index.StartRow or index.StartCol");
            if (scale.BaseUnit == Affine2D.Years && (scale.MinorUnitScale == Affine2D.Days || scale.MinorUnitScale == Affine2D.Months))
                throw new ArgumentException("value should be less or equal index.EndRow or index.EndCol");
        }

        // The step comparison below needs both units to be explicit.
        if (scale.IsAutoMajor || scale.IsAutoMinor)
            return;

        bool date1904 = scale.Parent.IsDate1904;
        // The casts truncate the units, so a major unit of 2.7 is passed as 2. A major step that
        // comes out smaller than the minor step is rejected.
        if (LabelLayout.AddDateUnits(scale.BaseUnit, scale.MajorUnitScale, (int)scale.MajorUnit, 1, date1904)
            < LabelLayout.AddDateUnits(scale.BaseUnit, scale.MinorUnitScale, (int)scale.MinorUnit, 1, date1904))
            throw new ArgumentException();
    }
}
