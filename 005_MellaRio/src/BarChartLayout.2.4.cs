/*
 * Computes the rectangles for the horizontal bars of one series. It picks the primary or secondary
 * category and value axes from the series' axis group and divides the plot height into category
 * slots. Each bar is placed within its slot by series index, overlap and gap, and its width comes
 * from the point's distance to the cross value. Category i is paired with point i of the series;
 * error-bar extents go to the series' Accumulator, bars with nonzero width are drawn through
 * DrawCell, and each kept bar is returned as an object[] of series number, point index, clipped
 * rectangle and a positive flag.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
	private static ArrayList BuildBarLayout(RenderContext3 context, ChartData2 chart, ChartSeries2 series, Rectangle bounds, float origin, double crossValue)
	{
		Orientation3 axisGroup = series.mcf();
		TokenKind3 chartKind = TokenKind3.Bar;
		SeriesCollection collection = chart.afnh();
		AxisScale categoryAxis;
		AxisScale valueAxis;
		int barSeriesCount;
		ArrayList categories;
		if (axisGroup == Orientation3.Primary)
		{
			categoryAxis = chart.__n4a44dc15364204a80fe80e90();
			valueAxis = chart.afnj();
			barSeriesCount = collection.aqbs(Orientation3.Primary, TokenKind3.Bar);
			categories = LayoutCalculator.CollectDescendants((IList)chart.afnh().aqbp(), chart.__n7a61b53701befdae0eeeffae());
		}
		else
		{
			categoryAxis = chart.afnd();
			valueAxis = chart.afnk();
			barSeriesCount = collection.aqbs(Orientation3.Secondary, TokenKind3.Bar);
			categories = LayoutCalculator.CollectDescendants((IList)chart.afnh().aqbr(), chart.__n7a61b53701befdae0eeeffae());
		}
		double maxValue;
		// When this value-axis flag is set, the maximum, minimum and cross value all pass through
		// MathUtil2.awkm, so every later width uses the same transformed scale.
		if (valueAxis.__ne7f6c011776e8db7cd330b54())
		{
			maxValue = MathUtil2.awkm(valueAxis.__nb17ef6d19c7a5b1ee83b907c());
		}
		else
		{
			maxValue = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		}
		double minValue;
		if (valueAxis.__ne7f6c011776e8db7cd330b54())
		{
			minValue = MathUtil2.awkm(valueAxis.__nf5ca38f748a1d6eaf726b8a4());
		}
		else
		{
			minValue = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		}
		if (valueAxis.__ne7f6c011776e8db7cd330b54())
		{
			crossValue = MathUtil2.awkm(crossValue);
		}
		// Overlap and gap width arrive as percentages and become fractions of one bar height.
		float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
		float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;
		ArrayList list = new ArrayList();
		int categoryCount = categories.Count;
		Affine2D baseUnit = categoryAxis.__nd4735e3a265e16eee03f5971();
		int minCategory = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		int maxCategory = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		int slotCount;
		// With either flag set, both end categories get a full slot, hence the +1; otherwise a
		// zero difference is raised to 1 so the division below never divides by zero.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
		{
			slotCount = LabelLayout.GetDateDifference(baseUnit, maxCategory, minCategory, chart.__n7a61b53701befdae0eeeffae()) + 1;
		}
		else
		{
			slotCount = LabelLayout.GetDateDifference(baseUnit, maxCategory, minCategory, chart.__n7a61b53701befdae0eeeffae());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		double slotHeight = (double)bounds.Height / (double)slotCount;
		for (int index = 0; index < categoryCount; index++)
		{
			DataPoint point = series.mbw().obx(index);
			// The slot holds barSeriesCount bars, minus the overlapped parts, plus one gap.
			// Example: slotHeight 60, two series, overlap 0, gap 1 gives 60 / 3 = 20.
			float barHeight = (float)(slotHeight / (barSeriesCount - overlap * (barSeriesCount - 1) + gapWidth));
			float overlapHeight = barHeight * overlap;
			float gapHeight = barHeight * gapWidth;
			int category = int.Parse(categories[index].ToString());
			category = LabelLayout.TruncateDateToUnit(baseUnit, category, chart.__n7a61b53701befdae0eeeffae());
			int slot = LabelLayout.GetDateDifference(baseUnit, category, minCategory, chart.__n7a61b53701befdae0eeeffae());
			float slotOffset = (float)(slotHeight * slot);
			if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !chart.__ne29c9c180c6279b0b02abd6a())
			{
				// Without either flag, bars are centred on the category position rather than
				// starting at it, so the slot is pulled back by half its height.
				slotOffset -= (float)(slotHeight / 2d);
			}
			float top;
			if (categoryAxis.__n44cb730c420480a0477b505a())
			{
				top = (float)(bounds.Y + slotOffset + gapHeight / 2f);
			}
			else
			{
				top = bounds.Y + bounds.Height - barHeight - slotOffset - gapHeight / 2f;
			}
			// Each earlier bar series on the same axis group shifts this bar by one bar height
			// less the overlap, stacking bars downward or upward to match the category direction.
			int seriesIndex = collection.aqbq(series, axisGroup, new TokenKind3[]
			{
				chartKind
			});
			int seriesNumber = series.mch();
			if (categoryAxis.__n44cb730c420480a0477b505a())
			{
				top += seriesIndex * (barHeight - overlapHeight);
			}
			else
			{
				top -= seriesIndex * (barHeight - overlapHeight);
			}
			if (point == null || point.__n5feceb66ffc86f38d952786c())
			{
				continue;
			}
			double value = point.__n8527a891e224136950ff32ca();
			// The width is signed and is negative when the value exceeds the cross value. Example:
			// cross 0, value 5, range 0..10, bounds width 200 gives -100.
			float width = (float)(crossValue - value) / (float)(maxValue - minValue) * bounds.Width;
			bool isZero = false;
			if (width == 0f)
			{
				isZero = true;
			}
			float left = origin;
			Accumulator errorBar = series.mbq();
			PointF center = new PointF(origin, top + barHeight / 2f);
			double plus = 0d;
			double minus = 0d;
			float plusLength = 0f;
			float minusLength = 0f;
			if (errorBar != null)
			{
				switch (errorBar.__ne7f6c011776e8db7cd330b54())
				{
					case LabelPosition.Custom:
						if (errorBar.__n4b227777d4dd1fc61c6f884f().Count > index)
						{
							// A custom list shorter than the point count yields 0 for the missing
							// points.
							plus = errorBar.awme(errorBar.__n4b227777d4dd1fc61c6f884f()[index]);
						}
						else
						{
							plus = 0d;
						}
						if (errorBar.__nef2d127de37b942baad06145().Count > index)
						{
							minus = errorBar.awme(errorBar.__nef2d127de37b942baad06145()[index]);
						}
						else
						{
							minus = 0d;
						}
						break;
					case LabelPosition.FixedValue:
						plus = errorBar.__nd4735e3a265e16eee03f5971();
						minus = plus;
						break;
					case LabelPosition.Percentage:
						// Example: 10 percent of |5| gives 0.5, which is 10 pixels on the 0..10
						// range at width 200.
						plus = errorBar.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
						minus = plus;
						break;
				}
				plusLength = (float)plus / (float)(maxValue - minValue) * bounds.Width;
				minusLength = (float)minus / (float)(maxValue - minValue) * bounds.Width;
				if (valueAxis.__n44cb730c420480a0477b505a())
				{
					// The signed width is still used here, so the error-bar center lands on the
					// bar's far end on either side of the origin.
					center.X += width;
				}
				else
				{
					center.X -= width;
				}
				errorBar.awme(center, plusLength, minusLength);
			}
			// The width becomes positive here, and left moves to the bar's left edge; which sign
			// extends left depends on the value-axis flag.
			if (valueAxis.__n44cb730c420480a0477b505a())
			{
				if (width < 0f)
				{
					width = -width;
					left -= width;
				}
			}
			else if (width < 0f)
			{
				width = -width;
			}
			else
			{
				left -= width;
			}
			// The extra pixel widens every rectangle before clipping.
			RectangleF gap = new RectangleF(left, top, width + 1f, barHeight);
			if (gap.Y < bounds.Y)
			{
				gap.Height -= bounds.Y - gap.Y;
				gap.Y = (float)bounds.Y;
			}
			// Bottom overflow of up to one pixel is tolerated.
			if (gap.Bottom > bounds.Bottom + 1)
			{
				gap.Height -= gap.Bottom - bounds.Bottom;
			}
			// Bars lying wholly left or right of the bounds are dropped; bars that only partly
			// overlap are trimmed below.
			if (!(gap.Right >= bounds.X) || !(gap.Left <= bounds.Right))
			{
				continue;
			}
			if (gap.X < bounds.X)
			{
				gap.Width -= bounds.X - gap.X;
				gap.X = (float)bounds.X;
			}
			else if (gap.Right > bounds.Right)
			{
				gap.Width -= gap.Right - bounds.Right;
			}
			// A bar clipped to less than about a third of its height is skipped.
			if (!(gap.Height + 1f >= (barHeight - 1f) / 3f))
			{
				continue;
			}
			// Zero-width bars are not drawn but still get an entry in the result.
			if (!isZero)
			{
				DrawCell(context, point, gap, chart.__n7902699be42c8a8e46fbbb45(series.__n0b918943df0962bc7a1824c0()).tqn(seriesNumber), origin, valueAxis);
			}
			bool isPositive;
			if (gap.X < origin)
			{
				isPositive = false;
			}
			else if (value != 0d)
			{
				isPositive = true;
			}
			else
			{
				// For a zero value at the origin, the sign follows the value-axis flag.
				isPositive = !valueAxis.__n44cb730c420480a0477b505a();
			}
			list.Add(new object[]
			{
				seriesNumber,
				index,
				gap,
				isPositive
			});
		}
		return list;
	}
}
