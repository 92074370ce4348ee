/*
 * Lays out one radar-chart series around the centre of the given bounds and draws its markers. It
 * then either fills the resulting polygon or draws its outline. LayoutPoints returns one label
 * record for each visible point. DrawSegments later unpacks those records in the same five-slot
 * order and draws the category labels.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct RadialLayout
{
	internal static ArrayList LayoutPoints(RenderContext context, DataSeries series, Rectangle bounds, int count)
	{
		ChartModel chart = series.GetChart();
		ValueAxis categoryAxis;
		ValueAxis valueAxis;
		if (series.GetAxisGroup() == AxisKind.Primary)
		{
			categoryAxis = chart.GetPrimaryCategoryAxis();
			valueAxis = chart.GetPrimaryValueAxis();
		}
		else
		{
			categoryAxis = chart.GetSecondaryCategoryAxis();
			valueAxis = chart.GetSecondaryValueAxis();
		}

		// On a log-scale axis only the range ends are converted, so min and max are in log10
		// units.
		double max = valueAxis.IsLogScale ? MathUtil.Log10(valueAxis.MaxValue) : valueAxis.MaxValue;
		double min = valueAxis.IsLogScale ? MathUtil.Log10(valueAxis.MinValue) : valueAxis.MinValue;

		ArrayList labels = new ArrayList();
		double centerX = bounds.X + bounds.Width / 2d;
		double centerY = bounds.Y + bounds.Height / 2d;
		// Integer division, unlike the centre: a width of 101 gives a radius of 50.
		double radius = bounds.Width / 2;
		// Points go clockwise on screen from the top, because the angle decreases and y is
		// subtracted. For example, count 4 gives step π/2 and the points sit at top, right, bottom
		// and left.
		double step = 2 * Math.PI / count;
		int seriesIndex = series.GetIndex();
		Pen pen = null;
		ArrayList linePoints = new ArrayList();
		ArrayList areaPoints = new ArrayList();
		NodeList points = series.GetPoints();
		double angle = Math.PI / 2;

		for (int index = 0; index < count; index++)
		{
			DataPoint3 point = points.GetItem(index);
			// A missing or hidden point breaks the line with null, but it pulls the filled polygon
			// in to the centre.
			if (point == null || point.IsEmpty || point.IsHidden())
			{
				linePoints.Add(null);
				areaPoints.Add(new PointF((float)centerX, (float)centerY));
			}
			else
			{
				// Only the pen of the last visible point survives the loop for the outline.
				if (pen != null)
					pen.Dispose();
				pen = StrokeDrawer.CreatePen(point.GetBorder());
				// The distance is proportional to the value's place in the axis range. With min 0,
				// max 100, value 50 and radius 50, this gives 25.
				double distance = radius * Math.Abs(point.Value - min) / (max - min);
				double x = centerX + distance * Math.Cos(angle);
				double y = centerY - distance * Math.Sin(angle);
				PointF location = new PointF((float)x, (float)y);
				linePoints.Add(location);
				areaPoints.Add(location);
				BackgroundPainter.DrawMarker(context, (float)x, (float)y, series.GetMarker(), (float)series.GetMarker().Size, false);
				// Record layout: series index, point index, location, category axis, radius.
				labels.Add(new object[] { seriesIndex, index, location, categoryAxis, radius });
			}

			// After the last point, the first point is repeated at the top angle so the outline
			// closes.
			if (index == count - 1)
			{
				DataPoint3 first = points.GetItem(0);
				if (first == null || first.IsEmpty)
				{
					linePoints.Add(null);
				}
				else
				{
					double distance = radius * Math.Abs(first.Value - min) / (max - min);
					double x = centerX + distance * Math.Cos(Math.PI / 2);
					double y = centerY - distance * Math.Sin(Math.PI / 2);
					linePoints.Add(new PointF((float)x, (float)y));
				}
			}

			angle -= step;
		}

		if (series.GetChartType() == ElementKind2.RadarFilled)
		{
			FillArea(context, areaPoints, series);
		}
		else
		{
			// If no visible point supplied a pen, the series border is used.
			if (pen == null)
				pen = StrokeDrawer.CreatePen(series.GetBorder());
			LabelLayoutHelper.DrawSegments(context, series, linePoints, pen, bounds);
		}

		if (pen != null)
			pen.Dispose();
		return labels;
	}

	internal static void DrawSegments(RenderContext context, ChartModel chart, ArrayList labels)
	{
		for (int index = 0; index < labels.Count; index++)
		{
			object[] label = (object[])labels[index];
			int seriesIndex = (int)label[0];
			int pointIndex = (int)label[1];
			PointF location = (PointF)label[2];
			ValueAxis axis = (ValueAxis)label[3];
			// The double radius is rounded to the nearest integer here.
			int radius = Convert.ToInt32(label[4]);
			LabelLayoutHelper.DrawCategoryLabel(context, axis, seriesIndex, pointIndex, location, radius);
		}
	}

	private static void FillArea(RenderContext context, IList points, DataSeries series)
	{
		// Each entry must be a PointF; areaPoints never holds null.
		PointF[] polygon = new PointF[points.Count];
		for (int index = 0; index < points.Count; index++)
		{
			PointF point = (PointF)points[index];
			polygon[index] = point;
		}

		RectangleF area = RowBuilder.GetBounds(polygon);
		Brush brush = BrushFactory.CreateBrush(series.GetFill(), area);
		try
		{
			context.FillPolygon(brush, polygon);
		}
		finally
		{
			if (brush != null)
				((IDisposable)brush).Dispose();
		}
		context.DrawPolygon(StrokeDrawer.CreatePen(series.GetBorder()), polygon);
	}
}
