/*
 * Computes the axis minimum, maximum and major unit from a data range, writes them back through
 * ref parameters, and, when both scale bounds are automatic, also stores the chosen bound on the
 * scale. SolveAxisRange takes one of two paths. If the scale's major unit is automatic, it derives
 * the unit from NormalizeMantissa and may pass the result to ComputeNiceTicks. Otherwise it keeps
 * the scale's unit and only snaps the bounds to multiples of it. Both paths treat all-positive,
 * all-negative and zero-crossing data separately, then set fixedBounds from which bounds are
 * automatic. IsOperandStart is an independent predicate on a chart's mark and kind.
 */
using System;

internal partial struct AxisLabelLayout
{
	/// <summary>
	/// dataMin and dataMax are replaced by the scale's fixed bounds when those are set. fixedBounds
	/// ends as 3 when both bounds are automatic and neither end is zero, 2 when the minimum is
	/// pinned or both are fixed, and 1 when the maximum is pinned.
	/// </summary>
	private static void SolveAxisRange(ref double axisMax, ref double axisMin, ref double dataMin, ref double dataMax, ref double majorUnit, ref int fixedBounds, AxisScale scale, bool checkChartKind, double maxLimit, double minLimit, bool firstOption, bool secondOption)
	{
		// The rounded copies only test whether the range collapses to a single value; later
		// arithmetic uses the unrounded data.
		double roundedMax = ShapeGeometry2.RoundToPrecision(dataMax, ShapeGeometry2.CountDecimalDigits(dataMax));
		double roundedMin = ShapeGeometry2.RoundToPrecision(dataMin, ShapeGeometry2.CountDecimalDigits(dataMin));
		if (scale.IsAutoMajorUnit())
		{
			NormalizeMantissa(dataMin, out double minStep, out double minBound);
			NormalizeMantissa(dataMax, out double maxStep, out double maxBound);
			axisMin = dataMin < minBound ? dataMin : minBound;
			axisMax = dataMax > maxBound ? dataMax : maxBound;
			// The larger of the two step magnitudes is only a starting unit; the sign-specific
			// branches below replace it.
			majorUnit = System.Math.Abs(maxStep) > System.Math.Abs(minStep) ? System.Math.Abs(maxStep) : System.Math.Abs(minStep);
			double range = ShapeGeometry2.SubtractRounded(dataMax, dataMin);
			int rangeDigits = ShapeGeometry2.CountDecimalDigits(range);
			// Spans whose digit count reaches 15 enter this branch only if range times
			// 10^(digits-1) exceeds 2.
			if (roundedMax != roundedMin && dataMax > 0.0 && dataMin > 0.0 && (rangeDigits < 15 || range * System.Math.Pow(10.0, rangeDigits - 1) > 2.0))
			{
				double span = ShapeGeometry2.SubtractRounded(dataMax, dataMin);
				NormalizeMantissa(span, out double step, out double padding);
				// A ratio of at least 5 means the data sit far from zero relative to their spread.
				// For example, 100..110 gives 100/10 = 10, so the axis is not started at zero.
				// Data of 2..10 give 0.25 and fall to the zero minimum below.
				if (dataMin / span >= 5.0)
				{
					axisMin = dataMin - padding / 2.0;
					axisMax = dataMin + padding;
					majorUnit = System.Math.Abs(step);
					double low = dataMin - majorUnit;
					double high = dataMax + majorUnit;
					// This counts the steps across the data widened by one unit on each side. With
					// 100..110 and unit 1, (111-99)/1 = 12 exceeds 10, so the unit is rounded up.
					int tickCount = (int)(ShapeGeometry2.SubtractRounded(high, low) / majorUnit);
					if (tickCount > 10)
					{
						RoundUpToNiceStep(ref majorUnit);
					}
					int digits = ShapeGeometry2.CountDecimalDigits(majorUnit);
					double minimum = 0.0;
					TokenKind kind = scale.GetChart().GetKind();
					if (kind == TokenKind.DOWN_ARROW || kind == TokenKind.UP_ARROW || kind == TokenKind.RIGHT_ARROW || kind == TokenKind.LEFT_ARROW || kind == TokenKind.LEFT_RIGHT_ARROW || kind == TokenKind.LEFT_CURLY_BRACKET)
					{
						double lowerEdge = dataMin - (dataMax - dataMin) * 0.05;
						// The loop walks up from zero in unit steps, re-rounding to the unit's
						// digits to limit drift, until it reaches a point 5% of the range below
						// dataMin. The minimum then steps back one unit.
						while (minimum < lowerEdge)
						{
							minimum = ShapeGeometry2.RoundToPrecision(minimum, digits);
							minimum += majorUnit;
						}
						minimum -= majorUnit;
					}
					else
					{
						// This equals dataMin minus half the range, floored to a multiple of the
						// unit. For 100..110 with unit 2, (300-110)/4 = 47.5 floors to 47, giving
						// 94.
						minimum = ShapeGeometry2.RoundToPrecision(System.Math.Floor((3.0 * dataMin - dataMax) / (2.0 * majorUnit)) * majorUnit, digits);
					}
					if (scale.IsAutoMinimum() && scale.IsAutoMaximum())
					{
						AnchorMode2 mode = scale.GetAnchorMode();
						if (mode == AnchorMode2.Default || mode == AnchorMode2.Custom)
						{
							// Raises the minimum toward minLimit while the gap exceeds one unit,
							// stopping if the minimum reaches exactly zero.
							while (ShapeGeometry2.SubtractRounded(minLimit, minimum) > majorUnit && minimum != 0.0)
							{
								minimum += majorUnit;
							}
						}
						scale.SetMinimum(minimum);
						axisMin = minimum;
					}
				}
				else
				{
					if (scale.IsAutoMinimum() && scale.IsAutoMaximum())
					{
						scale.SetMinimum(0.0);
					}
					axisMin = 0.0;
				}
			}
			else if (roundedMax != roundedMin && dataMax < 0.0 && dataMin < 0.0)
			{
				// The span is negative here, so dataMin/span is a positive ratio. For -110..-100
				// the span is -10 and the ratio is 11.
				double span = dataMin - dataMax;
				NormalizeMantissa(span, out double step, out double padding);
				if (dataMin / span >= 5.0)
				{
					axisMax = dataMax - padding / 2.0;
					axisMin = dataMax + padding;
					majorUnit = System.Math.Abs(step);
					if ((dataMax - dataMin) / majorUnit >= 8.0)
					{
						RoundUpToNiceStep(ref majorUnit);
					}
					int digits = ShapeGeometry2.CountDecimalDigits(majorUnit);
					double maximum = 0.0;
					// The loop walks down from zero until three units below the candidate no
					// longer exceeds dataMax.
					while (maximum - 3.0 * majorUnit > dataMax)
					{
						maximum = ShapeGeometry2.RoundToPrecision(maximum, digits);
						maximum -= majorUnit;
					}
					if (scale.IsAutoMaximum() && scale.IsAutoMinimum())
					{
						AnchorMode2 mode = scale.GetAnchorMode();
						if (mode == AnchorMode2.Default || mode == AnchorMode2.Custom)
						{
							while (ShapeGeometry2.SubtractRounded(maximum, maxLimit) > majorUnit && maximum != 0.0)
							{
								maximum -= majorUnit;
							}
						}
						scale.SetMaximum(maximum);
						axisMax = maximum;
					}
				}
				else
				{
					if (scale.IsAutoMaximum() && scale.IsAutoMinimum())
					{
						scale.SetMaximum(0.0);
					}
					axisMax = 0.0;
				}
			}
			else if (roundedMax != roundedMin && dataMax > 0.0 && dataMin < 0.0)
			{
				double span = dataMax - dataMin;
				NormalizeMantissa(span, out double step, out double _);
				// For zero-crossing data, only the unit is chosen here; the bounds come from the
				// flags below or from ComputeNiceTicks.
				majorUnit = System.Math.Abs(step);
				if ((dataMax - dataMin) / majorUnit > 8.5)
				{
					RoundUpToNiceStep(ref majorUnit);
				}
			}
			if (scale.IsAutoMaximum() && scale.IsAutoMinimum())
			{
				fixedBounds = 3;
				// Equal positive data are anchored at zero below, and equal negative data at zero
				// above.
				if (dataMin == 0.0 || (dataMax == dataMin && dataMax > 0.0))
				{
					scale.SetMinimum(0.0);
					fixedBounds = 2;
					axisMin = 0.0;
				}
				if (dataMax == 0.0 || (dataMax == dataMin && dataMax < 0.0))
				{
					scale.SetMaximum(0.0);
					fixedBounds = 1;
					axisMax = 0.0;
				}
			}
			else if (!scale.IsAutoMaximum() && scale.IsAutoMinimum())
			{
				fixedBounds = 1;
				axisMax = scale.GetMaximum();
				dataMax = scale.GetMaximum();
			}
			else if (scale.IsAutoMaximum() && !scale.IsAutoMinimum())
			{
				fixedBounds = 2;
				axisMin = scale.GetMinimum();
				dataMin = scale.GetMinimum();
			}
			else
			{
				fixedBounds = 2;
				axisMin = scale.GetMinimum();
				axisMax = scale.GetMaximum();
				dataMin = scale.GetMinimum();
				dataMax = scale.GetMaximum();
				double span = ShapeGeometry2.SubtractRounded(dataMax, dataMin);
				// With both bounds fixed, the unit comes from the fixed span, and the step's sign
				// is kept rather than taken as absolute.
				NormalizeMantissa(span, out double step, out double _);
				majorUnit = step;
			}
			if (!checkChartKind || IsLineEndCharacter(scale.GetChart().GetKind()))
			{
				// axisMin and axisMax pass by value, so only majorUnit can change here.
				ComputeNiceTicks(scale, axisMin, axisMax, ref majorUnit, fixedBounds, maxLimit, minLimit, firstOption, secondOption);
			}
			return;
		}
		// The non-automatic path keeps the scale's major unit, and the bounds start as the raw
		// data.
		majorUnit = scale.GetMajorUnit();
		axisMin = dataMin;
		axisMax = dataMax;
		if (roundedMax != roundedMin && dataMax > 0.0 && dataMin > 0.0)
		{
			double span = dataMax - dataMin;
			NormalizeMantissa(span, out double step, out double padding);
			if (dataMin / span >= 5.0)
			{
				axisMin = dataMin - padding / 2.0;
				axisMax = dataMin + padding;
				double dataStep = System.Math.Abs(step);
				int digits = ShapeGeometry2.CountDecimalDigits(dataStep);
				double lowerEdge = 0.0;
				TokenKind kind = scale.GetChart().GetKind();
				if (kind == TokenKind.DOWN_ARROW || kind == TokenKind.UP_ARROW || kind == TokenKind.RIGHT_ARROW || kind == TokenKind.LEFT_ARROW || kind == TokenKind.LEFT_RIGHT_ARROW || kind == TokenKind.LEFT_CURLY_BRACKET)
				{
					axisMin = dataMin - (dataMax - dataMin) * 0.05;
					while (lowerEdge < axisMin)
					{
						lowerEdge = ShapeGeometry2.RoundToPrecision(lowerEdge, digits);
						lowerEdge += dataStep;
					}
					lowerEdge -= dataStep;
				}
				else
				{
					// For these kinds there is no step back, so lowerEdge is the first multiple of
					// dataStep at or above axisMin.
					while (lowerEdge < axisMin)
					{
						lowerEdge = ShapeGeometry2.RoundToPrecision(lowerEdge, digits);
						lowerEdge += dataStep;
					}
				}
				if (scale.IsAutoMinimum() && scale.IsAutoMaximum())
				{
					digits = ShapeGeometry2.CountDecimalDigits(majorUnit);
					double minimum = 0.0;
					// This snaps to the scale's own unit: with lowerEdge 95 and unit 10, the loop
					// stops at 100 and the minimum is set to 90. dataMin is updated so the zero
					// test below sees it.
					while (minimum <= lowerEdge)
					{
						minimum = ShapeGeometry2.RoundToPrecision(minimum, digits);
						minimum += majorUnit;
					}
					scale.SetMinimum(minimum - majorUnit);
					dataMin = scale.GetMinimum();
					axisMin = scale.GetMinimum();
				}
			}
			else
			{
				if (scale.IsAutoMinimum() && scale.IsAutoMaximum())
				{
					scale.SetMinimum(0.0);
					dataMin = scale.GetMinimum();
				}
				axisMin = 0.0;
			}
		}
		else if (roundedMax != roundedMin && dataMax < 0.0 && dataMin < 0.0)
		{
			double span = dataMin - dataMax;
			NormalizeMantissa(span, out double step, out double padding);
			if (dataMin / span >= 5.0)
			{
				axisMax = dataMax - padding / 2.0;
				axisMin = dataMax + padding;
				double dataStep = System.Math.Abs(step);
				int digits = ShapeGeometry2.CountDecimalDigits(dataStep);
				double upperEdge = 0.0;
				// Mirrors the positive case, walking down from zero to the first multiple at or
				// below axisMax.
				while (upperEdge > axisMax)
				{
					upperEdge = ShapeGeometry2.RoundToPrecision(upperEdge, digits);
					upperEdge -= dataStep;
				}
				if (scale.IsAutoMaximum() && scale.IsAutoMinimum())
				{
					digits = ShapeGeometry2.CountDecimalDigits(majorUnit);
					double maximum = 0.0;
					// With upperEdge -95 and unit 10, the loop stops at -100, so the maximum
					// becomes -90.
					while (maximum >= upperEdge)
					{
						maximum = ShapeGeometry2.RoundToPrecision(maximum, digits);
						maximum -= majorUnit;
					}
					scale.SetMaximum(maximum + majorUnit);
					dataMax = scale.GetMaximum();
					axisMax = scale.GetMaximum();
				}
			}
			else
			{
				if (scale.IsAutoMaximum() && scale.IsAutoMinimum())
				{
					scale.SetMaximum(0.0);
					dataMax = scale.GetMaximum();
				}
				axisMax = 0.0;
			}
		}
		// Unlike the automatic-unit path, equal data values get no zero anchoring here.
		if (scale.IsAutoMaximum() && scale.IsAutoMinimum())
		{
			fixedBounds = 3;
			if (dataMin == 0.0)
			{
				scale.SetMinimum(0.0);
				fixedBounds = 2;
				axisMin = 0.0;
			}
			if (dataMax == 0.0)
			{
				scale.SetMaximum(0.0);
				fixedBounds = 1;
				axisMax = 0.0;
			}
		}
		else if (!scale.IsAutoMaximum() && scale.IsAutoMinimum())
		{
			fixedBounds = 1;
			axisMax = scale.GetMaximum();
			dataMax = scale.GetMaximum();
		}
		else if (scale.IsAutoMaximum() && !scale.IsAutoMinimum())
		{
			fixedBounds = 2;
			axisMin = scale.GetMinimum();
			dataMin = scale.GetMinimum();
		}
		else
		{
			fixedBounds = 2;
			axisMin = scale.GetMinimum();
			axisMax = scale.GetMaximum();
			dataMin = scale.GetMinimum();
			dataMax = scale.GetMaximum();
		}
	}

	/// <summary>
	/// Returns true when the chart is marked or its kind is any of the three listed kinds.
	/// </summary>
	private static bool IsOperandStart(ChartModel chart)
	{
		if (!chart.IsMarked() && chart.GetKind() != TokenKind.DIVISION_LINE && chart.GetKind() != TokenKind.VERTICAL_LINE_FOLLOWING_CHAR && chart.GetKind() != TokenKind.VERTICAL_LINE)
		{
			return false;
		}
		return true;
	}
}
