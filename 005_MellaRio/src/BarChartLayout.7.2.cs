/*
 * Lays out one series of a stacked bar chart whose bars stand vertically, returning one entry per
 * kept bar. The method picks the primary or secondary axes and the series count from the series'
 * axis kind, then splits the plot width into category slots. Each bar goes inside its slot at its
 * position among the same-axis bar series. It is lifted by the same-sign values of the earlier
 * series, clipped to the plot area and drawn. Every point also passes its visible segments to
 * MergeSegments, which shares one segments list across the loop.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
	private static ArrayList LayoutStackedBars(RenderContext context, DataSeries2 series, Rectangle plotArea)
	{
		ChartModel chart = series.moy();
		AxisKind axisKind = series.mpr();
		ArgumentKind kind = ArgumentKind.Bar;
		_ = chart.agdh().Count;
		DataSeries allSeries = chart.agdh();
		float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
		float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;
		AxisScale categoryAxis;
		AxisScale valueAxis;
		int seriesCount;
		ArrayList categories;
		if (axisKind != AxisKind.Primary)
		{
			categoryAxis = chart.agdd();
			valueAxis = chart.agdk();
			seriesCount = allSeries.aqst(AxisKind.Secondary, kind);
			categories = ListHelper.hle(chart.agdh().aqss(), series.moy().__n7a61b53701befdae0eeeffae());
		}
		else
		{
			categoryAxis = chart.agdc();
			valueAxis = chart.agdj();
			seriesCount = allSeries.aqst(AxisKind.Primary, kind);
			categories = ListHelper.hle(chart.agdh().aqsq(), series.moy().__n7a61b53701befdae0eeeffae());
		}
		float baseline;
		if (valueAxis.__n2c624232cdd221771294dfbb())
		{
			// The baseline lies the fraction b/(b−f) of the height from one edge, where b and f
			// are the two value-axis bounds: from the bottom when this flag is set, and from the
			// top otherwise.
			baseline = plotArea.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Height;
		}
		else
		{
			baseline = plotArea.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Height;
		}
		valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		ArrayList result = new ArrayList();
		int categoryCount = categories.Count;
		ValueRange range = categoryAxis.__n86e50149658661312a9e0b35();
		int minCategory = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		int maxCategory = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		int slotCount;
		// When either flag is set, one extra slot is added. Otherwise the count is at least 1,
		// which keeps the division below from dividing by zero.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
		{
			slotCount = ScaleMath.axdc(range, maxCategory, minCategory, series.moy().__n7a61b53701befdae0eeeffae()) + 1;
		}
		else
		{
			slotCount = ScaleMath.axdc(range, maxCategory, minCategory, series.moy().__n7a61b53701befdae0eeeffae());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		double slotWidth = (double)plotArea.Width / (double)slotCount;
		ArrayList segments = new ArrayList();
		for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
		{
			DataPoint3 point = series.mpg().opl(pointIndex);
			// For example, three series, overlap 0, gap 1.5 and a 90-wide slot give a width of
			// 90/(3−0+1.5) = 20 and a gap of 30. With overlap 0.5 the width becomes 90/3.5 ≈ 25.7.
			float barWidth = (float)(slotWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
			float overlapWidth = barWidth * overlap;
			float gapSize = barWidth * gapWidth;
			// int.Parse throws when the category text is not an integer.
			int categoryIndex = int.Parse(categories[pointIndex].ToString());
			categoryIndex = ScaleMath.axda(range, categoryIndex, series.moy().__n7a61b53701befdae0eeeffae());
			int slotIndex = ScaleMath.axdc(range, categoryIndex, minCategory, series.moy().__n7a61b53701befdae0eeeffae());
			float slotOffset = (float)(slotWidth * slotIndex);
			// This is the same case in which no extra slot was added, and the bar moves back half
			// a slot.
			if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !chart.__ne29c9c180c6279b0b02abd6a())
			{
				slotOffset -= (float)(slotWidth / 2d);
			}
			float barX;
			if (!categoryAxis.__n2c624232cdd221771294dfbb())
			{
				barX = plotArea.X + slotOffset + gapSize / 2f + 1f;
			}
			else
			{
				// On a reversed category axis the bar is placed from the right edge, so barWidth
				// is subtracted to reach its left edge.
				barX = plotArea.X + plotArea.Width - slotOffset - gapSize / 2f - barWidth - 1f;
			}
			IList stackedSeries = allSeries.aqsr(axisKind, new ArgumentKind[] { kind });
			int seriesPosition = allSeries.aqsr(series, axisKind, new ArgumentKind[] { kind });
			// If the series is not in the stacked list, the entries collected so far are returned
			// at once.
			if (seriesPosition == -1)
			{
				return result;
			}
			int seriesIndex = series.mpu();
			if (!categoryAxis.__n2c624232cdd221771294dfbb())
			{
				barX += seriesPosition * (barWidth - overlapWidth);
			}
			else
			{
				barX -= seriesPosition * (barWidth - overlapWidth);
			}
			ArrayList visibleSegments = new ArrayList();
			if (point != null)
			{
				double value = point.__n8527a891e224136950ff32ca();
				double stackedValue = value;
				// Positive values stack only on earlier positive values, and negative or zero
				// values stack on earlier values that are zero or below. For example, earlier
				// values 4 and −2 with value 3 give 7.
				if (value >= 0d)
				{
					for (int other = 0; other < seriesPosition; other++)
					{
						DataPoint3 below = ((DataSeries2)stackedSeries[other]).mpg().opl(pointIndex);
						if (below != null)
						{
							double belowValue = below.__n8527a891e224136950ff32ca();
							if (belowValue > 0d)
							{
								stackedValue += belowValue;
							}
						}
					}
				}
				else
				{
					for (int other = 0; other < seriesPosition; other++)
					{
						DataPoint3 below = ((DataSeries2)stackedSeries[other]).mpg().opl(pointIndex);
						if (below != null)
						{
							double belowValue = below.__n8527a891e224136950ff32ca();
							if (belowValue <= 0d)
							{
								stackedValue += belowValue;
							}
						}
					}
				}
				// With bounds 10 and 0, a height of 200, value 3 and stacked value 7, the bar
				// height is 60 and the stacked extent is 140.
				float barHeight = (float)Math.Abs(value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Height;
				float barTop = (float)Math.Abs(stackedValue) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Height;
				bool isEmpty = false;
				if (barHeight == 0f)
				{
					isEmpty = true;
				}
				AxisScale2 errorBar = series.mpa();
				// The error bar is anchored at the bar's centre and moved from the baseline by the
				// stacked extent, which puts it at the outer end of the stack.
				if (errorBar != null && errorBar.__n4e07408562bedb8b60ce05c1() != ItemState.None)
				{
					PointF anchor = new PointF(barX + barWidth / 2f, baseline);
					double plusValue = 0d;
					double minusValue = 0d;
					switch (errorBar.__ne7f6c011776e8db7cd330b54())
					{
					case LabelMode.Custom:
						// Custom mode reads per-point plus and minus entries and uses 0 when a
						// list is too short.
						plusValue = errorBar.__n4b227777d4dd1fc61c6f884f().Count > pointIndex ? errorBar.axdx(errorBar.__n4b227777d4dd1fc61c6f884f()[pointIndex]) : 0d;
						minusValue = errorBar.__nef2d127de37b942baad06145().Count > pointIndex ? errorBar.axdx(errorBar.__nef2d127de37b942baad06145()[pointIndex]) : 0d;
						break;
					case LabelMode.FixedValue:
						plusValue = errorBar.__nd4735e3a265e16eee03f5971();
						minusValue = plusValue;
						break;
					case LabelMode.Percentage:
						// In percentage mode a setting of 10 on value 3 gives ±0.3.
						plusValue = errorBar.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
						minusValue = plusValue;
						break;
					}
					float plusLength = (float)plusValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Height;
					float minusLength = (float)minusValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Height;
					if (valueAxis.__n2c624232cdd221771294dfbb())
					{
						if (value < 0d)
						{
							anchor.Y -= barTop;
						}
						else
						{
							anchor.Y += barTop;
						}
					}
					else if (value < 0d)
					{
						anchor.Y += barTop;
					}
					else
					{
						anchor.Y -= barTop;
					}
					errorBar.axdx(anchor, plusLength, minusLength);
				}
				// barTop turns from a stacked extent into a y coordinate. The outer end comes from
				// the full stack, and the inner end is barHeight back toward the baseline.
				if (valueAxis.__n2c624232cdd221771294dfbb())
				{
					if (value < 0d)
					{
						barTop = baseline - barTop;
					}
					else
					{
						barTop = baseline + barTop - barHeight;
					}
				}
				else if (value < 0d)
				{
					barTop = baseline + barTop - barHeight;
				}
				else
				{
					barTop = baseline - barTop;
				}
				if (point.xkj().axdm())
				{
					barHeight--;
				}
				RectangleF barRect = new RectangleF(barX, barTop, barWidth, barHeight + 1f);
				if (barRect.Y < plotArea.Y)
				{
					barRect.Height -= plotArea.Y - barRect.Y;
					barRect.Y = plotArea.Y;
				}
				// The bottom is trimmed only when it overshoots by more than one pixel, but it is
				// then trimmed to the exact bottom.
				if (barRect.Bottom > plotArea.Bottom + 1)
				{
					barRect.Height -= barRect.Bottom - plotArea.Bottom;
				}
				if (barRect.Right >= plotArea.X && barRect.Left <= plotArea.Right)
				{
					if (barRect.X < plotArea.X)
					{
						barRect.Width -= plotArea.X - barRect.X;
						barRect.X = plotArea.X;
					}
					else if (barRect.Right > plotArea.Right)
					{
						barRect.Width -= barRect.Right - plotArea.Right;
					}
					// A clipped bar is kept only if about a third of its width remains. With
					// barWidth 20 it needs a width of at least 5.33.
					if (barRect.Width + 1f >= (barWidth - 1f) / 3f)
					{
						// Zero-height bars are not drawn, but they still produce an entry.
						if (!isEmpty)
						{
							DrawAxisSegment(context, point, barRect, chart.__ne7f6c011776e8db7cd330b54(series.__n0b918943df0962bc7a1824c0()).ufb(seriesIndex), baseline, valueAxis);
						}
						object[] entry = new object[5];
						bool isAboveBaseline;
						// A bar counts as above when its centre lies above the baseline. For a
						// zero value the value axis flag decides.
						if (barRect.Y + barRect.Height / 2f < baseline)
						{
							isAboveBaseline = true;
						}
						else if (value == 0d)
						{
							isAboveBaseline = !valueAxis.__n2c624232cdd221771294dfbb();
						}
						else
						{
							isAboveBaseline = false;
						}
						entry[0] = seriesIndex;
						entry[1] = pointIndex;
						entry[2] = barRect;
						entry[3] = categoryAxis;
						entry[4] = isAboveBaseline;
						if (!point.__n5feceb66ffc86f38d952786c())
						{
							result.Add(entry);
						}
						// Rectangle and flag are added as pairs for MergeSegments.
						if (series.__nc6f3ac57944a531490cd3990())
						{
							visibleSegments.Add(barRect);
							visibleSegments.Add(isAboveBaseline);
						}
					}
				}
			}
			// This runs for every point, including null points, which pass an empty list.
			MergeSegments(context, series, ref segments, visibleSegments);
		}
		return result;
	}
}
