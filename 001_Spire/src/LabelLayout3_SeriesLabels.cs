/*
 * Lays out a group of line series inside a plot rectangle and draws them. For each series that
 * shares the given series' axis mode and a line template, it converts each data point to a screen
 * position. Only the given series gets its error bars, drop lines, markers and path drawn, and
 * label entries queued. Across the group's positions it then draws high-low lines and up/down bars
 * for each category. The returned queue is later passed to DrawLabelQueue, which places each label
 * with PlaceLabel.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout3
{
	internal static ArrayList LayoutSeriesLabels(RenderContext context, ChartSeries2 series, Rectangle bounds, float baseline, double crossValue, int pointCount)
	{
		ArrayList labels = new ArrayList();
		ChartModel2 chart = series.Presentation();
		// Only series whose template is one of these two take part in the group, so the high-low
		// and up/down bar passes compare line series only.
		SymbolSet[] templates = new SymbolSet[2]
		{
			SymbolSet.Line,
			SymbolSet.LineWithMarkers
		};
		ArrowType2 mode = series.Mode();
		AxisRange categoryAxis;
		AxisRange valueAxis;
		if (mode == ArrowType2.Primary)
		{
			categoryAxis = chart.CategoryAxis();
			valueAxis = chart.ValueAxis();
		}
		else
		{
			categoryAxis = chart.SecondaryCategoryAxis();
			valueAxis = chart.SecondaryValueAxis();
		}
		// A value-kind category axis (scatter-like) uses row layout instead, and nothing below
		// runs.
		if (categoryAxis.Kind() == AxisKind.Value)
		{
			return LayoutRows(context, series, bounds, baseline, (double)(float)crossValue);
		}
		NodeList allSeries = chart.Series();
		float gapRatio = series.Duration() / 100f;
		// On a logarithmic axis the range and the cross value are taken as base-10 logarithms
		// before any scaling.
		double max = valueAxis.IsLogarithmic() ? GeometryHelper.ComputeLog10(valueAxis.MaxValue) : valueAxis.MaxValue;
		double min = valueAxis.IsLogarithmic() ? GeometryHelper.ComputeLog10(valueAxis.MinValue) : valueAxis.MinValue;
		crossValue = valueAxis.IsLogarithmic() ? GeometryHelper.ComputeLog10(crossValue) : crossValue;
		bool showDropLines = series.Loop();
		ShapeFormat2 dropLineFormat = series.Start();
		ShapeFormat2 highLowFormat = series.End2();
		BorderStyle3 upBarFormat = series.Fill();
		BorderStyle3 downBarFormat = series.Background();
		int divisions;
		// Between-tick placement, or any bar series in the chart, gives each point its own slot of
		// width step. Otherwise points sit on the ticks, so 5 points span 4 intervals; a single
		// point would give 0, so it is raised to 1 to keep step finite. Example: width 400 and 5
		// points give step 80 between ticks, or 100 on ticks.
		if (categoryAxis.IsBetweenTicks() || chart.HasBarSeries())
		{
			divisions = pointCount;
		}
		else
		{
			divisions = pointCount - 1;
			if (divisions == 0)
			{
				divisions = 1;
			}
		}
		double step = (double)bounds.Width / (double)divisions;
		ArrayList seriesPoints = new ArrayList();
		IList group = allSeries.GetNodesByKindAndTemplates(mode, templates);
		for (int seriesIndex = 0; seriesIndex < group.Count; seriesIndex++)
		{
			ChartSeries2 current = (ChartSeries2)group[seriesIndex];
			int currentIndex = current.IndexInParent();
			Pen pen = StrokeDrawing.CreatePen(current.Trigger());
			ArrayList points = new ArrayList();
			DataSeries values = current.Values2();
			for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
			{
				DataPoint point = values.GetPoint(pointIndex);
				if (point == null || point.IsBlank() || point.IsMissing())
				{
					// A null keeps the list aligned with pointIndex, which the per-category pass
					// below relies on.
					points.Add(null);
					continue;
				}
				// The pen is replaced for every drawn point, so the path is stroked with the line
				// format of the last non-blank point.
				pen = StrokeDrawing.CreatePen(point.LineFormat());
				// Example with step 80 between ticks: point 2 gives 80*2+1+40 = 201 before the
				// bounds offset.
				double x = (float)step * pointIndex + 1f;
				if (categoryAxis.IsBetweenTicks() || chart.HasBarSeries())
				{
					x += (float)(step / 2d);
				}
				if (categoryAxis.IsReversed())
				{
					x = bounds.X + bounds.Width - x;
				}
				else
				{
					x = bounds.X + x;
				}
				double y = baseline;
				double value = point.Value();
				// Pixels from the cross value, scaled by the axis range. Example: value 50, cross
				// 0, range 0..100, height 200 gives 100, so y is baseline-100 on a normal axis.
				// Screen Y grows downward, hence the subtraction.
				double offset = (value - crossValue) / (max - min) * bounds.Height;
				ValueSeries errorBars = series.Path();
				PointF barOrigin = new PointF((float)x, baseline);
				double plus = 0d;
				double minus = 0d;
				float plusLength = 0f;
				float minusLength = 0f;
				if (errorBars != null)
				{
					switch (errorBars.ValueType())
					{
						case LabelMode.Custom:
							{
								double read = 0d;
								// A missing entry counts as 0. A failed conversion is logged and
								// read keeps its prior value.
								try
								{
									read = (errorBars.PlusValues().Count > pointIndex) ? Convert.ToDouble(errorBars.PlusValues()[pointIndex]) : 0d;
								}
								catch (Exception ex)
								{
									GraphicsUtils.LogException(ex);
								}
								plus = read;
								try
								{
									read = (errorBars.MinusValues().Count > pointIndex) ? Convert.ToDouble(errorBars.MinusValues()[pointIndex]) : 0d;
								}
								catch (Exception ex)
								{
									GraphicsUtils.LogException(ex);
								}
								minus = read;
								break;
							}
						case LabelMode.Fixed:
							plus = errorBars.Amount();
							minus = plus;
							break;
						case LabelMode.Percentage:
							// Example: amount 10 and value -40 give 4 above and below.
							plus = errorBars.Amount() * Math.Abs(value) / 100d;
							minus = plus;
							break;
					}
					plusLength = (float)plus / (float)(max - min) * bounds.Height;
					minusLength = (float)minus / (float)(max - min) * bounds.Height;
					if (valueAxis.IsReversed())
					{
						barOrigin.Y += (float)offset;
					}
					else
					{
						barOrigin.Y -= (float)offset;
					}
				}
				if (errorBars != null && current.Equals(series))
				{
					errorBars.AddBar(barOrigin, plusLength, minusLength);
				}
				if (valueAxis.IsReversed())
				{
					y += offset;
				}
				else
				{
					y -= offset;
				}
				PointF location = new PointF((float)x, (float)y);
				points.Add(location);
				if (current.Equals(series))
				{
					if (showDropLines)
					{
						StrokeDrawing.DrawSegment(context, (float)x, (float)y, (float)x, baseline, dropLineFormat);
					}
					ParagraphLayout.DrawBulletGlyph(context, (float)x, (float)y, point.Marker(), (float)point.Marker().Size());
					// Order is series index in parent, point index, location, category axis;
					// DrawLabelQueue unpacks it by these positions.
					object[] entry = new object[4] { currentIndex, pointIndex, location, categoryAxis };
					labels.Add(entry);
				}
			}
			if (current.Equals(series))
			{
				RenderPathSegments(context, series, points, pen, bounds);
			}
			// Added for every series in the group, not only the drawn one, so the per-category
			// pass sees all of them.
			seriesPoints.Add(points);
		}
		for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
		{
			bool hasMax = false;
			bool hasMin = false;
			float maxY = 0f;
			float minY = 0f;
			float lineX = 0f;
			bool hasFirst = false;
			bool hasLast = false;
			float firstY = 0f;
			float lastY = 0f;
			for (int seriesIndex = 0; seriesIndex < seriesPoints.Count; seriesIndex++)
			{
				ArrayList points = (ArrayList)seriesPoints[seriesIndex];
				if (points.Count <= pointIndex || points[pointIndex] == null)
				{
					continue;
				}
				PointF location = (PointF)points[pointIndex];
				lineX = location.X;
				// maxY and minY are screen Y, so maxY is the lowest point on screen. hasMin
				// becomes true only once a second point is seen.
				if (!hasMax)
				{
					maxY = location.Y;
					hasMax = true;
				}
				else if (!hasMin)
				{
					if (maxY < location.Y)
					{
						minY = maxY;
						maxY = location.Y;
					}
					else
					{
						minY = location.Y;
					}
					hasMin = true;
				}
				else
				{
					if (maxY < location.Y)
					{
						maxY = location.Y;
					}
					if (minY > location.Y)
					{
						minY = location.Y;
					}
				}
				// firstY comes only from the group's first series and lastY only from its last.
				// With a single series the else-if never sets hasLast, so no up/down bar is drawn.
				if (seriesIndex == 0)
				{
					firstY = location.Y;
					hasFirst = true;
				}
				else if (seriesIndex == seriesPoints.Count - 1)
				{
					lastY = location.Y;
					hasLast = true;
				}
			}
			// lineX is passed for both x arguments, so clamping one moves both ends of this
			// vertical line.
			if (series.Reversed() && hasMax && hasMin && FitWithin(bounds, ref lineX, ref maxY, ref lineX, ref minY))
			{
				StrokeDrawing.DrawSegment(context, lineX, maxY, lineX, minY, highLowFormat);
			}
			if (series.MinDelay() && hasFirst && hasLast)
			{
				// Example: step 100 and a gap of 150 give 100/2.5 = 40 pixels.
				int barWidth = (int)(step / (1f + gapRatio));
				RectangleF barBounds = default(RectangleF);
				// The first series is higher on screen or level here, so the down-bar format fills
				// the span between the two Y values.
				if (firstY <= lastY)
				{
					barBounds.Width = (float)barWidth;
					barBounds.Height = lastY - firstY;
					barBounds.X = lineX - barBounds.Width / 2f;
					barBounds.Y = firstY;
					DrawCellBackground(context, downBarFormat, barBounds);
				}
				else
				{
					barBounds.Width = (float)barWidth;
					barBounds.Height = firstY - lastY;
					barBounds.X = lineX - barBounds.Width / 2f;
					barBounds.Y = lastY;
					DrawCellBackground(context, upBarFormat, barBounds);
				}
			}
		}
		return labels;
	}

	/// <summary>
	/// Returns false when both points lie at least margin beyond the same edge of area, so nothing
	/// is drawn. Otherwise each coordinate is clamped to at most margin outside the area, and the
	/// clamped values are written back through the refs.
	/// </summary>
	private static bool FitWithin(Rectangle area, ref float x1, ref float y1, ref float x2, ref float y2)
	{
		float margin = LayoutEngine.Factor * 1.5f;
		if (x1 + margin <= area.X && x2 + margin <= area.X)
		{
			return false;
		}
		if (x1 - margin >= area.Right && x2 - margin >= area.Right)
		{
			return false;
		}
		if (y1 + margin <= area.Y && y2 + margin <= area.Y)
		{
			return false;
		}
		if (y1 - margin >= area.Bottom && y2 - margin >= area.Bottom)
		{
			return false;
		}
		if (x1 + margin < area.X)
		{
			x1 = area.X - margin;
		}
		if (x1 - margin > area.Right)
		{
			x1 = area.Right + margin;
		}
		if (x2 + margin < area.X)
		{
			x2 = area.X - margin;
		}
		if (x2 - margin > area.Right)
		{
			x2 = area.Right + margin;
		}
		if (y1 + margin < area.Y)
		{
			y1 = area.Y - margin;
		}
		if (y1 - margin > area.Bottom)
		{
			y1 = area.Bottom + margin;
		}
		if (y2 + margin < area.Y)
		{
			y2 = area.Y - margin;
		}
		if (y2 - margin > area.Bottom)
		{
			y2 = area.Bottom + margin;
		}
		return true;
	}

	internal static void DrawLabelQueue(RenderContext context, ChartModel2 chart, ArrayList labels)
	{
		for (int index = 0; index < labels.Count; index++)
		{
			object[] entry = (object[])labels[index];
			int seriesIndex = (int)entry[0];
			int pointIndex = (int)entry[1];
			PointF location = (PointF)entry[2];
			AxisRange axis = (AxisRange)entry[3];
			// The scale is recomputed for every entry and truncated to an int.
			int scale = (int)(chart.ScaleFactor() * GeometryHelper.HandleScale);
			PlaceLabel(context, axis, seriesIndex, pointIndex, location, scale);
		}
	}

	internal static void PlaceLabel(RenderContext context, AxisRange axis, int seriesIndex, int pointIndex, PointF anchor, int scale)
	{
		NodeList allSeries = axis.Chart().Series();
		// seriesIndex is the series' index in its parent, as queued by LayoutSeriesLabels, so it
		// is looked up in the full series list.
		ChartSeries2 series = allSeries.GetAt(seriesIndex);
		DataPoint point = series.Values2().GetPoint(pointIndex);
		SliceLabel label = point.Label();
		SizeF size = TextLayoutHelper.MeasureText(context, axis, allSeries, seriesIndex, pointIndex, scale);
		float left = 0f;
		float top = 0f;
		// The base gap is 4. A visible marker adds half its size, truncated, so a size-7 marker
		// gives a gap of 7.
		float gap = 4f;
		if (point.Marker().Style() != ActionKind.None)
		{
			gap += (int)(point.Marker().Size() / 2f);
		}
		switch (label.Placement())
		{
			case LabelPlacement.Center:
				left = anchor.X - size.Width / 2f;
				top = anchor.Y - size.Height / 2f;
				break;
			case LabelPlacement.Above:
				left = anchor.X - size.Width / 2f;
				// Above and Below always add the padding, while Left and the default right
				// placement add it only when the label asks for it.
				top = anchor.Y - size.Height - gap;
				top -= TextLayoutHelper.Padding;
				break;
			case LabelPlacement.Below:
				left = anchor.X - size.Width / 2f;
				top = anchor.Y + gap;
				top += TextLayoutHelper.Padding;
				break;
			case LabelPlacement.Left:
				left = anchor.X - size.Width - gap;
				top = anchor.Y - size.Height / 2f;
				if (label.HasPadding())
				{
					left -= TextLayoutHelper.Padding;
				}
				break;
			default:
				left = anchor.X + gap;
				top = anchor.Y - size.Height / 2f;
				if (label.HasPadding())
				{
					left += TextLayoutHelper.Padding;
				}
				break;
		}
		// The position is rounded and the size rounded up, so the frame is never smaller than the
		// measured text. Update must run before TextBounds is read for drawing.
		label.Frame().Bounds = new Rectangle(GeometryHelper.RoundToInt(left), GeometryHelper.RoundToInt(top), GeometryHelper.CeilToInt(size.Width), GeometryHelper.CeilToInt(size.Height));
		label.Frame().Update();
		TextLayoutHelper.DrawTextInRectangle(context, axis, allSeries, seriesIndex, pointIndex, label.Frame().TextBounds);
	}
}
