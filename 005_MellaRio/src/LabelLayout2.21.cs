/*
 * Draws the major and minor grid lines of a chart axis inside a plot rectangle. DrawGridLines
 * finds the axis length in pixels, a pixels-per-unit scale and the value span. It then steps from
 * minimum up to lastValue and passes each position's pixel offset to DrawGridLine, which draws a
 * line across the full rectangle using the range's major (ozk) or minor (ozl) settings. Category,
 * date and logarithmic axes each advance by their own rule. In the linear and date minor passes,
 * positions that fall on a major line are skipped.
 */
using System;
using System.Drawing;

internal partial struct LabelLayout2
{
	internal static void DrawGridLines(RenderContext context, ValueRange range, Rectangle bounds, bool valueAxis, DataSeries series)
	{
		// Stops early when ayiw rejects the bounds, or when neither ozk nor ozl reports aykb; each
		// pass checks its own setting again later.
		if (MathHelper2.ayiw(bounds))
		{
			return;
		}
		if (!range.ozk().aykb() && !range.ozl().aykb())
		{
			return;
		}

		bool primaryMode = range.ozh() == DisplayMode.Column || range.ozh() == DisplayMode.Line;
		// Lines run horizontally when valueAxis equals primaryMode, so their spacing is measured
		// along the height; otherwise it is measured along the width.
		bool horizontal = valueAxis == primaryMode;
		int length = horizontal ? bounds.Height : bounds.Width;
		bool dateAxis = range.__n4e07408562bedb8b60ce05c1() == ScaleKind2.Date && primaryMode;
		bool logarithmic = range.__ne7f6c011776e8db7cd330b54();
		bool categoryScale = !series.mwb() && primaryMode;

		double lastValue = logarithmic ? MathHelper2.ayiv(range.__nb17ef6d19c7a5b1ee83b907c()) : range.__nb17ef6d19c7a5b1ee83b907c();
		double majorUnit = logarithmic ? MathHelper2.ayiv(range.__n8527a891e224136950ff32ca()) : range.__n8527a891e224136950ff32ca();
		double maximum;
		double minimum;
		double scale;

		// On a category scale the span is counted in whole units. Example without betweenTicks:
		// minimum 1, maximum 5 and width 500 give count 4 and scale 125, so values 1 to 5 land at
		// offsets 0 to 500.
		if (categoryScale)
		{
			maximum = (int)range.__nb17ef6d19c7a5b1ee83b907c();
			minimum = (int)range.__nf5ca38f748a1d6eaf726b8a4();
			bool betweenTicks = range.ozg().__n4a44dc15364204a80fe80e90().__n5feceb66ffc86f38d952786c() || range.ozg().__ne29c9c180c6279b0b02abd6a();
			int count;
			if (dateAxis)
			{
				count = CountYearsBetween(range.__nd4735e3a265e16eee03f5971(), (int)maximum, (int)minimum, range.ozg().__n7a61b53701befdae0eeeffae());
				if (betweenTicks)
				{
					count++;
					lastValue = AddDateUnits(range.__nd4735e3a265e16eee03f5971(), range.__ne629fa6598d732768f7c726b(), 1, (int)lastValue, range.ozg().__n7a61b53701befdae0eeeffae());
				}
				else if (count == 0)
				{
					count = 1;
				}
			}
			else if (betweenTicks)
			{
				// With betweenTicks the same example counts 5 slots at scale 100, and lastValue
				// moves to 6, so one extra closing line is drawn after the last category.
				count = (int)maximum - (int)minimum + 1;
				lastValue++;
			}
			else
			{
				count = (int)maximum - (int)minimum;
				if (count == 0)
				{
					// A count of zero would make the division below infinite, so it is raised to
					// one.
					count = 1;
				}
			}
			scale = (double)length / (double)count;
		}
		else
		{
			maximum = logarithmic ? MathHelper2.ayiv(range.__nb17ef6d19c7a5b1ee83b907c()) : range.__nb17ef6d19c7a5b1ee83b907c();
			minimum = logarithmic ? MathHelper2.ayiv(range.__nf5ca38f748a1d6eaf726b8a4()) : range.__nf5ca38f748a1d6eaf726b8a4();
			scale = length / (maximum - minimum);
		}

		// When skipEdges holds, both passes leave out lines exactly at minimum and at lastValue.
		bool skipEdges = range.ozg().ahby().agzg().aykb();

		// A majorUnit of zero or less is excluded because the loop could then never advance past
		// lastValue.
		if (range.ozk().aykb() && majorUnit > 0d)
		{
			double value = minimum;
			while (value <= lastValue)
			{
				double offset;
				if (dateAxis)
				{
					offset = scale * CountYearsBetween(range.__nd4735e3a265e16eee03f5971(), (int)value, (int)minimum, range.ozg().__n7a61b53701befdae0eeeffae());
				}
				else
				{
					offset = scale * (value - minimum);
				}
				if (!skipEdges || (value != minimum && value != lastValue))
				{
					DrawGridLine(context, range, bounds, horizontal, offset, true);
				}

				if (dateAxis)
				{
					value = AddDateUnits(range.__nd4735e3a265e16eee03f5971(), range.__ne629fa6598d732768f7c726b(), (int)majorUnit, (int)value, range.ozg().__n7a61b53701befdae0eeeffae());
				}
				else if (categoryScale)
				{
					value += majorUnit * range.__nb7a56873cd771f2c446d369b();
				}
				else
				{
					value = MathHelper2.ayir(value, majorUnit);
				}
			}
		}

		double minorUnit = range.__n4ec9599fc203d176a301536c();

		if (logarithmic)
		{
			int exponent = MathHelper2.ayir(minorUnit);
			double decadeStep = MathHelper2.ayiv(minorUnit);
			if (!range.ozl().aykb() || !(minorUnit > 0d) || !(decadeStep > 0d))
			{
				return;
			}
			// Each decade step yields ten multiples. Multiplier 1 is drawn only in the first
			// decade, and values past lastValue are dropped.
			for (double decade = minimum; decade <= lastValue + decadeStep; decade = MathHelper2.ayir(decade, decadeStep))
			{
				for (int multiplier = 1; multiplier <= 10; multiplier++)
				{
					double value = Math.Pow((double)multiplier, (double)exponent) * Math.Pow(10d, decade);
					value = MathHelper2.ayiv(value);
					if (multiplier == 1 && decade != minimum)
					{
						continue;
					}
					if (value <= lastValue)
					{
						DrawGridLine(context, range, bounds, horizontal, scale * (value - minimum), false);
					}
				}
			}
			return;
		}

		if (!range.ozl().aykb() || !(minorUnit > 0d))
		{
			return;
		}

		int minorPerMajor = 0;
		if (dateAxis)
		{
			// minorPerMajor counts the units from minimum to the first major position. A minor
			// line whose unit count is a multiple of it therefore sits under a major line.
			int firstMajor = AddDateUnits(range.__nd4735e3a265e16eee03f5971(), range.__ne629fa6598d732768f7c726b(), (int)majorUnit, (int)minimum, range.ozg().__n7a61b53701befdae0eeeffae());
			minorPerMajor = CountYearsBetween(range.__nd4735e3a265e16eee03f5971(), firstMajor, (int)minimum, range.ozg().__n7a61b53701befdae0eeeffae());
		}

		double current = minimum;
		while (current <= lastValue)
		{
			bool onMajorLine = false;
			double offset;
			if (dateAxis)
			{
				int units = CountYearsBetween(range.__nd4735e3a265e16eee03f5971(), (int)current, (int)minimum, range.ozg().__n7a61b53701befdae0eeeffae());
				offset = scale * units;
				// The zero check comes first so the modulo never divides by zero.
				if (minorPerMajor != 0 && units % minorPerMajor == 0 && range.ozk().aykb())
				{
					onMajorLine = true;
				}
			}
			else
			{
				offset = scale * (current - minimum);
				if (MathHelper2.ayix(current, minimum) % majorUnit == 0d && range.ozk().aykb())
				{
					onMajorLine = true;
				}
			}

			bool atEdge = skipEdges && (current == minimum || current == lastValue);
			if (!atEdge && !onMajorLine)
			{
				DrawGridLine(context, range, bounds, horizontal, offset, false);
			}

			if (dateAxis)
			{
				// Minor dates advance with __n9400f1b21cb527d7fa3d3eab, while major dates use
				// __ne629fa6598d732768f7c726b.
				current = AddDateUnits(range.__nd4735e3a265e16eee03f5971(), range.__n9400f1b21cb527d7fa3d3eab(), (int)minorUnit, (int)current, range.ozg().__n7a61b53701befdae0eeeffae());
			}
			else if (categoryScale)
			{
				current += minorUnit * range.__nb7a56873cd771f2c446d369b();
			}
			else
			{
				current = MathHelper2.ayir(current, minorUnit);
			}
		}
	}

	/// <summary>
	/// Horizontal lines are placed up from the bottom edge, or down from the top when reversed.
	/// Vertical lines are placed right from the left edge, or left from the right edge when
	/// reversed. Example: Y 10, height 200 and offset 50 give y 160, or 60 when reversed.
	/// </summary>
	private static void DrawGridLine(RenderContext context, ValueRange range, Rectangle bounds, bool horizontal, double offset, bool major)
	{
		bool reversed = range.__n44cb730c420480a0477b505a();
		if (horizontal)
		{
			float y = reversed ? (float)(bounds.Y + offset) : (float)(bounds.Bottom - offset);
			if (major)
			{
				PenFactory.ycb(context, bounds.X, y, bounds.Right, y, range.ozk());
			}
			else
			{
				PenFactory.ycb(context, bounds.X, y, bounds.Right, y, range.ozl());
			}
		}
		else
		{
			float x = reversed ? (float)(bounds.Right - offset) : (float)(bounds.X + offset);
			if (major)
			{
				PenFactory.ycb(context, x, bounds.Y, x, bounds.Bottom, range.ozk());
			}
			else
			{
				PenFactory.ycb(context, x, bounds.Y, x, bounds.Bottom, range.ozl());
			}
		}
	}
}
