/*
 * Draws bubble-chart series and widens bubble-chart axes so that bubbles fit inside the plot.
 * DrawBubbles maps each point into the clipped plot rectangle and draws its x and y error bars. It
 * then draws the bubble, sized against the largest bubble in any bubble series of the plot area,
 * and returns one entry per drawn bubble. AdjustAxes converts the drawing radius from GetMaxRadius
 * into axis units. It extends automatic minimums and maximums by a major unit, doubles the major
 * unit when there are too many ticks, then writes the new ticks back to the axis and re-measures
 * labels. Throughout, tick lists are treated as ordered from the largest value at index 0 to the
 * smallest at the end.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal struct ChartRenderer
{
	internal static ArrayList DrawBubbles(RenderContext context, Series2 series, Rectangle bounds, float baseY, double baseValue, int pointCount)
	{
		// The graphics state is saved before clipping to the plot rectangle, and is restored at
		// the end so the clip does not leak to later drawing.
		GraphicsState state = context.Save();
		context.ResetClip();
		context.SetClip(bounds);
		PlotArea2 plotArea = series.GetPlotArea();
		AxisKind axisGroup = series.GetAxisGroup();
		Canvas2 xAxis;
		Canvas2 yAxis;
		if (axisGroup != AxisKind.Primary)
		{
			xAxis = plotArea.GetSecondaryXAxis();
			yAxis = plotArea.GetSecondaryYAxis();
		}
		else
		{
			xAxis = plotArea.GetPrimaryXAxis();
			yAxis = plotArea.GetPrimaryYAxis();
		}
		SeriesCollection2 allSeries = plotArea.GetSeries();
		// On log axes the range and the base value are converted to log space, so the pixel
		// mapping below stays linear in the converted values.
		double yMin = yAxis.IsLogScale() ? yAxis.ToLogValue(yAxis.GetMin()) : yAxis.GetMin();
		double yMax = yAxis.IsLogScale() ? yAxis.ToLogValue(yAxis.GetMax()) : yAxis.GetMax();
		baseValue = yAxis.IsLogScale() ? yAxis.ToLogValue(baseValue) : baseValue;
		double xMin = xAxis.IsLogScale() ? xAxis.ToLogValue(xAxis.GetMin()) : xAxis.GetMin();
		double xMax = xAxis.IsLogScale() ? xAxis.ToLogValue(xAxis.GetMax()) : xAxis.GetMax();

		ArrayList result = new ArrayList();
		// Pixels per axis unit; for example, an axis from 0 to 100 drawn over 400 pixels gives 4.
		double xScale = bounds.Width / (xMax - xMin);
		// The maximum is taken over every bubble series in the plot area, so equal sizes draw
		// equal bubbles across series.
		double maxBubbleSize = GetMaxBubbleSize(allSeries, yMin, yMax, xMin, xMax);
		int seriesIndex = series.GetIndex();
		DataPointList points = series.GetDataPoints();
		for (int index = 0; index < pointCount; index++)
		{
			DataPoint2 point = points.GetItem(index);
			// Points with a blank y or a blank x have no position and are skipped; points outside
			// the axis range are skipped next.
			if (point == null || point.IsBlank() || point.IsXBlank())
			{
				continue;
			}
			if (point.GetYValue() > yMax || point.GetYValue() < yMin || point.GetXValue() > xMax || point.GetXValue() < xMin)
			{
				continue;
			}
			double x = (float)xScale * (point.GetXValue() - xMin);
			if (!xAxis.IsReversed())
			{
				x = bounds.X + x;
			}
			else
			{
				x = bounds.X + bounds.Width - x;
			}
			double y = baseY;
			double yValue = point.GetYValue();
			// Pixel distance of the value from baseValue; it is added to or subtracted from baseY
			// depending on axis direction, since a reversed y axis grows downward.
			double yOffset = (yValue - baseValue) / (yMax - yMin) * bounds.Height;

			BarRenderer xErrorBar = series.GetXErrorBar();
			// Both error bars are anchored at the bubble centre, which is computed here before the
			// bubble itself.
			PointF errorBarOrigin = new PointF((float)x, baseY);
			if (yAxis.IsReversed())
			{
				errorBarOrigin.Y += (float)yOffset;
			}
			else
			{
				errorBarOrigin.Y -= (float)yOffset;
			}
			double plusValue = 0d;
			double minusValue = 0d;
			float plusLength = 0f;
			float minusLength = 0f;
			if (xErrorBar != null)
			{
				switch (xErrorBar.GetErrorType())
				{
				case LabelPosition.Custom:
					// Custom error amounts come from per-point lists; a point whose index is past
					// the end of a list gets 0 on that side.
					plusValue = xErrorBar.GetPlusValues().Count > index ? xErrorBar.ToDouble(xErrorBar.GetPlusValues()[index]) : 0d;
					minusValue = xErrorBar.GetMinusValues().Count > index ? xErrorBar.ToDouble(xErrorBar.GetMinusValues()[index]) : 0d;
					break;
				case LabelPosition.FixedValue:
					plusValue = xErrorBar.GetValue();
					minusValue = plusValue;
					break;
				case LabelPosition.Percentage:
					// Percentage errors scale with the absolute value: 10 percent of x = -50 gives
					// 5 on each side.
					plusValue = xErrorBar.GetValue() * Math.Abs(point.GetXValue()) / 100d;
					minusValue = plusValue;
					break;
				}
				// Error amounts in axis units are converted to pixel lengths with the same scale
				// as the point position.
				plusLength = (float)(plusValue / (xMax - xMin) * bounds.Width);
				minusLength = (float)(minusValue / (xMax - xMin) * bounds.Width);
				xErrorBar.Draw(errorBarOrigin, plusLength, minusLength);
			}

			BarRenderer yErrorBar = series.GetYErrorBar();
			plusValue = 0d;
			minusValue = 0d;
			plusLength = 0f;
			minusLength = 0f;
			if (yErrorBar != null)
			{
				switch (yErrorBar.GetErrorType())
				{
				case LabelPosition.Custom:
					plusValue = yErrorBar.GetPlusValues().Count > index ? yErrorBar.ToDouble(yErrorBar.GetPlusValues()[index]) : 0d;
					minusValue = yErrorBar.GetMinusValues().Count > index ? yErrorBar.ToDouble(yErrorBar.GetMinusValues()[index]) : 0d;
					break;
				case LabelPosition.FixedValue:
					plusValue = yErrorBar.GetValue();
					minusValue = plusValue;
					break;
				case LabelPosition.Percentage:
					plusValue = yErrorBar.GetValue() * Math.Abs(point.GetYValue()) / 100d;
					minusValue = plusValue;
					break;
				}
				plusLength = (float)plusValue / (float)(yMax - yMin) * bounds.Height;
				minusLength = (float)minusValue / (float)(yMax - yMin) * bounds.Height;
				yErrorBar.Draw(errorBarOrigin, plusLength, minusLength);
			}

			if (yAxis.IsReversed())
			{
				y += yOffset;
			}
			else
			{
				y -= yOffset;
			}
			PointF center = new PointF((float)x, (float)y);
			float diameter = 0f;
			// A bubble that is not drawn (zero size, or negative size while negatives are hidden)
			// produces no entry.
			if (!DrawBubble(context, center, series, point, maxBubbleSize, (int)GetMaxRadius(bounds), ref diameter))
			{
				continue;
			}
			// Each entry holds the series index, point index, centre and x axis, in that order;
			// the drawn diameter is kept on the point.
			object[] entry = new object[4];
			entry[0] = seriesIndex;
			entry[1] = index;
			entry[2] = center;
			entry[3] = xAxis;
			point.Diameter = diameter;
			result.Add(entry);
		}
		context.Restore(state);
		return result;
	}

	/// <summary>
	/// Returns false without drawing when the bubble is suppressed; otherwise it draws the bubble
	/// and reports its rounded diameter through the ref parameter.
	/// </summary>
	private static bool DrawBubble(RenderContext context, PointF center, Series2 series, DataPoint2 point, double maxBubbleSize, int maxRadius, ref float diameter)
	{
		double size = point.GetBubbleSize();
		float scale = series.GetBubbleScale() / 100f;
		ClipMode sizeMode = series.GetSizeRepresents();
		bool showNegative = series.GetShowNegativeBubbles();
		if (size == 0d)
		{
			return false;
		}
		if (showNegative)
		{
			size = Math.Abs(size);
		}
		else if (size < 0d)
		{
			return false;
		}
		double radius;
		double factor;
		// In the non-area mode, diameter is proportional to size, and maxBubbleSize maps to 2 ×
		// maxRadius. With maxRadius 25 and a maximum size of 50, a size of 20 gets radius 10.
		if (sizeMode != ClipMode.Area)
		{
			factor = 2 * maxRadius / maxBubbleSize;
			radius = size * factor / 2d;
		}
		else
		{
			// In area mode, area is proportional to size. With the same numbers the factor is
			// π·625/50 ≈ 39.27, so a size of 20 gets radius √(20·39.27/π) ≈ 15.8.
			factor = Math.PI * Math.Pow((double)maxRadius, 2d) / maxBubbleSize;
			radius = Math.Sqrt(size * factor / Math.PI);
		}
		// The series bubble scale is a percentage, so 100 leaves the radius unchanged.
		radius *= scale;
		RectangleF rect = new RectangleF(center.X - (float)radius, center.Y - (float)radius, (float)MathHelper.RoundValue(2f * (float)radius), (float)MathHelper.RoundValue(2f * (float)radius));
		GraphicsPath path = new GraphicsPath();
		path.AddEllipse(rect);
		if (point.GetFill().GetFillType() != 0)
		{
			// The original sign is checked here, not the absolute size, so negative bubbles shown
			// as absolute values are filled white instead of with the point fill.
			if (point.GetBubbleSize() > 0d)
			{
				point.GetFill().FillPath(path);
			}
			else
			{
				context.FillEllipse(new SolidBrush(Color.White), rect);
			}
		}
		point.GetBorder().DrawPath(path);
		diameter = rect.Width;
		return true;
	}

	/// <summary>
	/// Only Bubble and Bubble3D series count. Negative sizes count by their absolute value only
	/// when the series shows negative bubbles; otherwise they never beat the starting 0. With no
	/// bubble points the result is 0.
	/// </summary>
	private static double GetMaxBubbleSize(SeriesCollection2 seriesCollection, double yMin, double yMax, double xMin, double xMax)
	{
		double maxSize = 0d;
		for (int seriesIndex = 0; seriesIndex < seriesCollection.Count; seriesIndex++)
		{
			Series2 series = seriesCollection.GetSeries(seriesIndex);
			bool showNegative = series.GetShowNegativeBubbles();
			if (series.GetChartType() != TokenKind.Bubble && series.GetChartType() != TokenKind.Bubble3D)
			{
				continue;
			}
			DataPointList points = series.GetDataPoints();
			for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
			{
				DataPoint2 point = points.GetItem(pointIndex);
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

	internal static float GetMaxRadius(Rectangle bounds)
	{
		RectangleF rect = new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
		return GetMaxRadius(rect);
	}

	/// <summary>
	/// One eighth of the shorter side: a 400 × 200 rectangle gives 25.
	/// </summary>
	internal static float GetMaxRadius(RectangleF bounds)
	{
		float shortSide = (bounds.Width > bounds.Height) ? bounds.Height : bounds.Width;
		return shortSide / 8f;
	}

	internal static void AdjustAxes(RenderContext context, SeriesCollection2 seriesCollection, Rectangle bounds, int pointCount, bool autoXMajor, bool autoXMinor, bool autoXMax, bool autoXMin, bool autoYMajor, bool autoYMinor, bool autoYMax, bool autoYMin)
	{
		// Only the primary axes of the first series' plot area are adjusted.
		PlotArea2 plotArea = seriesCollection.GetSeries(0).GetPlotArea();
		Canvas2 xAxis = plotArea.GetPrimaryXAxis();
		Canvas2 yAxis = plotArea.GetPrimaryYAxis();
		double yMin = yAxis.GetMin();
		double yMax = yAxis.GetMax();
		double yMajor = yAxis.GetMajorUnit();
		double xMin = xAxis.GetMin();
		double xMax = xAxis.GetMax();
		double xMajor = xAxis.GetMajorUnit();
		// Half the axis span is the fallback for the data extremes if GetDataRange finds no usable
		// points.
		double dataMaxX = (xMax - xMin) / 2d;
		double dataMinX = dataMaxX;
		double dataMaxY = (yMax - yMin) / 2d;
		double dataMinY = dataMaxY;
		GetDataRange(seriesCollection, pointCount, ref dataMaxX, ref dataMinX, ref dataMaxY, ref dataMinY);
		double radius = GetMaxRadius(bounds);
		// The pixel radius is converted to axis units. For example, a radius of 25 pixels on a 0
		// to 100 axis over 400 pixels is 6.25 units.
		double xRadius = radius * (xMax - xMin) / bounds.Width;
		double yRadius = radius * (yMax - yMin) / bounds.Height;

		if (!yAxis.IsLogScale())
		{
			ArrayList yTicks = yAxis.TickValues;
			bool yChanged = false;
			// If the lowest bubble edge reaches the axis minimum, the minimum drops by one major
			// unit, appended as the new last tick. The radius in units is then recomputed for the
			// wider span.
			if (autoYMin && dataMinY - yRadius <= yMin)
			{
				yMin = MathHelper.Subtract(yMin, yMajor);
				yTicks.Add(yMin);
				yRadius = radius * (yMax - yMin) / bounds.Height;
				yChanged = true;
			}
			if (autoYMax && dataMaxY + yRadius >= yMax)
			{
				yMax = MathHelper.Add(yMax, yMajor);
				yTicks.Insert(0, yMax);
				yRadius = radius * (yMax - yMin) / bounds.Height;
				yChanged = true;
			}
			// With more than 11 ticks, the major unit is doubled only when a bubble edge lies
			// within 0.35 major units of the outermost tick.
			if (autoYMajor && yAxis.TickValues.Count > 11)
			{
				double threshold = yMajor * 0.35;
				if (dataMinY - yRadius - (double)yTicks[yTicks.Count - 1] < threshold || (double)yTicks[0] - (dataMaxY + yRadius) < threshold)
				{
					yChanged = true;
					yMajor *= 2d;
					double first = (double)yTicks[0];
					double last = (double)yTicks[yTicks.Count - 1];
					double step = yMajor;
					int digits = MathHelper.GetDecimalDigits(step);
					yTicks.Clear();
					// Mode 1 counts down from the first tick and mode 2 counts up from the last.
					// Mode 3 counts outward from zero in both directions, so 0 stays a tick.
					int mode = GetTickMode(autoYMax, autoYMin, first, last);
					if (mode == 1)
					{
						double value = first;
						while (value > last || MathHelper.Subtract(last, value) < step)
						{
							value = MathHelper.Round(value, digits);
							yTicks.Add(value);
							value -= step;
						}
					}
					else if (mode == 2)
					{
						double value = last;
						while (value <= first || MathHelper.Subtract(value, first) < step)
						{
							value = MathHelper.Round(value, digits);
							yTicks.Add(value);
							value += step;
						}
						yTicks.Reverse();
					}
					else
					{
						double value = 0d;
						while (value <= first || MathHelper.Subtract(value, first) < step)
						{
							value = MathHelper.Round(value, digits);
							yTicks.Add(value);
							value += step;
						}
						yTicks.Reverse();
						value = -step;
						while (value > last || MathHelper.Subtract(last, value) < step)
						{
							value = MathHelper.Round(value, digits);
							yTicks.Add(value);
							value -= step;
						}
					}
				}
			}
			if (yChanged)
			{
				// With fewer than two ticks the axis values are left unchanged, but labels are
				// still re-measured.
				if (yTicks.Count >= 2)
				{
					if (autoYMax)
					{
						yAxis.SetMax((double)yTicks[0]);
					}
					if (autoYMin)
					{
						yAxis.SetMin((double)yTicks[yTicks.Count - 1]);
					}
					if (autoYMajor)
					{
						yAxis.SetMajorUnit(yMajor);
					}
					if (autoYMinor)
					{
						yAxis.SetMinorUnit(yMajor / 5d);
					}
				}
				LabelLayout.MeasureCellSize(context, yAxis, seriesCollection.GetSeries(0), false);
			}
		}

		// Log-scale x axes are not adjusted at all.
		if (xAxis.IsLogScale())
		{
			return;
		}
		ArrayList xTicks = xAxis.TickValues;
		bool xChanged = false;
		if (autoXMin && dataMinX - xRadius <= xMin)
		{
			xMin = MathHelper.Subtract(xMin, xMajor);
			xTicks.Add(xMin);
			xRadius = radius * (xMax - xMin) / bounds.Width;
			xChanged = true;
		}
		if (autoXMax && dataMaxX + xRadius >= xMax)
		{
			xMax = MathHelper.Add(xMax, xMajor);
			xTicks.Insert(0, xMax);
			xRadius = radius * (xMax - xMin) / bounds.Width;
			xChanged = true;
		}
		if (autoXMin)
		{
			int minDigits = MathHelper.GetDecimalDigits(xMajor);
			// The ratio is the span covered by the bubbles divided by the distance from their top
			// edge down to the axis minimum. With a top of 90, a bottom of 10 and a minimum of 8,
			// it is 80/82 ≈ 0.976, above the threshold, so another unit is added below.
			if ((dataMinX - xRadius - (dataMaxX + xRadius)) / (xMin - (dataMaxX + xRadius)) > 0.9523809523809523)
			{
				double newMin = MathHelper.Round(xMin - xMajor, minDigits);
				xTicks.Add(newMin);
				xMin = newMin;
				xRadius = radius * (xMax - xMin) / bounds.Width;
				xChanged = true;
			}
		}
		if (autoXMax)
		{
			int maxDigits = MathHelper.GetDecimalDigits(xMajor);
			if ((dataMaxX + xRadius - (dataMinX - xRadius)) / (xMax - (dataMinX - xRadius)) > 0.9523809523809523)
			{
				double newMax = MathHelper.Round(xMax + xMajor, maxDigits);
				xTicks.Insert(0, newMax);
				xMax = newMax;
				xRadius = radius * (xMax - xMin) / bounds.Width;
				xChanged = true;
			}
		}
		// Unlike the y axis, the x major unit is doubled whenever there are more than 11 ticks,
		// with no edge-distance check.
		if (autoXMajor && xTicks.Count > 11)
		{
			xChanged = true;
			xMajor *= 2d;
			double first = (double)xTicks[0];
			double last = (double)xTicks[xTicks.Count - 1];
			double step = xMajor;
			int digits = MathHelper.GetDecimalDigits(step);
			xTicks.Clear();
			int mode = GetTickMode(autoXMax, autoXMin, first, last);
			if (mode == 1)
			{
				double value = first;
				while (value > last || MathHelper.Subtract(last, value) < step)
				{
					value = MathHelper.Round(value, digits);
					xTicks.Add(value);
					value -= step;
				}
			}
			else if (mode == 2)
			{
				double value = last;
				while (value <= first || MathHelper.Subtract(value, first) < step)
				{
					value = MathHelper.Round(value, digits);
					xTicks.Add(value);
					value += step;
				}
				xTicks.Reverse();
			}
			else
			{
				double value = 0d;
				while (value <= first || MathHelper.Subtract(value, first) < step)
				{
					value = MathHelper.Round(value, digits);
					xTicks.Add(value);
					value += step;
				}
				xTicks.Reverse();
				value = -step;
				while (value > last || MathHelper.Subtract(last, value) < step)
				{
					value = MathHelper.Round(value, digits);
					xTicks.Add(value);
					value -= step;
				}
			}
		}
		if (!xChanged)
		{
			return;
		}
		if (xTicks.Count >= 2)
		{
			if (autoXMax)
			{
				xAxis.SetMax((double)xTicks[0]);
			}
			if (autoXMin)
			{
				xAxis.SetMin((double)xTicks[xTicks.Count - 1]);
			}
			if (autoXMajor)
			{
				xAxis.SetMajorUnit(xMajor);
			}
			if (autoXMinor)
			{
				xAxis.SetMinorUnit(xMajor / 5d);
			}
		}
		// Labels are re-measured only when at least one x adjustment happened.
		LabelLayout.MeasureCell(context, xAxis, bounds, bounds, pointCount, false, seriesCollection.GetSeries(0));
	}

	/// <summary>
	/// When both ends are automatic the result is 3, or 1 if the top tick is 0, or 2 if the bottom
	/// tick is 0; the bottom check wins when both are 0. When only the minimum is automatic the
	/// result is 1, keeping the top fixed. Every other case gives 2, keeping the bottom fixed.
	/// </summary>
	private static int GetTickMode(bool autoMax, bool autoMin, double max, double min)
	{
		int mode = 2;
		if (autoMax && autoMin)
		{
			mode = 3;
			if (max == 0d)
			{
				mode = 1;
			}
			if (min == 0d)
			{
				mode = 2;
			}
		}
		else if (!autoMax && autoMin)
		{
			mode = 1;
		}
		else
		{
			mode = 2;
		}
		return mode;
	}

	/// <summary>
	/// Only the first pointCount points of each series are scanned. X extremes come from points
	/// with a non-blank x, and y extremes from non-blank points. The first such point replaces the
	/// incoming fallback values.
	/// </summary>
	private static void GetDataRange(SeriesCollection2 seriesCollection, int pointCount, ref double maxX, ref double minX, ref double maxY, ref double minY)
	{
		bool hasX = false;
		bool hasY = false;
		for (int seriesIndex = 0; seriesIndex < seriesCollection.Count; seriesIndex++)
		{
			DataPointList points = seriesCollection.GetSeries(seriesIndex).GetDataPoints();
			for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
			{
				DataPoint2 point = points.GetItem(pointIndex);
				if (point != null && !point.IsXBlank())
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
				if (point != null && !point.IsBlank())
				{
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
}
