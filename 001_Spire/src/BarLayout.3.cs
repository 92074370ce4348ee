/*
 * Lays out a stacked horizontal bar series: each data point becomes a rectangle inside the plot
 * area, stacked onto the totals of the earlier series in the same stacked group, clipped to the
 * plot, drawn, and recorded for later use. ComputeLayout picks the primary or secondary axes from
 * the series mode, derives the zero-line position and the height of each category band, and hands
 * logarithmic category axes to LayoutSeries. Error bars are registered at the outer end of each
 * stack. When AutoPlay is set, DrawConnectors joins consecutive bars with lines, carrying the last
 * drawn bar across loop iterations in the previous list.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarLayout
{
	internal static System.Collections.ArrayList ComputeLayout(RenderContext charttypesetting, ChartModel2 serieslabel, ChartSeries2 chartseries, System.Drawing.Rectangle chartrect, int id)
	{
		ArrowType2 mode = chartseries.Mode();
		SymbolSet grouping = SymbolSet.Stacked;
		NodeList nodes = serieslabel.SeriesNodes();
		AxisRange categoryAxis;
		AxisRange valueAxis;
		int groupCount;
		if (mode != ArrowType2.Primary)
		{
			categoryAxis = serieslabel.SecondaryCategoryAxis();
			valueAxis = serieslabel.SecondaryValueAxis();
			groupCount = nodes.CountByKindAndTemplate(ArrowType2.Secondary, grouping);
		}
		else
		{
			categoryAxis = serieslabel.PrimaryCategoryAxis();
			valueAxis = serieslabel.PrimaryValueAxis();
			groupCount = nodes.CountByKindAndTemplate(ArrowType2.Primary, grouping);
		}
		// Worked example: Minimum -20, Maximum 80, span 100, Width 500. With a normal axis zeroX =
		// Right - 400, which is X + 100; with a reversed axis zeroX = X + 400.
		float valueSpan = (float)(valueAxis.Maximum() - valueAxis.Minimum());
		float zeroX;
		if (valueAxis.IsReversed())
		{
			zeroX = chartrect.X + (float)valueAxis.Maximum() / valueSpan * chartrect.Width;
		}
		else
		{
			zeroX = chartrect.Right - (float)valueAxis.Maximum() / valueSpan * chartrect.Width;
		}
		if (categoryAxis.GetKind() == AxisKind.Logarithmic)
		{
			return LayoutSeries(charttypesetting, serieslabel, chartseries, chartrect, zeroX);
		}
		float overlap = chartseries.Rotation() / 100f;
		float gapWidth = chartseries.Duration() / 100f;
		ArrayList result = new ArrayList();
		int categoryCount;
		// Between-category placement gives id bands; on-tick placement gives id - 1 intervals,
		// raised to 1 so the division below never divides by zero.
		if (categoryAxis.CrossesBetween() || serieslabel.PlotsBetween())
		{
			categoryCount = id;
		}
		else
		{
			categoryCount = id - 1;
			if (categoryCount == 0)
			{
				categoryCount = 1;
			}
		}
		double categoryHeight = (double)chartrect.Height / (double)categoryCount;
		IList stackedSeries = nodes.GetNodesByKindAndTemplates(mode, new SymbolSet[] { grouping });
		int seriesIndex = nodes.IndexOfNodeByKindAndTemplates(chartseries, mode, new SymbolSet[] { grouping });
		// A series that is not in the stacked group produces an empty result and draws nothing.
		if (seriesIndex == -1)
		{
			return result;
		}
		int seriesNumber = chartseries.IndexInParent();
		DataSeries points = chartseries.Values2();
		ArrayList previous = new ArrayList();
		for (int i = 0; i < points.Count; i++)
		{
			DataPoint point = points.PointAt(i);
			// Example: categoryHeight 60, groupCount 2, overlap 1 (100) and gap 1 (100) give 60 /
			// (2 - 2 + 1 + 1) = 30.
			float barHeight = (float)categoryHeight / (groupCount - overlap * (groupCount - 1) + gapWidth);
			float overlapHeight = barHeight * overlap;
			float gapHeight = barHeight * gapWidth;
			// With 100 overlap the offset is zero, so every stacked series shares the same slot
			// within the band.
			float offset = seriesIndex * (barHeight - overlapHeight);
			float barY = (float)categoryHeight * i + gapHeight / 2f + offset;
			if (!categoryAxis.CrossesBetween() && !serieslabel.PlotsBetween())
			{
				// With on-tick placement the band is centred on the tick, so it is pulled back by
				// half a band.
				barY -= (float)(categoryHeight / 2.0);
			}
			if (categoryAxis.IsReversed())
			{
				barY = chartrect.Y + barY;
			}
			else
			{
				// A normal category axis counts from the bottom, so the y value is flipped and the
				// bar's height is subtracted to get its top edge.
				barY = chartrect.Y + chartrect.Height - barY - barHeight;
			}
			ArrayList connector = new ArrayList();
			if (point != null)
			{
				double value = point.Value();
				double stackEnd = value;
				// Positive values stack only on the positive values of earlier series, and
				// negative values only on the non-positive ones. After the loop, stackEnd is the
				// signed far end of this bar measured from zero.
				if (value >= 0.0)
				{
					for (int j = 0; j < seriesIndex; j++)
					{
						DataPoint below = ((ChartSeries2)stackedSeries[j]).Values2().PointAt(i);
						if (below != null)
						{
							double belowValue = below.Value();
							if (belowValue > 0.0)
							{
								stackEnd += belowValue;
							}
						}
					}
				}
				else
				{
					for (int j = 0; j < seriesIndex; j++)
					{
						DataPoint below = ((ChartSeries2)stackedSeries[j]).Values2().PointAt(i);
						if (below != null)
						{
							double belowValue = below.Value();
							if (belowValue <= 0.0)
							{
								stackEnd += belowValue;
							}
						}
					}
				}
				float barWidth = (float)Math.Abs(value) / valueSpan * chartrect.Width;
				// barX first holds the distance in pixels from zeroX to the far end of the stack.
				// It becomes the left edge below.
				float barX = (float)Math.Abs(stackEnd) / valueSpan * chartrect.Width;
				bool zeroWidth = barWidth == 0f;
				ValueSeries errorBars = chartseries.Path();
				if (errorBars != null)
				{
					PointF errorPoint = new PointF(zeroX, barY + barHeight / 2f);
					double plus = 0.0;
					double minus = 0.0;
					// Any other value type leaves plus and minus at zero. In the Custom case, an
					// index past the end of a list yields zero, and conversion errors are logged
					// but not rethrown.
					switch (errorBars.ValueType())
					{
						case LabelMode.Custom:
						{
							double errorValue = 0.0;
							try
							{
								errorValue = errorBars.PlusValues().Count > i ? Convert.ToDouble(errorBars.PlusValues()[i]) : 0.0;
							}
							catch (Exception ex)
							{
								GraphicsUtils.LogException(ex);
							}
							plus = errorValue;
							try
							{
								errorValue = errorBars.MinusValues().Count > i ? Convert.ToDouble(errorBars.MinusValues()[i]) : 0.0;
							}
							catch (Exception ex)
							{
								GraphicsUtils.LogException(ex);
							}
							minus = errorValue;
							break;
						}
						case LabelMode.Fixed:
							plus = errorBars.FixedValue();
							minus = plus;
							break;
						case LabelMode.Percentage:
							// Example: FixedValue 10 and value -50 give 5 on each side.
							plus = errorBars.FixedValue() * Math.Abs(value) / 100.0;
							minus = plus;
							break;
					}
					float plusWidth = (float)plus / valueSpan * chartrect.Width;
					float minusWidth = (float)minus / valueSpan * chartrect.Width;
					// Moves the error-bar anchor from the zero line to the outer end of the stack,
					// on the side given by the sign of the value and the direction of the axis.
					if (valueAxis.IsReversed())
					{
						if (value < 0.0)
						{
							errorPoint.X += barX;
						}
						else
						{
							errorPoint.X -= barX;
						}
					}
					else if (value < 0.0)
					{
						errorPoint.X -= barX;
					}
					else
					{
						errorPoint.X += barX;
					}
					errorBars.AddErrorBar(errorPoint, plusWidth, minusWidth);
				}
				// Example: zeroX 100, an earlier value of 20 (100 px) and a value of 30 (150 px),
				// on a normal axis: barX is 250, so the left edge is 100 + 250 - 150 = 200.
				if (valueAxis.IsReversed())
				{
					if (value >= 0.0)
					{
						barX = zeroX - barX;
					}
					else
					{
						barX = zeroX + barX - barWidth;
					}
				}
				else if (value >= 0.0)
				{
					barX = zeroX + barX - barWidth;
				}
				else
				{
					barX = zeroX - barX;
				}
				RectangleF bar = new RectangleF(barX, barY, barWidth, barHeight);
				// Clips horizontally to the plot; the right-edge check allows one pixel of slack.
				if (bar.X < chartrect.X)
				{
					bar.Width -= chartrect.X - bar.X;
					bar.X = (float)chartrect.X;
				}
				if (bar.Right > chartrect.Right + 1)
				{
					bar.Width -= bar.Right - chartrect.Right;
				}
				// Bars that lie fully above or below the plot are skipped; bars that lie partly
				// outside are trimmed at the top or the bottom.
				if (bar.Bottom >= chartrect.Y && bar.Y <= chartrect.Bottom)
				{
					if (bar.Y < chartrect.Y)
					{
						bar.Height -= chartrect.Y - bar.Y;
						bar.Y = (float)chartrect.Y;
					}
					else if (bar.Bottom > chartrect.Bottom)
					{
						bar.Height -= bar.Bottom - chartrect.Bottom;
					}
					// Bars trimmed to less than about a third of their full height are neither
					// drawn nor recorded.
					if (bar.Height + 1f >= (barHeight - 1f) / 3f)
					{
						// Bars of zero width are not drawn but are still recorded and can still be
						// connected.
						if (!zeroWidth)
						{
							DrawCellBorder(charttypesetting, point, bar, serieslabel.GetPalette(chartseries.Marked()).ColorAt(seriesNumber), zeroX, valueAxis);
						}
						object[] entry = new object[4];
						bool extendsRight;
						// The side is judged by the bar's centre against the zero line. A zero
						// value falls back to the direction of the axis.
						if (bar.X + bar.Width / 2f < zeroX)
						{
							extendsRight = false;
						}
						else if (value != 0.0)
						{
							extendsRight = true;
						}
						else
						{
							extendsRight = !valueAxis.IsReversed();
						}
						entry[0] = seriesNumber;
						entry[1] = i;
						entry[2] = bar;
						entry[3] = extendsRight;
						// Empty points are left out of the result but can still anchor connector
						// lines.
						if (!point.IsEmpty())
						{
							result.Add(entry);
						}
						if (chartseries.AutoPlay())
						{
							connector.Add(bar);
							connector.Add(extendsRight);
						}
					}
				}
			}
			// Called for every point, even when there is no bar. In that case previous keeps the
			// last drawn bar, so the next line bridges the gap.
			DrawConnectors(charttypesetting, chartseries, ref previous, connector);
		}
		return result;
	}

	private static void DrawConnectors(RenderContext charttypesetting, ChartSeries2 chartseries, ref ArrayList previous, ArrayList current)
	{
		PointF point;
		PointF pt;
		if (previous.Count > 0 && current.Count > 0 && chartseries.AutoPlay())
		{
			RectangleF previousBar = (RectangleF)previous[0];
			bool previousRight = (bool)previous[1];
			RectangleF currentBar = (RectangleF)current[0];
			bool currentRight = (bool)current[1];
			// A previous bar that sits higher on screen connects from its bottom to the top of the
			// current bar; otherwise the line runs from its top to the current bar's bottom, at
			// each bar's outer end.
			if (previousBar.Y < currentBar.Y)
			{
				if (previousRight)
				{
					point = new PointF(previousBar.Right, previousBar.Bottom);
				}
				else
				{
					point = new PointF(previousBar.Left, previousBar.Bottom);
				}
				if (currentRight)
				{
					pt = new PointF(currentBar.Right, currentBar.Top);
				}
				else
				{
					pt = new PointF(currentBar.Left, currentBar.Top);
				}
			}
			else
			{
				if (previousRight)
				{
					point = new PointF(previousBar.Right, previousBar.Top);
				}
				else
				{
					point = new PointF(previousBar.Left, previousBar.Top);
				}
				if (currentRight)
				{
					pt = new PointF(currentBar.Right, currentBar.Bottom);
				}
				else
				{
					pt = new PointF(currentBar.Left, currentBar.Bottom);
				}
			}
			StrokeDrawing.DrawLine(charttypesetting, point, pt, chartseries.StartState());
		}
		// Only a point that produced a bar replaces the remembered one.
		if (current.Count > 0)
		{
			previous = current;
		}
	}
}
