/*
 * Lays out one percent-stacked bar series inside a plot rectangle. For each data point it sizes a
 * bar from the category slot width, overlap and gap settings, and stacks it on earlier same-sign
 * values of the group. Heights are taken as a percentage of the category's absolute total. While
 * doing so it draws error bars, cell borders and edges through the render context, and it returns
 * label descriptors for bars that stay visible. A category axis of value kind sends the whole job
 * to LayoutCells instead.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout3
{
	internal static ArrayList LayoutBars(RenderContext context, ChartSeries2 series, Rectangle bounds, int categoryCount)
	{
		ChartModel2 chart = series.Presentation();
		ArrowType2 group = series.Mode();
		// Only series of the same axis group and this template are counted, so groupCount is the
		// number of bars that share one category slot.
		SymbolSet template = SymbolSet.PercentStacked;
		NodeList nodes = chart.GetNodes();
		AxisRange categoryAxis;
		AxisRange valueAxis;
		int groupCount;
		if (group == ArrowType2.Primary)
		{
			categoryAxis = chart.GetPrimaryCategoryAxis();
			valueAxis = chart.GetPrimaryValueAxis();
			groupCount = nodes.CountByKindAndTemplate(ArrowType2.Primary, template);
		}
		else
		{
			categoryAxis = chart.GetSecondaryCategoryAxis();
			valueAxis = chart.GetSecondaryValueAxis();
			groupCount = nodes.CountByKindAndTemplate(ArrowType2.Secondary, template);
		}
		if (categoryAxis.GetAxisKind() == AxisKind.Value)
		{
			return LayoutCells(context, series, bounds);
		}
		// Baseline is the pixel row of the zero value; for example, max 100, min 0, Y 10 and
		// height 200 give 210, the bottom edge.
		float baseline = 0f;
		if (valueAxis.IsReversed())
		{
			baseline = bounds.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
		}
		else
		{
			baseline = bounds.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
		}
		// Both settings are read as percentages of one bar width: overlap 50 becomes 0.5.
		float overlap = series.Rotation() / 100f;
		float gapWidth = series.Duration() / 100f;
		ArrayList result = new ArrayList();
		int slotCount = 0;
		// Between categories each category owns a slot; otherwise the categories sit on ticks,
		// giving categoryCount - 1 intervals, and never fewer than one.
		if (categoryAxis.IsBetween() || chart.IsBetweenCategories())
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
		IList groupSeries = nodes.GetNodesByKindAndTemplates(group, new SymbolSet[] { template });
		int seriesIndex = nodes.IndexOfNodeByKindAndTemplates(series, group, new SymbolSet[] { template });
		// A series missing from its own group yields an empty list.
		if (seriesIndex == -1)
		{
			return result;
		}
		int colorIndex = series.IndexInParent();
		DataSeries points = series.Values2();
		ArrayList edges = new ArrayList();
		for (int index = 0; index < points.Count; index++)
		{
			DataPoint point = points.GetPoint(index);
			// With slot 100, two series, no overlap and gap 1.5, the bar width is 100 / 3.5 ≈
			// 28.6, and the second series is shifted by that same amount.
			float barWidth = (float)slotWidth / (groupCount - overlap * (groupCount - 1) + gapWidth);
			float overlapWidth = barWidth * overlap;
			float gap = barWidth * gapWidth;
			float shift = seriesIndex * (barWidth - overlapWidth);
			float left = (float)slotWidth * index + gap / 2f + shift;
			if (!categoryAxis.IsBetween() && !chart.IsBetweenCategories())
			{
				// On-tick categories pull the group back half a slot so that it centres on the
				// tick.
				left -= (float)(slotWidth / 2d);
			}
			if (!categoryAxis.IsReversed())
			{
				left = bounds.X + left;
			}
			else
			{
				left = bounds.X + bounds.Width - left - barWidth;
			}
			ArrayList barEdges = new ArrayList();
			double value = point.GetValue();
			double stacked = value;
			double total = 0d;
			// Positive values stack only on earlier positive values and negative ones only on
			// earlier non-positive values, which keeps the two stacks apart.
			if (value >= 0d)
			{
				for (int i = 0; i < seriesIndex; i++)
				{
					DataPoint other = ((ChartSeries2)groupSeries[i]).Values2().GetPoint(index);
					if (other != null)
					{
						double otherValue = other.GetValue();
						if (otherValue > 0d)
						{
							stacked += otherValue;
						}
					}
				}
			}
			else
			{
				for (int i = 0; i < seriesIndex; i++)
				{
					DataPoint other = ((ChartSeries2)groupSeries[i]).Values2().GetPoint(index);
					if (other != null)
					{
						double otherValue = other.GetValue();
						if (otherValue <= 0d)
						{
							stacked += otherValue;
						}
					}
				}
			}
			// The total sums absolute values over every series of the group; a zero total skips
			// the point, so it gets no bar and no label.
			for (int i = 0; i < groupSeries.Count; i++)
			{
				DataPoint other = ((ChartSeries2)groupSeries[i]).Values2().GetPoint(index);
				if (other != null)
				{
					double otherValue = other.GetValue();
					total += Math.Abs(otherValue);
				}
			}
			if (total == 0d)
			{
				continue;
			}
			// Value 30 of total 120 is 25 percent; with an axis span of 100 and height 200 the bar
			// is 50 px, and barTop holds the stack's far end offset from the baseline.
			float barHeight = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
			float barTop = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
			bool skipBorder = false;
			if (barHeight == 0f)
			{
				skipBorder = true;
			}
			ValueSeries errorBars = series.Path();
			PointF barPoint = new PointF(left + barWidth / 2f, baseline);
			double plus = 0d;
			double minus = 0d;
			float plusHeight = 0f;
			float minusHeight = 0f;
			if (errorBars != null)
			{
				switch (errorBars.GetValueType())
				{
				case LabelMode.Custom:
				{
					double customValue = 0d;
					try
					{
						if (errorBars.GetPlusValues().Count <= index)
						{
							customValue = 0d;
						}
						else
						{
							customValue = Convert.ToDouble(errorBars.GetPlusValues()[index]);
						}
					}
					catch (Exception ex)
					{
						GraphicsUtils.LogException(ex);
					}
					plus = customValue;
					try
					{
						if (errorBars.GetMinusValues().Count <= index)
						{
							customValue = 0d;
						}
						else
						{
							customValue = Convert.ToDouble(errorBars.GetMinusValues()[index]);
						}
					}
					catch (Exception ex)
					{
						GraphicsUtils.LogException(ex);
					}
					minus = customValue;
					break;
				}
				case LabelMode.Fixed:
					plus = errorBars.GetValue();
					minus = plus;
					break;
				case LabelMode.Percentage:
					plus = errorBars.GetValue() * Math.Abs(value) / 100d;
					minus = plus;
					break;
				}
				// Error amounts are turned into the same percent-of-total units as the bars.
				minus = total != 0d ? minus * 100d / total : 0d;
				plus = total != 0d ? plus * 100d / total : 0d;
				plusHeight = (float)plus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
				minusHeight = (float)minus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
				if (valueAxis.IsReversed())
				{
					if (value < 0d)
					{
						barPoint.Y -= barTop;
					}
					else
					{
						barPoint.Y += barTop;
					}
				}
				else
				{
					if (value < 0d)
					{
						barPoint.Y += barTop;
					}
					else
					{
						barPoint.Y -= barTop;
					}
				}
			}
			if (errorBars != null)
			{
				errorBars.Draw(barPoint, plusHeight, minusHeight);
			}
			// The offset from the baseline becomes a rectangle top, taking both axis direction and
			// sign into account.
			if (valueAxis.IsReversed())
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
			else
			{
				if (value < 0d)
				{
					barTop = baseline + barTop - barHeight;
				}
				else
				{
					barTop = baseline - barTop;
				}
			}
			if (point.GetFormat().HasOutline())
			{
				// An outline takes one pixel off, and the rectangle below adds one back.
				barHeight--;
			}
			RectangleF cell = new RectangleF(left, barTop, barWidth, barHeight + 1f);
			// Vertical clipping lets the bottom run one pixel past the bounds before it trims.
			if (cell.Y < bounds.Y)
			{
				cell.Height -= bounds.Y - cell.Y;
				cell.Y = (float)bounds.Y;
			}
			if (cell.Bottom > bounds.Bottom + 1)
			{
				cell.Height -= cell.Bottom - bounds.Bottom;
			}
			if (cell.Right >= bounds.X && cell.Left <= bounds.Right)
			{
				if (cell.X < bounds.X)
				{
					cell.Width -= bounds.X - cell.X;
					cell.X = (float)bounds.X;
				}
				else if (cell.Right > bounds.Right)
				{
					cell.Width -= cell.Right - bounds.Right;
				}
				// A bar clipped to less than about a third of its width is neither drawn nor
				// labelled.
				if (cell.Width + 1f >= (barWidth - 1f) / 3f)
				{
					if (!skipBorder)
					{
						DrawCellBorder(context, point, cell, chart.GetPalette(series.Marked()).GetColor(colorIndex), baseline, valueAxis);
					}
					object[] label = new object[5];
					bool above;
					// A zero-value bar puts its label above unless the value axis is reversed.
					if (cell.Y + cell.Height / 2f < baseline)
					{
						above = true;
					}
					else if (value == 0d)
					{
						above = !valueAxis.IsReversed();
					}
					else
					{
						above = false;
					}
					// The label record holds, in order, the colour index, point index, cell,
					// category axis and the above flag.
					label[0] = colorIndex;
					label[1] = index;
					label[2] = cell;
					label[3] = categoryAxis;
					label[4] = above;
					if (!point.IsDeleted())
					{
						result.Add(label);
					}
					// Each cell and its flag are passed in pairs to DrawClippedEdges, which is
					// given the edges list shared by every point.
					if (series.AutoPlay())
					{
						barEdges.Add(cell);
						barEdges.Add(above);
					}
				}
			}
			DrawClippedEdges(context, series, ref edges, barEdges);
		}
		return result;
	}
}
