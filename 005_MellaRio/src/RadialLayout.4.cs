/*
 * Plots one radar-chart series around the centre of a rectangle, draws a marker at each visible
 * point, and then either fills the enclosed polygon or draws lines between the points.
 * ComputeRadialPoints returns one object array per plotted point. DrawPlacedItems later unpacks
 * those arrays in the same order and passes each to MarkerFactory.DrawItem. FillArea is called
 * only for filled radar series.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct RadialLayout
{
    internal static ArrayList ComputeRadialPoints(RenderContext3 context, ChartSeries2 series, Rectangle bounds, int count)
    {
      ChartData2 chartData = series.GetChartData();
      AxisScale categoryAxis;
      AxisScale valueAxis;
      if (series.GetAxisGroup() == Orientation3.Primary)
      {
        categoryAxis = chartData.GetPrimaryCategoryAxis();
        valueAxis = chartData.GetPrimaryValueAxis();
      }
      else
      {
        categoryAxis = chartData.GetSecondaryCategoryAxis();
        valueAxis = chartData.GetSecondaryValueAxis();
      }
      // On logarithmic axes both bounds are converted with MathUtil2.ToLogScale before they are
      // used to scale distances.
      double maxValue = valueAxis.IsLogarithmic() ? MathUtil2.ToLogScale(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
      double minValue = valueAxis.IsLogarithmic() ? MathUtil2.ToLogScale(valueAxis.GetMinimum()) : valueAxis.GetMinimum();

      ArrayList result = new ArrayList();
      double centerX = bounds.X + bounds.Width / 2d;
      double centerY = bounds.Y + bounds.Height / 2d;
      // Width is halved with integer division, so a width of 201 gives a radius of 100 while the
      // centre sits 100.5 from the left edge.
      double radius = bounds.Width / 2;
      // Angles start at π/2, which is straight up, and decrease by this step. Because y is
      // subtracted below, the points run clockwise on screen: with count 4 they fall at top,
      // right, bottom and left.
      double step = 2.0 * Math.PI / count;
      int seriesIndex = series.GetIndex();
      Pen pen = null;
      ArrayList linePoints = new ArrayList();
      ArrayList areaPoints = new ArrayList();
      SeriesCollection2 dataPoints = series.GetDataPoints();
      double angle = Math.PI / 2;

      for (int index = 0; index < count; index++)
      {
        DataPoint point = dataPoints.GetSeries(index);
        // A blank or hidden point adds null to the line list and the centre to the area list, so a
        // filled shape dips to the centre there.
        if (point == null || point.IsBlank() || point.IsHidden())
        {
          linePoints.Add(null);
          areaPoints.Add(new PointF((float) centerX, (float) centerY));
        }
        else
        {
          // A new pen is made for each visible point, so only the last point's line format
          // survives to draw the lines.
          if (pen != null)
            pen.Dispose();
          pen = LineDrawer.CreatePen(point.GetLineFormat());
          // The value's offset from the minimum is scaled to the radius: with min 0, max 10, value
          // 5 and radius 100, the point lies 50 from the centre.
          double distance = radius * Math.Abs(point.GetValue() - minValue) / (maxValue - minValue);
          double x = centerX + distance * Math.Cos(angle);
          double y = centerY - distance * Math.Sin(angle);
          PointF location = new PointF((float) x, (float) y);
          linePoints.Add(location);
          areaPoints.Add(location);
          ColorUtil.DrawMarker(context, (float) x, (float) y, series.GetMarker(), (float) series.GetMarker().GetSize(), false);
          // The element order here must match the casts in DrawPlacedItems.
          result.Add(new object[] { seriesIndex, index, location, categoryAxis, radius });
        }

        // After the last point, the first point's position at π/2 is added again to close the
        // outline.
        if (index == count - 1)
        {
          DataPoint first = dataPoints.GetSeries(0);
          if (first == null || first.IsBlank())
          {
            linePoints.Add(null);
          }
          else
          {
            double distance = radius * Math.Abs(first.GetValue() - minValue) / (maxValue - minValue);
            double x = centerX + distance * Math.Cos(Math.PI / 2);
            double y = centerY - distance * Math.Sin(Math.PI / 2);
            linePoints.Add(new PointF((float) x, (float) y));
          }
        }

        angle -= step;
      }

      if (series.GetChartType() == TokenKind3.FilledRadar)
      {
        FillArea(context, areaPoints, series);
      }
      else
      {
        // Falls back to the series line format when no visible point created a pen.
        if (pen == null)
          pen = LineDrawer.CreatePen(series.GetLineFormat());
        MarkerFactory.DrawSeriesLines(context, series, linePoints, pen, bounds);
      }

      if (pen != null)
        pen.Dispose();
      return result;
    }

    internal static void DrawPlacedItems(RenderContext3 context, ChartData2 chartData, ArrayList items)
    {
      for (int index = 0; index < items.Count; index++)
      {
        object[] item = (object[]) items[index];
        int seriesIndex = (int) item[0];
        int pointIndex = (int) item[1];
        PointF location = (PointF) item[2];
        AxisScale axis = (AxisScale) item[3];
        // The radius is stored as a double and converted here with Convert.ToInt32.
        int radius = Convert.ToInt32(item[4]);
        MarkerFactory.DrawItem(context, axis, seriesIndex, pointIndex, location, radius);
      }
    }

    private static void FillArea(RenderContext3 context, IList points, ChartSeries2 series)
    {
      // Every area entry is a PointF, because hidden points were replaced by the centre.
      PointF[] polygon = new PointF[points.Count];
      for (int index = 0; index < points.Count; index++)
      {
        PointF point = (PointF) points[index];
        polygon[index] = point;
      }

      // The brush is sized to the polygon's bounding rectangle before the polygon is filled and
      // outlined.
      RectangleF area = ListBuilder.GetBounds(polygon);
      Brush brush = BrushFactory.CreateBrush(series.GetFillFormat(), area);
      try
      {
        context.FillPolygon(brush, polygon);
      }
      finally
      {
        if (brush != null)
          brush.Dispose();
      }
      context.DrawPolygon(LineDrawer.CreatePen(series.GetLineFormat()), polygon);
    }
}
