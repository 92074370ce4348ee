/*
 * Lays out the bars of one percent-stacked column series. It picks the primary or secondary axes
 * for the series, or hands off to LayOutBars when the category axis is a date axis. For each point
 * it computes a horizontal slot, then a vertical extent equal to that point's share of the
 * category total, scaled against the value axis range. Bars are clipped to the plot bounds, error
 * bar anchors are optionally added, and bars wide enough to show are returned. ClipBars runs per
 * point and joins consecutive bars with series lines, carrying the last drawn bar in previousBar.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
	/// <summary>
	/// Returns object[5] items holding the series index, the point index, the unclipped rectangle,
	/// the category axis and the above-baseline flag. Returns an empty list when the series is not
	/// among the stacked series.
	/// </summary>
	internal static ArrayList LayoutBars2(RenderContext context, DataSeries2 series, Rectangle bounds, int categoryCount)
	{
		ChartArea area = series.GetChartArea();
		AxisKind axisKind = series.GetAxisKind();
		ElementKind2 elementKind = ElementKind2.PercentStackedColumn;
		LayoutEngine engine = area.GetLayoutEngine();
		AxisRange categoryAxis;
		AxisRange valueAxis;
		int seriesCount;

		if (axisKind == AxisKind.Primary)
		{
			categoryAxis = area.GetPrimaryCategoryAxis();
			valueAxis = area.GetPrimaryValueAxis();
			seriesCount = engine.CountSeries(AxisKind.Primary, elementKind);
		}
		else
		{
			categoryAxis = area.GetSecondaryCategoryAxis();
			valueAxis = area.GetSecondaryValueAxis();
			seriesCount = engine.CountSeries(AxisKind.Secondary, elementKind);
		}

		if (categoryAxis.GetAxisType() == Orientation3.Date)
		{
			return LayOutBars(context, series, bounds);
		}

		float baseline;
		// The baseline is the pixel row of value zero. For example, with min -20, max 100 and
		// height 240, it is 100/120*240 = 200 pixels from the top, or from the bottom when the
		// axis is reversed.
		if (valueAxis.IsReversed())
		{
			baseline = bounds.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
		}
		else
		{
			baseline = bounds.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
		}

		// Overlap and gap width come as percentages of a bar width.
		float overlap = series.GetOverlap() / 100f;
		float gapWidth = series.GetGapWidth() / 100f;
		ArrayList result = new ArrayList();
		int slotCount;
		int maxCategory = categoryCount;
		if (categoryAxis.HasMaximum)
		{
			maxCategory = (int)categoryAxis.GetMaximum();
		}

		// Between categories, each category gets a full slot. On tick marks there is one slot
		// fewer, kept at least 1, so a single category does not divide by zero.
		if (categoryAxis.IsBetweenCategories() || area.IsBetweenCategories())
		{
			slotCount = maxCategory;
		}
		else
		{
			slotCount = maxCategory - 1;
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}

		double slotWidth = (double)bounds.Width / (double)slotCount;
		IList stackedSeries = engine.GetSeries(axisKind, new ElementKind2[] { elementKind });
		int seriesIndex = engine.IndexOf(series, axisKind, new ElementKind2[] { elementKind });
		if (seriesIndex == -1)
		{
			return result;
		}

		int seriesNumber = series.GetIndex();
		ValueList points = series.GetPoints();
		ArrayList previousBar = new ArrayList();

		for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
		{
			DataPoint2 point = points.GetItem(pointIndex);
			// Each slot holds seriesCount bars less the overlaps plus one gap. For example, a
			// 120px slot with 3 series, overlap 0 and gap 150% gives 120/4.5 ≈ 26.7px bars and a
			// 40px gap, and series index 1 starts 20 + 26.7 pixels into its slot.
			float barWidth = (float)slotWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
			float overlapWidth = barWidth * overlap;
			float gapSize = barWidth * gapWidth;
			float offset = seriesIndex * (barWidth - overlapWidth);
			float left = (float)slotWidth * pointIndex + gapSize / 2f + offset;

			// On tick marks the bar group is shifted half a slot so it centers on the tick.
			if (!categoryAxis.IsBetweenCategories() && !area.IsBetweenCategories())
			{
				left -= (float)(slotWidth / 2d);
			}

			if (categoryAxis.IsReversed())
			{
				// Mirrors within the bounds; barWidth is subtracted so that left stays the
				// rectangle's left edge.
				left = bounds.X + bounds.Width - left - barWidth;
			}
			else
			{
				left = bounds.X + left;
			}

			ArrayList currentBar = new ArrayList();
			if (point != null)
			{
				double value = point.GetValue();
				double stackTotal = value;
				double total = 0d;

				// Only earlier series whose values have the same sign are summed, so positive and
				// negative stacks grow away from the baseline independently.
				if (value >= 0d)
				{
					for (int k = 0; k < seriesIndex; k++)
					{
						DataPoint2 other = ((DataSeries2)stackedSeries[k]).GetPoints().GetItem(pointIndex);
						if (other != null)
						{
							double otherValue = other.GetValue();
							if (otherValue > 0d)
							{
								stackTotal += otherValue;
							}
						}
					}
				}
				else
				{
					for (int k = 0; k < seriesIndex; k++)
					{
						DataPoint2 other = ((DataSeries2)stackedSeries[k]).GetPoints().GetItem(pointIndex);
						if (other != null)
						{
							double otherValue = other.GetValue();
							if (otherValue <= 0d)
							{
								stackTotal += otherValue;
							}
						}
					}
				}

				// The total is the sum of absolute values over every stacked series at this point.
				// When it is zero, continue skips the point entirely, including ClipBars.
				for (int k = 0; k < stackedSeries.Count; k++)
				{
					DataPoint2 other = ((DataSeries2)stackedSeries[k]).GetPoints().GetItem(pointIndex);
					if (other != null)
					{
						total += Math.Abs(other.GetValue());
					}
				}

				if (total == 0d)
				{
					continue;
				}

				// Both height and top are percentages of the total turned into pixels. For
				// example, values 30, 50, 20 with series index 1 on a 0..100 axis 240px tall give
				// height 120 and stack end 192, so the bar spans baseline-192 to baseline-72.
				float height = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
				float top = (float)Math.Abs(stackTotal) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
				bool isZero = false;
				if (height == 0f)
				{
					isZero = true;
				}

				// The error bar anchor is the bar's horizontal center at the stack's far end.
				// Custom reads per-point plus and minus labels, defaulting to 0. FixedValue uses
				// Opacity() as the amount, and Percentage uses that percent of |value|. Any other
				// kind leaves both at zero.
				PlotSeries errorBars = series.GetPlotSeries();
				if (errorBars != null && errorBars.MarkerShape() != ValueKind4.None)
				{
					PointF anchor = new PointF(left + barWidth / 2f, baseline);
					double plus = 0d;
					double minus = 0d;
					float plusLength = 0f;
					float minusLength = 0f;

					switch (errorBars.Kind())
					{
						case LabelPosition2.Custom:
							if (errorBars.Labels().Count > pointIndex)
							{
								plus = errorBars.ConvertToDouble(errorBars.Labels()[pointIndex]);
							}
							else
							{
								plus = 0d;
							}
							if (errorBars.MinusLabels().Count > pointIndex)
							{
								minus = errorBars.ConvertToDouble(errorBars.MinusLabels()[pointIndex]);
							}
							else
							{
								minus = 0d;
							}
							break;
						case LabelPosition2.FixedValue:
							plus = errorBars.Opacity();
							minus = plus;
							break;
						case LabelPosition2.Percentage:
							plus = errorBars.Opacity() * Math.Abs(value) / 100d;
							minus = plus;
							break;
					}

					// Error amounts are turned into percent of the total, then into pixels, just
					// like the bar height.
					minus = total != 0d ? minus * 100d / total : 0d;
					plus = total != 0d ? plus * 100d / total : 0d;
					plusLength = (float)plus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
					minusLength = (float)minus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;

					if (valueAxis.IsReversed())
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
					else
					{
						if (value < 0d)
						{
							anchor.Y += top;
						}
						else
						{
							anchor.Y -= top;
						}
					}

					errorBars.AddPoint(anchor, plusLength, minusLength);
				}

				// Converts top from a distance into the rectangle's top pixel. For a bar above the
				// baseline this is the stack's far end. For a bar below it, it is the inner edge.
				if (valueAxis.IsReversed())
				{
					if (value < 0d)
					{
						top = baseline - top;
					}
					else
					{
						top = baseline + top - height;
					}
				}
				else
				{
					if (value < 0d)
					{
						top = baseline + top - height;
					}
					else
					{
						top = baseline - top;
					}
				}

				// The decrement cancels the +1 below, so bordered bars keep the computed height
				// and unbordered bars gain one pixel.
				if (point.GetBorder().IsVisible())
				{
					height--;
				}

				RectangleF barBounds = new RectangleF(left, top, barWidth, height + 1f);
				// The unclipped copy is what gets returned. The clipped rectangle goes to
				// FitCellBounds and the series lines.
				RectangleF originalBounds = new RectangleF(barBounds.X, barBounds.Y, barBounds.Width, barBounds.Height);

				if (barBounds.Y < bounds.Y)
				{
					barBounds.Height -= bounds.Y - barBounds.Y;
					barBounds.Y = (float)bounds.Y;
				}

				// A bottom overshoot of up to one pixel is tolerated before trimming.
				if (barBounds.Bottom > bounds.Bottom + 1)
				{
					barBounds.Height -= barBounds.Bottom - bounds.Bottom;
				}

				if (barBounds.Right >= bounds.X && barBounds.Left <= bounds.Right)
				{
					if (barBounds.X < bounds.X)
					{
						barBounds.Width -= bounds.X - barBounds.X;
						barBounds.X = (float)bounds.X;
					}
					else if (barBounds.Right > bounds.Right)
					{
						barBounds.Width -= barBounds.Right - bounds.Right;
					}

					// Bars clipped to under about a third of their width are dropped. For example,
					// with barWidth 25 the clipped width must reach 7.
					if (barBounds.Width + 1f >= (barWidth - 1f) / 3f)
					{
						if (!isZero)
						{
							FitCellBounds(context, point, barBounds, baseline, valueAxis, bounds);
						}

						object[] item = new object[5];
						bool above;
						// A bar is above when its clipped center is above the baseline. Zero
						// values follow the axis direction.
						if (barBounds.Y + barBounds.Height / 2f < baseline)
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

						item[0] = seriesNumber;
						item[1] = pointIndex;
						item[2] = originalBounds;
						item[3] = categoryAxis;
						item[4] = above;

						// Empty points still produce a series-line bar but are not returned.
						if (!point.IsEmpty())
						{
							result.Add(item);
						}

						if (series.HasSeriesLines())
						{
							currentBar.Add(barBounds);
							currentBar.Add(above);
						}
					}
				}
			}

			ClipBars(context, series, ref previousBar, currentBar);
		}

		return result;
	}

	/// <summary>
	/// Draws a series line between the facing sides of consecutive bars, at the top edge for bars
	/// above the baseline and the bottom edge otherwise. The X comparison handles reversed category
	/// axes.
	/// </summary>
	private static void ClipBars(RenderContext context, DataSeries2 series, ref ArrayList previousBar, ArrayList currentBar)
	{
		if (previousBar.Count > 0 && currentBar.Count > 0 && series.HasSeriesLines())
		{
			RectangleF previousBounds = (RectangleF)previousBar[0];
			bool previousAbove = (bool)previousBar[1];
			RectangleF currentBounds = (RectangleF)currentBar[0];
			bool currentAbove = (bool)currentBar[1];
			PointF start;
			PointF end;

			if (previousBounds.X < currentBounds.X)
			{
				if (previousAbove)
				{
					start = new PointF(previousBounds.Right, previousBounds.Top);
				}
				else
				{
					start = new PointF(previousBounds.Right, previousBounds.Bottom);
				}

				if (currentAbove)
				{
					end = new PointF(currentBounds.Left, currentBounds.Top);
				}
				else
				{
					end = new PointF(currentBounds.Left, currentBounds.Bottom);
				}
			}
			else
			{
				if (previousAbove)
				{
					start = new PointF(previousBounds.Left, previousBounds.Top);
				}
				else
				{
					start = new PointF(previousBounds.Left, previousBounds.Bottom);
				}

				if (currentAbove)
				{
					end = new PointF(currentBounds.Right, currentBounds.Top);
				}
				else
				{
					end = new PointF(currentBounds.Right, currentBounds.Bottom);
				}
			}

			series.GetSeriesLines().AddLine(start, end);
		}

		// previousBar is replaced only by a drawn bar, so skipped points are bridged to the next
		// drawn bar.
		if (currentBar.Count > 0)
		{
			previousBar = currentBar;
		}
	}
}
