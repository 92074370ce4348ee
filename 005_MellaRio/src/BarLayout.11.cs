/*
 * Lays out and draws the horizontal bars of one bar series, then places their data labels in a
 * second pass. CollectRows picks the primary or secondary axes, splits the plot height into
 * category slots and turns each point's value into a bar rectangle against the value axis range.
 * It also clips each bar, records error-bar anchors and draws it through DrawCell. It returns rows
 * of [series index, point index, rectangle, positive]. RenderRows later reads those rows back and
 * calls PlaceLabel for each one, so labels are drawn after all bars.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BarLayout
{
	internal static ArrayList CollectRows(RenderContext2 context, ChartModel4 plotArea, ChartModel3 series, Rectangle bounds, float origin, double crossValue, int categoryCount)
	{
		LegendPosition axisGroup = series.GetAxisGroup();
		TokenKind barKind = TokenKind.Bar;
		SeriesCollection seriesCollection = plotArea.GetSeriesCollection();
		ChartSeries2 categoryAxis;
		ChartSeries2 valueAxis;
		int groupCount;
		if (axisGroup == LegendPosition.Primary)
		{
			categoryAxis = plotArea.GetPrimaryCategoryAxis();
			valueAxis = plotArea.GetPrimaryValueAxis();
			groupCount = seriesCollection.CountSeries(LegendPosition.Primary, TokenKind.Bar);
		}
		else
		{
			categoryAxis = plotArea.GetSecondaryCategoryAxis();
			valueAxis = plotArea.GetSecondaryValueAxis();
			groupCount = seriesCollection.CountSeries(LegendPosition.Secondary, TokenKind.Bar);
		}
		// Date category axes are handed to LayoutSeriesItems and return at once, so none of the
		// slot geometry or error-bar handling below runs for them.
		if (categoryAxis.GetAxisType() == LabelPosition2.Date)
		{
			return LayoutSeriesItems(context, plotArea, series, bounds, origin, crossValue);
		}
		// On a logarithmic axis the maximum, minimum and cross value are all converted to log10,
		// so the pixel scale below is computed over the log range.
		double maximum = valueAxis.IsLogarithmic() ? MathHelper.Log10(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
		double minimum = valueAxis.IsLogarithmic() ? MathHelper.Log10(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
		if (valueAxis.IsLogarithmic())
		{
			crossValue = MathHelper.Log10(crossValue);
		}
		// Overlap and gap width arrive as percentages; 50 becomes 0.5.
		float overlap = series.GetOverlap() / 100f;
		float gapWidth = series.GetGapWidth() / 100f;
		ArrayList arrayList = new ArrayList();
		int slotCount;
		// Between-category layout gives each category a full slot. Otherwise categories sit on
		// slot boundaries, so 5 categories over 200 pixels give 4 slots of 50 instead of 5 of 40.
		// Slot count is held at 1 so a single category does not divide by zero.
		if (categoryAxis.IsBetweenCategories() || plotArea.UsesBetweenLayout())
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
		double slotHeight = (double)bounds.Height / (double)slotCount;
		int seriesIndex = seriesCollection.GetSeriesIndex(series, axisGroup, new TokenKind[] { barKind });
		int colorIndex = series.GetIndex();
		DataPointCollection2 points = series.GetPoints();
		for (int index = 0; index < points.Count; index++)
		{
			DataPoint3 point = points.GetAt(index);
			// Each slot holds groupCount bars, less the overlapped parts, plus one gap. For a
			// 40-pixel slot with 2 series, overlap 0 and gap 1.5, bars are 40 / 3.5 ≈ 11.4 pixels,
			// the gap is ≈ 17.1 and the second series shifts by ≈ 11.4.
			float barHeight = (float)slotHeight / (groupCount - overlap * (groupCount - 1) + gapWidth);
			float overlapHeight = barHeight * overlap;
			float gapHeight = barHeight * gapWidth;
			float shift = seriesIndex * (barHeight - overlapHeight);
			float top = (float)slotHeight * index + gapHeight / 2f + shift;
			// When categories sit on tick marks, the group is moved back half a slot so it is
			// centered on the tick.
			if (!categoryAxis.IsBetweenCategories() && !plotArea.UsesBetweenLayout())
			{
				top -= (float)(slotHeight / 2d);
			}
			// A reversed category axis counts down from the top edge. Otherwise the offset is
			// measured up from the bottom, so the bar's height is also subtracted to get its top.
			if (categoryAxis.IsReversed())
			{
				top = bounds.Y + top;
			}
			else
			{
				top = bounds.Y + bounds.Height - top - barHeight;
			}
			// Empty points are skipped after the geometry step, so their slot stays blank and they
			// get no row.
			if (point == null || point.IsEmpty())
			{
				continue;
			}
			double value = point.GetValue();
			// The width is signed, with crossValue minus value scaled to pixels. With cross 0,
			// value 25, a range of 0..100 and 400 pixels, it is -100.
			float width = (float)(crossValue - value) / (float)(maximum - minimum) * bounds.Width;
			bool isZero = false;
			if (width == 0f)
			{
				isZero = true;
			}
			BarSeries errorBars = series.GetErrorBars();
			PointF errorPoint = new PointF(origin, top + barHeight / 2f);
			double plus = 0d;
			double minus = 0d;
			float plusLength = 0f;
			float minusLength = 0f;
			if (errorBars != null)
			{
				// Custom reads the per-point plus and minus lists and uses 0 past their end. Fixed
				// is symmetric. Percentage takes a share of |value|, so 10 on -30 gives 3 each
				// way. Any other type leaves both at 0.
				switch (errorBars.GetValueType())
				{
				case LabelMode.Custom:
					if (errorBars.GetPlusValues().Count > index)
					{
						plus = errorBars.ToDouble(errorBars.GetPlusValues()[index]);
					}
					else
					{
						plus = 0d;
					}
					if (errorBars.GetMinusValues().Count > index)
					{
						minus = errorBars.ToDouble(errorBars.GetMinusValues()[index]);
					}
					else
					{
						minus = 0d;
					}
					break;
				case LabelMode.Fixed:
					plus = errorBars.GetValue();
					minus = plus;
					break;
				case LabelMode.Percentage:
					plus = errorBars.GetValue() * Math.Abs(value) / 100d;
					minus = plus;
					break;
				}
				plusLength = (float)plus / (float)(maximum - minimum) * bounds.Width;
				minusLength = (float)minus / (float)(maximum - minimum) * bounds.Width;
				// Subtracting the signed width moves the anchor from the origin to the bar's far
				// end; a width of -100 puts it at origin + 100.
				if (valueAxis.IsReversed())
				{
					errorPoint.X += width;
				}
				else
				{
					errorPoint.X -= width;
				}
				errorBars.AddPoint(errorPoint, plusLength, minusLength);
			}
			// Turns the signed width into a positive width plus a left edge. On a normal axis a
			// negative width extends right from the origin and a positive one extends left. On a
			// reversed axis this is mirrored.
			float left = origin;
			if (valueAxis.IsReversed())
			{
				if (width < 0f)
				{
					width = -width;
					left -= width;
				}
			}
			else if (width < 0f)
			{
				width = -width;
			}
			else
			{
				left -= width;
			}
			RectangleF rectangleF = new RectangleF(left, top, width + 1f, barHeight);
			// Horizontal clipping. The right edge is trimmed only when it overshoots by more than
			// one pixel.
			if (rectangleF.X < bounds.X)
			{
				rectangleF.Width -= bounds.X - rectangleF.X;
				rectangleF.X = bounds.X;
			}
			if (rectangleF.Right > bounds.Right + 1)
			{
				rectangleF.Width -= rectangleF.Right - bounds.Right;
			}
			// Bars entirely above or below the plot produce no row and no label.
			if (rectangleF.Bottom < bounds.Y || rectangleF.Y > bounds.Bottom)
			{
				continue;
			}
			if (rectangleF.Y < bounds.Y)
			{
				rectangleF.Height -= bounds.Y - rectangleF.Y;
				rectangleF.Y = bounds.Y;
			}
			else if (rectangleF.Bottom > bounds.Bottom)
			{
				rectangleF.Height -= rectangleF.Bottom - bounds.Bottom;
			}
			// Bars clipped to under about a third of their height are dropped. With barHeight 13
			// the threshold is 4, so the clipped height must be at least 3.
			if (rectangleF.Height + 1f < (barHeight - 1f) / 3f)
			{
				continue;
			}
			// A zero-width bar is not painted but still gets a row, so its label is still placed.
			if (!isZero)
			{
				DrawCell(context, point, rectangleF, plotArea.GetPalette(series.GetColorScheme()).GetColor(colorIndex), origin, valueAxis);
			}
			object[] row = new object[4];
			bool positive;
			// A bar starting left of the origin counts as negative. For a zero value the
			// value-axis direction decides.
			if (rectangleF.X < origin)
			{
				positive = false;
			}
			else if (value != 0d)
			{
				positive = true;
			}
			else if (!valueAxis.IsReversed())
			{
				positive = true;
			}
			else
			{
				positive = false;
			}
			row[0] = colorIndex;
			row[1] = index;
			row[2] = rectangleF;
			row[3] = positive;
			arrayList.Add(row);
		}
		return arrayList;
	}

	private static void DrawCell(RenderContext2 context, DataPoint3 point, RectangleF bounds, Color color, float origin, ChartSeries2 valueAxis)
	{
		// The point's bounds are recorded only when it has a fill or a visible border.
		if (point.GetFill().GetFillType() != 0 || point.GetBorder().IsVisible())
		{
			point.SetBounds(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height));
		}
		if (bounds.Height < 10f)
		{
			bounds.Y = (float)((int)bounds.Y);
		}
		// The chart-level invert setting applies unless the point's own fill is non-automatic.
		bool invertIfNegative = point.GetCollection().Chart().GetFill().InvertIfNegative();
		if (!point.GetFill().IsAutomatic)
		{
			invertIfNegative = point.GetFill().InvertIfNegative();
		}
		bool useInvertedFill = false;
		// Inversion applies only when the bar reaches more than 2 pixels past the origin on its
		// negative side. That is left of the origin normally and right of it on a reversed axis.
		if (bounds.X + 2f < origin && invertIfNegative && !valueAxis.IsReversed())
		{
			useInvertedFill = true;
		}
		else if (bounds.Right - 2f > origin && invertIfNegative && valueAxis.IsReversed())
		{
			useInvertedFill = true;
		}
		if (point.GetFill().GetFillType() != 0)
		{
			Brush brush = BrushFactory.CreateBrush(point.GetFill(), bounds, useInvertedFill);
			try
			{
				context.FillRectangle(brush, bounds);
			}
			finally
			{
				if (brush != null)
				{
					((IDisposable)brush).Dispose();
				}
			}
		}
		// The outline rectangle is shrunk by half the border width, but only when the bar is
		// larger than that amount.
		if (bounds.Width > point.GetBorder().GetLineFormat().GetWidth() / 2d)
		{
			bounds.Width -= (float)point.GetBorder().GetLineFormat().GetWidth() / 2f;
		}
		if (bounds.Height > point.GetBorder().GetLineFormat().GetWidth() / 2d)
		{
			bounds.Height -= (float)point.GetBorder().GetLineFormat().GetWidth() / 2f;
		}
		LineRenderer.DrawRectangle(context, bounds, point.GetBorder());
		bool endsBeforeOrigin = false;
		if (bounds.Right - 2f < origin)
		{
			endsBeforeOrigin = true;
		}
		// A shadow needs HasShadow and either a fill or a non-zero border style.
		if (!point.HasShadow())
		{
			return;
		}
		if (point.GetFill().GetFillType() == 0 && point.GetBorder().GetStyle() == 0)
		{
			return;
		}
		Pen pen = new Pen(Color.Black, 2f);
		try
		{
			int offset = 2;
			int thickness = 1;
			GraphicsPath graphicsPath = new GraphicsPath();
			// The shadow is a 2-pixel black line one pixel below the bottom edge. A right-side
			// segment is added unless the bar ends left of the origin.
			graphicsPath.AddLine(bounds.X + offset, bounds.Bottom + thickness, bounds.Right + thickness, bounds.Bottom + thickness);
			if (!endsBeforeOrigin)
			{
				graphicsPath.AddLine(bounds.Right + thickness, bounds.Bottom + thickness, bounds.Right + thickness, bounds.Y + offset);
			}
			context.DrawPath(pen, graphicsPath);
		}
		finally
		{
			if (pen != null)
			{
				((IDisposable)pen).Dispose();
			}
		}
	}

	/// <summary>
	/// Second pass over the rows from CollectRows. Row[0] is passed to GetSeriesAt, and the series'
	/// axis group selects the category axis used to measure and draw the label.
	/// </summary>
	internal static void RenderRows(RenderContext2 context, ChartModel4 plotArea, Rectangle bounds, ArrayList rows)
	{
		if (MathHelper.IsEmpty(bounds))
		{
			return;
		}
		SeriesCollection seriesCollection = plotArea.GetSeriesCollection();
		for (int i = 0; i < rows.Count; i++)
		{
			object[] row = (object[])rows[i];
			int seriesIndex = (int)row[0];
			int pointIndex = (int)row[1];
			RectangleF rectangle = (RectangleF)row[2];
			bool positive = (bool)row[3];
			ChartModel3 series = seriesCollection.GetSeriesAt(seriesIndex);
			ChartSeries2 categoryAxis;
			if (series.GetAxisGroup() == LegendPosition.Primary)
			{
				categoryAxis = plotArea.GetPrimaryCategoryAxis();
			}
			else
			{
				categoryAxis = plotArea.GetSecondaryCategoryAxis();
			}
			PlaceLabel(context, categoryAxis, seriesCollection, seriesIndex, pointIndex, rectangle, positive, bounds.Width);
		}
	}

	/// <summary>
	/// Measures the label, centers it vertically on the bar and picks x from its position. BestFit
	/// is resolved to the chart type's default. The fallback case puts the label just beyond the
	/// bar's outer end. For Center, a bar at X 100 with width 60 and a label 20 wide gives x 120.
	/// </summary>
	private static void PlaceLabel(RenderContext2 context, ChartSeries2 axis, SeriesCollection seriesCollection, int seriesIndex, int pointIndex, RectangleF bar, bool positive, int plotWidth)
	{
		LabelInfo label = seriesCollection.GetSeriesAt(seriesIndex).GetPoints().GetAt(pointIndex).GetDataLabel();
		SizeF sizeF = TextFormatter.MeasureLabel(context, axis, seriesCollection, seriesIndex, pointIndex, plotWidth);
		float x = 0f;
		float y = bar.Y + (bar.Height - sizeF.Height) / 2f;
		int offset = 0;
		int inset = 0;
		LabelPosition position = label.GetPosition();
		if (position == LabelPosition.BestFit)
		{
			position = TextFormatter.GetDefaultPosition(seriesCollection.GetFormat(seriesIndex).GetChartType());
		}
		switch (position)
		{
		case LabelPosition.Center:
			x = bar.X + bar.Width / 2f - sizeF.Width / 2f;
			break;
		case LabelPosition.InsideBase:
			if (positive)
			{
				x = bar.X;
				offset = 5;
				x += offset;
			}
			else
			{
				x = bar.X + bar.Width - sizeF.Width;
			}
			break;
		case LabelPosition.InsideEnd:
			if (positive)
			{
				x = bar.X + bar.Width - sizeF.Width;
				offset = -1;
				x += offset;
			}
			else
			{
				x = bar.X;
				inset = 6;
				x += inset;
			}
			break;
		default:
			if (positive)
			{
				x = bar.X + bar.Width;
				offset = 5;
				x += offset;
			}
			else
			{
				x = bar.X - sizeF.Width;
			}
			break;
		}
		ChartModel3 series = seriesCollection.GetSeriesAt(seriesIndex);
		// For bar series, a positive label is pushed right until Padding fits before the bar's
		// left edge. A negative label is pulled left until it plus Padding ends at the bar's right
		// edge. The BestFit check here reads the unresolved position.
		if (series.IsOfType(new TokenKind[] { TokenKind.Bar }))
		{
			if (positive)
			{
				if (x - TextFormatter.Padding < bar.X)
				{
					x += bar.X - (x - TextFormatter.Padding);
				}
			}
			else
			{
				if (x + TextFormatter.Padding + sizeF.Width > bar.Right)
				{
					x -= x + TextFormatter.Padding + sizeF.Width - bar.Right;
				}
				if (label.GetPosition() == LabelPosition.BestFit && bar.Width <= 3f)
				{
					x = bar.Right;
				}
			}
		}
		// The float position and size are rounded to a pixel rectangle and arranged, and the text
		// is drawn into the arranged bounds.
		label.GetLayout().Bounds = new Rectangle(MathHelper.ToPosition(x), MathHelper.ToPosition(y), MathHelper.ToExtent(sizeF.Width), MathHelper.ToExtent(sizeF.Height));
		label.GetLayout().Arrange();
		TextFormatter.DrawLabel(context, axis, seriesCollection, seriesIndex, pointIndex, label.GetLayout().TextBounds);
	}
}
