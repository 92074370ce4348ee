/*
 * Places one series' points on a radar chart, draws them, and returns a record per drawn point for
 * a later pass. ComputeRadarPoints maps each value to a distance from the centre of bounds along
 * its spoke. It builds a line list, with null gaps and a closing copy of the first point, and an
 * area list in which missing points sit at the centre. It then draws the series line through
 * ChartLayout2.DrawSeriesLine or, for ChartKind.const_59, fills the polygon with FillRadarArea.
 * Each drawn point also yields an object[5] record that DrawPlotEntries later unpacks for
 * ChartLayout2.smethod_21.
 */
using System;
using System.Collections;
using System.Drawing;

internal struct RadarPlotter
{
    /// <summary>
    /// pointCount sets both the number of spokes, spaced 2π/pointCount apart, and how many entries
    /// are read from the series' point collection by index.
    /// </summary>
    internal static ArrayList ComputeRadarPoints(IGraphicsCanvas canvas, ChartSeries2 series, Rectangle bounds, int pointCount)
    {
        ChartModel chart = series.method_2();
        AccessLevel level = series.method_22();
        Axis categoryAxis;
        Axis valueAxis;
        // AccessLevel.Value0 selects the chart.method_1/method_9 axis pair; any other level
        // selects method_2/method_10.
        if (level == AccessLevel.Value0)
        {
            categoryAxis = chart.method_1();
            valueAxis = chart.method_9();
        }
        else
        {
            categoryAxis = chart.method_2();
            valueAxis = chart.method_10();
        }
        double maxValue;
        // When the value axis flag is set, both limits pass through ChartHelpers.Log10Value before
        // distances are scaled between them.
        if (valueAxis.__n18dc4d5e261718c95125c1b2())
        {
            maxValue = ChartHelpers.Log10Value(valueAxis.__nd3d27c4a5258b3c1648283f7());
        }
        else
        {
            maxValue = valueAxis.__nd3d27c4a5258b3c1648283f7();
        }
        double minValue;
        if (valueAxis.__n18dc4d5e261718c95125c1b2())
        {
            minValue = ChartHelpers.Log10Value(valueAxis.__n56e1a10eef361a7de3ba7295());
        }
        else
        {
            minValue = valueAxis.__n56e1a10eef361a7de3ba7295();
        }
        int count = chart.method_7().Count;
        ArrayList entries = new ArrayList();
        double centerX = (double)bounds.X + (double)bounds.Width / 2.0;
        double centerY = (double)bounds.Y + (double)bounds.Height / 2.0;
        // The radius comes from half the width alone, using integer division, so an odd width of
        // 101 gives 50.
        double radius = bounds.Width / 2;
        double angleStep = Math.PI * 2.0 / (double)pointCount;
        int seriesIndex = series.method_30();
        Pen pen = null;
        ArrayList linePoints = new ArrayList();
        ArrayList areaPoints = new ArrayList();
        PointCollection points = series.method_11();
        // π/2 points straight up, and subtracting angleStep each pass moves clockwise on screen.
        // With 4 points the spokes are up, right, down and left in that order.
        double angle = 1.5707963267948966;
        for (int i = 0; i < pointCount; i++)
        {
            DataPoint2 point = points.method_1(i);
            // A point is plotted only when it exists and both imethod_2 and method_13 are false;
            // otherwise the else branch keeps the list positions aligned with i.
            if (point != null && !point.imethod_2() && !point.method_13())
            {
                // Each plotted point replaces the pen and disposes the previous one, so the pen
                // left after the loop belongs to the last plotted point.
                if (pen != null)
                {
                    pen.Dispose();
                }
                pen = LineRenderer.smethod_5(point.method_5());
                double value = (double)Math.Abs(point.__na85700f27edee9e1be1fc1c1() - minValue);
                // Example: min 0, max 100, value 50 and radius 80 give a distance of 40 along the
                // spoke.
                double distance = radius * value / (maxValue - minValue);
                double x = centerX + distance * Math.Cos(angle);
                // Subtracting the sine term moves the point upward on screen, where y grows
                // downward.
                double y = centerY - distance * Math.Sin(angle);
                PointF pointF = new PointF((float)x, (float)y);
                linePoints.Add(pointF);
                areaPoints.Add(pointF);
                LineDrawer.smethod_8(canvas, (float)x, (float)y, series.method_9(), series.method_9().__n6648c30e96b6009b6d393b84(), false);
                // Record layout read back by DrawPlotEntries: series index, point index, screen
                // position, category axis, radius.
                object[] entry = new object[5];
                entry[0] = seriesIndex;
                entry[1] = i;
                entry[2] = pointF;
                entry[3] = categoryAxis;
                entry[4] = radius;
                entries.Add(entry);
            }
            else
            {
                // A null in the line list leaves a gap in the drawn line, while the area list
                // keeps a vertex at the centre so the polygon stays closed.
                linePoints.Add(null);
                areaPoints.Add(new PointF((float)centerX, (float)centerY));
            }
            // After the last spoke the first point is recomputed at π/2 and appended to the line
            // list only, so the line returns to its start; the area polygon is closed by the
            // polygon fill itself.
            if (i == pointCount - 1)
            {
                point = points.method_1(0);
                if (point != null && !point.imethod_2())
                {
                    double firstValue = (double)Math.Abs(point.__na85700f27edee9e1be1fc1c1() - minValue);
                    double firstDistance = radius * firstValue / (maxValue - minValue);
                    double firstX = centerX + firstDistance * Math.Cos(1.5707963267948966);
                    double firstY = centerY - firstDistance * Math.Sin(1.5707963267948966);
                    PointF item = new PointF((float)firstX, (float)firstY);
                    linePoints.Add(item);
                }
                else
                {
                    linePoints.Add(null);
                }
            }
            angle -= angleStep;
        }
        if (series.method_24() != ChartKind.const_59)
        {
            // When no point was plotted, no pen exists yet, so the series' own line settings from
            // method_7 are used.
            if (pen == null)
            {
                pen = LineRenderer.smethod_5(series.method_7());
            }
            ChartLayout2.DrawSeriesLine(canvas, series, linePoints, pen, bounds);
        }
        else
        {
            RadarPlotter.FillRadarArea(canvas, areaPoints, series);
        }
        if (pen != null)
        {
            pen.Dispose();
        }
        return entries;
    }
    /// <summary>
    /// Unpacks each record built by ComputeRadarPoints in list order and passes its fields to
    /// ChartLayout2.smethod_21.
    /// </summary>
    internal static void DrawPlotEntries(IGraphicsCanvas canvas, ChartModel chart, ArrayList entries)
    {
        for (int i = 0; i < entries.Count; i++)
        {
            object[] entry = (object[])entries[i];
            int seriesIndex = (int)entry[0];
            int pointIndex = (int)entry[1];
            PointF location = (PointF)entry[2];
            Axis axis = (Axis)entry[3];
            // entry[4] holds a boxed double, so a direct (int) unboxing cast would throw
            // InvalidCastException; Convert.ToInt32 converts it instead.
            int radius = Convert.ToInt32(entry[4]);
            ChartLayout2.smethod_21(canvas, axis, seriesIndex, pointIndex, location, radius);
        }
    }
    /// <summary>
    /// The points are copied into an array so their bounding rectangle, from
    /// BoundsCalculator.smethod_7, can size the fill brush. The fill is drawn first and the outline
    /// with the series.method_7 pen second, so the outline stays on top.
    /// </summary>
    private static void FillRadarArea(IGraphicsCanvas canvas, IList points, ChartSeries2 series)
    {
        PointF[] array = new PointF[points.Count];
        for (int i = 0; i < points.Count; i++)
        {
            PointF item = (PointF)points[i];
            array[i] = item;
        }
        RectangleF rectangleF = BoundsCalculator.smethod_7(array);
        Brush brush = BrushFactory2.smethod_1(series.method_8(), rectangleF);
        canvas.FillPolygonF(brush, array);
        brush.Dispose();
        Pen pen = LineRenderer.smethod_5(series.method_7());
        canvas.DrawPolygonF(pen, array);
        pen.Dispose();
    }
}
