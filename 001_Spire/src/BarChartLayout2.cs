/*
 * Lays out and paints the horizontal bars of one bar-chart series, then places their data labels
 * from the saved rectangles. ComputeBarLayouts splits the plot height into category bands and
 * divides each band among the bar series on the same axis group, using overlap and gap width. It
 * turns each value into a pixel length measured from the cross position, positions the data label,
 * clips the bar to the plot area and paints it through PaintBarBorder. Each drawn bar is recorded
 * as an object[4] of series index, point index, rectangle and direction flag. RenderSavedBars
 * later unpacks those entries by position, so both methods must agree on that layout.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct BarChartLayout2
{
	internal static ArrayList ComputeBarLayouts(RenderContext2 context, ChartModel2 dataSource, ChartSeries2 series, Rectangle plotArea, float crossPosition, double crossValue, int categoryCount)
	{
		var axisGroup = series.AxisGroup();
		var barType = ChartType_Chart.Bar;
		var chart = dataSource.SeriesCollection();
		ValueAxis categoryAxis;
		ValueAxis valueAxis;
		int barSeriesCount;
		if (axisGroup == ChartGrouping.Primary)
		{
			categoryAxis = dataSource.PrimaryCategoryAxis();
			valueAxis = dataSource.PrimaryValueAxis();
			barSeriesCount = chart.CountByAxisAndType(ChartGrouping.Primary, ChartType_Chart.Bar);
		}
		else
		{
			categoryAxis = dataSource.SecondaryCategoryAxis();
			valueAxis = dataSource.SecondaryValueAxis();
			barSeriesCount = chart.CountByAxisAndType(ChartGrouping.Secondary, ChartType_Chart.Bar);
		}
		// When the category axis sits on the right, the whole result comes from CollectLabelItems
		// and no bars are laid out here.
		if (categoryAxis.Position() == AxisPosition.Right)
		{
			return CollectLabelItems(context, dataSource, series, plotArea, crossPosition, crossValue);
		}

		double max, min;
		// On a logarithmic axis the maximum, minimum and cross value are all converted, so the
		// span and offsets below are in log space.
		max = valueAxis.IsLogarithmic() ? MathUtil.ToLog(valueAxis.Maximum()) : valueAxis.Maximum();
		min = valueAxis.IsLogarithmic() ? MathUtil.ToLog(valueAxis.Minimum()) : valueAxis.Minimum();
		if (valueAxis.IsLogarithmic())
		{
			crossValue = MathUtil.ToLog(crossValue);
		}
		float overlap = series.Overlap() / 100f;
		float gapWidth = series.GapWidth() / 100f;
		ArrayList arrayCache = new ArrayList();
		int bandCount;
		// Example: 4 categories give 4 bands when crossing between categories, or 3 when crossing
		// on them. A single category in the second case would give 0 bands, so it is clamped to 1
		// to avoid dividing by zero.
		if (categoryAxis.CrossBetween() || dataSource.CrossesBetweenCategories())
		{
			bandCount = categoryCount;
		}
		else
		{
			bandCount = categoryCount - 1;
			if (bandCount == 0)
			{
				bandCount = 1;
			}
		}

		double d = (double)plotArea.Height / (double)bandCount;
		int seriesPosition = chart.IndexOfSeries(series, axisGroup, new ChartType_Chart[] { barType });
		int seriesIndex = series.SeriesIndex();
		DataPointList points = series.DataPoints();
		double average = 0d;
		int averagedCount = 0;
		for (int i = 0; i < categoryCount; i++)
		{
			DataPoint2 item = points.ItemAt(i);
			if (item != null && !item.IsBlank())
			{
				average += item.Value();
				averagedCount++;
			}
		}
		// Blank and missing points are skipped in both the sum and the divisor.
		if (averagedCount > 0)
		{
			average /= averagedCount;
		}

		for (int i = 0; i < points.Count; i++)
		{
			DataPoint2 y = points.ItemAt(i);
			// The band holds every series' bar minus the shared overlaps plus one gap. Example:
			// band 100, 2 series, overlap 50%, gap 150% gives 100 / (2 - 0.5 + 1.5) = 33.3, and
			// the second series starts 16.7 further along.
			float barWidth = (float)d / (barSeriesCount - overlap * (barSeriesCount - 1) + gapWidth);
			float overlapSize = barWidth * overlap;
			float gapSize = barWidth * gapWidth;
			float startOffset = seriesPosition * (barWidth - overlapSize);
			float bary = (float)d * i + gapSize / 2f + startOffset;
			if (!categoryAxis.CrossBetween() && !dataSource.CrossesBetweenCategories())
			{
				// When crossing on categories, bars centre on the tick instead of filling the band
				// after it, hence the half-band shift.
				bary -= (float)(d / 2d);
			}
			if (categoryAxis.IsReversed())
			{
				bary = plotArea.Y + bary;
			}
			else
			{
				// Without reversal the first category is drawn at the bottom, so the offset is
				// measured up from the plot's lower edge.
				bary = plotArea.Y + plotArea.Height - bary - barWidth;
			}
			// Blank or missing points leave their slot empty but keep the slots of later points
			// unchanged.
			if (y == null || y.IsBlank())
			{
				continue;
			}

			double val = y.Value();
			// Despite its name this is the horizontal bar length, and it is signed. Example: cross
			// 0, value 50, range 0..100, width 400 gives -200; a negative length extends right of
			// the cross on a normal axis.
			float barHeight = (float)(crossValue - val) / (float)(max - min) * plotArea.Width;
			bool isZero = barHeight == 0f;
			DataLabel3 labels = series.DataLabels();
			PointF localPoint = new PointF(crossPosition, bary + barWidth / 2f);
			float outVal = 0f;
			float outHeight = 0f;
			if (labels != null)
			{
				// With fewer than two axis labels the interval is 0, so every computed label size
				// is 0.
				double tickInterval = valueAxis.Labels.Count > 1 ? (double)plotArea.Height / (valueAxis.Labels.Count - 1) : 0d;
				switch (labels.SizeMode())
				{
					case LabelPosition2.FromValues:
					{
						double size = 0d;
						try
						{
							if (labels.Widths().Count <= i)
							{
								size = 0d;
							}
							else
							{
								size = Convert.ToDouble(labels.Widths()[i]);
							}
						}
						catch (Exception ex)
						{
							ErrorLogger.Log(ex);
						}
						double width = tickInterval * (size / valueAxis.ScaleUnit());
						// If the text does not parse back, outVal becomes 0.
						float.TryParse(width.ToString(), out outVal);
						try
						{
							if (labels.Heights().Count <= i)
							{
								size = 0d;
							}
							else
							{
								size = Convert.ToDouble(labels.Heights()[i]);
							}
						}
						catch (Exception ex)
						{
							ErrorLogger.Log(ex);
						}
						double width2 = tickInterval * (size / valueAxis.ScaleUnit());
						float.TryParse(width2.ToString(), out outHeight);
						break;
					}
					case LabelPosition2.Fixed:
					{
						double myBarHeight = tickInterval * (labels.Scale() / valueAxis.ScaleUnit());
						float.TryParse(myBarHeight.ToString(), out outVal);
						outHeight = outVal;
						break;
					}
					case LabelPosition2.Proportional:
					{
						double myBarHeight = tickInterval * (y.Value() / valueAxis.ScaleUnit() * (labels.Scale() / 100d));
						float.TryParse(myBarHeight.ToString(), out outVal);
						outHeight = outVal;
						break;
					}
					case LabelPosition2.Average:
					{
						double myBarHeight = tickInterval * (average * labels.Scale() / valueAxis.ScaleUnit());
						float.TryParse(myBarHeight.ToString(), out outVal);
						outHeight = outVal;
						// Average mode places its label itself at a y derived from the series
						// average, so the general placement below skips it.
						float startPointY = (float)((average - crossValue) / (max - min) * plotArea.Height) - plotArea.Y / categoryCount;
						if (valueAxis.IsReversed())
						{
							localPoint.X += barHeight;
						}
						else
						{
							localPoint.X -= barHeight;
						}
						labels.Place(new PointF(localPoint.X, startPointY), outVal, outHeight);
						break;
					}
					case LabelPosition2.Auto:
					{
						if (plotArea.Height > plotArea.Width)
						{
							outVal = (float)(tickInterval * 0.8);
						}
						else
						{
							outVal = (float)(tickInterval * 1.2);
						}
						outHeight = outVal;
						break;
					}
				}
				if (labels.SizeMode() != LabelPosition2.Average)
				{
					// The label anchor moves from the cross position to the bar's outer end, using
					// the still-signed length.
					if (valueAxis.IsReversed())
					{
						localPoint.X += barHeight;
					}
					else
					{
						localPoint.X -= barHeight;
					}
					labels.Place(localPoint, outVal, outHeight);
				}
			}

			float startPointX = crossPosition;
			// After this block the length is positive and startPointX is the bar's left edge,
			// whichever side of the cross it lies on.
			if (!valueAxis.IsReversed())
			{
				if (barHeight < 0f)
				{
					barHeight = -barHeight;
				}
				else
				{
					startPointX -= barHeight;
				}
			}
			else if (barHeight < 0f)
			{
				barHeight = -barHeight;
				startPointX -= barHeight;
			}

			// One extra pixel is added to the length.
			RectangleF rect = new RectangleF(startPointX, bary, barHeight + 1f, barWidth);
			if (rect.X < plotArea.X)
			{
				rect.Width -= plotArea.X - rect.X;
				rect.X = plotArea.X;
			}
			// The right side is only trimmed when it overshoots by more than one pixel.
			if (rect.Right > plotArea.Right + 1)
			{
				rect.Width -= rect.Right - plotArea.Right;
			}
			// Bars lying entirely above or below the plot are dropped without being recorded.
			if (!(rect.Bottom >= plotArea.Y) || !(rect.Y <= plotArea.Bottom))
			{
				continue;
			}
			if (rect.Y < plotArea.Y)
			{
				rect.Height -= plotArea.Y - rect.Y;
				rect.Y = plotArea.Y;
			}
			if (rect.Bottom > plotArea.Bottom)
			{
				rect.Height -= rect.Bottom - plotArea.Bottom;
			}
			// Slivers left by clipping are dropped. Example: with barWidth 28 the visible height
			// plus 1 must be at least 9.
			if (!(rect.Height + 1f >= (barWidth - 1f) / 3f))
			{
				continue;
			}
			// Zero-length bars are not painted but are still recorded for label placement.
			if (!isZero)
			{
				PaintBarBorder(context, y, rect, dataSource.Palette(series.ChartKind()).ColorAt(seriesIndex), crossPosition, valueAxis);
			}

			object[] args = new object[4];
			bool pointsRight;
			// The flag is false for bars starting left of the cross. A zero value follows the axis
			// direction.
			if (rect.X < crossPosition)
			{
				pointsRight = false;
			}
			else if (val == 0d)
			{
				pointsRight = !valueAxis.IsReversed();
			}
			else
			{
				pointsRight = true;
			}
			args[0] = seriesIndex;
			args[1] = i;
			args[2] = rect;
			args[3] = pointsRight;
			arrayCache.Add(args);
		}
		return arrayCache;
	}

	/// <summary>
	/// Fills the bar, inverting the fill on the negative side when requested, then draws its border
	/// and, if enabled, a simple shadow. The point's own fill setting overrides the series' invert
	/// flag unless it is inherited. The inverted side is left of the cross, or right of it on a
	/// reversed axis, with a 2-pixel tolerance. Fill type 0 skips the fill, and the rectangle
	/// shrinks by half the border weight only while it is larger than that amount. The shadow is
	/// drawn only when there is a fill or a border. It is a black 2-pixel stroke one pixel below
	/// the bottom edge and, unless the bar lies left of the cross, along the right edge.
	/// </summary>
	private static void PaintBarBorder(RenderContext2 context, DataPoint2 point, RectangleF bounds, Color color, float crossPosition,
								   ValueAxis axis)
	{
		bounds.Y = (float)((int)bounds.Y);
		var invert = point.Owner().Series().Format().InvertIfNegative();
		if (!point.Fill().IsInherited)
		{
			invert = point.Fill().InvertIfNegative();
		}
		bool isInverted = false;
		if (bounds.X + 2f < crossPosition && invert && !axis.IsReversed())
		{
			isInverted = true;
		}
		else if (bounds.Right - 2f > crossPosition && invert && axis.IsReversed())
		{
			isInverted = true;
		}
		if (point.Fill().FillType() != 0)
		{
			var brush = BrushFactory.CreateBrush(point.Fill(), bounds, isInverted);
			context.FillRectangle(brush, bounds);
		}
		if (bounds.Width > point.Border().Weight().Value() / 2d)
			bounds.Width -= (float)point.Border().Weight().Value() / 2f;
		if (bounds.Height > point.Border().Weight().Value() / 2d)
			bounds.Height -= (float)point.Border().Weight().Value() / 2f;
		LineDrawer.DrawBorder(context, bounds, point.Border());
		bool leftOfAxis = bounds.Right - 2f < crossPosition;
		if (!point.HasShadow())
		{
			return;
		}
		if (point.Fill().FillType() == 0 && point.Border().LineType() == 0)
		{
			return;
		}
		var pen = new Pen(System.Drawing.Color.Black, 2);
		var dis = 2;
		var w = 1;
		GraphicsPath p = new GraphicsPath();
		p.AddLine(bounds.X + dis, bounds.Bottom + w, bounds.Right + w, bounds.Bottom + w);
		if (!leftOfAxis)
		{
			p.AddLine(bounds.Right + w, bounds.Bottom + w, bounds.Right + w, bounds.Y + dis);
		}
		context.DrawPath(pen, p);
	}

	/// <summary>
	/// Reads back the entries from ComputeBarLayouts in order and places each label against the
	/// category axis of that series' axis group. It does nothing when the bounds are empty.
	/// </summary>
	internal static void RenderSavedBars(RenderContext2 context, ChartModel2 dataSource, Rectangle bounds, ArrayList items)
	{
		ChartSeriesCollection series;
		ValueAxis categoryAxis;
		if (MathUtil.IsEmptyRect(bounds))
			return;

		series = dataSource.SeriesCollection();
		for (int i = 0; i < items.Count; i++)
		{
			object[] arg = (object[])items[i];
			int seriesIndex = (int)arg[0];
			int pointIndex = (int)arg[1];
			RectangleF rect = (RectangleF)arg[2];
			bool pointsRight = (bool)arg[3];
			if (series.SeriesAt(seriesIndex).AxisGroup() != ChartGrouping.Primary)
			{
				categoryAxis = dataSource.SecondaryCategoryAxis();
			}
			else
			{
				categoryAxis = dataSource.PrimaryCategoryAxis();
			}
			PlaceLabel(context, categoryAxis, series, seriesIndex, pointIndex, rect, pointsRight, bounds.Width);
		}
	}
}
