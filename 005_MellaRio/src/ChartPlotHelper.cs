/*
 * Lays out and draws bubble chart points, and widens auto-scaled axes so that bubbles fit inside
 * the plot. RenderSeries works on the primary axes. GetDataBounds finds the data extremes, which
 * are padded by a pixel margin converted into axis units; the method then extends or re-steps the
 * value and category axes and passes them to Arithmetic.UpdateAxis. LayoutAxisItems maps each
 * point to pixels on the primary or secondary axes, draws its X and Y error bars, and draws the
 * bubble through DrawBubble. DrawBubble scales each radius against the largest size across all
 * bubble series. Axis tick lists are kept largest value first.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal struct ChartPlotHelper
{
	/// <summary>
	/// Returns one object[4] per drawn bubble: series index, point index, pixel center and the
	/// category axis. Points that are null, lack X or Y, fall outside the axis range or are
	/// rejected by DrawBubble add no entry. baseY is the pixel row that baseValue maps to.
	/// </summary>
	internal static ArrayList LayoutAxisItems(RenderContext context, ChartData chart, Rectangle bounds, float baseY, double baseValue, int pointCount)
	{
		// The clip is reset and narrowed to bounds so bubbles that overflow the plot are cut off.
		// The saved state is restored at the end, so the caller's clip is kept.
		GraphicsState state = context.SaveState();
		context.ResetClip();
		context.SetClip(bounds);
		LayoutContext layout = chart.GetLayout();
		ScaleMode scaleMode = chart.GetScaleMode();
		AxisRange xAxis;
		AxisRange yAxis;
		// Any scale mode other than Primary uses the secondary axis pair.
		if (scaleMode != ScaleMode.Primary)
		{
			xAxis = layout.SecondaryCategoryAxis();
			yAxis = layout.SecondaryValueAxis();
		}
		else
		{
			xAxis = layout.PrimaryCategoryAxis();
			yAxis = layout.PrimaryValueAxis();
		}
		SeriesCollection seriesList = layout.GetSeriesCollection();

		// On logarithmic axes the limits and baseValue are all converted to log space, so the
		// scaling below mixes no linear and log values.
		double yMin = yAxis.IsLogarithmic() ? MathHelper.ToLog(yAxis.GetMinimum()) : yAxis.GetMinimum();
		double yMax = yAxis.IsLogarithmic() ? MathHelper.ToLog(yAxis.GetMaximum()) : yAxis.GetMaximum();
		if (yAxis.IsLogarithmic())
		{
			baseValue = MathHelper.ToLog(baseValue);
		}
		double xMin = xAxis.IsLogarithmic() ? MathHelper.ToLog(xAxis.GetMinimum()) : xAxis.GetMinimum();
		double xMax = xAxis.IsLogarithmic() ? MathHelper.ToLog(xAxis.GetMaximum()) : xAxis.GetMaximum();

		ArrayList items = new ArrayList();
		// Pixels per X unit. For example, a width of 400 over 0..100 gives 4, so X = 25 lands 100
		// px from the left edge, or 100 px from the right edge on a reversed axis.
		double scaleX = bounds.Width / (xMax - xMin);
		double maxSize = MaxBubbleSize(seriesList);
		int seriesIndex = chart.GetIndex();
		SliceCollection points = chart.GetPoints();
		for (int index = 0; index < pointCount; index++)
		{
			DataPoint2 point = points.GetPoint(index);
			if (point == null || point.IsYEmpty() || point.IsXEmpty())
			{
				continue;
			}
			if (point.GetYValue() > yMax || point.GetYValue() < yMin || point.GetXValue() > xMax || point.GetXValue() < xMin)
			{
				continue;
			}

			double x = (float)scaleX * (point.GetXValue() - xMin);
			if (!xAxis.IsReversed())
			{
				x = bounds.X + x;
			}
			else
			{
				x = bounds.X + bounds.Width - x;
			}

			double y = baseY;
			// Signed pixel distance from baseY. For example, height 200, range 0..50, baseValue 0
			// and Y = 10 give 40 px; this is subtracted (moving upward) normally and added on a
			// reversed axis.
			double offset = (point.GetYValue() - baseValue) / (yMax - yMin) * bounds.Height;
			ChartAxis2 xErrorBars = chart.GetXErrorBars();
			PointF barOrigin = new PointF((float)x, baseY);
			// Both error bar kinds are drawn at the bubble's height.
			if (yAxis.IsReversed())
			{
				barOrigin.Y += (float)offset;
			}
			else
			{
				barOrigin.Y -= (float)offset;
			}
			double plus = 0d;
			double minus = 0d;
			float plusLength = 0f;
			float minusLength = 0f;
			// Custom takes per-point plus and minus amounts by index and falls back to 0 when a
			// list is too short. Fixed uses one amount on both sides. Percentage takes that
			// percentage of |X|; for example, 10 with X = -30 gives 3 each way. Any other bar type
			// leaves both amounts at 0.
			if (xErrorBars != null)
			{
				switch (xErrorBars.GetBarType())
				{
				case LabelAlignment.Custom:
					plus = xErrorBars.GetPlusValues().Count > index ? xErrorBars.ToDouble(xErrorBars.GetPlusValues()[index]) : 0d;
					minus = xErrorBars.GetMinusValues().Count > index ? xErrorBars.ToDouble(xErrorBars.GetMinusValues()[index]) : 0d;
					break;
				case LabelAlignment.Fixed:
					plus = xErrorBars.GetValue();
					minus = plus;
					break;
				case LabelAlignment.Percentage:
					plus = xErrorBars.GetValue() * Math.Abs(point.GetXValue()) / 100d;
					minus = plus;
					break;
				}
				// Amounts become pixel lengths at the same scale as the X position; for example, 3
				// units over 0..100 drawn 400 px wide is 12 px.
				plusLength = (float)(plus / (xMax - xMin) * bounds.Width);
				minusLength = (float)(minus / (xMax - xMin) * bounds.Width);
				xErrorBars.Draw(barOrigin, plusLength, minusLength);
			}

			// Y bars follow the same rules against |Y| and the value range. The locals are reset
			// so that X bar amounts cannot carry over.
			ChartAxis2 yErrorBars = chart.GetYErrorBars();
			plus = 0d;
			minus = 0d;
			plusLength = 0f;
			minusLength = 0f;
			if (yErrorBars != null)
			{
				switch (yErrorBars.GetBarType())
				{
				case LabelAlignment.Custom:
					plus = yErrorBars.GetPlusValues().Count > index ? yErrorBars.ToDouble(yErrorBars.GetPlusValues()[index]) : 0d;
					minus = yErrorBars.GetMinusValues().Count > index ? yErrorBars.ToDouble(yErrorBars.GetMinusValues()[index]) : 0d;
					break;
				case LabelAlignment.Fixed:
					plus = yErrorBars.GetValue();
					minus = plus;
					break;
				case LabelAlignment.Percentage:
					plus = yErrorBars.GetValue() * Math.Abs(point.GetYValue()) / 100d;
					minus = plus;
					break;
				}
				plusLength = (float)plus / (float)(yMax - yMin) * bounds.Height;
				minusLength = (float)minus / (float)(yMax - yMin) * bounds.Height;
				yErrorBars.Draw(barOrigin, plusLength, minusLength);
			}
			if (yAxis.IsReversed())
			{
				y += offset;
			}
			else
			{
				y -= offset;
			}

			PointF center = new PointF((float)x, (float)y);
			float diameter = 0f;
			// The maximum radius is one eighth of the plot's shorter side, truncated to an
			// integer. It is the largest bubble's radius before BubbleScale is applied.
			if (DrawBubble(context, center, chart, point, maxSize, (int)GetMinorTickSize(bounds), ref diameter))
			{
				object[] item = new object[4];
				item[0] = seriesIndex;
				item[1] = index;
				item[2] = center;
				item[3] = xAxis;
				// RenderedSize is set only for bubbles that were actually drawn.
				point.RenderedSize = diameter;
				items.Add(item);
			}
		}
		context.RestoreState(state);
		return items;
	}

	/// <summary>
	/// Draws nothing and returns false for a zero size, or for a negative size when negative
	/// bubbles are hidden. Otherwise it fills and outlines a circle around center and reports the
	/// circle's diameter in pixels.
	/// </summary>
	private static bool DrawBubble(RenderContext context, PointF center, ChartData chart, DataPoint2 point, double maxSize, int maxRadius, ref float diameter)
	{
		double size = point.GetSize();
		float scale = chart.BubbleScale() / 100f;
		DashPattern2 sizeRepresents = chart.SizeRepresents();
		bool showNegative = chart.ShowNegativeBubbles();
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
		// A nonzero sizeRepresents makes the radius proportional to size; zero makes the area
		// proportional to size. With maxRadius 25, maxSize 100 and size 25, the first gives 6.25
		// and the second gives 12.5, before scaling.
		if (sizeRepresents != 0)
		{
			factor = 2 * maxRadius / maxSize;
			radius = size * factor / 2d;
		}
		else
		{
			factor = Math.PI * Math.Pow(maxRadius, 2d) / maxSize;
			radius = Math.Sqrt(size * factor / Math.PI);
		}
		// BubbleScale is a percentage, so a value of 50 halves each radius.
		radius *= scale;
		RectangleF rect = new RectangleF(center.X - (float)radius, center.Y - (float)radius, 2f * (float)radius, 2f * (float)radius);

		// A fill type of 0 leaves the interior unfilled. The sign of the original size is checked
		// here, so negative bubbles shown through Math.Abs are filled white instead of with the
		// point fill.
		if (point.GetFill().GetFillType() != 0)
		{
			if (point.GetSize() > 0d)
			{
				using (Brush brush = BrushFactory.CreateBrush(point.GetFill(), rect))
				{
					context.FillEllipse(brush, rect);
				}
			}
			else
			{
				using (Brush brush = new SolidBrush(Color.White))
				{
					context.FillEllipse(brush, rect);
				}
			}
		}
		// The outline is drawn for every bubble that gets this far, whether or not it was filled.
		using (Pen pen = ShapeDrawer.CreatePen(point.GetLine()))
		{
			context.DrawEllipse(pen, rect);
		}
		diameter = rect.Width;
		return true;
	}

	/// <summary>
	/// Finds the largest size across every Bubble and Bubble3D series, taking absolute values for
	/// series that show negative bubbles. Points without Y are ignored, and all points are scanned
	/// rather than only the first pointCount. Returns 0 when there are none.
	/// </summary>
	private static double MaxBubbleSize(SeriesCollection seriesList)
	{
		double maxSize = 0d;
		for (int i = 0; i < seriesList.Count; i++)
		{
			ChartData series = seriesList.GetSeries(i);
			bool showNegative = series.ShowNegativeBubbles();
			if (series.ChartType() != TokenKind.Bubble && series.ChartType() != TokenKind.Bubble3D)
			{
				continue;
			}
			SliceCollection points = series.GetPoints();
			for (int j = 0; j < points.Count; j++)
			{
				DataPoint2 point = points.GetPoint(j);
				if (point == null || point.IsYEmpty())
				{
					continue;
				}
				double size = point.GetSize();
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

	internal static float GetMinorTickSize(Rectangle bounds)
	{
		RectangleF rect = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		return GetMinorTickSizeF(rect);
	}

	/// <summary>
	/// Returns the shorter side divided by 8; for example, 400 x 200 gives 25. This value is both
	/// the maximum bubble radius and the padding added around the data extremes.
	/// </summary>
	internal static float GetMinorTickSizeF(RectangleF bounds)
	{
		float side = bounds.Width > bounds.Height ? bounds.Height : bounds.Width;
		return side / 8f;
	}

	/// <summary>
	/// Widens auto-scaled primary axes so that bubbles at the data extremes stay inside the plot,
	/// and doubles the major unit when the tick list grows past 11 entries. Axis values whose auto
	/// flag is false are not set here. A logarithmic axis skips only its own pass.
	/// </summary>
	internal static void RenderSeries(RenderContext context, SeriesCollection seriesList, Rectangle bounds, int pointCount, bool autoXMajor, bool autoXMinor, bool autoXMax, bool autoXMin, bool autoYMajor, bool autoYMinor, bool autoYMax, bool autoYMin)
	{
		// Both axes come from the first series' layout.
		LayoutContext layout = seriesList.GetSeries(0).GetLayout();
		AxisRange xAxis = layout.PrimaryCategoryAxis();
		AxisRange yAxis = layout.PrimaryValueAxis();

		double yMin = yAxis.IsLogarithmic() ? MathHelper.ToLog(yAxis.GetMinimum()) : yAxis.GetMinimum();
		double yMax = yAxis.IsLogarithmic() ? MathHelper.ToLog(yAxis.GetMaximum()) : yAxis.GetMaximum();
		double yMajor = yAxis.IsLogarithmic() ? MathHelper.ToLog(yAxis.GetMajorUnit()) : yAxis.GetMajorUnit();
		double xMin = xAxis.IsLogarithmic() ? MathHelper.ToLog(xAxis.GetMinimum()) : xAxis.GetMinimum();
		double xMax = xAxis.IsLogarithmic() ? MathHelper.ToLog(xAxis.GetMaximum()) : xAxis.GetMaximum();
		double xMajor = xAxis.IsLogarithmic() ? MathHelper.ToLog(xAxis.GetMajorUnit()) : xAxis.GetMajorUnit();

		// These fallbacks are used only when no point has an X or Y value: half the axis span,
		// kept as both extremes.
		double xDataMax = (xMax - xMin) / 2d;
		double xDataMin = xDataMax;
		double yDataMax = (yMax - yMin) / 2d;
		double yDataMin = yDataMax;
		GetDataBounds(seriesList, pointCount, ref xDataMax, ref xDataMin, ref yDataMax, ref yDataMin);
		float tickSize = GetMinorTickSize(bounds);
		// The padding in axis units equals the tick size in pixels; for example, 25 px over 0..100
		// drawn 400 px wide is 6.25.
		double xPadding = tickSize * (xMax - xMin) / bounds.Width;
		double yPadding = tickSize * (yMax - yMin) / bounds.Height;

		if (!yAxis.IsLogarithmic())
		{
			// Because ticks are stored largest first, a new minimum is appended and a new maximum
			// is inserted at index 0. Padding is recomputed after each extension because the span
			// has grown.
			ArrayList yTicks = yAxis.TickValues;
			bool yChanged = false;
			// For example, yMin 0, major unit 10, data minimum 4 and padding 6.25 give -2.25 <= 0,
			// so the axis extends to -10.
			if (autoYMin && yDataMin - yPadding <= yMin)
			{
				yMin = MathHelper.Subtract(yMin, yMajor);
				yTicks.Add(yMin);
				yPadding = tickSize * (yMax - yMin) / bounds.Height;
				yChanged = true;
			}
			if (autoYMax && yDataMax + yPadding >= yMax)
			{
				yMax = MathHelper.Add(yMax, yMajor);
				yTicks.Insert(0, yMax);
				yPadding = tickSize * (yMax - yMin) / bounds.Height;
				yChanged = true;
			}
			// With more than 11 ticks, the major unit doubles only when the padded data lies
			// within 35% of a major unit of an outermost tick; a major unit of 10 gives a
			// threshold of 3.5.
			if (autoYMajor && yAxis.TickValues.Count > 11)
			{
				double threshold = yMajor * 0.35;
				if (yDataMin - yPadding - (double)yTicks[yTicks.Count - 1] < threshold || (double)yTicks[0] - (yDataMax + yPadding) < threshold)
				{
					yChanged = true;
					yMajor *= 2d;
					double first = (double)yTicks[0];
					double last = (double)yTicks[yTicks.Count - 1];
					double step = yMajor;
					int digits = MathHelper.GetDigits(step);
					yTicks.Clear();
					// Mode 1 steps down from the old top tick. Mode 2 steps up from the old bottom
					// tick and then reverses the list. Mode 3 builds up from 0 and down from
					// -step, so ticks fall on multiples of step. Each loop runs until it reaches
					// or passes the old far end; for example, first 100, last -10 and step 20 in
					// mode 1 give 100 down to -20.
					int fillMode = GetTickFillMode(autoYMax, autoYMin, first, last);
					double tick;
					if (fillMode == 1)
					{
						tick = first;
						while (tick > last || MathHelper.Subtract(last, tick) < step)
						{
							tick = MathHelper.Round(tick, digits);
							yTicks.Add(tick);
							tick -= step;
						}
					}
					else if (fillMode == 2)
					{
						tick = last;
						while (tick <= first || MathHelper.Subtract(tick, first) < step)
						{
							tick = MathHelper.Round(tick, digits);
							yTicks.Add(tick);
							tick += step;
						}
						yTicks.Reverse();
					}
					else
					{
						tick = 0d;
						while (tick <= first || MathHelper.Subtract(tick, first) < step)
						{
							tick = MathHelper.Round(tick, digits);
							yTicks.Add(tick);
							tick += step;
						}
						yTicks.Reverse();
						tick = -step;
						while (tick > last || MathHelper.Subtract(last, tick) < step)
						{
							tick = MathHelper.Round(tick, digits);
							yTicks.Add(tick);
							tick -= step;
						}
					}
				}
			}
			if (yChanged)
			{
				// The new range comes from the ends of the tick list, and the minor unit is set to
				// a fifth of the major unit. With fewer than two ticks no values are set, but the
				// axis is still updated.
				if (yTicks.Count >= 2)
				{
					if (autoYMax)
					{
						yAxis.SetMaximum((double)yTicks[0]);
					}
					if (autoYMin)
					{
						yAxis.SetMinimum((double)yTicks[yTicks.Count - 1]);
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
				Arithmetic.UpdateAxis(context, yAxis, seriesList.GetSeries(0), false);
			}
		}

		// The X pass runs after the Y pass, so a logarithmic category axis returns here with Y
		// already adjusted.
		if (xAxis.IsLogarithmic())
		{
			return;
		}
		ArrayList xTicks = xAxis.TickValues;
		bool xChanged = false;
		if (autoXMin && xDataMin - xPadding <= xMin)
		{
			xMin = MathHelper.Subtract(xMin, xMajor);
			xTicks.Add(xMin);
			xPadding = tickSize * (xMax - xMin) / bounds.Width;
			xChanged = true;
		}
		if (autoXMax && xDataMax + xPadding >= xMax)
		{
			xMax = MathHelper.Add(xMax, xMajor);
			xTicks.Insert(0, xMax);
			xPadding = tickSize * (xMax - xMin) / bounds.Width;
			xChanged = true;
		}
		// This is a further extension step. If the padded data spans more than about 0.952 of the
		// distance from the padded maximum down to xMin, one more major unit is added. For
		// example, xMin 0 with padded data 3..100 gives 97/100 = 0.97, so xMin becomes -xMajor.
		if (autoXMin)
		{
			int minDigits = MathHelper.GetDigits(xMajor);
			if ((xDataMin - xPadding - (xDataMax + xPadding)) / (xMin - (xDataMax + xPadding)) > 0.9523809523809523)
			{
				double newMin = MathHelper.Round(xMin - xMajor, minDigits);
				xTicks.Add(newMin);
				xMin = newMin;
				xPadding = tickSize * (xMax - xMin) / bounds.Width;
				xChanged = true;
			}
		}
		// This mirrors the check above for the maximum, measured up from the padded minimum; the
		// new value goes to the front of the list.
		if (autoXMax)
		{
			int maxDigits = MathHelper.GetDigits(xMajor);
			if ((xDataMax + xPadding - (xDataMin - xPadding)) / (xMax - (xDataMin - xPadding)) > 0.9523809523809523)
			{
				double newMax = MathHelper.Round(xMax + xMajor, maxDigits);
				xTicks.Insert(0, newMax);
				xMax = newMax;
				xPadding = tickSize * (xMax - xMin) / bounds.Width;
				xChanged = true;
			}
		}
		// Unlike the Y pass, the X major unit doubles whenever there are more than 11 ticks, with
		// no 35% proximity test.
		if (autoXMajor && xTicks.Count > 11)
		{
			xChanged = true;
			xMajor *= 2d;
			double first = (double)xTicks[0];
			double last = (double)xTicks[xTicks.Count - 1];
			double step = xMajor;
			int digits = MathHelper.GetDigits(step);
			xTicks.Clear();
			int fillMode = GetTickFillMode(autoXMax, autoXMin, first, last);
			double tick;
			if (fillMode == 1)
			{
				tick = first;
				while (tick > last || MathHelper.Subtract(last, tick) < step)
				{
					tick = MathHelper.Round(tick, digits);
					xTicks.Add(tick);
					tick -= step;
				}
			}
			else if (fillMode == 2)
			{
				tick = last;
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
				tick = 0d;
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
		if (!xChanged)
		{
			return;
		}
		if (xTicks.Count >= 2)
		{
			if (autoXMax)
			{
				xAxis.SetMaximum((double)xTicks[0]);
			}
			if (autoXMin)
			{
				xAxis.SetMinimum((double)xTicks[xTicks.Count - 1]);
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
		Arithmetic.UpdateAxis(context, xAxis, bounds, pointCount, false, seriesList.GetSeries(0));
	}

	/// <summary>
	/// Chooses which end of the tick list stays fixed. With both ends auto, the result is 3 unless
	/// the top tick is 0 (giving 1) or the bottom tick is 0 (giving 2); the bottom wins when both
	/// are 0. With only the minimum auto, the result is 1; every other case gives 2.
	/// </summary>
	private static int GetTickFillMode(bool autoMax, bool autoMin, double first, double last)
	{
		if (autoMax && autoMin)
		{
			int mode = 3;
			if (first == 0d)
			{
				mode = 1;
			}
			if (last == 0d)
			{
				mode = 2;
			}
			return mode;
		}
		if (!autoMax && autoMin)
		{
			return 1;
		}
		return 2;
	}

	/// <summary>
	/// Scans the first pointCount points of every series for X and Y extremes, using the raw
	/// values. Separate flags track X and Y, so the caller's fallback values stay in place for
	/// whichever coordinate has no data.
	/// </summary>
	private static void GetDataBounds(SeriesCollection seriesList, int pointCount, ref double maxX, ref double minX, ref double maxY, ref double minY)
	{
		bool hasX = false;
		bool hasY = false;
		for (int i = 0; i < seriesList.Count; i++)
		{
			SliceCollection points = seriesList.GetSeries(i).GetPoints();
			for (int j = 0; j < pointCount; j++)
			{
				DataPoint2 point = points.GetPoint(j);
				if (point != null && !point.IsXEmpty())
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
				if (point != null && !point.IsYEmpty())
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
