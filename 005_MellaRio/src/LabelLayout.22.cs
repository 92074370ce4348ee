/*
 * Draws the major and minor divider lines of one axis scale across a plot rectangle. It returns
 * early when MathUtil2.awkn rejects the bounds or neither scale.oer() nor scale.oes() reports
 * awls(). It first works out the pixel length along the scale and a pixels-per-unit step. It then
 * walks from minimum to maximum drawing major lines with scale.oer(). Minor lines are drawn with
 * scale.oes(), by decade multipliers on a log scale or by minor units otherwise.
 */
using System;
using System.Drawing;

internal partial struct LabelLayout
{
	internal static void RenderDividers(RenderContext3 context, AxisScale scale, Rectangle bounds, bool transposed, ChartSeries2 series)
	{
		if (MathUtil2.awkn(bounds))
		{
			return;
		}
		if (!scale.oer().awls() && !scale.oes().awls())
		{
			return;
		}
		// Category and Series scales are measured along the other side of the rectangle from value
		// scales, and transposition swaps the sides again.
		bool categoryLike = scale.oeo() == CellKind2.Category || scale.oeo() == CellKind2.Series;
		int extent;
		if (transposed)
		{
			extent = categoryLike ? bounds.Height : bounds.Width;
		}
		else
		{
			extent = categoryLike ? bounds.Width : bounds.Height;
		}
		// Lines run horizontally when transposed equals categoryLike; for example, an untransposed
		// value scale gives horizontal lines.
		bool horizontalLines = transposed == categoryLike;
		double step;
		bool isTimeScale = scale.__n4e07408562bedb8b60ce05c1() == Direction.TimeScale && categoryLike;
		bool logScale = scale.__ne7f6c011776e8db7cd330b54();
		double maximum = logScale ? MathUtil2.awkm(scale.__nb17ef6d19c7a5b1ee83b907c()) : scale.__nb17ef6d19c7a5b1ee83b907c();
		double majorUnit = logScale ? MathUtil2.awkm(scale.__n8527a891e224136950ff32ca()) : scale.__n8527a891e224136950ff32ca();
		double upper;
		double minimum;
		// Without series.mcu(), a category-like scale is divided into whole slots. With minimum 1,
		// upper 5 and an extent of 200, this gives count 4 and step 50, or count 5 and step 40
		// when betweenTicks holds.
		if (!series.mcu() && categoryLike)
		{
			upper = (int)scale.__nb17ef6d19c7a5b1ee83b907c();
			minimum = (int)scale.__nf5ca38f748a1d6eaf726b8a4();
			int count;
			bool betweenTicks = scale.oen().__n4a44dc15364204a80fe80e90().__n5feceb66ffc86f38d952786c() || scale.oen().__ne29c9c180c6279b0b02abd6a();
			if (isTimeScale)
			{
				if (betweenTicks)
				{
					count = GetDateDifference(scale.__nd4735e3a265e16eee03f5971(), (int)upper, (int)minimum, scale.oen().__n7a61b53701befdae0eeeffae()) + 1;
					// Moving maximum one date unit forward lets the major loop draw one more line
					// after the last slot.
					maximum = AddDateUnits(scale.__nd4735e3a265e16eee03f5971(), scale.__ne629fa6598d732768f7c726b(), 1, (int)maximum, scale.oen().__n7a61b53701befdae0eeeffae());
				}
				else
				{
					count = GetDateDifference(scale.__nd4735e3a265e16eee03f5971(), (int)upper, (int)minimum, scale.oen().__n7a61b53701befdae0eeeffae());
					// Forcing count to at least 1 keeps the step division below finite when upper
					// equals minimum.
					if (count == 0)
					{
						count = 1;
					}
				}
			}
			else if (betweenTicks)
			{
				count = (int)upper - (int)minimum + 1;
				// This plays the same role as the date shift above for plain category slots.
				maximum++;
			}
			else
			{
				count = (int)upper - (int)minimum;
				if (count == 0)
				{
					count = 1;
				}
			}
			step = (double)extent / (double)count;
		}
		else
		{
			// Other scales map the whole value span onto extent, taking awkm of the scale values
			// when the scale is logarithmic.
			upper = scale.__ne7f6c011776e8db7cd330b54() ? MathUtil2.awkm(scale.__nb17ef6d19c7a5b1ee83b907c()) : scale.__nb17ef6d19c7a5b1ee83b907c();
			minimum = scale.__ne7f6c011776e8db7cd330b54() ? MathUtil2.awkm(scale.__nf5ca38f748a1d6eaf726b8a4()) : scale.__nf5ca38f748a1d6eaf726b8a4();
			step = extent / (upper - minimum);
		}
		if (scale.oer().awls() && majorUnit > 0d)
		{
			double value = minimum;
			while (value <= maximum)
			{
				double offset;
				if (isTimeScale)
				{
					int majorIndex = GetDateDifference(scale.__nd4735e3a265e16eee03f5971(), (int)value, (int)minimum, scale.oen().__n7a61b53701befdae0eeeffae());
					// On a time scale the offset comes from counting date units from minimum, not
					// from the raw numeric difference.
					offset = step * majorIndex;
				}
				else
				{
					offset = step * (value - minimum);
				}
				// When oen().afni().afkq().awls() holds, lines at exactly minimum and maximum are
				// left out; otherwise every position is drawn.
				if (!scale.oen().afni().afkq().awls() || (value != minimum && value != maximum))
				{
					if (horizontalLines)
					{
						// __n44cb730c420480a0477b505a() flips the direction, so offsets are taken
						// from the top or right edge instead of the bottom or left edge.
						if (scale.__n44cb730c420480a0477b505a())
						{
							LineDrawer.wtv(context, bounds.X, (float)(bounds.Y + offset), bounds.Right, (float)(bounds.Y + offset), scale.oer());
						}
						else
						{
							LineDrawer.wtv(context, bounds.X, (float)(bounds.Bottom - offset), bounds.Right, (float)(bounds.Bottom - offset), scale.oer());
						}
					}
					else if (scale.__n44cb730c420480a0477b505a())
					{
						LineDrawer.wtv(context, (float)(bounds.Right - offset), bounds.Y, (float)(bounds.Right - offset), bounds.Bottom, scale.oer());
					}
					else
					{
						LineDrawer.wtv(context, (float)(bounds.X + offset), bounds.Y, (float)(bounds.X + offset), bounds.Bottom, scale.oer());
					}
				}
				// The next position depends on the kind of scale: date units for time scales,
				// ScaleByExponent for value scales or series.mcu(), and otherwise majorUnit
				// multiplied by __nb7a56873cd771f2c446d369b().
				if (isTimeScale)
				{
					value = AddDateUnits(scale.__nd4735e3a265e16eee03f5971(), scale.__ne629fa6598d732768f7c726b(), (int)majorUnit, (int)value, scale.oen().__n7a61b53701befdae0eeeffae());
				}
				else if (series.mcu() || !categoryLike)
				{
					value = MathUtil2.ScaleByExponent(value, majorUnit);
				}
				else
				{
					value += majorUnit * scale.__nb7a56873cd771f2c446d369b();
				}
			}
		}
		// Log scales take only this branch and return from it, so the linear minor loop below
		// never runs for them.
		if (scale.__ne7f6c011776e8db7cd330b54())
		{
			double minorSetting = scale.__n4ec9599fc203d176a301536c();
			int exponent = MathUtil2.ScaleByExponent(minorSetting);
			double exponentStep = MathUtil2.awkm(minorSetting);
			if (!scale.oes().awls() || !(minorSetting > 0d) || !(exponentStep > 0d))
			{
				return;
			}
			// The bound runs one exponentStep past maximum so that a partial last decade still
			// gets its inner ticks.
			for (double power = minimum; power <= maximum + exponentStep; power = MathUtil2.ScaleByExponent(power, exponentStep))
			{
				for (int multiplier = 1; multiplier <= 10; multiplier++)
				{
					double tickValue = Math.Pow((double)multiplier, (double)exponent) * Math.Pow(10d, power);
					tickValue = MathUtil2.awkm(tickValue);
					// Multiplier 1 is drawn only in the first decade. In later decades that
					// position was already reached as multiplier 10 of the decade before, so this
					// keeps each decade start from being drawn twice.
					if (multiplier == 1 && power != minimum)
					{
						continue;
					}
					// Ticks past maximum are skipped, but the loop keeps running.
					if (!(tickValue <= maximum))
					{
						continue;
					}
					double tickOffset = step * (tickValue - minimum);
					if (horizontalLines)
					{
						if (scale.__n44cb730c420480a0477b505a())
						{
							LineDrawer.wtv(context, bounds.X, (float)(bounds.Y + tickOffset), bounds.Right, (float)(bounds.Y + tickOffset), scale.oes());
						}
						else
						{
							LineDrawer.wtv(context, bounds.X, (float)(bounds.Bottom - tickOffset), bounds.Right, (float)(bounds.Bottom - tickOffset), scale.oes());
						}
					}
					else if (scale.__n44cb730c420480a0477b505a())
					{
						LineDrawer.wtv(context, (float)(bounds.Right - tickOffset), bounds.Y, (float)(bounds.Right - tickOffset), bounds.Bottom, scale.oes());
					}
					else
					{
						LineDrawer.wtv(context, (float)(bounds.X + tickOffset), bounds.Y, (float)(bounds.X + tickOffset), bounds.Bottom, scale.oes());
					}
				}
			}
			return;
		}
		double minorUnit = scale.__n4ec9599fc203d176a301536c();
		if (!scale.oes().awls() || !(minorUnit > 0d))
		{
			return;
		}
		int majorSpan = 0;
		if (isTimeScale)
		{
			// majorSpan is the number of date units from minimum to the first major position, so
			// minor indices that are multiples of it fall on major lines.
			int firstMajor = AddDateUnits(scale.__nd4735e3a265e16eee03f5971(), scale.__ne629fa6598d732768f7c726b(), (int)majorUnit, (int)minimum, scale.oen().__n7a61b53701befdae0eeeffae());
			majorSpan = GetDateDifference(scale.__nd4735e3a265e16eee03f5971(), firstMajor, (int)minimum, scale.oen().__n7a61b53701befdae0eeeffae());
		}
		double minorValue = minimum;
		while (minorValue <= maximum)
		{
			bool skip = false;
			double minorOffset;
			if (isTimeScale)
			{
				int minorIndex = GetDateDifference(scale.__nd4735e3a265e16eee03f5971(), (int)minorValue, (int)minimum, scale.oen().__n7a61b53701befdae0eeeffae());
				minorOffset = step * minorIndex;
				if (majorSpan != 0 && minorIndex % majorSpan == 0 && scale.oer().awls())
				{
					skip = true;
				}
			}
			else
			{
				minorOffset = step * (minorValue - minimum);
				// A minor position whose awko distance from minimum is an exact multiple of
				// majorUnit is skipped, but only when major lines are enabled.
				if (MathUtil2.awko(minorValue, minimum) % majorUnit == 0d && scale.oer().awls())
				{
					skip = true;
				}
			}
			// The same edge rule as for major lines applies here.
			bool atEdge = scale.oen().afni().afkq().awls() && (minorValue == minimum || minorValue == maximum);
			if (!atEdge && !skip)
			{
				if (horizontalLines)
				{
					if (scale.__n44cb730c420480a0477b505a())
					{
						LineDrawer.wtv(context, bounds.X, (float)(bounds.Y + minorOffset), bounds.Right, (float)(bounds.Y + minorOffset), scale.oes());
					}
					else
					{
						LineDrawer.wtv(context, bounds.X, (float)(bounds.Bottom - minorOffset), bounds.Right, (float)(bounds.Bottom - minorOffset), scale.oes());
					}
				}
				else if (scale.__n44cb730c420480a0477b505a())
				{
					LineDrawer.wtv(context, (float)(bounds.Right - minorOffset), bounds.Y, (float)(bounds.Right - minorOffset), bounds.Bottom, scale.oes());
				}
				else
				{
					LineDrawer.wtv(context, (float)(bounds.X + minorOffset), bounds.Y, (float)(bounds.X + minorOffset), bounds.Bottom, scale.oes());
				}
			}
			if (isTimeScale)
			{
				// Minor steps on a time scale use their own unit from
				// __n9400f1b21cb527d7fa3d3eab() rather than the major unit.
				minorValue = AddDateUnits(scale.__nd4735e3a265e16eee03f5971(), scale.__n9400f1b21cb527d7fa3d3eab(), (int)minorUnit, (int)minorValue, scale.oen().__n7a61b53701befdae0eeeffae());
			}
			else if (series.mcu() || !categoryLike)
			{
				minorValue = MathUtil2.ScaleByExponent(minorValue, minorUnit);
			}
			else
			{
				minorValue += minorUnit * scale.__nb7a56873cd771f2c446d369b();
			}
		}
	}
}
