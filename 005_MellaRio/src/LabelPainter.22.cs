/*
 * Draws the major and minor gridlines for one chart axis inside a rectangle. It first works out
 * the line direction, the pixel length the axis spans and a pixels-per-unit scale. It then walks
 * axis values from the minimum to the maximum and turns each one into an offset from the edge of
 * the bounds; a reversed axis measures from the opposite edge. Major lines are drawn first. Minor
 * lines follow: on log scales they are placed decade by decade, and otherwise by stepping the
 * minor unit and skipping positions that fall on a visible major line.
 */
using System;
using System.Drawing;

internal partial struct LabelPainter
{
	internal static void DrawGrid(RenderContext context, ChartCanvas canvas, Rectangle bounds, bool isBarChart, ChartSeries series)
	{
		if (MathHelper.IsEmpty(bounds))
		{
			return;
		}
		if (!canvas.GetMajorGridlines().IsVisible() && !canvas.GetMinorGridlines().IsVisible())
		{
			return;
		}

		CellValueType axisType = canvas.GetAxisType();
		bool categoryAxis = axisType == CellValueType.Category || axisType == CellValueType.Series;
		// The lines run horizontally for a bar chart's category axis and for a non-bar chart's
		// value axis; every other case gets vertical lines.
		bool horizontal = isBarChart == categoryAxis;

		int length;
		if (isBarChart)
		{
			length = categoryAxis ? bounds.Height : bounds.Width;
		}
		else
		{
			length = categoryAxis ? bounds.Width : bounds.Height;
		}

		double scale = 0d;
		bool isDateAxis = canvas.GetCategoryType() == DateField.Date && categoryAxis;
		double axisMax = canvas.IsLogScale() ? canvas.ToLogScale(canvas.GetMaximum()) : canvas.GetMaximum();
		double majorUnit = canvas.IsLogScale() ? canvas.ToLogScale(canvas.GetMajorUnit()) : canvas.GetMajorUnit();
		// For a non-XY series on a category or series axis, the range is treated as whole category
		// slots rather than as a continuous numeric span.
		bool stepsByCategory = !series.IsXYSeries() && categoryAxis;

		double axisMin;
		if (stepsByCategory)
		{
			double upper = (int)canvas.GetMaximum();
			axisMin = (int)canvas.GetMinimum();
			int count;
			if (isDateAxis)
			{
				if (canvas.GetAxis().GetCrossAxis().CrossesBetween() || canvas.GetAxis().IsBetweenCategories())
				{
					count = CountDateUnits(canvas.GetBaseUnit(), (int)upper, (int)axisMin, canvas.GetAxis().GetDateSystem()) + 1;
					axisMax = AddDateUnits(canvas.GetBaseUnit(), canvas.GetMajorUnitScale(), 1, (int)axisMax, canvas.GetAxis().GetDateSystem());
				}
				else
				{
					count = CountDateUnits(canvas.GetBaseUnit(), (int)upper, (int)axisMin, canvas.GetAxis().GetDateSystem());
					if (count == 0)
					{
						count = 1;
					}
				}
			}
			else if (canvas.GetAxis().GetCrossAxis().CrossesBetween() || canvas.GetAxis().IsBetweenCategories())
			{
				count = (int)upper - (int)axisMin + 1;
				axisMax++;
			}
			else
			{
				count = (int)upper - (int)axisMin;
				if (count == 0)
				{
					count = 1;
				}
			}
			// For example, a length of 400 px with count 5 gives 80 px per category.
			scale = (double)length / (double)count;
		}
		else
		{
			double upper = canvas.IsLogScale() ? canvas.ToLogScale(canvas.GetMaximum()) : canvas.GetMaximum();
			axisMin = canvas.IsLogScale() ? canvas.ToLogScale(canvas.GetMinimum()) : canvas.GetMinimum();
			scale = length / (upper - axisMin);
		}

		// Requiring a positive unit keeps the loop moving: on the additive paths, a zero unit
		// would never advance value.
		if (canvas.GetMajorGridlines().IsVisible() && majorUnit > 0d)
		{
			double value = axisMin;
			while (value <= axisMax)
			{
				double offset;
				if (isDateAxis)
				{
					int units = CountDateUnits(canvas.GetBaseUnit(), (int)value, (int)axisMin, canvas.GetAxis().GetDateSystem());
					offset = scale * units;
				}
				else
				{
					// For example, with min 0, scale 2 and value 10 the offset is 20, so a
					// horizontal line sits at Bottom - 20, or at Y + 20 when the axis is reversed.
					offset = scale * (value - axisMin);
				}

				// When the axis has a line of its own, no gridline is drawn at either end, so the
				// two do not overlap.
				bool onAxisLine = canvas.GetAxis().GetFormat().GetLine().HasLine() && (value == axisMin || value == axisMax);
				if (!onAxisLine)
				{
					if (horizontal)
					{
						float lineY = canvas.IsReversed() ? (float)(bounds.Y + offset) : (float)(bounds.Bottom - offset);
						canvas.GetMajorGridlines().DrawLine((float)bounds.X, lineY, (float)bounds.Right, lineY);
					}
					else
					{
						float lineX = canvas.IsReversed() ? (float)(bounds.Right - offset) : (float)(bounds.X + offset);
						canvas.GetMajorGridlines().DrawLine(lineX, (float)bounds.Y, lineX, (float)bounds.Bottom);
					}
				}

				// Date axes step through calendar units, category axes step by majorUnit times the
				// step factor, and value axes add the unit directly.
				if (isDateAxis)
				{
					value = AddDateUnits(canvas.GetBaseUnit(), canvas.GetMajorUnitScale(), (int)majorUnit, (int)value, canvas.GetAxis().GetDateSystem());
				}
				else if (stepsByCategory)
				{
					value += majorUnit * canvas.GetStepFactor();
				}
				else
				{
					value = MathHelper.Add(value, majorUnit);
				}
			}
		}

		if (canvas.IsLogScale())
		{
			double minorUnit = canvas.GetMinorUnit();
			int exponent = MathHelper.Normalize(minorUnit);
			double step = canvas.IsLogScale() ? canvas.ToLogScale(minorUnit) : minorUnit;
			if (!canvas.GetMinorGridlines().IsVisible() || !(minorUnit > 0d) || !(step > 0d))
			{
				return;
			}
			// Each outer step covers one log-space interval. The loop bound is extended by one
			// step so the last partial interval still gets ticks. For each interval, factors 1
			// through 10 give factor^exponent * 10^decade, which is mapped back to log space.
			// Factor 1 is drawn only in the first interval, and ticks beyond axisMax are dropped.
			for (double decade = axisMin; decade <= axisMax + step; decade = MathHelper.Add(decade, step))
			{
				for (int factor = 1; factor <= 10; factor++)
				{
					double tick = Math.Pow((double)factor, (double)exponent) * Math.Pow(10d, decade);
					tick = canvas.ToLogScale(tick);
					if ((factor != 1 || decade == axisMin) && tick <= axisMax)
					{
						double offset = scale * (tick - axisMin);
						if (horizontal)
						{
							float lineY = canvas.IsReversed() ? (float)(bounds.Y + offset) : (float)(bounds.Bottom - offset);
							canvas.GetMinorGridlines().DrawLine((float)bounds.X, lineY, (float)bounds.Right, lineY);
						}
						else
						{
							float lineX = canvas.IsReversed() ? (float)(bounds.Right - offset) : (float)(bounds.X + offset);
							canvas.GetMinorGridlines().DrawLine(lineX, (float)bounds.Y, lineX, (float)bounds.Bottom);
						}
					}
				}
			}
		}
		else
		{
			double minorUnit = canvas.GetMinorUnit();
			if (!canvas.GetMinorGridlines().IsVisible() || !(minorUnit > 0d))
			{
				return;
			}
			// This is the number of base date units in one major step from axisMin. For example, a
			// major step of 3 months counted in months gives 3, so a minor line at unit 6 (6 % 3
			// == 0) is skipped as a major position.
			int unitsPerMajor = 0;
			if (isDateAxis)
			{
				int majorEnd = AddDateUnits(canvas.GetBaseUnit(), canvas.GetMajorUnitScale(), (int)majorUnit, (int)axisMin, canvas.GetAxis().GetDateSystem());
				unitsPerMajor = CountDateUnits(canvas.GetBaseUnit(), majorEnd, (int)axisMin, canvas.GetAxis().GetDateSystem());
			}

			double value = axisMin;
			while (value <= axisMax)
			{
				bool onMajorLine = false;
				double offset;
				if (isDateAxis)
				{
					int units = CountDateUnits(canvas.GetBaseUnit(), (int)value, (int)axisMin, canvas.GetAxis().GetDateSystem());
					offset = scale * units;
					if (unitsPerMajor != 0 && units % unitsPerMajor == 0 && canvas.GetMajorGridlines().IsVisible())
					{
						onMajorLine = true;
					}
				}
				else
				{
					offset = scale * (value - axisMin);
					// A value whose distance from axisMin is a multiple of majorUnit coincides
					// with a major line, so it is skipped only while the major lines are visible.
					if (MathHelper.Normalize(value, axisMin) % majorUnit == 0d && canvas.GetMajorGridlines().IsVisible())
					{
						onMajorLine = true;
					}
				}

				bool onAxisLine = canvas.GetAxis().GetFormat().GetLine().IsVisible() && (value == axisMin || value == axisMax);
				if (!onAxisLine && !onMajorLine)
				{
					if (horizontal)
					{
						float lineY = canvas.IsReversed() ? (float)(bounds.Y + offset) : (float)(bounds.Bottom - offset);
						canvas.GetMinorGridlines().DrawLine((float)bounds.X, lineY, (float)bounds.Right, lineY);
					}
					else
					{
						float lineX = canvas.IsReversed() ? (float)(bounds.Right - offset) : (float)(bounds.X + offset);
						canvas.GetMinorGridlines().DrawLine(lineX, (float)bounds.Y, lineX, (float)bounds.Bottom);
					}
				}

				// Minor steps use the minor unit scale on date axes and the same step-factor rule
				// as the major pass on category axes.
				if (isDateAxis)
				{
					value = AddDateUnits(canvas.GetBaseUnit(), canvas.GetMinorUnitScale(), (int)minorUnit, (int)value, canvas.GetAxis().GetDateSystem());
				}
				else if (stepsByCategory)
				{
					value += minorUnit * canvas.GetStepFactor();
				}
				else
				{
					value = MathHelper.Add(value, minorUnit);
				}
			}
		}
	}
}
