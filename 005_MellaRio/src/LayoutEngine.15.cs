/*
 * Computes axis bounds and a major tick unit from the data extremes, returning them through the
 * ref parameters and, where bounds are automatic, storing them on the canvas with SetMinimum and
 * SetMaximum. When the canvas picks its own major unit, the unit comes from DecomposeMantissa and
 * may be reduced by NormalizeMagnitude, and AdjustRangeBounds then refines the result. When the
 * canvas has a fixed major unit, the bounds are snapped to multiples of that unit instead. Both
 * paths treat all-positive, all-negative and mixed-sign data differently and finish by setting
 * boundsState from which bounds are automatic.
 */
using System;

internal partial struct LayoutEngine
{
	/// <summary>
	/// Both extremes may be overwritten with the canvas bounds. maximumFloor and minimumCeiling
	/// limit how far a computed bound may sit from the data: within one major unit of them in
	/// Normal and Stacked modes.
	/// </summary>
	private static void ComputeLayout(ref double axisMaximum, ref double axisMinimum, ref double dataMinimum, ref double dataMaximum, ref double majorUnit, ref int boundsState, Canvas2 canvas, bool requireLineBreakKind, double maximumFloor, double minimumCeiling, bool firstOption, bool secondOption)
	{
		// These rounded copies are used only to decide whether the data counts as flat, with
		// minimum equal to maximum after rounding.
		double roundedMaximum = MathHelper.RoundTo(dataMaximum, MathHelper.GetDecimalDigits(dataMaximum));
		double roundedMinimum = MathHelper.RoundTo(dataMinimum, MathHelper.GetDecimalDigits(dataMinimum));
		if (canvas.IsAutoMajorUnit())
		{
			double minUnit;
			double minBound;
			double maxUnit;
			double maxBound;
			DecomposeMantissa(dataMinimum, out minUnit, out minBound);
			DecomposeMantissa(dataMaximum, out maxUnit, out maxBound);
			// Each axis bound takes the wider of the data extreme and the bound returned for it,
			// so neither bound cuts into the data at this point.
			axisMinimum = dataMinimum < minBound ? dataMinimum : minBound;
			axisMaximum = dataMaximum > maxBound ? dataMaximum : maxBound;
			if (Math.Abs(maxUnit) > Math.Abs(minUnit))
			{
				majorUnit = Math.Abs(maxUnit);
			}
			else
			{
				majorUnit = Math.Abs(minUnit);
			}
			double range = MathHelper.Subtract(dataMaximum, dataMinimum);
			int rangeDigits = MathHelper.GetDecimalDigits(range);
			// Positive-only data. A range of 15 or more decimal digits must still exceed 2 once
			// scaled by 10^(digits-1); otherwise no branch below applies.
			if (roundedMaximum != roundedMinimum && dataMaximum > 0d && dataMinimum > 0d && (rangeDigits < 15 || range * Math.Pow(10d, (double)(rangeDigits - 1)) > 2d))
			{
				double span = MathHelper.Subtract(dataMaximum, dataMinimum);
				double spanUnit;
				double spanBound;
				DecomposeMantissa(span, out spanUnit, out spanBound);
				// The ratio decides whether zero is kept on the axis. For data 100..110 the span
				// is 10 and the ratio is 10, so the axis starts near the data. For 10..20 the
				// ratio is 1, so the axis starts at zero.
				if (dataMinimum / span >= 5d)
				{
					axisMinimum = dataMinimum - spanBound / 2d;
					axisMaximum = dataMinimum + spanBound;
					majorUnit = Math.Abs(spanUnit);
					double lower = dataMinimum - majorUnit;
					double upper = dataMaximum + majorUnit;
					// This counts the units across the data, padded by one unit on each side. More
					// than 10 units makes NormalizeMagnitude change the unit.
					int tickCount = (int)(MathHelper.Subtract(upper, lower) / majorUnit);
					if (tickCount > 10)
					{
						NormalizeMagnitude(ref majorUnit);
					}
					int unitDigits = MathHelper.GetDecimalDigits(majorUnit);
					double minimum = 0d;
					// For range kinds, the minimum steps up from zero, rounded to the unit's
					// digits at each step so that errors do not build up. It stops at the data
					// minimum lowered by 5% of the range and then steps back one unit. With data
					// 100..110 and a unit of 2, the padded value is 99.5, the loop stops at 100,
					// and the result is 98.
					if (canvas.GetSource().GetKind() == TokenKind.RangeClose
						|| canvas.GetSource().GetKind() == TokenKind.RangeLow
						|| canvas.GetSource().GetKind() == TokenKind.RangeHigh
						|| canvas.GetSource().GetKind() == TokenKind.RangeOpen
						|| canvas.GetSource().GetKind() == TokenKind.RangeVolume
						|| canvas.GetSource().GetKind() == TokenKind.Range)
					{
						double paddedMinimum = dataMinimum - (dataMaximum - dataMinimum) * 0.05;
						while (minimum < paddedMinimum)
						{
							minimum = MathHelper.RoundTo(minimum, unitDigits);
							minimum += majorUnit;
						}
						minimum -= majorUnit;
					}
					else
					{
						// This is the data minimum lowered by half the range and floored to a
						// multiple of the unit. With data 100..110 and a unit of 2: (300-110)/4 =
						// 47.5, floored to 47, times 2 gives 94.
						minimum = MathHelper.RoundTo(Math.Floor((3d * dataMinimum - dataMaximum) / (2d * majorUnit)) * majorUnit, unitDigits);
					}
					if (canvas.IsAutoMinimum() && canvas.IsAutoMaximum())
					{
						if (canvas.GetDisplayMode() == DisplayMode.Normal || canvas.GetDisplayMode() == DisplayMode.Stacked)
						{
							// Raises the minimum by whole units until it is within one unit of
							// minimumCeiling, but never past zero.
							while (MathHelper.Subtract(minimumCeiling, minimum) > majorUnit && minimum != 0d)
							{
								minimum += majorUnit;
							}
						}
						canvas.SetMinimum(minimum);
						axisMinimum = minimum;
					}
				}
				else
				{
					// The data sits close to zero compared with its span, so the axis starts at
					// zero. The canvas is only updated when both bounds are automatic.
					if (canvas.IsAutoMinimum() && canvas.IsAutoMaximum())
					{
						canvas.SetMinimum(0d);
					}
					axisMinimum = 0d;
				}
			}
			else if (roundedMaximum != roundedMinimum && dataMaximum < 0d && dataMinimum < 0d)
			{
				// Mirror of the positive case. Here the span is negative, so the ratio is
				// positive. For -110..-100 the span is -10 and the ratio is 11.
				double span = dataMinimum - dataMaximum;
				double spanUnit;
				double spanBound;
				DecomposeMantissa(span, out spanUnit, out spanBound);
				if (dataMinimum / span >= 5d)
				{
					axisMaximum = dataMaximum - spanBound / 2d;
					axisMinimum = dataMaximum + spanBound;
					majorUnit = Math.Abs(spanUnit);
					if ((dataMaximum - dataMinimum) / majorUnit >= 8d)
					{
						NormalizeMagnitude(ref majorUnit);
					}
					int unitDigits = MathHelper.GetDecimalDigits(majorUnit);
					double maximum = 0d;
					// Steps down from zero until the maximum is at most three units above the data
					// maximum. For -110..-100 with a unit of 2, the loop stops at -94.
					while (maximum - 3d * majorUnit > dataMaximum)
					{
						maximum = MathHelper.RoundTo(maximum, unitDigits);
						maximum -= majorUnit;
					}
					if (canvas.IsAutoMaximum() && canvas.IsAutoMinimum())
					{
						if (canvas.GetDisplayMode() == DisplayMode.Normal || canvas.GetDisplayMode() == DisplayMode.Stacked)
						{
							// Lowers the maximum by whole units until it is within one unit of
							// maximumFloor, stopping at zero.
							while (MathHelper.Subtract(maximum, maximumFloor) > majorUnit && maximum != 0d)
							{
								maximum -= majorUnit;
							}
						}
						canvas.SetMaximum(maximum);
						axisMaximum = maximum;
					}
				}
				else
				{
					if (canvas.IsAutoMaximum() && canvas.IsAutoMinimum())
					{
						canvas.SetMaximum(0d);
					}
					axisMaximum = 0d;
				}
			}
			else if (roundedMaximum != roundedMinimum && dataMaximum > 0d && dataMinimum < 0d)
			{
				// Mixed signs: only the unit is recomputed, from the full span, and the bounds
				// from DecomposeMantissa stay. Above 8.5 units the unit is normalized.
				double span = dataMaximum - dataMinimum;
				double spanUnit;
				double spanBound;
				DecomposeMantissa(span, out spanUnit, out spanBound);
				majorUnit = Math.Abs(spanUnit);
				if ((dataMaximum - dataMinimum) / majorUnit > 8.5)
				{
					NormalizeMagnitude(ref majorUnit);
				}
			}
			// boundsState 3 means both bounds float. A zero minimum, or flat positive data, pins
			// the minimum and gives 2. A zero maximum, or flat negative data, pins the maximum and
			// gives 1. If both checks apply, 1 wins because it is assigned last.
			if (canvas.IsAutoMaximum() && canvas.IsAutoMinimum())
			{
				boundsState = 3;
				if (dataMinimum == 0d || (dataMaximum == dataMinimum && dataMaximum > 0d))
				{
					canvas.SetMinimum(0d);
					boundsState = 2;
					axisMinimum = 0d;
				}
				if (dataMaximum == 0d || (dataMaximum == dataMinimum && dataMaximum < 0d))
				{
					canvas.SetMaximum(0d);
					boundsState = 1;
					axisMaximum = 0d;
				}
			}
			else if (!canvas.IsAutoMaximum() && canvas.IsAutoMinimum())
			{
				boundsState = 1;
				axisMaximum = canvas.GetMaximum();
				dataMaximum = canvas.GetMaximum();
			}
			else if (canvas.IsAutoMaximum() && !canvas.IsAutoMinimum())
			{
				boundsState = 2;
				axisMinimum = canvas.GetMinimum();
				dataMinimum = canvas.GetMinimum();
			}
			else
			{
				// Both bounds are fixed, so the unit is derived again from the fixed span and the
				// data-based unit is discarded.
				boundsState = 2;
				axisMinimum = canvas.GetMinimum();
				axisMaximum = canvas.GetMaximum();
				dataMinimum = canvas.GetMinimum();
				dataMaximum = canvas.GetMaximum();
				double fixedSpan = MathHelper.Subtract(dataMaximum, dataMinimum);
				double fixedUnit;
				double fixedBound;
				DecomposeMantissa(fixedSpan, out fixedUnit, out fixedBound);
				majorUnit = fixedUnit;
			}
			// AdjustRangeBounds runs always, unless requireLineBreakKind is set and the source
			// kind is not a line break key.
			if (!requireLineBreakKind || IsLineBreakKey(canvas.GetSource().GetKind()))
			{
				AdjustRangeBounds(canvas, axisMinimum, axisMaximum, ref majorUnit, boundsState, maximumFloor, minimumCeiling, firstOption, secondOption);
			}
		}
		else
		{
			// Fixed unit path: the axis starts at the data extremes, and only the bounds move.
			majorUnit = canvas.GetMajorUnit();
			axisMinimum = dataMinimum;
			axisMaximum = dataMaximum;
			if (roundedMaximum != roundedMinimum && dataMaximum > 0d && dataMinimum > 0d)
			{
				double span = dataMaximum - dataMinimum;
				double spanUnit;
				double spanBound;
				DecomposeMantissa(span, out spanUnit, out spanBound);
				if (dataMinimum / span >= 5d)
				{
					axisMinimum = dataMinimum - spanBound / 2d;
					axisMaximum = dataMinimum + spanBound;
					double spanStep = Math.Abs(spanUnit);
					int stepDigits = MathHelper.GetDecimalDigits(spanStep);
					double minimum = 0d;
					if (canvas.GetSource().GetKind() == TokenKind.RangeClose
						|| canvas.GetSource().GetKind() == TokenKind.RangeLow
						|| canvas.GetSource().GetKind() == TokenKind.RangeHigh
						|| canvas.GetSource().GetKind() == TokenKind.RangeOpen
						|| canvas.GetSource().GetKind() == TokenKind.RangeVolume
						|| canvas.GetSource().GetKind() == TokenKind.Range)
					{
						axisMinimum = dataMinimum - (dataMaximum - dataMinimum) * 0.05;
						while (minimum < axisMinimum)
						{
							minimum = MathHelper.RoundTo(minimum, stepDigits);
							minimum += spanStep;
						}
						minimum -= spanStep;
					}
					else
					{
						while (minimum < axisMinimum)
						{
							minimum = MathHelper.RoundTo(minimum, stepDigits);
							minimum += spanStep;
						}
					}
					if (canvas.IsAutoMinimum() && canvas.IsAutoMaximum())
					{
						// Snaps minimum down to the largest multiple of the canvas major unit at
						// or below it, then reads it back from the canvas into both minimums.
						int unitDigits = MathHelper.GetDecimalDigits(majorUnit);
						double candidate = 0d;
						while (candidate <= minimum)
						{
							candidate = MathHelper.RoundTo(candidate, unitDigits);
							candidate += majorUnit;
						}
						canvas.SetMinimum(candidate - majorUnit);
						dataMinimum = canvas.GetMinimum();
						axisMinimum = canvas.GetMinimum();
					}
				}
				else
				{
					if (canvas.IsAutoMinimum() && canvas.IsAutoMaximum())
					{
						canvas.SetMinimum(0d);
						dataMinimum = canvas.GetMinimum();
					}
					axisMinimum = 0d;
				}
			}
			else if (roundedMaximum != roundedMinimum && dataMaximum < 0d && dataMinimum < 0d)
			{
				double span = dataMinimum - dataMaximum;
				double spanUnit;
				double spanBound;
				DecomposeMantissa(span, out spanUnit, out spanBound);
				if (dataMinimum / span >= 5d)
				{
					axisMaximum = dataMaximum - spanBound / 2d;
					axisMinimum = dataMaximum + spanBound;
					double spanStep = Math.Abs(spanUnit);
					int stepDigits = MathHelper.GetDecimalDigits(spanStep);
					double maximum = 0d;
					while (maximum > axisMaximum)
					{
						maximum = MathHelper.RoundTo(maximum, stepDigits);
						maximum -= spanStep;
					}
					if (canvas.IsAutoMaximum() && canvas.IsAutoMinimum())
					{
						int unitDigits = MathHelper.GetDecimalDigits(majorUnit);
						double candidate = 0d;
						// Mirror: this gives the smallest multiple of the major unit at or above
						// maximum, and writes it to the canvas.
						while (candidate >= maximum)
						{
							candidate = MathHelper.RoundTo(candidate, unitDigits);
							candidate -= majorUnit;
						}
						canvas.SetMaximum(candidate + majorUnit);
						dataMaximum = canvas.GetMaximum();
						axisMaximum = canvas.GetMaximum();
					}
				}
				else
				{
					if (canvas.IsAutoMaximum() && canvas.IsAutoMinimum())
					{
						canvas.SetMaximum(0d);
						dataMaximum = canvas.GetMaximum();
					}
					axisMaximum = 0d;
				}
			}
			// Same boundsState rules as the automatic unit path, but without the flat-data cases.
			if (canvas.IsAutoMaximum() && canvas.IsAutoMinimum())
			{
				boundsState = 3;
				if (dataMinimum == 0d)
				{
					canvas.SetMinimum(0d);
					boundsState = 2;
					axisMinimum = 0d;
				}
				if (dataMaximum == 0d)
				{
					canvas.SetMaximum(0d);
					boundsState = 1;
					axisMaximum = 0d;
				}
			}
			else if (!canvas.IsAutoMaximum() && canvas.IsAutoMinimum())
			{
				boundsState = 1;
				axisMaximum = canvas.GetMaximum();
				dataMaximum = canvas.GetMaximum();
			}
			else if (canvas.IsAutoMaximum() && !canvas.IsAutoMinimum())
			{
				boundsState = 2;
				axisMinimum = canvas.GetMinimum();
				dataMinimum = canvas.GetMinimum();
			}
			else
			{
				boundsState = 2;
				axisMinimum = canvas.GetMinimum();
				axisMaximum = canvas.GetMaximum();
				dataMinimum = canvas.GetMinimum();
				dataMaximum = canvas.GetMaximum();
			}
		}
	}

	/// <summary>
	/// Returns true when the area reports itself numeric, or when its kind is a digit, a sign or a
	/// decimal separator.
	/// </summary>
	private static bool IsNumericStart(PlotArea2 area)
	{
		if (area.IsNumeric())
		{
			return true;
		}
		return area.GetKind() == TokenKind.Digit
			|| area.GetKind() == TokenKind.Sign
			|| area.GetKind() == TokenKind.DecimalSeparator;
	}
}
