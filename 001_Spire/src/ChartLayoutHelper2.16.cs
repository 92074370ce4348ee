/*
 * Validates a date axis scale's bounds and units, throwing the same ArgumentException at the first
 * inconsistent setting. Bounds are checked first, then units are marked fixed, then each fixed
 * unit is checked against the base unit and against each other.
 */
#pragma warning disable 1587
#region Using

using System;
using Spire.Presentation.Collections;

#endregion

internal partial struct ChartLayoutHelper2
{
	/// <summary>
	/// Checks the date-axis scale settings and marks explicitly given units as fixed.
	/// </summary>
	private static void ApplyFormat(AxisScale A_0)
	{
		// Fixed bounds must be non-negative, and a fixed minimum may not exceed a fixed maximum.
		if (!A_0.IsAutoMinimum())
		{
			if (A_0.GetMinimum() < 0d)
			{
				throw CreateInvalidScaleException();
			}
			if (!A_0.IsAutoMaximum() && A_0.GetMinimum() > A_0.GetMaximum())
			{
				throw CreateInvalidScaleException();
			}
		}
		if (!A_0.IsAutoMaximum() && A_0.GetMaximum() < 0d)
		{
			throw CreateInvalidScaleException();
		}

		// Scales are compared by their integer enum values, so a unit counts as explicit only when
		// its scale is not below the base unit.
		if (A_0.GetMajorUnit() > 0d && (int)A_0.GetMajorUnitScale() >= (int)A_0.GetBaseUnit())
		{
			A_0.SetAutoMajorUnit(false);
		}
		if (A_0.GetMinorUnit() > 0d && (int)A_0.GetMinorUnitScale() >= (int)A_0.GetBaseUnit())
		{
			A_0.SetAutoMinorUnit(false);
		}

		if (!A_0.IsAutoMajorUnit())
		{
			if (A_0.GetMajorUnit() <= 0d)
			{
				throw CreateInvalidScaleException();
			}
			// A fixed unit cannot be finer than the base unit, so Days under Months, or Days or
			// Months under Years, is rejected.
			if (A_0.GetBaseUnit() == SeriesRange.Months && A_0.GetMajorUnitScale() == SeriesRange.Days)
			{
				throw CreateInvalidScaleException();
			}
			if (A_0.GetBaseUnit() == SeriesRange.Years
				&& (A_0.GetMajorUnitScale() == SeriesRange.Days || A_0.GetMajorUnitScale() == SeriesRange.Months))
			{
				throw CreateInvalidScaleException();
			}
		}

		if (!A_0.IsAutoMinorUnit())
		{
			if (A_0.GetMinorUnit() <= 0d)
			{
				throw CreateInvalidScaleException();
			}
			if (A_0.GetBaseUnit() == SeriesRange.Months && A_0.GetMinorUnitScale() == SeriesRange.Days)
			{
				throw CreateInvalidScaleException();
			}
			if (A_0.GetBaseUnit() == SeriesRange.Years
				&& (A_0.GetMinorUnitScale() == SeriesRange.Days || A_0.GetMinorUnitScale() == SeriesRange.Months))
			{
				throw CreateInvalidScaleException();
			}
		}

		// The major-versus-minor check needs both units fixed.
		if (A_0.IsAutoMajorUnit() || A_0.IsAutoMinorUnit())
		{
			return;
		}

		// Units are truncated to int and converted to base-unit counts from the chart's date
		// origin; major must not be smaller than minor.
		if (AxisLabelLayout.ToBaseUnitCount(A_0.GetBaseUnit(), A_0.GetMajorUnitScale(), (int)A_0.GetMajorUnit(), 1, A_0.GetChart().GetDateOrigin())
			< AxisLabelLayout.ToBaseUnitCount(A_0.GetBaseUnit(), A_0.GetMinorUnitScale(), (int)A_0.GetMinorUnit(), 1, A_0.GetChart().GetDateOrigin()))
		{
			throw CreateInvalidScaleException();
		}
	}

	private static ArgumentException CreateInvalidScaleException()
	{
		return new ArgumentException(TextLineFormatCollection.DecryptString("", 3));
	}
}
