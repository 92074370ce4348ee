/*
 * Lays out one series of a bar chart whose values run along X and whose categories run along Y,
 * sizing each bar as its percentage share of the category total and drawing bars and error bars as
 * it goes. LayoutBars picks the primary or secondary axes from the series orientation and finds
 * the pixel of the value axis zero. It then walks the points, placing each after the same-sign
 * values of earlier series in the group. Each kept bar is clipped to the bounds, drawn, and
 * recorded with its indices and a label flag. A stacked category axis sends the work to
 * LayoutSeries instead.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial struct ChartLayout
{
	internal static System.Collections.ArrayList LayoutBars(RenderContext context, ChartArea area, CellFormat3 series, System.Drawing.Rectangle bounds, int count)
	{
		Orientation2 orientation = series.GetOrientation();
		CellKind4 kind = CellKind4.ThisWorkbook;
		Calendar categories = area.GetCategories();
		CellContext2 categoryAxis;
		CellContext2 valueAxis;
		int groupSize;
		if (orientation == Orientation2.VerticalIn)
		{
			categoryAxis = area.GetPrimaryCategoryAxis();
			valueAxis = area.GetPrimaryValueAxis();
			groupSize = categories.CountSeries(Orientation2.VerticalIn, kind);
		}
		else
		{
			categoryAxis = area.GetSecondaryCategoryAxis();
			valueAxis = area.GetSecondaryValueAxis();
			groupSize = categories.CountSeries(Orientation2.HorizontalIn, kind);
		}
		float origin;
		// Pixel of value zero. With min 0, max 100 and width 200, an unreversed axis gives Right -
		// 200 = X, and a reversed one gives X + 200 = Right.
		if (valueAxis.IsReversed())
		{
			origin = bounds.X + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
		}
		else
		{
			origin = bounds.Right - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
		}
		if (categoryAxis.GetOrientation() == Orientation3.Stacked)
		{
			return LayoutSeries(context, area, series, bounds, origin);
		}
		valueAxis.GetMinimum();
		valueAxis.GetMaximum();
		float overlap = series.GetOverlap() / 100f;
		float gapWidth = series.GetGapWidth() / 100f;
		System.Collections.ArrayList result = new System.Collections.ArrayList();
		int slotCount;
		// When categories sit on tick marks rather than between them, n categories span n - 1
		// slots, kept at least 1 to avoid dividing by zero.
		if (categoryAxis.IsCrossBetween() || area.HasPaddedCategories())
		{
			slotCount = count;
		}
		else
		{
			slotCount = count - 1;
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		double slotHeight = (double)bounds.Height / (double)slotCount;
		float offset = 0f;
		System.Collections.IList groupSeries = categories.GetSeries(orientation, new CellKind4[]
		{
			kind
		});
		int seriesIndex = categories.IndexOfSeries(series, orientation, new CellKind4[]
		{
			kind
		});
		// A series missing from its own group yields no bars.
		if (seriesIndex == -1)
		{
			return new System.Collections.ArrayList();
		}
		int index = series.GetIndex();
		ItemGroup points = series.GetPoints();
		System.Collections.ArrayList segments = new System.Collections.ArrayList();
		for (int i = 0; i < points.Count; i++)
		{
			DataPoint point = points.GetItem(i);
			// Slot height is shared by groupSize bars plus one gap, with overlaps subtracted. With
			// slot 100, two series, overlap 100% and gap 150%, the bar is 100 / (2 - 1 + 1.5) =
			// 40, the gap is 60 and the offset is 0.
			float barHeight = (float)slotHeight / (groupSize - overlap * (groupSize - 1) + gapWidth);
			float overlapHeight = barHeight * overlap;
			float gapHeight = barHeight * gapWidth;
			offset = seriesIndex * (barHeight - overlapHeight);
			float top = (float)slotHeight * i + gapHeight / 2f + offset;
			// Shifts up half a slot so bars centre on the tick rather than between ticks.
			if (!categoryAxis.IsCrossBetween() && !area.HasPaddedCategories())
			{
				top -= (float)(slotHeight / 2d);
			}
			if (categoryAxis.IsReversed())
			{
				top = bounds.Y + top;
			}
			else
			{
				// Unreversed categories count upward from the bottom edge, so the bar's own height
				// is subtracted.
				top = bounds.Y + bounds.Height - top - barHeight;
			}
			System.Collections.ArrayList labels = new System.Collections.ArrayList();
			if (point != null)
			{
				double value = point.GetValue();
				double start = value;
				double total = 0d;
				// start becomes the cumulative edge: this value plus earlier series values of the
				// same sign. Positives and negatives therefore stack away from zero separately.
				if (value >= 0d)
				{
					for (int j = 0; j < seriesIndex; j++)
					{
						DataPoint previous = ((CellFormat3)groupSeries[j]).GetPoints().GetItem(i);
						if (previous != null)
						{
							double previousValue = previous.GetValue();
							if (previousValue > 0d)
							{
								start += previousValue;
							}
						}
					}
				}
				else
				{
					for (int j = 0; j < seriesIndex; j++)
					{
						DataPoint previous = ((CellFormat3)groupSeries[j]).GetPoints().GetItem(i);
						if (previous != null)
						{
							double previousValue = previous.GetValue();
							if (previousValue <= 0d)
							{
								start += previousValue;
							}
						}
					}
				}
				for (int j = 0; j < groupSeries.Count; j++)
				{
					DataPoint item = ((CellFormat3)groupSeries[j]).GetPoints().GetItem(i);
					if (item != null)
					{
						double itemValue = item.GetValue();
						total += Math.Abs(itemValue);
					}
				}
				// All-zero categories produce nothing, including the DrawSegment call below.
				if (total == 0d)
				{
					continue;
				}
				// Percent of total scaled to the axis range. Values 10 and 20 (total 30), range
				// 0..100 and width 200 give the second bar width 133.3 and end 200.
				float width = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
				float end = (float)Math.Abs(start) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
				bool isEmpty = false;
				if (width == 0f)
				{
					isEmpty = true;
				}
				DataSeries2 errorBars = series.GetErrorBars();
				PointF center = new PointF(origin, top + barHeight / 2f);
				double plus = 0d;
				double minus = 0d;
				float plusWidth = 0f;
				float minusWidth = 0f;
				if (errorBars != null)
				{
					switch (errorBars.GetAlignment())
					{
						case LabelAlignment.Custom:
							// Custom values missing for this point count as zero.
							if (errorBars.GetPlusValues().Count > i)
							{
								plus = errorBars.ToDouble(errorBars.GetPlusValues()[i]);
							}
							else
							{
								plus = 0d;
							}
							if (errorBars.GetMinusValues().Count > i)
							{
								minus = errorBars.ToDouble(errorBars.GetMinusValues()[i]);
							}
							else
							{
								minus = 0d;
							}
							break;
						case LabelAlignment.FixedValue:
							plus = errorBars.GetAmount();
							minus = plus;
							break;
						case LabelAlignment.Percentage:
							plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
							minus = plus;
							break;
					}
					// Error amounts are converted to percent of total, matching the bar scale.
					minus = total != 0d ? minus * 100d / total : 0d;
					plus = total != 0d ? plus * 100d / total : 0d;
					plusWidth = (float)plus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
					minusWidth = (float)minus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
					// Moves the error bar anchor to the bar's far edge, on the side its sign and
					// the axis direction put it.
					if (valueAxis.IsReversed())
					{
						if (value < 0d)
						{
							center.X += end;
						}
						else
						{
							center.X -= end;
						}
					}
					else
					{
						if (value < 0d)
						{
							center.X -= end;
						}
						else
						{
							center.X += end;
						}
					}
					errorBars.AddBar(center, plusWidth, minusWidth);
				}
				float left;
				if (valueAxis.IsReversed())
				{
					if (value >= 0d)
					{
						left = origin - end;
					}
					else
					{
						left = origin + end - width;
					}
				}
				else
				{
					if (value >= 0d)
					{
						// The bar runs from the earlier cumulative edge to end, so it starts at
						// end - width past the origin; 200 - 133.3 gives origin + 66.7.
						left = origin + end - width;
					}
					else
					{
						left = origin - end;
					}
				}
				RectangleF bar = new RectangleF(left, top, width, barHeight);
				if (bar.X < bounds.X)
				{
					bar.Width -= bounds.X - bar.X;
					bar.X = (float)bounds.X;
				}
				// One pixel of overshoot on the right is tolerated before trimming.
				if (bar.Right > bounds.Right + 1)
				{
					bar.Width -= bar.Right - bounds.Right;
				}
				if (bar.Bottom >= bounds.Y && bar.Y <= bounds.Bottom)
				{
					if (bar.Y < bounds.Y)
					{
						bar.Height -= bounds.Y - bar.Y;
						bar.Y = (float)bounds.Y;
					}
					else if (bar.Bottom > bounds.Bottom)
					{
						bar.Height -= bar.Bottom - bounds.Bottom;
					}
					// Bars clipped vertically below about a third of their height are dropped
					// entirely.
					if (bar.Height + 1f >= (barHeight - 1f) / 3f)
					{
						if (!isEmpty)
						{
							DrawBar(context, point, bar, origin, valueAxis);
						}
						object[] entry = new object[4];
						bool labelOutside;
						// A bar centred before the origin gets false. A zero-value bar on a
						// reversed axis also gets false.
						if (bar.X + bar.Width / 2f < origin)
						{
							labelOutside = false;
						}
						else if (value != 0d)
						{
							labelOutside = true;
						}
						else if (!valueAxis.IsReversed())
						{
							labelOutside = true;
						}
						else
						{
							labelOutside = false;
						}
						entry[0] = index;
						entry[1] = i;
						entry[2] = bar;
						entry[3] = labelOutside;
						// Zero-width bars are neither drawn nor returned, but they still add label
						// data.
						if (!isEmpty)
						{
							result.Add(entry);
						}
						if (series.HasDataLabels())
						{
							labels.Add(bar);
							labels.Add(labelOutside);
						}
					}
				}
			}
			// Called for every point with a nonzero total, even when labels is empty. segments is
			// passed by ref, so its state carries across points.
			DrawSegment(context, series, ref segments, labels);
		}
		return result;
	}
}
