/*
 * Computes the rectangles for one bar series laid out in horizontal rows, one row slot per
 * category, with bar length measured along the plot width from baseX. It picks the primary or
 * secondary axes and category list from series.avkr(), finds the value range and the slot size,
 * then goes through the points in category order. Along the way it passes a mark position and size
 * to the series format through rcv. Each visible, unclipped bar becomes an object[4] entry of
 * series index, point index, clipped RectangleF and a bool for which side of baseX it lies on.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayoutHelper2
{
	private static ArrayList LayoutSeriesRows(RenderContext3 context, ChartModel chart, ChartSeries2 series, Rectangle plotArea, float baseX, double baseValue)
	{
		AxisGroup axisGroup = series.avkr();
		Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart chartType = Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Bar;
		ChartBuilder builder = chart.aggy();

		AxisScale2 categoryAxis;
		AxisScale2 valueAxis;
		int barSeriesCount;
		ArrayList categoryIndices;
		if (axisGroup == AxisGroup.Primary)
		{
			categoryAxis = chart.__n6b51d431df5d7f141cbececc();
			valueAxis = chart.agha();
			barSeriesCount = builder.avlt(AxisGroup.Primary, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Bar);
			categoryIndices = AxisLabelLayout.CollectDescendants(chart.aggy().avlq(), chart.__n9f14025af0065b30e47e23eb());
		}
		else
		{
			categoryAxis = chart.aggt();
			valueAxis = chart.aghb();
			barSeriesCount = builder.avlt(AxisGroup.Secondary, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Bar);
			categoryIndices = AxisLabelLayout.CollectDescendants(chart.aggy().avls(), chart.__n9f14025af0065b30e47e23eb());
		}

		// When valueAxis.__ne7f6c011776e8db7cd330b54() is true, the bounds and baseValue all go
		// through ahxp, so the length ratio below is taken in that same transformed space.
		double axisMax = valueAxis.__ne7f6c011776e8db7cd330b54()
			? valueAxis.ahxp(valueAxis.__nb17ef6d19c7a5b1ee83b907c())
			: valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		double axisMin = valueAxis.__ne7f6c011776e8db7cd330b54()
			? valueAxis.ahxp(valueAxis.__nf5ca38f748a1d6eaf726b8a4())
			: valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		if (valueAxis.__ne7f6c011776e8db7cd330b54())
		{
			baseValue = valueAxis.ahxp(baseValue);
		}

		float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
		float gap = series.__n4523540f1504cd17100c4835() / 100f;
		ArrayList result = new ArrayList();
		int categoryCount = categoryIndices.Count;
		PairedIndex pairedIndex = categoryAxis.__n4523540f1504cd17100c4835();
		int minIndex = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		int maxIndex = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();

		int slotCount;
		// The same condition decides both the extra slot here and the half-slot shift further
		// down, so the two must change together.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
		{
			slotCount = ChartLabelLayout.pac(pairedIndex, maxIndex, minIndex, chart.__n9f14025af0065b30e47e23eb()) + 1;
		}
		else
		{
			slotCount = ChartLabelLayout.pac(pairedIndex, maxIndex, minIndex, chart.__n9f14025af0065b30e47e23eb());
			if (slotCount == 0)
			{
				// Keeps slotHeight finite when pac returns 0.
				slotCount = 1;
			}
		}

		double slotHeight = (double)plotArea.Height / (double)slotCount;
		double average = 0d;
		int averagedCount = 0;
		// This first pass only builds the mean used by the Averaged mark size; if no point counts,
		// average stays 0.
		for (int n = 0; n < categoryCount; n++)
		{
			DataPoint point = series.avkj().aeoa(n);
			if (point != null && !point.__n5feceb66ffc86f38d952786c())
			{
				average += point.__n3fdba35f04dc8c462986c992();
				averagedCount++;
			}
		}
		// Hidden and missing points are left out of the sum and the divisor.
		if (averagedCount > 0)
		{
			average /= averagedCount;
		}

		for (int index = 0; index < categoryCount; index++)
		{
			DataPoint dataPoint = series.avkj().aeoa(index);
			// Each slot holds every bar series plus one gap, less the overlapping parts. For
			// example, a slot of 100 with 2 series, overlap 0 and gap 1.5 gives 100 / (2 - 0 +
			// 1.5) ≈ 28.57, with gapHeight ≈ 42.86.
			float barHeight = (float)(slotHeight / (barSeriesCount - overlap * (barSeriesCount - 1) + gap));
			float overlapHeight = barHeight * overlap;
			float gapHeight = barHeight * gap;
			int categoryIndex = int.Parse(categoryIndices[index].ToString());
			categoryIndex = ChartLabelLayout.pad(pairedIndex, categoryIndex, chart.__n9f14025af0065b30e47e23eb());
			int slotIndex = ChartLabelLayout.pac(pairedIndex, categoryIndex, minIndex, chart.__n9f14025af0065b30e47e23eb());
			float slotOffset = (float)(slotHeight * slotIndex);
			// Without the extra slot from the earlier branch, moving back half a slot centres the
			// group on the category position instead of starting at its boundary.
			if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !chart.__n624b60c58c9d8bfb6ff1886c())
			{
				slotOffset -= (float)(slotHeight / 2d);
			}

			float barTop;
			// When the flag is set, rows run downward from the top of the plot area; otherwise
			// they run upward from the bottom.
			if (categoryAxis.__n2c624232cdd221771294dfbb())
			{
				barTop = (float)(plotArea.Y + slotOffset + gapHeight / 2f);
			}
			else
			{
				barTop = plotArea.Y + plotArea.Height - barHeight - slotOffset - gapHeight / 2f;
			}

			int seriesOrder = builder.avlr(series, axisGroup, new Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] { chartType });
			// A -1 position returns a fresh empty list, dropping any entries already collected.
			if (seriesOrder == -1)
			{
				return new ArrayList();
			}
			int seriesIndex = series.avkt();
			// Each later series moves one bar height less its overlap, in the same direction the
			// rows run.
			if (categoryAxis.__n2c624232cdd221771294dfbb())
			{
				barTop += seriesOrder * (barHeight - overlapHeight);
			}
			else
			{
				barTop -= seriesOrder * (barHeight - overlapHeight);
			}

			if (dataPoint == null || dataPoint.__n5feceb66ffc86f38d952786c())
			{
				continue;
			}

			double pointValue = dataPoint.__n3fdba35f04dc8c462986c992();
			// The value is the base minus the point. With base 0, value 5, range 0..10 and width
			// 200, this gives -100.
			float barLength = (float)(baseValue - pointValue) / (float)(axisMax - axisMin) * plotArea.Width;
			bool zeroLength = barLength == 0f;

			float barLeft = baseX;
			SeriesFormat format = series.avkd();
			PointF anchor = new PointF(baseX, barTop + barHeight / 2f);
			float markWidth = 0f;
			float markHeight = 0f;
			if (format != null)
			{
				switch (format.__n7902699be42c8a8e46fbbb45())
				{
					case TabStop.PerPoint:
						{
							double size = 0d;
							try
							{
								// A missing entry gives size 0. If the conversion throws, the
								// error is logged and size stays 0.
								size = format.__nef2d127de37b942baad06145().Count <= index
									? 0d
									: Convert.ToDouble(format.__nef2d127de37b942baad06145()[index]);
							}
							catch (Exception ex)
							{
								ErrorLogger.aepy(ex);
							}
							double scaledWidth = (double)plotArea.Height / Math.Max(valueAxis.ahxb.Count - 1, 1) * (size / valueAxis.__n8527a891e224136950ff32ca());
							// If parsing fails, TryParse leaves markWidth at 0.
							float.TryParse(scaledWidth.ToString(), out markWidth);

							try
							{
								// If this conversion throws, size keeps the value read for the
								// width.
								size = format.__ne7f6c011776e8db7cd330b54().Count <= index
									? 0d
									: Convert.ToDouble(format.__ne7f6c011776e8db7cd330b54()[index]);
							}
							catch (Exception ex)
							{
								ErrorLogger.aepy(ex);
							}
							double scaledHeight = (double)plotArea.Height / Math.Max(valueAxis.ahxb.Count - 1, 1) * (size / valueAxis.__n8527a891e224136950ff32ca());
							float.TryParse(scaledHeight.ToString(), out markHeight);
							break;
						}
					// Fixed, ValueScaled and Averaged give square marks. PerPoint can give
					// different width and height.
					case TabStop.Fixed:
						{
							double fixedSize = (double)plotArea.Height / Math.Max(valueAxis.ahxb.Count - 1, 1) * (format.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca());
							float.TryParse(fixedSize.ToString(), out markWidth);
							markHeight = markWidth;
							break;
						}
					case TabStop.ValueScaled:
						{
							double scaledSize = (double)plotArea.Height / Math.Max(valueAxis.ahxb.Count - 1, 1) * (dataPoint.__n3fdba35f04dc8c462986c992() / valueAxis.__n8527a891e224136950ff32ca() * (format.__n4e07408562bedb8b60ce05c1() / 100d));
							float.TryParse(scaledSize.ToString(), out markWidth);
							markHeight = markWidth;
							break;
						}
					case TabStop.Averaged:
						{
							double averageSize = (double)plotArea.Height / Math.Max(valueAxis.ahxb.Count - 1, 1) * (average * format.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca());
							float.TryParse(averageSize.ToString(), out markWidth);
							markHeight = markWidth;
							// Averaged moves anchor.X itself and calls rcv with its own Y, which
							// is why the shared move and rcv call after the switch leave this case
							// out.
							float anchorY = (float)(average / (axisMax - axisMin) * plotArea.Height) - plotArea.Y / categoryCount;
							if (valueAxis.__n2c624232cdd221771294dfbb())
							{
								anchor.X += barLength;
							}
							else
							{
								anchor.X -= barLength;
							}
							format.rcv(new PointF(anchor.X, anchorY), markWidth, markHeight);
							break;
						}
					case TabStop.Auto:
						{
							// Auto uses 1.2 of the unit when the plot is no taller than it is
							// wide, and 0.8 otherwise.
							if (plotArea.Height <= plotArea.Width)
							{
								markWidth = (float)((double)plotArea.Height / Math.Max(valueAxis.ahxb.Count - 1, 1) * 1.2);
							}
							else
							{
								markWidth = (float)((double)plotArea.Height / Math.Max(valueAxis.ahxb.Count - 1, 1) * 0.8);
							}
							markHeight = markWidth;
							break;
						}
				}

				if (format.__n7902699be42c8a8e46fbbb45() != TabStop.Averaged)
				{
					if (valueAxis.__n2c624232cdd221771294dfbb())
					{
						anchor.X += barLength;
					}
					else
					{
						anchor.X -= barLength;
					}
				}
			}
			if (format != null && format.__n7902699be42c8a8e46fbbb45() != TabStop.Averaged)
			{
				format.rcv(anchor, markWidth, markHeight);
			}

			// This makes the length positive and picks the left edge. With the flag set, -100
			// becomes 100 with barLeft = baseX - 100. Without it, -100 becomes 100 with barLeft =
			// baseX, and a positive length starts that far left of baseX.
			if (valueAxis.__n2c624232cdd221771294dfbb())
			{
				if (barLength < 0f)
				{
					barLength = -barLength;
					barLeft -= barLength;
				}
			}
			else
			{
				if (barLength < 0f)
				{
					barLength = -barLength;
				}
				else
				{
					barLeft -= barLength;
				}
			}

			// The extra 1 widens every bar, so even a zero-length bar has width 1.
			RectangleF barRect = new RectangleF(barLeft, barTop, barLength + 1f, barHeight);
			// Clamps the top and bottom to the plot area. The bottom only allows 1 unit of
			// overhang.
			if (barRect.Y < plotArea.Y)
			{
				barRect.Height -= plotArea.Y - barRect.Y;
				barRect.Y = plotArea.Y;
			}
			if (barRect.Bottom > plotArea.Bottom + 1)
			{
				barRect.Height -= barRect.Bottom - plotArea.Bottom;
			}
			// Bars lying wholly outside the plot width are dropped before clamping.
			if (!(barRect.Right >= plotArea.X && barRect.Left <= plotArea.Right))
			{
				continue;
			}
			if (barRect.X < plotArea.X)
			{
				barRect.Width -= plotArea.X - barRect.X;
				barRect.X = plotArea.X;
			}
			else if (barRect.Right > plotArea.Right)
			{
				barRect.Width -= barRect.Right - plotArea.Right;
			}
			// Drops bars that clipping has cut to less than about a third of their height.
			if (!(barRect.Height + 1f >= (barHeight - 1f) / 3f))
			{
				continue;
			}

			// Zero-length bars still get an entry but skip AdjustLabelBounds.
			if (!zeroLength)
			{
				AdjustLabelBounds(context, dataPoint, barRect, baseX, valueAxis);
			}

			object[] entry = new object[4];
			bool onRight;
			// A bar starting left of baseX is on the left side. A zero value has no direction, so
			// the side comes from the value axis flag instead.
			if (barRect.X < baseX)
			{
				onRight = false;
			}
			else if (pointValue != 0d)
			{
				onRight = true;
			}
			else
			{
				onRight = !valueAxis.__n2c624232cdd221771294dfbb();
			}
			entry[0] = seriesIndex;
			entry[1] = index;
			entry[2] = barRect;
			entry[3] = onRight;
			result.Add(entry);
		}
		return result;
	}
}
