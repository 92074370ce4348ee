/*
 * Lays out line-kind chart series inside a plot rectangle: it draws drop lines, markers, the
 * series path, high-low lines and up/down bars, and records error bars and data-label anchors.
 * BuildLabelRows computes pixel points for every line and line-with-markers series in the same
 * axis group as the given series. It draws only for that series, but the other series' points feed
 * the per-category high-low and up/down comparisons. It returns four-element object arrays (series
 * index, point index, pixel location, category axis), which DrawLabelRows unpacks and passes to
 * DrawLabel to place and draw each label. When the category axis is value-typed, LayoutSeries
 * handles the whole job instead.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class LabelLayout
{
	internal static ArrayList BuildLabelRows(RenderContext5 context, DataSeries series, Rectangle bounds, float baseY, double origin, int pointCount)
	{
		ArrayList labels = new ArrayList();
		ChartData chart = series.Chart();
		AxisKind[] kinds = new AxisKind[2];
		kinds[0] = AxisKind.Line;
		kinds[1] = AxisKind.LineWithMarkers;
		SeriesKind group = series.AxisGroup();
		AxisRange categoryAxis;
		AxisRange valueAxis;
		// The secondary group reads the secondary axis pair; any other group uses the primary
		// pair.
		if (group != SeriesKind.Secondary)
		{
			categoryAxis = chart.CategoryAxis();
			valueAxis = chart.ValueAxis();
		}
		else
		{
			categoryAxis = chart.SecondaryCategoryAxis();
			valueAxis = chart.SecondaryValueAxis();
		}
		// The result of LayoutSeries is returned directly, so none of the steps below run for a
		// value-typed category axis.
		if (categoryAxis.ValueType() == AxisValueType.Value)
		{
			return LayoutSeries(context, series, bounds, baseY, (float)origin);
		}
		AxisScaler scaler = chart.Scaler();
		float gapRatio = series.GapWidth() / 100f;
		// On a log axis the limits and the origin are all moved to log10, so the offset computed
		// per point is in the same units.
		double maximum = valueAxis.IsLogarithmic() ? ShapeLayoutHelper.ToLog10(valueAxis.Maximum()) : valueAxis.Maximum();
		double minimum = valueAxis.IsLogarithmic() ? ShapeLayoutHelper.ToLog10(valueAxis.Minimum()) : valueAxis.Minimum();
		origin = valueAxis.IsLogarithmic() ? ShapeLayoutHelper.ToLog10(origin) : origin;
		bool showDropLines = series.ShowDropLines();
		LabelStyle dropLineStyle = series.DropLineStyle();
		LabelStyle highLowStyle = series.HighLowLineStyle();
		BorderStyle downBarStyle = series.DownBarStyle();
		BorderStyle upBarStyle = series.UpBarStyle();
		int divisions;
		// Between ticks, or with any bar series, each category gets a slot of width step and its
		// point sits at the slot centre. Otherwise points sit on ticks and n points span n-1 gaps,
		// clamped to 1 for a single point. Example: Width 300 and 4 points give x = 38.5, 113.5 …
		// with slots, or 1, 101, 201, 301 on ticks.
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
		ArrayList rows = new ArrayList();
		// Every series in the group gets a row in rows, even though only the given series is
		// drawn.
		IList seriesList = scaler.GetSeries(group, kinds);
		for (int s = 0; s < seriesList.Count; s++)
		{
			DataSeries current = (DataSeries)seriesList[s];
			int seriesIndex = current.Index();
			// Each visible point replaces this pen, so the path is stroked with the last visible
			// point's line format, or the series format if no point is visible.
			Pen pen = Painter.CreatePen(current.LineFormat());
			ArrayList points = new ArrayList();
			BeamGroup pointGroup = current.Points();
			for (int p = 0; p < pointCount; p++)
			{
				DataPoint2 point = pointGroup.GetPoint(p);
				// A null keeps row positions aligned with point indexes; later passes skip nulls.
				if (point == null || point.IsEmpty() || point.IsHidden())
				{
					points.Add(null);
					continue;
				}
				pen = Painter.CreatePen(point.LineFormat());
				double x = (float)step * p + 1f;
				if (categoryAxis.IsBetweenTicks() || chart.HasBarSeries())
				{
					x += (float)(step / 2d);
				}
				if (!categoryAxis.IsReversed())
				{
					x = bounds.X + x;
				}
				else
				{
					// A reversed category axis mirrors x from the right edge of bounds.
					x = bounds.X + bounds.Width - x;
				}
				double y = baseY;
				double value = point.Value();
				// Pixel offset from the origin; with a log axis the origin, the limits and the point
				// value (converted by the arrange step) are all log10. Example: range 0..100, Height
				// 200, value 25, origin 0 gives 50 pixels.
				double offset = (value - origin) / (maximum - minimum) * bounds.Height;
				ValueSeries errorBars = series.ErrorBars();
				PointF barOrigin = new PointF((float)x, baseY);
				double plus = 0d;
				double minus = 0d;
				float plusLength = 0f;
				float minusLength = 0f;
				// Error-bar amounts come from the passed series even while iterating other series,
				// but they are only recorded for that series.
				if (errorBars != null)
				{
					switch (errorBars.Mode())
					{
					case Layout.Option0:
					{
						double amount = 0d;
						try
						{
							// An index beyond the list gives 0; a conversion failure is logged and
							// the earlier amount is kept.
							amount = (errorBars.PlusValues().Count <= p) ? 0d : Convert.ToDouble(errorBars.PlusValues()[p]);
						}
						catch (Exception ex)
						{
							ErrorLogger.Log(ex);
						}
						plus = amount;
						try
						{
							amount = (errorBars.MinusValues().Count <= p) ? 0d : Convert.ToDouble(errorBars.MinusValues()[p]);
						}
						catch (Exception ex)
						{
							ErrorLogger.Log(ex);
						}
						minus = amount;
						break;
					}
					case Layout.Option1:
						plus = errorBars.Amount();
						minus = plus;
						break;
					case Layout.Option2:
						// The amount is a percentage of the point's magnitude, e.g. Amount 10 and
						// value -50 give 5 each way.
						plus = errorBars.Amount() * Math.Abs(value) / 100d;
						minus = plus;
						break;
					}
					// Error lengths use the same value-to-pixel scale as the point offset.
					plusLength = (float)plus / (float)(maximum - minimum) * bounds.Height;
					minusLength = (float)minus / (float)(maximum - minimum) * bounds.Height;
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
				// Only the given series draws and queues labels; the entry order must match what
				// DrawLabelRows unpacks.
				if (current.Equals(series))
				{
					if (showDropLines)
					{
						Painter.DrawLine(context, (float)x, (float)y, (float)x, baseY, dropLineStyle);
					}
					ParagraphBulletLayout.DrawShapeBullet(context, (float)x, (float)y, point.Marker(), (float)point.Marker().Size());
					object[] entry = new object[4];
					entry[0] = seriesIndex;
					entry[1] = p;
					entry[2] = location;
					entry[3] = categoryAxis;
					labels.Add(entry);
				}
			}
			if (current.Equals(series))
			{
				DrawPathCommands(context, series, points, pen, bounds);
			}
			rows.Add(points);
		}
		// For each category the rows are scanned for the extreme pixel Y values and for the first
		// and last rows' Y; lineX ends as the X of the last non-null point.
		for (int p = 0; p < pointCount; p++)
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
			for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
			{
				ArrayList row = (ArrayList)rows[rowIndex];
				if (row.Count <= p || row[p] == null)
				{
					continue;
				}
				PointF location = (PointF)row[p];
				lineX = location.X;
				// maxY holds the largest pixel Y, the lowest point on screen. With only one
				// visible point hasMin stays false, so no high-low line is drawn.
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
				// hasLast is set only for a row other than row 0, so a single series never gets
				// up/down bars.
				if (rowIndex == 0)
				{
					firstY = location.Y;
					hasFirst = true;
				}
				else if (rowIndex == rows.Count - 1)
				{
					lastY = location.Y;
					hasLast = true;
				}
			}
			// FitsWithin can clamp the coordinates through ref; both x arguments are lineX.
			if (series.ShowHighLowLines() && hasMax && hasMin && FitsWithin(bounds, ref lineX, ref maxY, ref lineX, ref minY))
			{
				Painter.DrawLine(context, lineX, maxY, lineX, minY, highLowStyle);
			}
			if (series.ShowUpDownBars() && hasFirst && hasLast)
			{
				// For example, step 100 and gap width 150 give a bar 40 pixels wide.
				int barWidth = (int)(step / (1f + gapRatio));
				RectangleF bar = default(RectangleF);
				// Pixel Y grows downward, so firstY <= lastY means the first series sits higher on
				// screen, a falling category, and gets the down-bar style.
				if (firstY <= lastY)
				{
					bar.Width = barWidth;
					bar.Height = lastY - firstY;
					bar.X = lineX - bar.Width / 2f;
					bar.Y = firstY;
					DrawLabelBackground(context, downBarStyle, bar);
				}
				else
				{
					bar.Width = barWidth;
					bar.Height = firstY - lastY;
					bar.X = lineX - bar.Width / 2f;
					bar.Y = lastY;
					DrawLabelBackground(context, upBarStyle, bar);
				}
			}
		}
		return labels;
	}

	/// <summary>
	/// Returns false when both endpoints lie beyond the same edge by at least the margin. Otherwise
	/// it clamps each coordinate to at most the margin outside bounds and returns true.
	/// </summary>
	private static bool FitsWithin(Rectangle bounds, ref float x1, ref float y1, ref float x2, ref float y2)
	{
		float margin = LabelMetrics.MarkerPadding * 1.5f;
		if (x1 + margin <= bounds.X && x2 + margin <= bounds.X)
		{
			return false;
		}
		if (x1 - margin >= bounds.Right && x2 - margin >= bounds.Right)
		{
			return false;
		}
		if (y1 + margin <= bounds.Y && y2 + margin <= bounds.Y)
		{
			return false;
		}
		if (y1 - margin >= bounds.Bottom && y2 - margin >= bounds.Bottom)
		{
			return false;
		}
		if (x1 + margin < bounds.X)
		{
			x1 = bounds.X - margin;
		}
		if (x1 - margin > bounds.Right)
		{
			x1 = bounds.Right + margin;
		}
		if (x2 + margin < bounds.X)
		{
			x2 = bounds.X - margin;
		}
		if (x2 - margin > bounds.Right)
		{
			x2 = bounds.Right + margin;
		}
		if (y1 + margin < bounds.Y)
		{
			y1 = bounds.Y - margin;
		}
		if (y1 - margin > bounds.Bottom)
		{
			y1 = bounds.Bottom + margin;
		}
		if (y2 + margin < bounds.Y)
		{
			y2 = bounds.Y - margin;
		}
		if (y2 - margin > bounds.Bottom)
		{
			y2 = bounds.Bottom + margin;
		}
		return true;
	}

	/// <summary>
	/// Each entry is unpacked in the order BuildLabelRows filled it; the font size is the chart
	/// font scaled by ScaleRatio.
	/// </summary>
	internal static void DrawLabelRows(RenderContext5 context, ChartData chart, ArrayList entries)
	{
		for (int i = 0; i < entries.Count; i++)
		{
			object[] entry = (object[])entries[i];
			int seriesIndex = (int)entry[0];
			int pointIndex = (int)entry[1];
			PointF location = (PointF)entry[2];
			AxisRange axis = (AxisRange)entry[3];
			int fontSize = (int)(chart.GetFontSize() * ShapeLayoutHelper.ScaleRatio);
			DrawLabel(context, axis, seriesIndex, pointIndex, location, fontSize);
		}
	}

	/// <summary>
	/// The label is measured first, then offset from its anchor point by the anchor direction and a
	/// gap, and its rounded bounds are stored on the label model before drawing.
	/// </summary>
	internal static void DrawLabel(RenderContext5 context, AxisRange axis, int seriesIndex, int pointIndex, PointF location, int fontSize)
	{
		AxisScaler scaler = axis.Chart().Scaler();
		DataSeries series = scaler.SeriesAt(seriesIndex);
		DataPoint2 point = series.Points().GetPoint(pointIndex);
		ShapeState label = point.Label();
		SizeF size = DataLabelRenderer.MeasureLabel(context, axis, scaler, seriesIndex, pointIndex, fontSize);
		float x = 0f;
		float y = 0f;
		// The base gap is 4, widened by half the marker size truncated when a marker is shown,
		// e.g. size 7 gives 7.
		float gap = 4f;
		if (point.Marker().Kind() != BulletType.None)
		{
			gap += (int)(point.Marker().Size() / 2f);
		}
		switch (label.Alignment())
		{
		case LabelAnchor.Center:
			x = location.X - size.Width / 2f;
			y = location.Y - size.Height / 2f;
			break;
		case LabelAnchor.Top:
			x = location.X - size.Width / 2f;
			y = location.Y - size.Height - gap;
			// Top and Bottom always add LabelSpacing; Left and the right-hand cases add it only
			// when the label is selected.
			y -= DataLabelRenderer.LabelSpacing;
			break;
		case LabelAnchor.Bottom:
			x = location.X - size.Width / 2f;
			y = location.Y + gap;
			y += DataLabelRenderer.LabelSpacing;
			break;
		case LabelAnchor.Left:
			x = location.X - size.Width - gap;
			y = location.Y - size.Height / 2f;
			if (label.IsSelected())
			{
				x -= DataLabelRenderer.LabelSpacing;
			}
			break;
		case LabelAnchor.Right:
		case LabelAnchor.InsideEnd:
		case LabelAnchor.InsideBase:
		// Right, both inside anchors and any unlisted alignment all place the label to the right
		// of the point.
		default:
			x = location.X + gap;
			y = location.Y - size.Height / 2f;
			if (label.IsSelected())
			{
				x += DataLabelRenderer.LabelSpacing;
			}
			break;
		}
		// The position is rounded but the size is taken as the ceiling, so the box is never
		// smaller than the measured text; UpdateLayout runs before Frame is read.
		label.Model().Bounds = new Rectangle(ShapeLayoutHelper.RoundToInt(x), ShapeLayoutHelper.RoundToInt(y), ShapeLayoutHelper.CeilingToInt(size.Width), ShapeLayoutHelper.CeilingToInt(size.Height));
		label.Model().UpdateLayout();
		DataLabelRenderer.DrawLabelText(context, axis, scaler, seriesIndex, pointIndex, label.Model().Frame);
	}
}
