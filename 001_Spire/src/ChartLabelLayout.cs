/*
 * Draws the major and minor gridlines of one chart axis inside a rectangle. The method first works
 * out how many pixels one axis unit spans. It then walks values from the lower bound up to the
 * maximum, converting each to a pixel offset and drawing a line. This happens in major steps
 * first, then in minor steps. Category axes (not XY and placed top or bottom) count whole
 * categories, date axes count calendar base units, and other axes use the linear or logarithmic
 * value range. The axis orientation and its reversal decide which edge the offsets are measured
 * from.
 */
using System;
using System.Drawing;

internal partial struct ChartLabelLayout
{
	internal static void DrawCellBorders(RenderContext3 context, AxisScale2 scale, Rectangle bounds, bool swapAxes, ChartSeries2 series)
	{
		if (MathHelper3.IsEmptyRect(bounds))
		{
			return;
		}
		if (!scale.GetMajorGridlines().IsVisible() && !scale.GetMinorGridlines().IsVisible())
		{
			return;
		}

		// A top or bottom axis normally draws vertical lines, and swapping the axes flips this, so
		// length is taken along the direction the offsets run.
		bool horizontalPosition = scale.GetPosition() == Weekday.Bottom || scale.GetPosition() == Weekday.Top;
		bool horizontalLines = swapAxes == horizontalPosition;
		int length = horizontalLines ? bounds.Height : bounds.Width;
		double unitLength = 0d;
		bool isDateAxis = scale.GetLabelPosition() == LabelPosition.Date && horizontalPosition;

		// Logarithmic axes do all of their offset arithmetic in log space, so the maximum and the
		// major unit are converted here.
		double maximum = scale.IsLogarithmic() ? scale.ToLogValue(scale.GetMaximum()) : scale.GetMaximum();
		double majorUnit = scale.IsLogarithmic() ? scale.ToLogValue(scale.GetMajorUnit()) : scale.GetMajorUnit();
		double upper;
		double lower;

		if (!series.IsXyChart() && horizontalPosition)
		{
			upper = (int)scale.GetMaximum();
			lower = (int)scale.GetMinimum();
			int count;
			// When categories sit between tick marks there is one extra slot, and the maximum is
			// raised so the closing line is drawn. Example: minimum 1, maximum 4, length 300.
			// Between gives count 4, lines at 1 to 5 and 75 px per unit. Otherwise the count is 3,
			// lines fall at 1 to 4, and each unit is 100 px.
			bool between = scale.GetAxis().GetChartGroup().IsBarType() || scale.GetAxis().IsCrossBetween();
			if (isDateAxis)
			{
				if (between)
				{
					count = CountDateUnits(scale.GetCalendar(), (int)upper, (int)lower, scale.GetAxis().GetBaseTimeUnit()) + 1;
					maximum = AddDateUnits(scale.GetCalendar(), scale.GetMajorTimeUnit(), 1, (int)maximum, scale.GetAxis().GetBaseTimeUnit());
				}
				else
				{
					count = CountDateUnits(scale.GetCalendar(), (int)upper, (int)lower, scale.GetAxis().GetBaseTimeUnit());
					// A single date or category would give a count of zero, so it is forced to 1
					// to keep the division below finite.
					if (count == 0)
					{
						count = 1;
					}
				}
			}
			else if (between)
			{
				count = (int)upper - (int)lower + 1;
				maximum++;
			}
			else
			{
				count = (int)upper - (int)lower;
				if (count == 0)
				{
					count = 1;
				}
			}
			unitLength = (double)length / (double)count;
		}
		else
		{
			upper = scale.IsLogarithmic() ? scale.ToLogValue(scale.GetMaximum()) : scale.GetMaximum();
			lower = scale.IsLogarithmic() ? scale.ToLogValue(scale.GetMinimum()) : scale.GetMinimum();
			unitLength = length / (upper - lower);
		}

		// A positive major unit is required, because the loop below only ends by stepping value
		// upward.
		if (scale.GetMajorGridlines().IsVisible() && majorUnit > 0d)
		{
			double value = lower;
			while (value <= maximum)
			{
				double offset;
				if (isDateAxis)
				{
					int units = CountDateUnits(scale.GetCalendar(), (int)value, (int)lower, scale.GetAxis().GetBaseTimeUnit());
					offset = unitLength * units;
				}
				else
				{
					offset = unitLength * (value - lower);
				}

				// When the offset truncates to zero pixels, an extra line is drawn along the top
				// edge of the bounds.
				if ((int)offset == 0)
				{
					scale.GetMajorGridlines().DrawLine((float)bounds.X, (float)(bounds.Y - offset), (float)bounds.Right, (float)(bounds.Y - offset));
				}

				// The first and last values are skipped when the owner's border has an outline, so
				// no gridline is drawn over the border.
				bool atEdge = scale.GetAxis().GetOwner().GetBorder().HasOutline() && (value == lower || value == maximum);
				if (!atEdge)
				{
					// Unreversed horizontal lines are measured up from the bottom and reversed
					// ones down from the top. Vertical lines are measured from the left, or from
					// the right when reversed.
					if (horizontalLines)
					{
						if (scale.IsReversed())
						{
							scale.GetMajorGridlines().DrawLine((float)bounds.X, (float)(bounds.Y + offset), (float)bounds.Right, (float)(bounds.Y + offset));
						}
						else
						{
							scale.GetMajorGridlines().DrawLine((float)bounds.X, (float)(bounds.Bottom - offset), (float)bounds.Right, (float)(bounds.Bottom - offset));
						}
					}
					else if (scale.IsReversed())
					{
						scale.GetMajorGridlines().DrawLine((float)(bounds.Right - offset), (float)bounds.Y, (float)(bounds.Right - offset), (float)bounds.Bottom);
					}
					else
					{
						scale.GetMajorGridlines().DrawLine((float)(bounds.X + offset), (float)bounds.Y, (float)(bounds.X + offset), (float)bounds.Bottom);
					}
				}

				// Date axes advance by calendar units, category axes by the major unit scaled by
				// the step factor, and value axes by a precise addition.
				if (isDateAxis)
				{
					value = AddDateUnits(scale.GetCalendar(), scale.GetMajorTimeUnit(), (int)majorUnit, (int)value, scale.GetAxis().GetBaseTimeUnit());
				}
				else if (!series.IsXyChart() && horizontalPosition)
				{
					value += majorUnit * scale.GetStepFactor();
				}
				else
				{
					value = MathHelper3.PreciseAdd(value, majorUnit);
				}
			}
		}

		if (scale.IsLogarithmic())
		{
			double logMinorUnit = scale.GetMinorUnit();
			int exponent = MathHelper3.RoundToInt(logMinorUnit);
			double minorStep = scale.ToLogValue(logMinorUnit);
			if (!scale.GetMinorGridlines().IsVisible() || !(logMinorUnit > 0d) || !(minorStep > 0d))
			{
				return;
			}

			// Each decade, stepped by minorStep from lower, yields ticks at multiplier^exponent ×
			// 10^decade. Multiplier 1 is kept only in the first decade. The bound maximum +
			// minorStep lets a partial last decade still emit ticks up to the maximum.
			for (double decade = lower; decade <= maximum + minorStep; decade = MathHelper3.PreciseAdd(decade, minorStep))
			{
				for (int multiplier = 1; multiplier <= 10; multiplier++)
				{
					double tick = Math.Pow((double)multiplier, (double)exponent) * Math.Pow(10d, decade);
					tick = scale.ToLogValue(tick);
					if (multiplier == 1 && decade != lower)
					{
						continue;
					}
					// Ticks past the maximum are dropped rather than ending the loop, because
					// later multipliers in the same decade can only be larger.
					if (!(tick <= maximum))
					{
						continue;
					}

					double offset = unitLength * (tick - lower);
					if (horizontalLines)
					{
						if (scale.IsReversed())
						{
							scale.GetMinorGridlines().DrawLine((float)bounds.X, (float)(bounds.Y + offset), (float)bounds.Right, (float)(bounds.Y + offset));
						}
						else
						{
							scale.GetMinorGridlines().DrawLine((float)bounds.X, (float)(bounds.Bottom - offset), (float)bounds.Right, (float)(bounds.Bottom - offset));
						}
					}
					else if (scale.IsReversed())
					{
						scale.GetMinorGridlines().DrawLine((float)(bounds.Right - offset), (float)bounds.Y, (float)(bounds.Right - offset), (float)bounds.Bottom);
					}
					else
					{
						scale.GetMinorGridlines().DrawLine((float)(bounds.X + offset), (float)bounds.Y, (float)(bounds.X + offset), (float)bounds.Bottom);
					}
				}
			}
			return;
		}

		double minorUnit = scale.GetMinorUnit();
		if (!scale.GetMinorGridlines().IsVisible() || !(minorUnit > 0d))
		{
			return;
		}

		// majorSpan is the number of base units in one major step taken from lower. Minor dates
		// whose unit count is a multiple of it coincide with a major line.
		int majorSpan = 0;
		if (isDateAxis)
		{
			int firstMajor = AddDateUnits(scale.GetCalendar(), scale.GetMajorTimeUnit(), (int)majorUnit, (int)lower, scale.GetAxis().GetBaseTimeUnit());
			majorSpan = CountDateUnits(scale.GetCalendar(), firstMajor, (int)lower, scale.GetAxis().GetBaseTimeUnit());
		}

		double minorValue = lower;
		while (minorValue <= maximum)
		{
			bool onMajorLine = false;
			double offset;
			if (isDateAxis)
			{
				int units = CountDateUnits(scale.GetCalendar(), (int)minorValue, (int)lower, scale.GetAxis().GetBaseTimeUnit());
				offset = unitLength * units;
				if (majorSpan > 0 && units % majorSpan == 0 && scale.GetMajorGridlines().IsVisible())
				{
					onMajorLine = true;
				}
			}
			else
			{
				offset = unitLength * (minorValue - lower);
				// A minor value on a major line is skipped while major lines are visible. Example:
				// lower 0, major 10, minor 2 draws 2, 4, 6 and 8 but not 10.
				if (MathHelper3.PreciseSubtract(minorValue, lower) % majorUnit == 0d && scale.GetMajorGridlines().IsVisible())
				{
					onMajorLine = true;
				}
			}

			// This edge check tests the border's visibility, whereas the major loop tests its
			// outline.
			bool atEdge = scale.GetAxis().GetOwner().GetBorder().IsVisible() && (minorValue == lower || minorValue == maximum);
			if (!atEdge && !onMajorLine)
			{
				if (horizontalLines)
				{
					if (scale.IsReversed())
					{
						scale.GetMinorGridlines().DrawLine((float)bounds.X, (float)(bounds.Y + offset), (float)bounds.Right, (float)(bounds.Y + offset));
					}
					else
					{
						scale.GetMinorGridlines().DrawLine((float)bounds.X, (float)(bounds.Bottom - offset), (float)bounds.Right, (float)(bounds.Bottom - offset));
					}
				}
				else if (scale.IsReversed())
				{
					scale.GetMinorGridlines().DrawLine((float)(bounds.Right - offset), (float)bounds.Y, (float)(bounds.Right - offset), (float)bounds.Bottom);
				}
				else
				{
					scale.GetMinorGridlines().DrawLine((float)(bounds.X + offset), (float)bounds.Y, (float)(bounds.X + offset), (float)bounds.Bottom);
				}
			}

			if (isDateAxis)
			{
				minorValue = AddDateUnits(scale.GetCalendar(), scale.GetMinorTimeUnit(), (int)minorUnit, (int)minorValue, scale.GetAxis().GetBaseTimeUnit());
			}
			else if (!series.IsXyChart() && horizontalPosition)
			{
				minorValue += minorUnit * scale.GetStepFactor();
			}
			else
			{
				minorValue = MathHelper3.PreciseAdd(minorValue, minorUnit);
			}
		}
	}
}
