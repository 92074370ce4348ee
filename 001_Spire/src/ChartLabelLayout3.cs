/*
 * Draws the gridlines of a value axis inside a rectangle: major lines with the pen from axis.pda()
 * first, then minor lines with the pen from axis.pdb(). It measures the axis length from the
 * bounds, turns it into a pixels-per-unit scale, then walks values from minimum to maximum and
 * draws one line across the bounds at each value's offset. Date axes count offsets with
 * CalculateDateDifference and advance with AddDateUnits. When axis.__ne7f6c011776e8db7cd330b54()
 * is true, the minor lines come from a decade loop instead.
 */
using System;
using System.Drawing;

internal partial struct ChartLabelLayout3
{
	internal static void RenderBorders(RenderContext3 context, ValueAxis axis, Rectangle bounds, bool rotated, ChartSeries2 series)
	{
		if (MathUtil.avmu(bounds))
			return;
		if (!axis.pda().avpg() && !axis.pdb().avpg())
			return;

		// The primary flag chooses which side of the bounds is the axis length, and whether
		// category or date counting is used.
		bool primary = axis.pcy() == Weekday.Sunday || axis.pcy() == Weekday.Tuesday;

		int length;
		// Rotation swaps the two sides: a primary axis measures Width unrotated and Height
		// rotated.
		if (rotated)
			length = primary ? bounds.Height : bounds.Width;
		else
			length = primary ? bounds.Width : bounds.Height;

		// Dates are counted only on a primary axis whose label position is NextTo.
		bool isDateAxis = axis.__n4e07408562bedb8b60ce05c1() == LabelPosition.NextTo && primary;
		double maximum = axis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(axis.__nb17ef6d19c7a5b1ee83b907c()) : axis.__nb17ef6d19c7a5b1ee83b907c();
		double majorStep = axis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(axis.__n8527a891e224136950ff32ca()) : axis.__n8527a891e224136950ff32ca();
		double rangeMax;
		double minimum;
		double scale;

		// Continuous scale, for example length 200 with range 0 to 10 gives 20 pixels per unit.
		if (series.axvs() || !primary)
		{
			rangeMax = axis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(axis.__nb17ef6d19c7a5b1ee83b907c()) : axis.__nb17ef6d19c7a5b1ee83b907c();
			minimum = axis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(axis.__nf5ca38f748a1d6eaf726b8a4()) : axis.__nf5ca38f748a1d6eaf726b8a4();
			scale = length / (rangeMax - minimum);
		}
		else
		{
			// Category bounds are truncated to int before units are counted.
			rangeMax = (int)axis.__nb17ef6d19c7a5b1ee83b907c();
			minimum = (int)axis.__nf5ca38f748a1d6eaf726b8a4();
			int unitCount;
			if (isDateAxis)
			{
				if (axis.pcx().cxf().__n5feceb66ffc86f38d952786c() || axis.pcx().__n624b60c58c9d8bfb6ff1886c())
				{
					// One extra unit slot is added here and maximum is advanced one date unit, so
					// the loop reaches that extra slot.
					unitCount = CalculateDateDifference(axis.__n4523540f1504cd17100c4835(), (int)rangeMax, (int)minimum, axis.pcx().__n9f14025af0065b30e47e23eb()) + 1;
					maximum = AddDateUnits(axis.__n4523540f1504cd17100c4835(), axis.__ne629fa6598d732768f7c726b(), 1, (int)maximum, axis.pcx().__n9f14025af0065b30e47e23eb());
				}
				else
				{
					unitCount = CalculateDateDifference(axis.__n4523540f1504cd17100c4835(), (int)rangeMax, (int)minimum, axis.pcx().__n9f14025af0065b30e47e23eb());
					// A zero unit count is raised to 1 so the scale division never divides by
					// zero.
					if (unitCount == 0)
						unitCount = 1;
				}
			}
			else
			{
				if (axis.pcx().cxf().__n5feceb66ffc86f38d952786c() || axis.pcx().__n624b60c58c9d8bfb6ff1886c())
				{
					// For example, range 1 to 5 gives 5 slots; over 250 pixels the scale is 50.
					unitCount = (int)rangeMax - (int)minimum + 1;
					maximum++;
				}
				else
				{
					unitCount = (int)rangeMax - (int)minimum;
					if (unitCount == 0)
						unitCount = 1;
				}
			}
			scale = (double)length / (double)unitCount;
		}

		// Major lines need a positive step, because a zero or negative step would keep value from
		// ever passing maximum.
		if (axis.pda().avpg() && majorStep > 0d)
		{
			double value = minimum;
			while (value <= maximum)
			{
				double offset;
				if (isDateAxis)
					offset = scale * CalculateDateDifference(axis.__n4523540f1504cd17100c4835(), (int)value, (int)minimum, axis.pcx().__n9f14025af0065b30e47e23eb());
				else
					offset = scale * (value - minimum);

				// When arsz().avpg() holds, lines at either end of the range are left out.
				bool skip = axis.pcx().cxm().arsz().avpg() && (value == minimum || value == maximum);
				if (!skip)
				{
					// With rotated equal to primary, lines run horizontally. Offset counts from
					// the top or the bottom, for example Bottom 300 minus offset 100 gives y 200.
					if (rotated == primary)
					{
						float lineY = (float)(axis.__n2c624232cdd221771294dfbb() ? bounds.Y + offset : bounds.Bottom - offset);
						PenFactory.amif(context, bounds.X, lineY, bounds.Right, lineY, axis.pda());
					}
					else
					{
						float lineX = (float)(axis.__n2c624232cdd221771294dfbb() ? bounds.Right - offset : bounds.X + offset);
						PenFactory.amif(context, lineX, bounds.Y, lineX, bounds.Bottom, axis.pda());
					}
				}

				// Dates step by majorStep date units; primary categories step by majorStep times
				// __nb7a56873cd771f2c446d369b(); other axes go through MathUtil.avmp.
				if (isDateAxis)
					value = AddDateUnits(axis.__n4523540f1504cd17100c4835(), axis.__ne629fa6598d732768f7c726b(), (int)majorStep, (int)value, axis.pcx().__n9f14025af0065b30e47e23eb());
				else if (!series.axvs() && primary)
					value += majorStep * axis.__nb7a56873cd771f2c446d369b();
				else
					value = MathUtil.avmp(value, majorStep);
			}
		}

		if (!axis.__ne7f6c011776e8db7cd330b54())
		{
			double minorStep = axis.__n4ec9599fc203d176a301536c();
			// The negated comparison also returns when minorStep is NaN.
			if (!axis.pdb().avpg() || !(minorStep > 0d))
				return;

			// This counts the date units in one major step from minimum, so that minor lines
			// falling on a major line can be found.
			int unitsPerMajor = 0;
			if (isDateAxis)
			{
				int firstMajor = AddDateUnits(axis.__n4523540f1504cd17100c4835(), axis.__ne629fa6598d732768f7c726b(), (int)majorStep, (int)minimum, axis.pcx().__n9f14025af0065b30e47e23eb());
				unitsPerMajor = CalculateDateDifference(axis.__n4523540f1504cd17100c4835(), firstMajor, (int)minimum, axis.pcx().__n9f14025af0065b30e47e23eb());
			}

			double minorValue = minimum;
			while (minorValue <= maximum)
			{
				bool covered = false;
				double minorOffset;
				if (isDateAxis)
				{
					int minorUnits = CalculateDateDifference(axis.__n4523540f1504cd17100c4835(), (int)minorValue, (int)minimum, axis.pcx().__n9f14025af0065b30e47e23eb());
					minorOffset = scale * minorUnits;
					// The nonzero guard keeps the integer modulo from throwing. Minor lines are
					// marked as covered only when major lines are actually drawn.
					if (axis.pda().avpg() && unitsPerMajor != 0 && minorUnits % unitsPerMajor == 0)
						covered = true;
				}
				else
				{
					minorOffset = scale * (minorValue - minimum);
					if (MathUtil.avmv(minorValue, minimum) % majorStep == 0d && axis.pda().avpg())
						covered = true;
				}

				bool skip = axis.pcx().cxm().arsz().avpg() && (minorValue == minimum || minorValue == maximum);
				if (!skip && !covered)
				{
					if (rotated == primary)
					{
						float lineY = (float)(axis.__n2c624232cdd221771294dfbb() ? bounds.Y + minorOffset : bounds.Bottom - minorOffset);
						PenFactory.amif(context, bounds.X, lineY, bounds.Right, lineY, axis.pdb());
					}
					else
					{
						float lineX = (float)(axis.__n2c624232cdd221771294dfbb() ? bounds.Right - minorOffset : bounds.X + minorOffset);
						PenFactory.amif(context, lineX, bounds.Y, lineX, bounds.Bottom, axis.pdb());
					}
				}

				if (isDateAxis)
					minorValue = AddDateUnits(axis.__n4523540f1504cd17100c4835(), axis.__n9400f1b21cb527d7fa3d3eab(), (int)minorStep, (int)minorValue, axis.pcx().__n9f14025af0065b30e47e23eb());
				else if (!series.axvs() && primary)
					minorValue += minorStep * axis.__nb7a56873cd771f2c446d369b();
				else
					minorValue = MathUtil.avmp(minorValue, minorStep);
			}
		}
		else
		{
			// The minor value supplies both the exponent (through MathUtil.avmp) and the decade
			// step (through MathUtil.avmt).
			double logMinor = axis.__n4ec9599fc203d176a301536c();
			int exponent = MathUtil.avmp(logMinor);
			double logStep = MathUtil.avmt(logMinor);
			if (!axis.pdb().avpg() || !(logMinor > 0d) || !(logStep > 0d))
				return;

			// The bound runs one step past maximum; values above maximum are dropped below. Log
			// minor lines get no covered or end-of-range skip.
			for (double decade = minimum; decade <= maximum + logStep; decade = MathUtil.avmp(decade, logStep))
			{
				for (int multiplier = 1; multiplier <= 10; multiplier++)
				{
					double logValue = Math.Pow((double)multiplier, (double)exponent) * Math.Pow(10d, decade);
					logValue = MathUtil.avmt(logValue);
					// Multiplier 1 is used only in the starting decade; each later decade begins
					// at multiplier 2.
					if (multiplier == 1 && decade != minimum)
						continue;
					if (!(logValue <= maximum))
						continue;

					double logOffset = scale * (logValue - minimum);
					if (rotated == primary)
					{
						float lineY = (float)(axis.__n2c624232cdd221771294dfbb() ? bounds.Y + logOffset : bounds.Bottom - logOffset);
						PenFactory.amif(context, bounds.X, lineY, bounds.Right, lineY, axis.pdb());
					}
					else
					{
						float lineX = (float)(axis.__n2c624232cdd221771294dfbb() ? bounds.Right - logOffset : bounds.X + logOffset);
						PenFactory.amif(context, lineX, bounds.Y, lineX, bounds.Bottom, axis.pdb());
					}
				}
			}
		}
	}
}
