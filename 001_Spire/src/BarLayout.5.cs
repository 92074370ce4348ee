/*
 * Lays out and draws the horizontal bars of one series as shares of a stacked total, and returns
 * label entries for the caller. BuildLayout picks the primary or secondary axis pair from the
 * series' kind, finds where zero falls on the value axis, and hands date category axes to
 * LayoutRows. For other axes it splits the plot height into category slots and places this series'
 * bar by its index among bar siblings of the same kind. Each bar's length comes from its value's
 * share of the absolute total across those siblings at the same point, and connectors are drawn
 * per point through a list shared across the loop.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarLayout
{
	/// <summary>
	/// Returns a list of object[4] entries (color index, point index, clipped bar rectangle,
	/// after-origin flag), or an empty list when the series is not found among its bar siblings.
	/// </summary>
	internal static ArrayList BuildLayout(RenderContext context, ChartModel2 chart, ChartSeries2 series, Rectangle bounds, int categoryCount)
	{
		ArrowType2 kind = series.Mode();
		SymbolSet template = SymbolSet.Bar;
		NodeList allSeries = chart.Series();
		AxisRange categoryAxis;
		AxisRange valueAxis;
		int groupCount;
		if (kind != ArrowType2.Primary)
		{
			categoryAxis = chart.SecondaryCategoryAxis();
			valueAxis = chart.SecondaryValueAxis();
			// The count of bar series of the same kind sets how many bars share one category slot.
			groupCount = allSeries.CountByKindAndTemplate(ArrowType2.Secondary, template);
		}
		else
		{
			categoryAxis = chart.PrimaryCategoryAxis();
			valueAxis = chart.PrimaryValueAxis();
			groupCount = allSeries.CountByKindAndTemplate(ArrowType2.Primary, template);
		}

		float origin;
		if (!valueAxis.IsReversed())
		{
			// Zero's X position: with minimum -50, maximum 50 and width 200, origin = Right -
			// 50/100*200, the middle of the bounds.
			origin = bounds.Right - (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Width;
		}
		else
		{
			origin = bounds.X + (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Width;
		}

		// Date category axes are laid out by LayoutRows instead, so nothing below runs for them.
		if (categoryAxis.GetAxisKind() == AxisKind.Date)
		{
			return LayoutRows(context, chart, series, bounds, origin);
		}

		valueAxis.Minimum();
		valueAxis.Maximum();
		// Both percentages become fractions of one bar height, e.g. 100 gives 1.0.
		float overlap = series.Rotation() / 100f;
		float gap = series.Duration() / 100f;
		ArrayList labels = new ArrayList();
		int slotCount;
		if (categoryAxis.CrossesBetween() || chart.IsBetweenCategories())
		{
			slotCount = categoryCount;
		}
		else
		{
			// Off-between categories sit on slot boundaries, so n categories span n-1 slots,
			// raised to 1 so a single category does not divide by zero.
			slotCount = categoryCount - 1;
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}

		double slotHeight = (double)bounds.Height / (double)slotCount;
		IList siblings = allSeries.GetNodesByKindAndTemplates(kind, new SymbolSet[] { template });
		int seriesIndex = allSeries.IndexOfNodeByKindAndTemplates(series, kind, new SymbolSet[] { template });
		if (seriesIndex == -1)
		{
			return labels;
		}

		int colorIndex = series.IndexInParent();
		ArrayList connectors = new ArrayList();
		DataSeries points = series.Values2();
		for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
		{
			DataPoint point = points.GetPoint(pointIndex);
			// Example: slot 60, two bars, overlap 0, gap 1 gives 60/(2+1) = 20, gapHeight 20, and
			// series index 1 is offset by 20, so point 0 starts at 10+20 = 30.
			float barHeight = (float)slotHeight / (groupCount - overlap * (groupCount - 1) + gap);
			float overlapHeight = barHeight * overlap;
			float gapHeight = barHeight * gap;
			float stackOffset = seriesIndex * (barHeight - overlapHeight);
			float top = (float)slotHeight * pointIndex + gapHeight / 2f + stackOffset;
			if (!categoryAxis.CrossesBetween() && !chart.IsBetweenCategories())
			{
				// Centres the bar group on the category tick rather than inside a slot.
				top -= (float)(slotHeight / 2d);
			}
			if (categoryAxis.IsReversed())
			{
				top = bounds.Y + top;
			}
			else
			{
				// Without reversal, slots count upward from the bottom edge, so the bar's own
				// height is subtracted to get its top.
				top = bounds.Y + bounds.Height - top - barHeight;
			}

			ArrayList barRects = new ArrayList();
			if (point != null)
			{
				double value = point.Value();
				double stackEnd = value;
				double total = 0d;
				// The stack end adds only earlier siblings of the same sign; zero values count on
				// the negative side.
				if (value >= 0d)
				{
					for (int i = 0; i < seriesIndex; i++)
					{
						DataPoint previous = ((ChartSeries2)siblings[i]).Values2().GetPoint(pointIndex);
						if (previous != null)
						{
							double previousValue = previous.Value();
							if (previousValue > 0d)
							{
								stackEnd += previousValue;
							}
						}
					}
				}
				else
				{
					for (int i = 0; i < seriesIndex; i++)
					{
						DataPoint previous = ((ChartSeries2)siblings[i]).Values2().GetPoint(pointIndex);
						if (previous != null)
						{
							double previousValue = previous.Value();
							if (previousValue <= 0d)
							{
								stackEnd += previousValue;
							}
						}
					}
				}

				for (int i = 0; i < siblings.Count; i++)
				{
					DataPoint sibling = ((ChartSeries2)siblings[i]).Values2().GetPoint(pointIndex);
					if (sibling != null)
					{
						total += Math.Abs(sibling.Value());
					}
				}

				float barLength = 0f;
				float barEnd = 0f;
				// With a zero total the length stays 0, which marks the bar empty and skips its
				// fill.
				if (total != 0d)
				{
					// Example: siblings 30 and 10, this value 10 at index 1, axis 0..100, width
					// 200: barLength = 10*100/40/100*200 = 50 and barEnd = 40*100/40/100*200 =
					// 200.
					barLength = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Width;
					barEnd = (float)Math.Abs(stackEnd) * 100f / (float)total / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Width;
				}

				bool isEmpty = barLength == 0f;
				ValueSeries errorBars = series.Path();
				PointF barTip = new PointF(origin, top + barHeight / 2f);
				double plus = 0d;
				double minus = 0d;
				float plusLength = 0f;
				float minusLength = 0f;
				if (errorBars != null)
				{
					switch (errorBars.ValueMode())
					{
						case LabelMode.Custom:
							double custom = 0d;
							try
							{
								// A missing custom value counts as 0; a conversion error is logged
								// and layout carries on.
								custom = errorBars.PlusValues().Count <= pointIndex ? 0d : Convert.ToDouble(errorBars.PlusValues()[pointIndex]);
							}
							catch (Exception ex)
							{
								GraphicsUtils.LogException(ex);
							}
							plus = custom;
							try
							{
								custom = errorBars.MinusValues().Count <= pointIndex ? 0d : Convert.ToDouble(errorBars.MinusValues()[pointIndex]);
							}
							catch (Exception ex)
							{
								GraphicsUtils.LogException(ex);
							}
							minus = custom;
							break;
						case LabelMode.FixedValue:
							plus = errorBars.FixedValue();
							minus = plus;
							break;
						case LabelMode.Percentage:
							plus = errorBars.FixedValue() * Math.Abs(value) / 100d;
							minus = plus;
							break;
					}

					// Error amounts are scaled to the same percent-of-total units as the bar
					// length.
					minus = total != 0d ? minus * 100d / total : 0d;
					plus = total != 0d ? plus * 100d / total : 0d;
					plusLength = (float)plus / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Width;
					minusLength = (float)minus / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Width;
					// The error bar is anchored at the stack end, moving away from origin in the
					// direction of the value's sign and the axis reversal.
					if (valueAxis.IsReversed())
					{
						if (value > 0d)
						{
							barTip.X -= barEnd;
						}
						else
						{
							barTip.X += barEnd;
						}
					}
					else
					{
						if (value > 0d)
						{
							barTip.X += barEnd;
						}
						else
						{
							barTip.X -= barEnd;
						}
					}
					errorBars.Draw(barTip, plusLength, minusLength);
				}

				float barLeft;
				if (valueAxis.IsReversed())
				{
					// The bar spans from barEnd back by barLength, toward origin, mirrored when
					// the axis is reversed.
					barLeft = value >= 0d ? origin - barEnd : origin + barEnd - barLength;
				}
				else
				{
					barLeft = value >= 0d ? origin + barEnd - barLength : origin - barEnd;
				}

				RectangleF bar = new RectangleF(barLeft, top, barLength, barHeight);
				// Clips the bar horizontally to the plot bounds.
				if (bar.X < bounds.X)
				{
					bar.Width -= bounds.X - bar.X;
					bar.X = (float)bounds.X;
				}
				if (bar.Right > bounds.Right + 1)
				{
					bar.Width -= bar.Right - bounds.Right;
				}

				// Bars entirely above or below the bounds are neither drawn nor labelled.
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

					// Bars clipped to under about a third of their height are dropped; for
					// barHeight 20 the clipped height must reach 5.33.
					if (bar.Height + 1f >= (barHeight - 1f) / 3f)
					{
						if (!isEmpty)
						{
							DrawCellBorder(context, point, bar, chart.GetPalette(series.Marked()).GetColor(colorIndex), origin, valueAxis);
						}

						object[] label = new object[4];
						bool afterOrigin;
						// The flag tells which side of origin the bar's centre lies on; a zero
						// value follows the axis direction.
						if (bar.X + bar.Width / 2f < origin)
						{
							afterOrigin = false;
						}
						else if (value == 0d)
						{
							afterOrigin = !valueAxis.IsReversed();
						}
						else
						{
							afterOrigin = true;
						}
						label[0] = colorIndex;
						label[1] = pointIndex;
						label[2] = bar;
						label[3] = afterOrigin;
						// Deleted points are still drawn but get no label.
						if (!point.IsDeleted())
						{
							labels.Add(label);
						}
						if (series.AutoPlay())
						{
							barRects.Add(bar);
							barRects.Add(afterOrigin);
						}
					}
				}
			}

			// Runs for every point, null ones with an empty list, and the connectors list persists
			// between points.
			DrawConnectors(context, series, ref connectors, barRects);
		}

		return labels;
	}
}
