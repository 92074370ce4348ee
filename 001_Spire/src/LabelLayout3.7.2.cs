/*
 * Computes screen positions for a stacked line series and draws its parts: the line, markers, drop
 * lines, error bars, high-low lines and up/down bars. Categories on a date axis are handed to
 * BuildLayout instead. A first pass walks every stacked-line series on the same axis group, adding
 * each point to the totals of the series before it and keeping all positions. Only the series
 * passed in is drawn in that pass. A second pass compares those positions per category to draw the
 * high-low lines and bars, and the label entries collected for the passed series are returned.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout3
{
	/// <summary>
	/// Returns one object[4] per non-empty point of the series passed in: parent index, point
	/// index, location and category axis. baseLine is the Y where drop lines end.
	/// </summary>
	internal static ArrayList BuildSeriesItems(RenderContext context, ChartSeries2 series, Rectangle bounds, float baseLine, int pointCount)
	{
		ArrayList arrayList = new ArrayList();
		ChartModel2 chartData = series.Presentation();
		// Only series built from these two templates take part in stacking. Other lines on the
		// same axis are ignored.
		SymbolSet[] templates = new SymbolSet[2]
		{
			SymbolSet.LineStacked,
			SymbolSet.LineMarkersStacked
		};
		ArrowType2 kind = series.Mode();
		AxisRange categoryAxis;
		AxisRange valueAxis;
		if (kind == ArrowType2.Primary)
		{
			categoryAxis = chartData.PrimaryCategoryAxis();
			valueAxis = chartData.PrimaryValueAxis();
		}
		else
		{
			categoryAxis = chartData.SecondaryCategoryAxis();
			valueAxis = chartData.SecondaryValueAxis();
		}
		if (categoryAxis.Kind() == AxisKind.Date)
		{
			return BuildLayout(context, series, bounds, baseLine);
		}
		float baseY;
		if (valueAxis.IsReversed())
		{
			// baseY is the Y of the zero value. With min -10, max 30, Y 0 and height 200, the
			// non-reversed branch gives 0 + 30/40*200 = 150.
			baseY = bounds.Bottom - (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
		}
		else
		{
			baseY = bounds.Y + (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
		}
		NodeList nodes = chartData.Nodes();
		int nodeCount = nodes.Count;
		float gapRatio = series.Duration() / 100f;
		valueAxis.Minimum();
		valueAxis.Maximum();
		bool drawDropLines = series.Loop();
		ShapeFormat2 dropLineFormat = series.Start();
		ShapeFormat2 highLowFormat = series.End2();
		BorderStyle3 upBarStyle = series.Fill();
		BorderStyle3 downBarStyle = series.Background();
		int categoryCount = 0;
		// Between-category or centered plotting gives each point its own slot. Otherwise points
		// sit on slot edges, so there is one slot fewer, clamped to 1 to avoid dividing by zero
		// with a single point.
		if (categoryAxis.IsBetweenCategories() || chartData.HasCenteredPoints())
		{
			categoryCount = pointCount;
		}
		else
		{
			categoryCount = pointCount - 1;
			if (categoryCount == 0)
			{
				categoryCount = 1;
			}
		}
		double categoryWidth = (double)bounds.Width / (double)categoryCount;
		ArrayList seriesPoints = new ArrayList();
		// stackedSeries fixes the stacking order. The same list index is used for seriesPoints
		// later, so the first and last series in the second pass follow this order.
		IList stackedSeries = nodes.GetNodesByKindAndTemplates(kind, templates);
		for (int seriesIndex = 0; seriesIndex < stackedSeries.Count; seriesIndex++)
		{
			ChartSeries2 current = (ChartSeries2)stackedSeries[seriesIndex];
			int stackIndex = nodes.IndexOfNodeByKindAndTemplates(current, kind, templates);
			int parentIndex = current.IndexInParent();
			Pen pen = StrokeDrawing.CreatePen(current.Trigger());
			ArrayList points = new ArrayList();
			DataSeries values = current.Values2();
			for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
			{
				// A missing point still adds a null entry, so each points list stays aligned by
				// point index across all series.
				DataPoint point = values.GetPoint(pointIndex);
				if (point == null)
				{
					points.Add(null);
					continue;
				}
				// The pen is replaced by each point's line format. RenderPathSegments therefore
				// receives the last non-null point's pen, or the series pen when every point is
				// null.
				pen = StrokeDrawing.CreatePen(point.Line());
				// For example, with width 300 and 5 edge-aligned points, categoryWidth is 75 and
				// point 2 sits 151 px from the start edge. A reversed category axis measures from
				// the right edge.
				double x = (float)categoryWidth * pointIndex + 1f;
				if (categoryAxis.IsBetweenCategories() || chartData.HasCenteredPoints())
				{
					x += (float)(categoryWidth / 2d);
				}
				if (!categoryAxis.IsReversed())
				{
					x = bounds.X + x;
				}
				else
				{
					x = bounds.X + bounds.Width - x;
				}
				double value = point.Value();
				double stacked = value;
				// Positive values stack only on positive values of earlier series, and negative
				// values only on non-positive ones. Series 10, -4, 6 give the third point a
				// stacked value of 16.
				if (value >= 0d)
				{
					for (int belowIndex = 0; belowIndex < stackIndex; belowIndex++)
					{
						DataPoint below = ((ChartSeries2)stackedSeries[belowIndex]).Values2().GetPoint(pointIndex);
						if (below != null)
						{
							double belowValue = below.Value();
							if (belowValue > 0d)
							{
								stacked += belowValue;
							}
						}
					}
				}
				else
				{
					for (int belowIndex = 0; belowIndex < stackIndex; belowIndex++)
					{
						DataPoint below = ((ChartSeries2)stackedSeries[belowIndex]).Values2().GetPoint(pointIndex);
						if (below != null)
						{
							double belowValue = below.Value();
							if (belowValue <= 0d)
							{
								stacked += belowValue;
							}
						}
					}
				}
				// height is the distance from baseY, so stacked totals use the same scale as
				// baseY.
				float height = (float)Math.Abs(stacked) / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
				// Error bars come from the series passed in, but they are measured for every
				// stacked series. They are drawn only when the current series is that series.
				ValueSeries errorBars = series.Path();
				PointF errorPoint = new PointF((float)x, baseY);
				double plus = 0d;
				double minus = 0d;
				float plusLength = 0f;
				float minusLength = 0f;
				if (errorBars != null && !point.IsEmpty())
				{
					switch (errorBars.ValueType())
					{
					case LabelMode.Custom:
						{
							double errorValue = 0d;
							// Custom values are read per point. An index past the end gives 0, and
							// conversion errors are logged rather than thrown.
							try
							{
								errorValue = errorBars.PlusValues().Count > pointIndex ? Convert.ToDouble(errorBars.PlusValues()[pointIndex]) : 0d;
							}
							catch (Exception ex)
							{
								GraphicsUtils.LogException(ex);
							}
							plus = errorValue;
							try
							{
								errorValue = errorBars.MinusValues().Count > pointIndex ? Convert.ToDouble(errorBars.MinusValues()[pointIndex]) : 0d;
							}
							catch (Exception ex)
							{
								GraphicsUtils.LogException(ex);
							}
							minus = errorValue;
							break;
						}
					case LabelMode.Fixed:
						plus = errorBars.Amount();
						minus = plus;
						break;
					case LabelMode.Percentage:
						// Percentage uses the point's own value, not the stacked total. Amount 5
						// with value 40 gives ±2.
						plus = errorBars.Amount() * Math.Abs(value) / 100d;
						minus = plus;
						break;
					}
					plusLength = (float)plus / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
					minusLength = (float)minus / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
					// The error bar is anchored at the stacked point's Y. Which way it moves
					// depends on the sign of the value and on axis reversal.
					if (valueAxis.IsReversed())
					{
						if (value < 0d)
						{
							errorPoint.Y -= height;
						}
						else
						{
							errorPoint.Y += height;
						}
					}
					else if (value < 0d)
					{
						errorPoint.Y += height;
					}
					else
					{
						errorPoint.Y -= height;
					}
				}
				if (current.Equals(series) && errorBars != null && !point.IsEmpty())
				{
					errorBars.Draw(errorPoint, plusLength, minusLength);
				}
				float pointY;
				if (valueAxis.IsReversed())
				{
					// On a non-reversed axis, positive values rise above the zero line because
					// screen Y grows downward.
					pointY = value < 0d ? baseY - height : baseY + height;
				}
				else
				{
					pointY = value < 0d ? baseY + height : baseY - height;
				}
				PointF location = new PointF((float)x, pointY);
				points.Add(location);
				if (current.Equals(series))
				{
					if (drawDropLines)
					{
						StrokeDrawing.DrawSegment(context, (float)x, pointY, (float)x, baseLine, dropLineFormat);
					}
					ParagraphLayout.DrawBulletGlyph(context, (float)x, pointY, point.Marker(), (float)point.Marker().Size());
					if (!point.IsEmpty())
					{
						// Empty points are still drawn as markers but get no label entry.
						arrayList.Add(new object[4] { parentIndex, pointIndex, location, categoryAxis });
					}
				}
			}
			if (current.Equals(series))
			{
				RenderPathSegments(context, current, points, pen, bounds);
			}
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
				// Series with no point at this index are skipped, so the bars and lines use only
				// the points that exist.
				ArrayList points = (ArrayList)seriesPoints[seriesIndex];
				if (points.Count <= pointIndex || points[pointIndex] == null)
				{
					continue;
				}
				PointF location = (PointF)points[pointIndex];
				lineX = location.X;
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
				// The first series supplies the opening Y. The closing Y is taken only from the
				// last stacked series.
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
			// High-low needs at least two points. maxY is the largest screen Y, which is the
			// lowest point shown. FitWithin may clip the coordinates through ref and suppresses
			// the line when it returns false.
			if (series.Reversed() && hasMax && hasMin && FitWithin(bounds, ref lineX, ref maxY, ref lineX, ref minY))
			{
				StrokeDrawing.DrawSegment(context, lineX, maxY, lineX, minY, highLowFormat);
			}
			// With only one stacked series, index 0 never reaches the last-series branch, so no
			// bar is drawn.
			if (series.MinDelay() && hasFirst && hasLast)
			{
				// Width 60 with a gap setting of 150 gives 60 / 2.5 = 24 px.
				int barWidth = (int)(categoryWidth / (1f + gapRatio));
				RectangleF bar = default(RectangleF);
				// firstY <= lastY means the first series sits higher on screen, and the bar uses
				// the down style.
				if (firstY <= lastY)
				{
					bar.Width = (float)barWidth;
					bar.Height = lastY - firstY;
					bar.X = lineX - bar.Width / 2f;
					bar.Y = firstY;
					DrawCellBackground(context, downBarStyle, bar);
				}
				else
				{
					bar.Width = (float)barWidth;
					bar.Height = firstY - lastY;
					bar.X = lineX - bar.Width / 2f;
					bar.Y = lastY;
					DrawCellBackground(context, upBarStyle, bar);
				}
			}
		}
		return arrayList;
	}
}
