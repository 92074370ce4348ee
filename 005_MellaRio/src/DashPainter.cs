/*
 * Draws an axis's major and minor grid lines inside a plot rectangle. PaintTicks chooses the line
 * direction and the pixel length, then builds a value range and a pixels-per-unit scale for a
 * category, date, numeric or logarithmic axis. It then steps through that range and draws a line
 * at each major and minor position. DrawGridLine turns each offset into a segment that spans the
 * full width or height. Date positions are advanced with AddDateUnits and measured with
 * CalculateDateDifference, and both calls honour the chart's 1904 date setting.
 */
using System;
using System.Drawing;

internal partial struct DashPainter
{
	internal static void PaintTicks(RenderContext context, ValueAxis axis, Rectangle bounds, bool isRotated, DataSeries series)
	{
		if (MathUtil.IsEmpty(bounds))
		{
			return;
		}
		if (!axis.MajorGridLine().IsVisible() && !axis.MinorGridLine().IsVisible())
		{
			return;
		}
		bool isCategoryAxis = axis.Kind() == CellKind4.Category || axis.Kind() == CellKind4.Date;
		// Lines run horizontally when rotation matches the axis kind: either an unrotated value
		// axis or a rotated category axis.
		bool horizontal = isRotated == isCategoryAxis;
		int length;
		// The length is the rectangle side that the axis runs along, and it is divided among the
		// units to get the scale.
		if (isRotated)
		{
			length = isCategoryAxis ? bounds.Height : bounds.Width;
		}
		else
		{
			length = isCategoryAxis ? bounds.Width : bounds.Height;
		}
		bool isTimeScale = axis.CategoryType() == Orientation3.TimeScale && isCategoryAxis;
		double endValue = axis.IsLogScale() ? MathUtil.ToLog(axis.MaxValue()) : axis.MaxValue();
		double majorStep = axis.IsLogScale() ? MathUtil.ToLog(axis.MajorUnit()) : axis.MajorUnit();
		double maxValue;
		double minValue;
		double scale;
		if (!series.IsScatter() && isCategoryAxis)
		{
			// Category and date positions are truncated to whole indices or serial days.
			maxValue = (int)axis.MaxValue();
			minValue = (int)axis.MinValue();
			bool betweenCategories = axis.Chart().PrimaryGroup().IsBarType() || axis.Chart().IsCrossBetween();
			int unitCount;
			if (isTimeScale)
			{
				if (betweenCategories)
				{
					// When bars sit between tick marks, one extra unit gives the last category its
					// own slot. The end value is also pushed one base unit past the maximum, so a
					// boundary line is drawn after it.
					unitCount = CalculateDateDifference(axis.BaseUnit(), (int)maxValue, (int)minValue, axis.Chart().IsDate1904()) + 1;
					endValue = AddDateUnits(axis.BaseUnit(), axis.MajorUnitScale(), 1, (int)endValue, axis.Chart().IsDate1904());
				}
				else
				{
					unitCount = CalculateDateDifference(axis.BaseUnit(), (int)maxValue, (int)minValue, axis.Chart().IsDate1904());
					// A min equal to max would otherwise make the scale divide by zero.
					if (unitCount == 0)
					{
						unitCount = 1;
					}
				}
			}
			else if (betweenCategories)
			{
				// For example, min 1 and max 5 give 5 slots between categories but 4 intervals
				// otherwise. With a length of 400 the scale is then 80 or 100 pixels per unit.
				unitCount = (int)maxValue - (int)minValue + 1;
				endValue++;
			}
			else
			{
				unitCount = (int)maxValue - (int)minValue;
				if (unitCount == 0)
				{
					unitCount = 1;
				}
			}
			scale = (double)length / (double)unitCount;
		}
		else
		{
			maxValue = axis.IsLogScale() ? MathUtil.ToLog(axis.MaxValue()) : axis.MaxValue();
			minValue = axis.IsLogScale() ? MathUtil.ToLog(axis.MinValue()) : axis.MinValue();
			// For example, a range of 0 to 100 over 200 pixels gives 2 pixels per unit.
			scale = length / (maxValue - minValue);
		}

		// Requiring a positive step keeps the loop below from running forever.
		if (axis.MajorGridLine().IsVisible() && majorStep > 0d)
		{
			double majorValue = minValue;
			while (majorValue <= endValue)
			{
				double majorOffset;
				if (isTimeScale)
				{
					int majorUnits = CalculateDateDifference(axis.BaseUnit(), (int)majorValue, (int)minValue, axis.Chart().IsDate1904());
					majorOffset = scale * majorUnits;
				}
				else
				{
					majorOffset = scale * (majorValue - minValue);
				}
				// Neither end of the range gets a line while the plot area border is visible.
				bool onPlotBorder = axis.Chart().PlotArea().Border().IsVisible() && (majorValue == minValue || majorValue == endValue);
				if (!onPlotBorder)
				{
					DrawGridLine(context, axis, bounds, majorOffset, horizontal, false);
				}
				if (isTimeScale)
				{
					majorValue = AddDateUnits(axis.BaseUnit(), axis.MajorUnitScale(), (int)majorStep, (int)majorValue, axis.Chart().IsDate1904());
				}
				else if (!series.IsScatter() && isCategoryAxis)
				{
					// Category positions advance by the major unit multiplied by the axis
					// UnitScale.
					majorValue += majorStep * axis.UnitScale();
				}
				else
				{
					majorValue = MathUtil.AddStep(majorValue, majorStep);
				}
			}
		}

		if (axis.IsLogScale())
		{
			double minorUnit = axis.MinorUnit();
			// The rounded minor unit is used as the exponent applied to each multiplier.
			int minorExponent = MathUtil.RoundToInt(minorUnit);
			double logStep = axis.IsLogScale() ? MathUtil.ToLog(minorUnit) : minorUnit;
			if (!axis.MinorGridLine().IsVisible() || !(minorUnit > 0d) || !(logStep > 0d))
			{
				return;
			}
			// The limit is widened by one step so the multiples inside the last decade are still
			// tried; each one is checked against the end value.
			for (double decade = minValue; decade <= endValue + logStep; decade = MathUtil.AddStep(decade, logStep))
			{
				for (int multiplier = 1; multiplier <= 10; multiplier++)
				{
					double logValue = Math.Pow((double)multiplier, (double)minorExponent) * Math.Pow(10d, decade);
					logValue = MathUtil.ToLog(logValue);
					// Multiplier 1 is skipped after the first decade.
					if (multiplier == 1 && decade != minValue)
					{
						continue;
					}
					if (logValue <= endValue)
					{
						double logOffset = scale * (logValue - minValue);
						DrawGridLine(context, axis, bounds, logOffset, horizontal, true);
					}
				}
			}
			return;
		}

		double minorStep = axis.MinorUnit();
		if (!axis.MinorGridLine().IsVisible() || !(minorStep > 0d))
		{
			return;
		}
		int minorsPerMajor = 0;
		if (isTimeScale)
		{
			// This counts the base units from the minimum to the first major tick. Minor positions
			// that fall on a multiple of it coincide with major lines.
			int firstMajor = AddDateUnits(axis.BaseUnit(), axis.MajorUnitScale(), (int)majorStep, (int)minValue, axis.Chart().IsDate1904());
			minorsPerMajor = CalculateDateDifference(axis.BaseUnit(), firstMajor, (int)minValue, axis.Chart().IsDate1904());
		}
		double minorValue = minValue;
		while (minorValue <= endValue)
		{
			bool skipMinor = false;
			double minorOffset;
			if (isTimeScale)
			{
				int unitsFromMin = CalculateDateDifference(axis.BaseUnit(), (int)minorValue, (int)minValue, axis.Chart().IsDate1904());
				minorOffset = scale * unitsFromMin;
				if (minorsPerMajor != 0 && unitsFromMin % minorsPerMajor == 0 && axis.MajorGridLine().IsVisible())
				{
					skipMinor = true;
				}
			}
			else
			{
				minorOffset = scale * (minorValue - minValue);
				// For example, with a major step of 10 and a minor step of 2, the minors at 10 and
				// 20 are skipped while major lines are visible.
				if (MathUtil.Subtract(minorValue, minValue) % majorStep == 0d && axis.MajorGridLine().IsVisible())
				{
					skipMinor = true;
				}
			}
			bool onPlotBorder = axis.Chart().PlotArea().Border().IsVisible() && (minorValue == minValue || minorValue == endValue);
			if (!onPlotBorder && !skipMinor)
			{
				DrawGridLine(context, axis, bounds, minorOffset, horizontal, true);
			}
			if (isTimeScale)
			{
				minorValue = AddDateUnits(axis.BaseUnit(), axis.MinorUnitScale(), (int)minorStep, (int)minorValue, axis.Chart().IsDate1904());
			}
			else if (!series.IsScatter() && isCategoryAxis)
			{
				minorValue += minorStep * axis.UnitScale();
			}
			else
			{
				minorValue = MathUtil.AddStep(minorValue, minorStep);
			}
		}
	}

	private static void DrawGridLine(RenderContext context, ValueAxis axis, Rectangle bounds, double offset, bool horizontal, bool minor)
	{
		if (horizontal)
		{
			// The offset is measured up from the bottom edge, or down from the top edge when the
			// axis is reversed.
			float y = axis.IsReversed() ? (float)(bounds.Y + offset) : (float)(bounds.Bottom - offset);
			StrokeDrawer.DrawLineSegment(context, bounds.X, y, bounds.Right, y, minor ? axis.MinorGridLine() : axis.MajorGridLine());
		}
		else
		{
			// The offset is measured right from the left edge, or left from the right edge when
			// the axis is reversed.
			float x = axis.IsReversed() ? (float)(bounds.Right - offset) : (float)(bounds.X + offset);
			StrokeDrawer.DrawLineSegment(context, x, bounds.Y, x, bounds.Bottom, minor ? axis.MinorGridLine() : axis.MajorGridLine());
		}
	}
}
