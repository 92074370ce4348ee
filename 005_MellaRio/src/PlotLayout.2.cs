/*
 * Positions and draws the bubbles of one chart series, and widens automatic axis limits so bubbles
 * fit inside the plot. LayoutSeries maps each point's X and Y values to pixels inside the plot
 * rectangle and draws any error bars. It then passes the pixel center to TryDrawBubble, which
 * scales the radius against the largest bubble size that GetMaxBubbleSize finds across the series
 * collection. GetSizeUnit, one eighth of the plot's shorter side, is the radius given to that
 * largest bubble and also the margin RenderPlot keeps between the data and the axis edges.
 * RenderPlot reads the data extent through GetDataRange, extends limits by whole major units, and
 * rebuilds the tick lists through GetTickMode when they grow past eleven entries.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PlotLayout
{
	/// <summary>
	/// Returns one four-element object array per drawn bubble: series index, point index, pixel
	/// center and horizontal axis. Skipped or undrawn points add nothing. The graphics state is
	/// saved first and restored at the end, so the reset transform and the clip only apply to the
	/// drawing done here.
	/// </summary>
	internal static ArrayList LayoutSeries(RenderContext2 context, ChartData data, Rectangle bounds, float baseY, double baseValue, int count)
	{
		GraphicsState state = context.SaveState();
		context.ResetTransform();
		context.SetClip(bounds);
		DataSeriesSource source = data.GetDataSource();
		AxisKind2 axisKind = data.GetAxisKind();
		ChartAxis horizontalAxis;
		ChartAxis verticalAxis;
		// Any axis kind other than None2 puts the series on the secondary axis pair.
		if (axisKind != AxisKind2.None2)
		{
			horizontalAxis = source.GetSecondaryCategoryAxis();
			verticalAxis = source.GetSecondaryValueAxis();
		}
		else
		{
			horizontalAxis = source.GetPrimaryCategoryAxis();
			verticalAxis = source.GetPrimaryValueAxis();
		}
		SeriesCollection seriesList = source.GetSeries();
		// On log axes the limits and the baseline value are moved into log space, so the linear
		// mapping below works in that space.
		double minY = verticalAxis.IsLogScale() ? verticalAxis.ToLogValue(verticalAxis.GetMinimum()) : verticalAxis.GetMinimum();
		double maxY = verticalAxis.IsLogScale() ? verticalAxis.ToLogValue(verticalAxis.GetMaximum()) : verticalAxis.GetMaximum();
		if (verticalAxis.IsLogScale())
		{
			baseValue = verticalAxis.ToLogValue(baseValue);
		}
		double minX = horizontalAxis.IsLogScale() ? horizontalAxis.ToLogValue(horizontalAxis.GetMinimum()) : horizontalAxis.GetMinimum();
		double maxX = horizontalAxis.IsLogScale() ? horizontalAxis.ToLogValue(horizontalAxis.GetMaximum()) : horizontalAxis.GetMaximum();
		ArrayList result = new ArrayList();
		// Pixels per horizontal data unit; a 400-pixel-wide plot over 0..20 gives 20.
		double scaleX = bounds.Width / (maxX - minX);
		// Computed once across every series, so bubbles of different series share one size scale.
		double maxBubbleSize = GetMaxBubbleSize(seriesList, minY, maxY, minX, maxX);
		int seriesIndex = data.GetIndex();
		DataPointCollection points = data.GetPoints();
		// Only the first count points are visited.
		for (int index = 0; index < count; index++)
		{
			DataPoint point = points.GetPoint(index);
			if (point == null || point.IsBlank() || point.IsXBlank())
			{
				continue;
			}
			// Points outside the range of either axis are dropped, not clipped.
			if (point.GetYValue() > maxY || point.GetYValue() < minY || point.GetXValue() > maxX || point.GetXValue() < minX)
			{
				continue;
			}
			// On a reversed axis the same distance is measured from the right edge instead of the
			// left.
			double x = (float)scaleX * (point.GetXValue() - minX);
			if (!horizontalAxis.IsReversed())
			{
				x = bounds.X + x;
			}
			else
			{
				x = bounds.X + bounds.Width - x;
			}
			double y = baseY;
			double yValue = point.GetYValue();
			// Pixel distance from the baseline at baseY. With a 300-pixel-high plot over 0..60 and
			// baseValue 0, a value of 20 gives 100 pixels, moved up on a normal axis and down on a
			// reversed one.
			double offset = (yValue - baseValue) / (maxY - minY) * bounds.Height;
			ChartPoint xErrorBars = data.GetXErrorBars();
			// Error bars are drawn from this position before the bubble, so the bubble is painted
			// over them.
			PointF position = new PointF((float)x, baseY);
			if (verticalAxis.IsReversed())
			{
				position.Y += (float)offset;
			}
			else
			{
				position.Y -= (float)offset;
			}
			double plus = 0.0;
			double minus = 0.0;
			float plusLength = 0f;
			float minusLength = 0f;
			if (xErrorBars != null)
			{
				switch (xErrorBars.GetValueType())
				{
				case ErrorBarType.Custom:
					// Custom bars take the value at this point's index; when a list is shorter,
					// that side gets zero.
					plus = xErrorBars.GetPlusValues().Count > index ? xErrorBars.ToValue(xErrorBars.GetPlusValues()[index]) : 0.0;
					minus = xErrorBars.GetMinusValues().Count > index ? xErrorBars.ToValue(xErrorBars.GetMinusValues()[index]) : 0.0;
					break;
				case ErrorBarType.FixedValue:
					plus = xErrorBars.GetAmount();
					minus = plus;
					break;
				case ErrorBarType.Percentage:
					// A percentage bar is that percent of the absolute X value, so 10 on X = -50
					// gives 5 on each side.
					plus = xErrorBars.GetAmount() * Math.Abs(point.GetXValue()) / 100.0;
					minus = plus;
					break;
				}
				// Data-unit lengths become pixels through the same width-per-range ratio used for
				// X.
				plusLength = (float)(plus / (maxX - minX) * bounds.Width);
				minusLength = (float)(minus / (maxX - minX) * bounds.Width);
				xErrorBars.Draw(position, plusLength, minusLength);
			}
			ChartPoint yErrorBars = data.GetYErrorBars();
			// Resetting here keeps the Y bars from inheriting the X amounts when the Y bar type
			// matches no case below.
			plus = 0.0;
			minus = 0.0;
			plusLength = 0f;
			minusLength = 0f;
			if (yErrorBars != null)
			{
				switch (yErrorBars.GetValueType())
				{
				case ErrorBarType.Custom:
					plus = yErrorBars.GetPlusValues().Count > index ? yErrorBars.ToValue(yErrorBars.GetPlusValues()[index]) : 0.0;
					minus = yErrorBars.GetMinusValues().Count > index ? yErrorBars.ToValue(yErrorBars.GetMinusValues()[index]) : 0.0;
					break;
				case ErrorBarType.FixedValue:
					plus = yErrorBars.GetAmount();
					minus = plus;
					break;
				case ErrorBarType.Percentage:
					plus = yErrorBars.GetAmount() * Math.Abs(point.GetYValue()) / 100.0;
					minus = plus;
					break;
				}
				// Y bar lengths use the vertical pixel scale.
				plusLength = (float)plus / (float)(maxY - minY) * bounds.Height;
				minusLength = (float)minus / (float)(maxY - minY) * bounds.Height;
				yErrorBars.Draw(position, plusLength, minusLength);
			}
			// Applies the same vertical offset as position to get the bubble center.
			if (verticalAxis.IsReversed())
			{
				y += offset;
			}
			else
			{
				y -= offset;
			}
			PointF center = new PointF((float)x, (float)y);
			float bubbleWidth = 0f;
			// The size unit comes from the full plot rectangle, truncated to whole pixels. A false
			// result means nothing was drawn, and the point is left out of the result.
			if (!TryDrawBubble(context, center, data, point, maxBubbleSize, (int)GetSizeUnit(bounds), ref bubbleWidth))
			{
				continue;
			}
			object[] entry = new object[4];
			entry[0] = seriesIndex;
			entry[1] = index;
			entry[2] = center;
			entry[3] = horizontalAxis;
			// The drawn width is recorded on the point.
			point.BubbleWidth = bubbleWidth;
			result.Add(entry);
		}
		context.RestoreState(state);
		return result;
	}

	/// <summary>
	/// Draws one bubble and reports its pixel width through bubbleWidth. It returns false without
	/// drawing for a zero size, or for a negative size when negative bubbles are hidden.
	/// </summary>
	private static bool TryDrawBubble(RenderContext2 context, PointF center, ChartData data, DataPoint point, double maxBubbleSize, int sizeUnit, ref float bubbleWidth)
	{
		double bubbleSize = point.GetBubbleSize();
		float scale = data.GetBubbleScale() / 100f;
		LineStyle3 sizeMode = data.GetSizeRepresents();
		bool showNegative = data.ShowNegativeBubbles();
		if (bubbleSize == 0.0)
		{
			return false;
		}
		if (showNegative)
		{
			bubbleSize = Math.Abs(bubbleSize);
		}
		else if (bubbleSize < 0.0)
		{
			return false;
		}
		double factor;
		double radius;
		// In width mode the radius is proportional to the size; in Area mode the area is, so the
		// radius follows the square root. Either way the largest bubble gets radius sizeUnit. With
		// sizeUnit 50 and maxBubbleSize 100, a size of 25 gives radius 12.5 by width and 25 by
		// area.
		if (sizeMode != LineStyle3.Area)
		{
			factor = 2 * sizeUnit / maxBubbleSize;
			radius = bubbleSize * factor / 2.0;
		}
		else
		{
			factor = Math.PI * Math.Pow(sizeUnit, 2.0) / maxBubbleSize;
			radius = Math.Sqrt(bubbleSize * factor / Math.PI);
		}
		// The series bubble scale is a percentage, so 150 enlarges every radius by half.
		radius *= scale;
		RectangleF rect = new RectangleF(center.X - (float)radius, center.Y - (float)radius, (float)MathHelper.ToPixel(2f * (float)radius), (float)MathHelper.ToPixel(2f * (float)radius));
		GraphicsPath path = new GraphicsPath();
		path.AddEllipse(rect);
		// Fill type zero leaves the bubble unfilled. Otherwise a bubble whose stored size is
		// negative, reachable only when negative bubbles are shown, is painted solid white instead
		// of with its fill.
		if ((int)point.GetFill().GetFillType() != 0)
		{
			if (point.GetBubbleSize() > 0.0)
			{
				point.GetFill().Fill(path);
			}
			else
			{
				context.FillEllipse(new SolidBrush(Color.White), rect);
			}
		}
		// Every bubble that gets this far has its border drawn, filled or not.
		point.GetBorder().Draw(path);
		bubbleWidth = rect.Width;
		return true;
	}

	/// <summary>
	/// Finds the largest bubble size over all series whose chart kind is Text2 or Text3, skipping
	/// null and blank points. Because the search starts at zero, negative sizes from series that
	/// hide them never count, while series that show them count by absolute value.
	/// </summary>
	private static double GetMaxBubbleSize(SeriesCollection seriesList, double minY, double maxY, double minX, double maxX)
	{
		double maxSize = 0.0;
		for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
		{
			ChartData series = seriesList.GetItem(seriesIndex);
			bool showNegative = series.ShowNegativeBubbles();
			if (series.GetChartKind() != TokenKind.Text2 && series.GetChartKind() != TokenKind.Text3)
			{
				continue;
			}
			DataPointCollection points = series.GetPoints();
			for (int index = 0; index < points.Count; index++)
			{
				DataPoint point = points.GetPoint(index);
				if (point == null || point.IsBlank())
				{
					continue;
				}
				double size = point.GetBubbleSize();
				if (showNegative)
				{
					size = Math.Abs(size);
				}
				if (maxSize < size)
				{
					maxSize = size;
				}
			}
		}
		return maxSize;
	}

	internal static float GetSizeUnit(Rectangle rect)
	{
		RectangleF bounds = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
		return GetSizeUnit(bounds);
	}

	/// <summary>
	/// One eighth of the shorter side; a 400 by 240 rectangle gives 30.
	/// </summary>
	internal static float GetSizeUnit(RectangleF rect)
	{
		float side = rect.Width > rect.Height ? rect.Height : rect.Width;
		return side / 8f;
	}

	/// <summary>
	/// Widens the primary axes of the first series so that every bubble, plus a margin of one size
	/// unit, fits inside; only limits flagged automatic change and log axes are left alone. Changed
	/// limits and units are written back, and the axis is reformatted.
	/// </summary>
	internal static void RenderPlot(RenderContext2 context, SeriesCollection seriesList, Rectangle bounds, int count, bool autoMajorX, bool autoMinorX, bool autoMaxX, bool autoMinX, bool autoMajorY, bool autoMinorY, bool autoMaxY, bool autoMinY)
	{
		DataSeriesSource source = seriesList.GetItem(0).GetDataSource();
		ChartAxis horizontalAxis = source.GetPrimaryCategoryAxis();
		ChartAxis verticalAxis = source.GetPrimaryValueAxis();
		double minY = verticalAxis.GetMinimum();
		double maxY = verticalAxis.GetMaximum();
		double unitY = verticalAxis.GetMajorUnit();
		double minX = horizontalAxis.GetMinimum();
		double maxX = horizontalAxis.GetMaximum();
		double unitX = horizontalAxis.GetMajorUnit();
		// Half the axis span serves as the data range when no point supplies a value, since
		// GetDataRange overwrites these only when it finds data.
		double dataMaxX = (maxX - minX) / 2.0;
		double dataMinX = dataMaxX;
		double dataMaxY = (maxY - minY) / 2.0;
		double dataMinY = dataMaxY;
		GetDataRange(seriesList, count, ref dataMaxX, ref dataMinX, ref dataMaxY, ref dataMinY);
		double sizeUnit = GetSizeUnit(bounds);
		// Converts the size unit from pixels to data units. With 30 pixels on a 300-pixel-wide
		// plot spanning 0..100, the margin is 10.
		double marginX = sizeUnit * (maxX - minX) / bounds.Width;
		double marginY = sizeUnit * (maxY - minY) / bounds.Height;
		if (!verticalAxis.IsLogScale())
		{
			// Ticks are kept in descending order, with index 0 the maximum and the last entry the
			// minimum. That is why a new minimum is appended and a new maximum is inserted at the
			// front.
			ArrayList ticks = verticalAxis.TickValues;
			bool changed = false;
			if (autoMinY && dataMinY - marginY <= minY)
			{
				minY = MathHelper.Subtract(minY, unitY);
				ticks.Add(minY);
				// Extending the range changes data units per pixel, so the margin is recomputed
				// before the maximum check.
				marginY = sizeUnit * (maxY - minY) / bounds.Height;
				changed = true;
			}
			if (autoMaxY && dataMaxY + marginY >= maxY)
			{
				maxY = MathHelper.Add(maxY, unitY);
				ticks.Insert(0, maxY);
				marginY = sizeUnit * (maxY - minY) / bounds.Height;
				changed = true;
			}
			// With more than eleven ticks, the unit doubles only if the padded data comes within
			// 0.35 of a unit of the outermost tick on either side.
			if (autoMajorY && ticks.Count > 11)
			{
				double limit = unitY * 0.35;
				if (dataMinY - marginY - (double)ticks[ticks.Count - 1] < limit || (double)ticks[0] - (dataMaxY + marginY) < limit)
				{
					changed = true;
					unitY *= 2.0;
					double first = (double)ticks[0];
					double last = (double)ticks[ticks.Count - 1];
					double step = unitY;
					int digits = MathHelper.GetDigits(step);
					ticks.Clear();
					// Ticks are rebuilt from an anchor. Mode 1 counts down from the top tick; mode
					// 2 counts up from the bottom tick and then reverses; mode 3 counts outward
					// from zero both ways, so zero stays a tick. Each loop keeps adding ticks
					// until it has covered the opposite end.
					int mode = GetTickMode(autoMaxY, autoMinY, first, last);
					if (mode == 1)
					{
						double tick = first;
						while (tick > last || MathHelper.Subtract(last, tick) < step)
						{
							tick = MathHelper.Round(tick, digits);
							ticks.Add(tick);
							tick -= step;
						}
					}
					else if (mode == 2)
					{
						double tick = last;
						while (tick <= first || MathHelper.Subtract(tick, first) < step)
						{
							tick = MathHelper.Round(tick, digits);
							ticks.Add(tick);
							tick += step;
						}
						ticks.Reverse();
					}
					else
					{
						double tick = 0.0;
						while (tick <= first || MathHelper.Subtract(tick, first) < step)
						{
							tick = MathHelper.Round(tick, digits);
							ticks.Add(tick);
							tick += step;
						}
						ticks.Reverse();
						tick = -step;
						while (tick > last || MathHelper.Subtract(last, tick) < step)
						{
							tick = MathHelper.Round(tick, digits);
							ticks.Add(tick);
							tick -= step;
						}
					}
				}
			}
			if (changed)
			{
				// Limits are written back only when at least two ticks exist, but the axis is
				// reformatted whenever anything changed.
				if (ticks.Count >= 2)
				{
					if (autoMaxY)
					{
						verticalAxis.SetMaximum((double)ticks[0]);
					}
					if (autoMinY)
					{
						verticalAxis.SetMinimum((double)ticks[ticks.Count - 1]);
					}
					if (autoMajorY)
					{
						verticalAxis.SetMajorUnit(unitY);
					}
					if (autoMinorY)
					{
						// The minor unit is one fifth of the major unit.
						verticalAxis.SetMinorUnit(unitY / 5.0);
					}
				}
				FormatHelper.FormatValueAxis(context, verticalAxis, seriesList.GetItem(0), false);
			}
		}
		if (horizontalAxis.IsLogScale())
		{
			return;
		}
		ArrayList xTicks = horizontalAxis.TickValues;
		bool xChanged = false;
		if (autoMinX && dataMinX - marginX <= minX)
		{
			minX = MathHelper.Subtract(minX, unitX);
			xTicks.Add(minX);
			marginX = sizeUnit * (maxX - minX) / bounds.Width;
			xChanged = true;
		}
		if (autoMaxX && dataMaxX + marginX >= maxX)
		{
			maxX = MathHelper.Add(maxX, unitX);
			xTicks.Insert(0, maxX);
			marginX = sizeUnit * (maxX - minX) / bounds.Width;
			xChanged = true;
		}
		if (autoMinX)
		{
			int digits = MathHelper.GetDigits(unitX);
			// Besides the margin test, the minimum drops by one more rounded unit when the padded
			// data span exceeds the fixed fraction of the distance from the padded data maximum
			// down to the axis minimum, that is, when the data nearly reaches the lower edge.
			if ((dataMinX - marginX - (dataMaxX + marginX)) / (minX - (dataMaxX + marginX)) > 0.9523809523809523)
			{
				double value = MathHelper.Round(minX - unitX, digits);
				xTicks.Add(value);
				minX = value;
				marginX = sizeUnit * (maxX - minX) / bounds.Width;
				xChanged = true;
			}
		}
		if (autoMaxX)
		{
			int digits = MathHelper.GetDigits(unitX);
			// The same test, mirrored for the maximum and measured from the padded data minimum.
			if ((dataMaxX + marginX - (dataMinX - marginX)) / (maxX - (dataMinX - marginX)) > 0.9523809523809523)
			{
				double value = MathHelper.Round(maxX + unitX, digits);
				xTicks.Insert(0, value);
				maxX = value;
				marginX = sizeUnit * (maxX - minX) / bounds.Width;
				xChanged = true;
			}
		}
		// Unlike the vertical axis, the horizontal unit doubles whenever there are more than
		// eleven ticks, with no clearance test.
		if (autoMajorX && xTicks.Count > 11)
		{
			xChanged = true;
			unitX *= 2.0;
			double first = (double)xTicks[0];
			double last = (double)xTicks[xTicks.Count - 1];
			double step = unitX;
			int digits = MathHelper.GetDigits(step);
			xTicks.Clear();
			int mode = GetTickMode(autoMaxX, autoMinX, first, last);
			if (mode == 1)
			{
				double tick = first;
				while (tick > last || MathHelper.Subtract(last, tick) < step)
				{
					tick = MathHelper.Round(tick, digits);
					xTicks.Add(tick);
					tick -= step;
				}
			}
			else if (mode == 2)
			{
				double tick = last;
				while (tick <= first || MathHelper.Subtract(tick, first) < step)
				{
					tick = MathHelper.Round(tick, digits);
					xTicks.Add(tick);
					tick += step;
				}
				xTicks.Reverse();
			}
			else
			{
				double tick = 0.0;
				while (tick <= first || MathHelper.Subtract(tick, first) < step)
				{
					tick = MathHelper.Round(tick, digits);
					xTicks.Add(tick);
					tick += step;
				}
				xTicks.Reverse();
				tick = -step;
				while (tick > last || MathHelper.Subtract(last, tick) < step)
				{
					tick = MathHelper.Round(tick, digits);
					xTicks.Add(tick);
					tick -= step;
				}
			}
		}
		// When no horizontal limit changed, nothing is written back or reformatted.
		if (!xChanged)
		{
			return;
		}
		if (xTicks.Count >= 2)
		{
			if (autoMaxX)
			{
				horizontalAxis.SetMaximum((double)xTicks[0]);
			}
			if (autoMinX)
			{
				horizontalAxis.SetMinimum((double)xTicks[xTicks.Count - 1]);
			}
			if (autoMajorX)
			{
				horizontalAxis.SetMajorUnit(unitX);
			}
			if (autoMinorX)
			{
				horizontalAxis.SetMinorUnit(unitX / 5.0);
			}
		}
		FormatHelper.FormatCategoryAxis(context, horizontalAxis, bounds, bounds, count, false, seriesList.GetItem(0));
	}

	/// <summary>
	/// Picks the anchor used to rebuild ticks. With both ends automatic, a bottom tick of zero
	/// gives 2, a top tick of zero gives 1, and otherwise 3 anchors at zero. With only the minimum
	/// automatic the top stays fixed, giving 1; every other case gives 2.
	/// </summary>
	private static int GetTickMode(bool autoMax, bool autoMin, double first, double last)
	{
		if (autoMax && autoMin)
		{
			if (last == 0.0)
			{
				return 2;
			}
			return first == 0.0 ? 1 : 3;
		}
		if (!autoMax && autoMin)
		{
			return 1;
		}
		return 2;
	}

	/// <summary>
	/// Scans the first count points of every series. X extremes come from points with an X value
	/// and Y extremes from non-blank points, so a point with a blank Y can still widen X. Each
	/// range is seeded by its first qualifying value; when there is none, the caller's values stay.
	/// </summary>
	private static void GetDataRange(SeriesCollection seriesList, int count, ref double maxX, ref double minX, ref double maxY, ref double minY)
	{
		bool hasX = false;
		bool hasY = false;
		for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
		{
			DataPointCollection points = seriesList.GetItem(seriesIndex).GetPoints();
			for (int index = 0; index < count; index++)
			{
				DataPoint point = points.GetPoint(index);
				if (point == null)
				{
					continue;
				}
				if (!point.IsXBlank())
				{
					if (!hasX)
					{
						maxX = point.GetXValue();
						minX = maxX;
						hasX = true;
					}
					else
					{
						if (point.GetXValue() > maxX)
						{
							maxX = point.GetXValue();
						}
						if (point.GetXValue() < minX)
						{
							minX = point.GetXValue();
						}
					}
				}
				if (point.IsBlank())
				{
					continue;
				}
				if (!hasY)
				{
					maxY = point.GetYValue();
					minY = maxY;
					hasY = true;
				}
				else
				{
					if (point.GetYValue() > maxY)
					{
						maxY = point.GetYValue();
					}
					if (point.GetYValue() < minY)
					{
						minY = point.GetYValue();
					}
				}
			}
		}
	}
}
