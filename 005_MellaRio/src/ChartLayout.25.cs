/*
 * Turns each data point of a bar series into a rectangle inside the plot bounds and collects one
 * entry per visible bar for labelling. LayoutLabelRows picks the primary or secondary axes and
 * series count from the series position, and hands time category axes to aplt. It then sizes slots
 * and bars from the overlap and gap settings, places and clips each rectangle, issues error bars
 * and aplu drawing along the way, and returns the entries. ClipLabelRect passes a rectangle to two
 * segment parts, shrinking it only for the second.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout
{
	/// <summary>
	/// Each result item is an object[5] of series number, point index, unclipped rectangle,
	/// category axis and whether the label sits above. An empty list comes back when the series is
	/// not found among the bar series.
	/// </summary>
	internal static ArrayList LayoutLabelRows(RenderContext2 context, DataSeries series, Rectangle bounds, float baseline, double crossValue, int categoryCount)
	{
		ChartModel model = series.agxe();
		SeriesCollection2 seriesList = model.alfb();
		_ = seriesList.Count;
		LegendPosition position = series.agxv();
		AxisScale categoryAxis;
		AxisScale valueAxis;
		int seriesCount;
		if (position == LegendPosition.Secondary)
		{
			categoryAxis = model.__n3fdba35f04dc8c462986c992();
			valueAxis = model.alfd();
			seriesCount = seriesList.own(LegendPosition.Secondary);
		}
		else
		{
			categoryAxis = model.alex();
			valueAxis = model.alfe();
			seriesCount = seriesList.own(LegendPosition.Primary);
		}
		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition2.Time)
		{
			return aplt(context, series, bounds, baseline, crossValue);
		}
		double maximum;
		// When this value axis flag is set, the maximum, minimum and cross value all pass through
		// arvc, so the height arithmetic below compares values on one scale.
		if (valueAxis.__ne7f6c011776e8db7cd330b54())
		{
			maximum = valueAxis.arvc(valueAxis.__nb17ef6d19c7a5b1ee83b907c());
		}
		else
		{
			maximum = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		}
		double minimum;
		if (valueAxis.__ne7f6c011776e8db7cd330b54())
		{
			minimum = valueAxis.arvc(valueAxis.__nf5ca38f748a1d6eaf726b8a4());
		}
		else
		{
			minimum = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		}
		if (valueAxis.__ne7f6c011776e8db7cd330b54())
		{
			crossValue = valueAxis.arvc(crossValue);
		}
		// Overlap and gap come from the group as percentages and become fractions; without a group
		// there is no overlap and the gap is one and a half bar widths.
		float overlap = 0f;
		float gapWidth = 1.5f;
		DataSeries group = model.alfb().owp(position);
		if (group != null)
		{
			overlap = group.__n4ec9599fc203d176a301536c() / 100f;
			gapWidth = group.__n4523540f1504cd17100c4835() / 100f;
		}
		ArrayList result = new ArrayList();
		int slotCount;
		if (categoryAxis.arum)
		{
			categoryCount = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		}
		// Categories either fill whole slots or sit on ticks, where n categories span n-1 slots,
		// and a single category still gets one slot. Example: width 300 with 4 tick-placed
		// categories gives 3 slots of 100.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a())
		{
			slotCount = categoryCount;
		}
		else
		{
			slotCount = categoryCount - 1;
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		double slotWidth = (double)bounds.Width / (double)slotCount;
		int seriesIndex = seriesList.own(series, position, new TokenKind[1] { TokenKind.Bar });
		if (seriesIndex == -1)
		{
			return result;
		}
		int seriesNumber = series.agxx();
		DataPointCollection points = series.agxm();
		for (int index = 0; index < points.Count; index++)
		{
			DataPoint2 point = points.GetPoint(index);
			// Example: slot 100, two series, overlap 0 and gap 1.5 give a bar of 100/3.5 ≈ 28.57
			// and a gap ≈ 42.86. The second series starts 28.57 further right, so its first bar's
			// left is 21.43 + 28.57 = 50, then 0 after the half-slot shift.
			float barWidth = (float)slotWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
			float overlapWidth = barWidth * overlap;
			float gapSize = barWidth * gapWidth;
			float offset = seriesIndex * (barWidth - overlapWidth);
			float left = (float)slotWidth * index + gapSize / 2f + offset;
			if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !model.__ne29c9c180c6279b0b02abd6a())
			{
				// Tick-mark placement centres each bar group on its tick, so the bar shifts back
				// by half a slot. The plot-area offset or mirroring is applied afterwards.
				left -= (float)(slotWidth / 2.0);
			}
			// With this flag the position is mirrored from the right edge, and the bar width is
			// subtracted so the bar keeps its extent.
			if (categoryAxis.__n73475cb40a568e8da8a045ce())
			{
				left = bounds.X + bounds.Width - left - barWidth;
			}
			else
			{
				left = bounds.X + left;
			}
			// Missing or flagged points get no rectangle and no entry.
			if (point == null || point.__n5feceb66ffc86f38d952786c())
			{
				continue;
			}
			double value = point.__n8527a891e224136950ff32ca();
			// Height is negative when the value exceeds the cross value: cross 0, value 50, range
			// 0 to 100 and plot height 200 give -100.
			float height = (float)(crossValue - value) / (float)(maximum - minimum) * bounds.Height;
			bool isZero = height == 0f;
			SeriesErrorBars bars = series.agxg();
			// Error bars are anchored at the bar's centre at its value end, on the same scale as
			// height. They are issued before clipping, so bars skipped later still get them.
			if (bars != null && bars.__n4e07408562bedb8b60ce05c1() != FlagKind.None)
			{
				PointF anchor = new PointF(left + barWidth / 2f, baseline);
				double plus = 0.0;
				double minus = 0.0;
				switch (bars.__ne7f6c011776e8db7cd330b54())
				{
				case LabelMode.Custom:
					if (bars.__n4b227777d4dd1fc61c6f884f().Count > index)
					{
						plus = bars.yct(bars.__n4b227777d4dd1fc61c6f884f()[index]);
					}
					else
					{
						plus = 0.0;
					}
					if (bars.__nef2d127de37b942baad06145().Count > index)
					{
						minus = bars.yct(bars.__nef2d127de37b942baad06145()[index]);
					}
					else
					{
						minus = 0.0;
					}
					break;
				case LabelMode.FixedValue:
					plus = bars.__nd4735e3a265e16eee03f5971();
					minus = plus;
					break;
				case LabelMode.Percentage:
					plus = bars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100.0;
					minus = plus;
					break;
				}
				float plusLength = (float)plus / (float)(maximum - minimum) * bounds.Height;
				float minusLength = (float)minus / (float)(maximum - minimum) * bounds.Height;
				if (valueAxis.__n73475cb40a568e8da8a045ce())
				{
					anchor.Y -= height;
				}
				else
				{
					anchor.Y += height;
				}
				bars.yct(anchor, plusLength, minusLength);
			}
			// Makes the height positive and puts top at the upper edge; in the example, -100
			// becomes 100 with top at baseline minus 100 when the flag is clear.
			float top = baseline;
			if (valueAxis.__n73475cb40a568e8da8a045ce())
			{
				if (height < 0f)
				{
					height = -height;
				}
				else
				{
					top -= height;
				}
			}
			else if (height < 0f)
			{
				height = -height;
				top -= height;
			}
			// One extra pixel of height is added, and the unclipped copy is what goes into the
			// result.
			RectangleF rect = new RectangleF(left, top, barWidth, height + 1f);
			RectangleF original = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
			if (rect.Y < bounds.Y)
			{
				rect.Height -= bounds.Y - rect.Y;
				rect.Y = bounds.Y;
			}
			if (rect.Bottom > bounds.Bottom + 1)
			{
				rect.Height -= rect.Bottom - bounds.Bottom;
			}
			// Bars wholly outside the bounds are dropped, and so are clipped bars narrower than
			// about a third of the bar width (a bar of 28 needs a width of at least 8).
			if (!(rect.Right >= bounds.X) || !(rect.Left <= bounds.Right))
			{
				continue;
			}
			if (rect.X < bounds.X)
			{
				rect.Width -= bounds.X - rect.X;
				rect.X = bounds.X;
			}
			else if (rect.Right > bounds.Right)
			{
				rect.Width -= rect.Right - bounds.Right;
			}
			if (!(rect.Width + 1f >= (barWidth - 1f) / 3f))
			{
				continue;
			}
			// Zero-height bars still produce an entry but skip aplu.
			if (!isZero)
			{
				aplu(context, point, rect, baseline, valueAxis, bounds);
			}
			// A zero value has no extent to judge by, so the side follows the value axis flag.
			bool above;
			if (rect.Y < baseline)
			{
				above = true;
			}
			else if (value != 0.0)
			{
				above = false;
			}
			else
			{
				above = !valueAxis.__n73475cb40a568e8da8a045ce();
			}
			result.Add(new object[5] { seriesNumber, index, original, categoryAxis, above });
		}
		return result;
	}

	/// <summary>
	/// rect is a copy, so the width and height changes below reach only the hkx call, not hkw or
	/// the caller.
	/// </summary>
	private static void ClipLabelRect(RenderContext2 context, Segment segment, RectangleF rect)
	{
		segment.hkw().__n5feceb66ffc86f38d952786c(rect);
		if (!segment.hkx().agyw())
		{
			return;
		}
		// Half of agyx() is taken off the width only when the width exceeds that half, and the
		// height is kept at least 1.
		if (rect.Width > segment.hkx().agyx() / 2f)
		{
			rect.Width -= segment.hkx().agyx() / 2f;
		}
		if (rect.Height < 1f)
		{
			rect.Height = 1f;
		}
		segment.hkx().__n5feceb66ffc86f38d952786c(rect);
	}
}
