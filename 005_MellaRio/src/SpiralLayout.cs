/// <summary>
/// Lays out count data values on a radial chart centred in bounds. There is one point per equal
/// angular step, starting straight up and moving clockwise on screen. Each point's distance from
/// the centre is the value's offset from one scale-axis value, as a fraction of the span between
/// two scale-axis values, times half the width. BuildSpiralLayout either fills those points as a
/// polygon or passes the closed point list to ArcGeometry.ᜁ. It returns label entries that
/// RenderLabels later unpacks in the same field order.
/// </summary>
internal struct SpiralLayout
{
    internal static System.Collections.ArrayList BuildSpiralLayout(RenderContext2 context, ChartData chart, System.Drawing.Rectangle bounds, int count)
    {
        DataSeriesSource source = chart.ᜯ();
        AxisKind2 axisKind = chart.ᝁ();
        sprᤵ scaleAxis;
        sprᤵ labelAxis;
        // Which pair of axes supplies the labels and the scale depends on the chart's axis kind.
        if (axisKind == AxisKind2.None2)
        {
            labelAxis = source.rbs();
            scaleAxis = source.rbv();
        }
        else
        {
            labelAxis = source.rbt();
            scaleAxis = source.ᜦ();
        }

        System.Collections.ArrayList labels = new System.Collections.ArrayList();
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        // Integer division, so a width of 201 gives a radius of 100; the height does not affect
        // the radius.
        double radius = bounds.Width / 2;
        // The full circle, 2π, split evenly; with count 4 the angles are π/2, 0, -π/2 and -π,
        // giving top, right, bottom and left.
        double step = 6.283185307179586 / count;
        int seriesIndex = chart.oys();
        System.Collections.ArrayList points = new System.Collections.ArrayList();
        System.Collections.ArrayList polygon = new System.Collections.ArrayList();
        sprἤ values = chart.ᜏ();
        double angle = 1.5707963267948966;
        for (int index = 0; index < count; index++)
        {
            DataPoint dataPoint = values.ᜁ(index);
            // A missing value leaves a null gap in points but puts the centre into polygon, so
            // polygon always holds exactly count corners.
            if (dataPoint == null)
            {
                points.Add(null);
                polygon.Add(new System.Drawing.PointF((float)centerX, (float)centerY));
            }
            else
            {
                double distance = System.Math.Abs(dataPoint.__nf49f21b85715087a7275ff65() - scaleAxis.__n9ba8e90e2376b82eff7294a5());
                // Example: with a radius of 100, a value 5 above the lower scale value and a scale
                // span of 10, the length is 50, so at angle π/2 the point sits 50 pixels above the
                // centre.
                double length = radius * distance / (scaleAxis.__n353581f5e56762bc03effb33() - scaleAxis.__n9ba8e90e2376b82eff7294a5());
                double pointX = centerX + length * System.Math.Cos(angle);
                double pointY = centerY - length * System.Math.Sin(angle);
                System.Drawing.PointF point = new System.Drawing.PointF((float)pointX, (float)pointY);
                points.Add(point);
                polygon.Add(point);
                chart.oyj().ᜀ((float)pointX, (float)pointY, (float)chart.oyj().ᜅ());
                // Each label sits on the same ray, 1.2 times as far from the centre as its point.
                double labelX = centerX + length * 1.2 * System.Math.Cos(angle);
                double labelY = centerY - length * 1.2 * System.Math.Sin(angle);
                labels.Add(new object[] { seriesIndex, index, new System.Drawing.PointF((float)labelX, (float)labelY), labelAxis, radius });
            }

            // Repeats the first value at π/2 after the last one, so points ends where it began and
            // holds count + 1 entries.
            if (index == count - 1)
            {
                DataPoint first = values.ᜁ(0);
                if (first == null)
                {
                    points.Add(null);
                }
                else
                {
                    double firstDistance = System.Math.Abs(first.__nf49f21b85715087a7275ff65() - scaleAxis.__n9ba8e90e2376b82eff7294a5());
                    double firstLength = radius * firstDistance / (scaleAxis.__n353581f5e56762bc03effb33() - scaleAxis.__n9ba8e90e2376b82eff7294a5());
                    double firstX = centerX + firstLength * System.Math.Cos(1.5707963267948966);
                    double firstY = centerY - firstLength * System.Math.Sin(1.5707963267948966);
                    points.Add(new System.Drawing.PointF((float)firstX, (float)firstY));
                }
            }

            angle -= step;
        }

        // A single entry is not enough to draw, so ArcGeometry.ᜁ is skipped unless points has at
        // least two entries.
        if (chart.oyq() == TokenKind.ᜅ)
        {
            FillPolygon(context, polygon, chart);
        }
        else if (points.Count > 1)
        {
            ArcGeometry.ᜁ(context, chart, points, bounds);
        }
        return labels;
    }

    internal static void RenderLabels(RenderContext2 context, DataSeriesSource source, System.Collections.ArrayList labels)
    {
        int index;
        for (index = 0; index < labels.Count; index++)
        {
            object[] entry = (object[])labels[index];
            int seriesIndex = (int)entry[0];
            int pointIndex = (int)entry[1];
            System.Drawing.PointF position = (System.Drawing.PointF)entry[2];
            sprᤵ axis = (sprᤵ)entry[3];
            // The radius was stored as a whole-valued double, so this conversion loses nothing.
            int radius = System.Convert.ToInt32(entry[4]);
            ArcGeometry.ᜀ(context, axis, seriesIndex, pointIndex, position, radius);
        }
    }

    /// <summary>
    /// Entries are cast straight to PointF, so this relies on polygon never holding null; the same
    /// path is then handed to two chart members in turn.
    /// </summary>
    private static void FillPolygon(RenderContext2 context, System.Collections.IList points, ChartData chart)
    {
        System.Drawing.PointF[] corners = new System.Drawing.PointF[points.Count];
        int index;
        for (index = 0; index < points.Count; index++)
        {
            System.Drawing.PointF point = (System.Drawing.PointF)points[index];
            corners[index] = point;
        }

        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        path.AddPolygon(corners);
        chart.ᜎ().ᜀ(path);
        chart.ᜫ().ᜀ(path);
    }
}
