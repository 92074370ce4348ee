/*
 * Works out an axis's displayed minimum, maximum and major unit from the data's extremes, writes
 * chosen bounds back to the axis when both ends are automatic, and reports through boundMode which
 * end is pinned. When the axis has a fixed major unit, ComputeAxisRange only settles the bounds
 * and returns early. Otherwise it also derives the major unit and, unless checkFormat rejects the
 * axis format's context through IsDelimiterToken, hands the result to ScaleAxis.
 */
using System;

internal partial class ArrangeLayoutHelper
{
	private static void ComputeAxisRange(
		ref double max,
		ref double min,
		ref double dataMin,
		ref double dataMax,
		ref double majorUnit,
		ref int boundMode,
		AxisRange axis,
		bool checkFormat,
		double firstFactor,
		double secondFactor,
		bool firstOption,
		bool secondOption,
		bool thirdOption)
	{
		// Distinctness is judged on values rounded to their own digit counts, so the later
		// branches test roundedMax != roundedMin rather than the raw values.
		double roundedMax = MathHelper.Round(dataMax, MathHelper.GetDecimalDigits(dataMax));
		double roundedMin = MathHelper.Round(dataMin, MathHelper.GetDecimalDigits(dataMin));

		if (!axis.IsMajorUnitAuto())
		{
			majorUnit = axis.GetMajorUnit();
			min = dataMin;
			max = dataMax;

			if (roundedMax != roundedMin && dataMax > 0d && dataMin > 0d)
			{
				double range = dataMax - dataMin;
				double rangeUnit;
				double rangeExtent;
				NormalizeRange(range, out rangeUnit, out rangeExtent);

				// A ratio of 5 or more means the data sits far from zero compared with its spread,
				// so the axis is not stretched down to zero; otherwise the else branch pins the
				// minimum at zero.
				if (dataMin / range >= 5d)
				{
					min = dataMin - rangeExtent / 2d;
					max = dataMin + rangeExtent;
					double step = Math.Abs(rangeUnit);
					int digits = MathHelper.GetDecimalDigits(step);
					double lowest = 0d;

					// Rounding the running value on each pass keeps repeated addition of step from
					// drifting, so the comparison with min stays exact.
					while (lowest < min)
					{
						lowest = MathHelper.Round(lowest, digits);
						lowest += step;
					}

					if (axis.IsMinimumAuto() && axis.IsMaximumAuto())
					{
						digits = MathHelper.GetDecimalDigits(majorUnit);
						double start = 0d;

						// Ends at the first multiple of majorUnit above lowest, so start -
						// majorUnit is the largest multiple at or below it: with lowest 95 and
						// majorUnit 20, start reaches 100 and the minimum becomes 80.
						while (start <= lowest)
						{
							start = MathHelper.Round(start, digits);
							start += majorUnit;
						}

						axis.SetMinimum(start - majorUnit);
						dataMin = axis.GetMinimum();
						min = axis.GetMinimum();
					}
				}
				else
				{
					if (axis.IsMinimumAuto() && axis.IsMaximumAuto())
					{
						axis.SetMinimum(0d);
						dataMin = axis.GetMinimum();
					}

					min = 0d;
				}
			}
			else if (roundedMax != roundedMin && dataMax < 0d && dataMin < 0d)
			{
				// Mirrors the all-positive branch for all-negative data, walking downward from
				// zero to place the maximum instead of the minimum.
				double range = dataMin - dataMax;
				double rangeUnit;
				double rangeExtent;
				NormalizeRange(range, out rangeUnit, out rangeExtent);

				if (dataMin / range >= 5d)
				{
					max = dataMax - rangeExtent / 2d;
					min = dataMax + rangeExtent;
					double step = Math.Abs(rangeUnit);
					int digits = MathHelper.GetDecimalDigits(step);
					double highest = 0d;

					while (highest > max)
					{
						highest = MathHelper.Round(highest, digits);
						highest -= step;
					}

					if (axis.IsMaximumAuto() && axis.IsMinimumAuto())
					{
						digits = MathHelper.GetDecimalDigits(majorUnit);
						double end = 0d;

						while (end >= highest)
						{
							end = MathHelper.Round(end, digits);
							end -= majorUnit;
						}

						axis.SetMaximum(end + majorUnit);
						dataMax = axis.GetMaximum();
						max = axis.GetMaximum();
					}
				}
				else
				{
					if (axis.IsMaximumAuto() && axis.IsMinimumAuto())
					{
						axis.SetMaximum(0d);
						dataMax = axis.GetMaximum();
					}

					max = 0d;
				}
			}

			// boundMode is 3 when neither end is pinned, 2 when the minimum is pinned and 1 when
			// the maximum is; if both data ends are zero, the second check wins and leaves 1.
			if (axis.IsMaximumAuto() && axis.IsMinimumAuto())
			{
				boundMode = 3;

				if (dataMin == 0d)
				{
					axis.SetMinimum(0d);
					boundMode = 2;
					min = 0d;
				}

				if (dataMax == 0d)
				{
					axis.SetMaximum(0d);
					boundMode = 1;
					max = 0d;
				}
			}
			else if (!axis.IsMaximumAuto() && axis.IsMinimumAuto())
			{
				boundMode = 1;
				max = axis.GetMaximum();
				dataMax = axis.GetMaximum();
			}
			else if (axis.IsMaximumAuto())
			{
				boundMode = 2;
				min = axis.GetMinimum();
				dataMin = axis.GetMinimum();
			}
			else
			{
				boundMode = 2;
				min = axis.GetMinimum();
				max = axis.GetMaximum();
				dataMin = axis.GetMinimum();
				dataMax = axis.GetMaximum();
			}

			// With a fixed major unit, ScaleAxis is never reached.
			return;
		}

		double minUnit;
		double minBound;
		double maxUnit;
		double maxBound;
		// Each extreme is normalized on its own; the wider bound on each side is kept and the
		// larger unit magnitude becomes the starting major unit.
		NormalizeRange(dataMin, out minUnit, out minBound);
		NormalizeRange(dataMax, out maxUnit, out maxBound);

		min = dataMin < minBound ? dataMin : minBound;
		max = dataMax > maxBound ? dataMax : maxBound;
		majorUnit = Math.Abs(maxUnit) > Math.Abs(minUnit) ? Math.Abs(maxUnit) : Math.Abs(minUnit);

		if (roundedMax != roundedMin && dataMax > 0d && dataMin > 0d)
		{
			double range = MathHelper.Subtract(dataMax, dataMin);
			double rangeUnit;
			double rangeExtent;
			NormalizeRange(range, out rangeUnit, out rangeExtent);

			if (dataMin / range >= 5d)
			{
				min = dataMin - rangeExtent / 2d;
				max = dataMin + rangeExtent;
				majorUnit = Math.Abs(rangeUnit);

				// Eight or more units across the spread would give too many ticks, so the unit is
				// rounded up.
				if (MathHelper.Subtract(dataMax, dataMin) / majorUnit >= 8d)
				{
					RoundUpToNiceNumber(ref majorUnit);
				}

				int digits = MathHelper.GetDecimalDigits(majorUnit);
				// Equals the multiple of majorUnit at or below dataMin minus half the spread: with
				// dataMin 100, dataMax 110 and majorUnit 2, (300 - 110) / 4 = 47.5 floors to 47,
				// giving 94.
				double start = MathHelper.Round(Math.Floor((3d * dataMin - dataMax) / (2d * majorUnit)) * majorUnit, digits);

				if (axis.IsMinimumAuto() && axis.IsMaximumAuto())
				{
					axis.SetMinimum(start);
					min = start;
				}
			}
			else
			{
				if (axis.IsMinimumAuto() && axis.IsMaximumAuto())
				{
					axis.SetMinimum(0d);
				}

				min = 0d;
			}
		}
		else if (roundedMax != roundedMin && dataMax < 0d && dataMin < 0d)
		{
			double range = dataMin - dataMax;
			double rangeUnit;
			double rangeExtent;
			NormalizeRange(range, out rangeUnit, out rangeExtent);

			if (dataMin / range >= 5d)
			{
				max = dataMax - rangeExtent / 2d;
				min = dataMax + rangeExtent;
				majorUnit = Math.Abs(rangeUnit);

				if ((dataMax - dataMin) / majorUnit >= 8d)
				{
					RoundUpToNiceNumber(ref majorUnit);
				}

				int digits = MathHelper.GetDecimalDigits(majorUnit);
				double end = 0d;

				// Steps down from zero until end is no more than three units above dataMax: with
				// dataMax -10 and majorUnit 2, end stops at -4.
				while (end - 3d * majorUnit > dataMax)
				{
					end = MathHelper.Round(end, digits);
					end -= majorUnit;
				}

				if (axis.IsMaximumAuto() && axis.IsMinimumAuto())
				{
					axis.SetMaximum(end);
					max = end;
				}
			}
			else
			{
				if (axis.IsMaximumAuto() && axis.IsMinimumAuto())
				{
					axis.SetMaximum(0d);
				}

				max = 0d;
			}
		}
		else if (roundedMax != roundedMin && dataMax > 0d && dataMin < 0d)
		{
			double range = dataMax - dataMin;
			double rangeUnit;
			double rangeExtent;
			NormalizeRange(range, out rangeUnit, out rangeExtent);
			majorUnit = Math.Abs(rangeUnit);

			// Spans crossing zero get a threshold of 8.5 units instead of 8 before the unit is
			// rounded up.
			if ((dataMax - dataMin) / majorUnit > 8.5)
			{
				RoundUpToNiceNumber(ref majorUnit);
			}
		}

		if (axis.IsMaximumAuto() && axis.IsMinimumAuto())
		{
			boundMode = 3;

			// A flat positive series is anchored at zero from below, and a flat negative one from
			// above in the next check.
			if (dataMin == 0d || (dataMax == dataMin && dataMax > 0d))
			{
				axis.SetMinimum(0d);
				boundMode = 2;
				min = 0d;
			}

			if (dataMax == 0d || (dataMax == dataMin && dataMax < 0d))
			{
				axis.SetMaximum(0d);
				boundMode = 1;
				max = 0d;
			}
		}
		else if (!axis.IsMaximumAuto() && axis.IsMinimumAuto())
		{
			boundMode = 1;
			max = axis.GetMaximum();
			dataMax = axis.GetMaximum();
		}
		else if (axis.IsMaximumAuto())
		{
			boundMode = 2;
			min = axis.GetMinimum();
			dataMin = axis.GetMinimum();
		}
		else
		{
			boundMode = 2;
			min = axis.GetMinimum();
			max = axis.GetMaximum();
			dataMin = axis.GetMinimum();
			dataMax = axis.GetMaximum();
			double unit;
			double extent;
			// With both ends fixed, the major unit is recomputed from the fixed span and taken as
			// returned, without Math.Abs.
			NormalizeRange(MathHelper.Subtract(dataMax, dataMin), out unit, out extent);
			majorUnit = unit;
		}

		// When checkFormat is set, scaling happens only if the format's context counts as a
		// delimiter.
		if (checkFormat && !IsDelimiterToken(axis.GetFormat().GetContext()))
		{
			return;
		}

		ScaleAxis(axis, min, max, ref majorUnit, boundMode, firstFactor, secondFactor, firstOption, secondOption, thirdOption);
	}

	/// <summary>
	/// Whitespace and literal kinds are tested first, so they return false even where IsSeparator
	/// might hold; separators, commas, colons and semicolons return true, and every other kind
	/// returns false.
	/// </summary>
	private static bool IsDelimiterToken(LayoutContext context)
	{
		if (context.GetKind() == TokenKind.Whitespace)
		{
			return false;
		}

		if (context.GetKind() == TokenKind.Literal)
		{
			return false;
		}

		if (context.IsSeparator())
		{
			return true;
		}

		if (context.GetKind() == TokenKind.Comma)
		{
			return true;
		}

		if (context.GetKind() == TokenKind.Colon)
		{
			return true;
		}

		return context.GetKind() == TokenKind.Semicolon;
	}
}
