/*
 * Lays out one stacked bar series in which each bar's height is its share of the category's total
 * absolute value. It clips each bar to the plot bounds and collects a label record for each
 * visible bar. The category and value ranges, bar count and category list are chosen by the series
 * kind. Each category gets a slot that is split into bars by the overlap and gap settings. Each
 * bar's far end is placed by adding the same-signed values of the series stacked before it. Along
 * the way it draws error bars and leader frames, and hands each category's edge pairs to
 * ResolveEdges, which accumulates them in a shared list.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class LabelLayout
{
	private static ArrayList ArrangeLabels(RenderContext5 context, DataSeries series, Rectangle bounds)
	{
		ChartData chartData = series.ᜫ();
		SeriesKind kind = series.ᝃ();
		AxisKind axisKind = AxisKind.ᜐ;
		AxisScaler scaler = chartData.dto();
		// The overlap and gap settings are percentages, so 50 becomes 0.5.
		float overlap = series.__n01485efd6a05ab365aec7ee8() / 100f;
		float gap = series.ᜁ() / 100f;
		AxisRange categoryRange;
		AxisRange valueRange;
		int seriesCount;
		ArrayList categories;
		if (kind == SeriesKind.ᜀ)
		{
			categoryRange = chartData.dtm();
			valueRange = chartData.ᜐ();
			seriesCount = scaler.ᜁ(SeriesKind.ᜀ, axisKind);
			categories = ListFilter.ᜀ((IList)chartData.dto().ᜅ(), series.ᜫ().ᜰ());
		}
		else
		{
			categoryRange = chartData.ᜣ();
			valueRange = chartData.ᜊ();
			seriesCount = scaler.ᜁ(SeriesKind.Unspecified2, axisKind);
			categories = ListFilter.ᜀ((IList)chartData.dto().ᜊ(), series.ᜫ().ᜰ());
		}
		float baseline;
		if (valueRange.ᜎ())
		{
			// Places the value axis zero line. With range bounds 100 and 0, Y=100 and Height=200,
			// the else branch gives 100 + 100/100*200 = 300, the bottom edge. The first branch
			// measures up from Bottom instead.
			baseline = bounds.Bottom - (float)valueRange.__n72e339a6c48df2d7f70e5ceb() / (float)(valueRange.__n72e339a6c48df2d7f70e5ceb() - valueRange.__n9ba8e90e2376b82eff7294a5()) * bounds.Height;
		}
		else
		{
			baseline = bounds.Y + (float)valueRange.__n72e339a6c48df2d7f70e5ceb() / (float)(valueRange.__n72e339a6c48df2d7f70e5ceb() - valueRange.__n9ba8e90e2376b82eff7294a5()) * bounds.Height;
		}
		ArrayList labels = new ArrayList();
		int categoryCount = categories.Count;
		ValueRange scale = categoryRange.__n7e6de8310002e8a3b1672ab1();
		int minimum = (int)categoryRange.__n9ba8e90e2376b82eff7294a5();
		int maximum = (int)categoryRange.__n72e339a6c48df2d7f70e5ceb();
		int slotCount;
		if (categoryRange.ᜌ() || chartData.__n7e6de8310002e8a3b1672ab1())
		{
			slotCount = LabelMetrics.ᜁ(scale, maximum, minimum, series.ᜫ().ᜰ()) + 1;
		}
		else
		{
			slotCount = LabelMetrics.ᜁ(scale, maximum, minimum, series.ᜫ().ᜰ());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		double slotWidth = (double)bounds.Width / (double)slotCount;
		ArrayList edges = new ArrayList();
		for (int index = 0; index < categoryCount; index++)
		{
			DataPoint2 point = series.ᜐ().ᜁ(index);
			// Divides the slot among the bars of all stacked series, with each extra bar
			// overlapping the one before it. Example: slot 120, 3 series, overlap 0.5, gap 1 gives
			// 120/(3-1+1) = 40 wide, with 20 of overlap and 40 of gap.
			float barWidth = (float)(slotWidth / (seriesCount - overlap * (seriesCount - 1) + gap));
			float overlapWidth = barWidth * overlap;
			float gapWidth = barWidth * gap;
			// Category entries must print as integers, or int.Parse throws.
			int category = int.Parse(categories[index].ToString());
			category = LabelMetrics.ᜀ(scale, category, series.ᜫ().ᜰ());
			int slot = LabelMetrics.ᜁ(scale, category, minimum, series.ᜫ().ᜰ());
			float slotOffset = (float)(slotWidth * slot);
			if (!categoryRange.ᜌ() && !chartData.__n7e6de8310002e8a3b1672ab1())
			{
				slotOffset -= (float)(slotWidth / 2d);
			}
			float left;
			if (!categoryRange.ᜎ())
			{
				left = bounds.X + slotOffset + gapWidth / 2f + 1f;
			}
			else
			{
				left = bounds.X + bounds.Width - slotOffset - gapWidth / 2f - barWidth - 1f;
			}
			IList stacked = scaler.ᜀ(kind, new AxisKind[] { axisKind });
			int position = scaler.ᜀ(series, kind, new AxisKind[] { axisKind });
			// If this series is not found among the stacked series, an empty list is returned and
			// any labels already built are dropped.
			if (position == -1)
			{
				return new ArrayList();
			}
			int row = series.ablu();
			if (!categoryRange.ᜎ())
			{
				// Each later stack position moves the bar by the bar width minus the overlap,
				// which is 20 pixels in the example above.
				left += position * (barWidth - overlapWidth);
			}
			else
			{
				left -= position * (barWidth - overlapWidth);
			}
			ArrayList edge = new ArrayList();
			if (point != null)
			{
				double value = point.__ne22aa5195d3e052c35b9387e();
				// The offset starts at this bar's own value and adds the same-signed values of
				// earlier positions, so it measures to the bar's far end.
				double offset = value;
				double total = 0d;
				if (value >= 0d)
				{
					for (int i = 0; i < position; i++)
					{
						DataPoint2 below = ((DataSeries)stacked[i]).ᜐ().ᜁ(index);
						if (below != null)
						{
							double belowValue = below.__ne22aa5195d3e052c35b9387e();
							if (belowValue > 0d)
							{
								offset += belowValue;
							}
						}
					}
				}
				else
				{
					for (int i = 0; i < position; i++)
					{
						DataPoint2 below = ((DataSeries)stacked[i]).ᜐ().ᜁ(index);
						if (below != null)
						{
							double belowValue = below.__ne22aa5195d3e052c35b9387e();
							if (belowValue <= 0d)
							{
								offset += belowValue;
							}
						}
					}
				}
				// Sums absolute values across all stacked series, so positive and negative values
				// share one 100% scale.
				for (int i = 0; i < stacked.Count; i++)
				{
					DataPoint2 other = ((DataSeries)stacked[i]).ᜐ().ᜁ(index);
					if (other != null)
					{
						total += Math.Abs(other.__ne22aa5195d3e052c35b9387e());
					}
				}
				if (total == 0d)
				{
					// A category whose values are all zero or absent gets no rectangle, and
					// ResolveEdges is not called for it.
					continue;
				}
				// Example: values 30 then 50 at position 1, total 80, range 0 to 100, Height 200.
				// Height is 50*100/80/100*200 = 125 and the far end is 80*100/80/100*200 = 200.
				float height = (float)Math.Abs(value) * 100f / (float)total / (float)(valueRange.__n72e339a6c48df2d7f70e5ceb() - valueRange.__n9ba8e90e2376b82eff7294a5()) * bounds.Height;
				float top = (float)Math.Abs(offset) * 100f / (float)total / (float)(valueRange.__n72e339a6c48df2d7f70e5ceb() - valueRange.__n9ba8e90e2376b82eff7294a5()) * bounds.Height;
				bool flat = height == 0f;
				if (!point.ᜁ())
				{
					ValueSeries errorBars = series.abln();
					PointF anchor = new PointF(left + barWidth / 2f, baseline);
					double plus = 0d;
					double minus = 0d;
					float plusHeight = 0f;
					float minusHeight = 0f;
					if (errorBars != null)
					{
						switch (errorBars.ᜇ())
						{
						case Layout.Option0:
						{
							double custom = 0d;
							try
							{
								// A missing index counts as 0. A failed conversion is logged and
								// leaves custom unchanged.
								custom = errorBars.ᜅ().Count <= index ? 0d : Convert.ToDouble(errorBars.ᜅ()[index]);
							}
							catch (Exception ex)
							{
								ErrorLogger.ᜀ(ex);
							}
							plus = custom;
							try
							{
								custom = errorBars.ᜊ().Count <= index ? 0d : Convert.ToDouble(errorBars.ᜊ()[index]);
							}
							catch (Exception ex)
							{
								ErrorLogger.ᜀ(ex);
							}
							minus = custom;
							break;
						}
						case Layout.Option1:
							plus = errorBars.ᜁ();
							minus = plus;
							break;
						case Layout.Option2:
							// A percentage of this bar's own absolute value.
							plus = errorBars.ᜁ() * Math.Abs(value) / 100d;
							minus = plus;
							break;
						}
						// Error amounts are rescaled into the same percent-of-total units as the
						// bar before they are turned into pixels.
						minus = total != 0d ? minus * 100d / total : 0d;
						plus = total != 0d ? plus * 100d / total : 0d;
						plusHeight = (float)plus / (float)(valueRange.__n72e339a6c48df2d7f70e5ceb() - valueRange.__n9ba8e90e2376b82eff7294a5()) * bounds.Height;
						minusHeight = (float)minus / (float)(valueRange.__n72e339a6c48df2d7f70e5ceb() - valueRange.__n9ba8e90e2376b82eff7294a5()) * bounds.Height;
						if (valueRange.ᜎ())
						{
							if (value < 0d)
							{
								anchor.Y -= top;
							}
							else
							{
								anchor.Y += top;
							}
						}
						else if (value < 0d)
						{
							anchor.Y += top;
						}
						else
						{
							anchor.Y -= top;
						}
						errorBars.ᜀ(anchor, plusHeight, minusHeight);
					}
				}
				if (valueRange.ᜎ())
				{
					// The value is now turned into a screen Y. For a positive bar with the range
					// flag off, top = baseline - 200, the far end found above.
					top = value < 0d ? baseline - top : baseline + top - height;
				}
				else
				{
					top = value < 0d ? baseline + top - height : baseline - top;
				}
				if (point.ᜟ().ᜆ())
				{
					height--;
				}
				RectangleF rect = new RectangleF(left, top, barWidth, height + 1f);
				// Clips the bar vertically to the plot. Horizontal clipping applies only when the
				// bar overlaps the plot at all.
				if (rect.Y < bounds.Y)
				{
					rect.Height -= bounds.Y - rect.Y;
					rect.Y = bounds.Y;
				}
				if (rect.Bottom > bounds.Bottom + 1)
				{
					rect.Height -= rect.Bottom - bounds.Bottom;
				}
				if (rect.Right >= bounds.X && rect.Left <= bounds.Right)
				{
					if (rect.X < bounds.X)
					{
						rect.Width -= bounds.X - rect.X;
						rect.X = bounds.X;
					}
					else if (rect.Right > bounds.Right)
					{
						rect.Width -= rect.Right - bounds.Right;
					}
					// Bars clipped to less than about a third of their width get no label, frame
					// or edge.
					if (rect.Width + 1f >= (barWidth - 1f) / 3f)
					{
						if (!flat && !point.ᜁ())
						{
							DrawLeaderFrame(context, point, rect, chartData.ᜅ(series.__n01485efd6a05ab365aec7ee8()).ᜁ(row), baseline, valueRange);
						}
						object[] label = new object[5];
						bool above;
						// A bar centred above the baseline is marked above. A zero value falls
						// back to the value range flag.
						if (rect.Y + rect.Height / 2f < baseline)
						{
							above = true;
						}
						else if (value != 0d)
						{
							above = false;
						}
						else
						{
							above = !valueRange.ᜎ();
						}
						// Each label record is row, category index, rectangle, category range and
						// above flag, in that order.
						label[0] = row;
						label[1] = index;
						label[2] = rect;
						label[3] = categoryRange;
						label[4] = above;
						if (!point.ᜁ())
						{
							labels.Add(label);
						}
						if (series.ᜈ())
						{
							edge.Add(rect);
							edge.Add(above);
						}
					}
				}
			}
			ResolveEdges(context, series, ref edges, edge);
		}
		return labels;
	}
}
