/*
 * Lays out one series as a radar polygon inside a bounding rectangle and draws it. BuildArcPoints
 * walks the series' data points and puts each on its own evenly spaced spoke, whose length scales
 * with the point's value. It builds an outline for line drawing and a polygon for filling, paints
 * one of them, and returns one label record per point. DrawArcSegments takes that returned list
 * and hands each record to ArcPainter.apkz.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal struct ArcGeometry
{
    internal static ArrayList BuildArcPoints(RenderContext context, Series2 series, Rectangle bounds, int pointCount)
    {
        PlotArea2 plotArea;
        AxisKind axisKind;
        Canvas2 categoryAxis;
        Canvas2 valueAxis;
        ArrayList labels;
        double centerX;
        double centerY;
        double radius;
        double step;
        int seriesIndex;
        ArrayList outline;
        ArrayList polygon;
        DataPointList dataPoints;
        double angle;
        plotArea = series.agwj();
        axisKind = series.agxa();
        // A series on the secondary axis reads both axes from the alternate pair of plot area
        // getters, and any other axis kind uses the primary pair.
        if (axisKind != AxisKind.Secondary)
        {
            categoryAxis = plotArea.alec();
            valueAxis = plotArea.alej();
        }
        else
        {
            categoryAxis = plotArea.__n3fdba35f04dc8c462986c992();
            valueAxis = plotArea.alei();
        }
        labels = new ArrayList();
        centerX = bounds.X + bounds.Width / 2d;
        centerY = bounds.Y + bounds.Height / 2d;
        radius = bounds.Width / 2;
        // With pointCount 4 the step is a quarter turn, so the points land at 90, 0, -90 and -180
        // degrees, which is top, right, bottom and left. Because y is subtracted, falling angles
        // run clockwise on screen.
        step = 6.283185307179586 / pointCount;
        seriesIndex = series.agxc();
        outline = new ArrayList();
        polygon = new ArrayList();
        dataPoints = series.agwr();
        angle = 1.5707963267948966;
        for (int index = 0; index < pointCount; index++)
        {
            DataPoint2 dataPoint = dataPoints.hiz(index);
            if (dataPoint == null)
            {
                // A missing value leaves a null gap in the outline but puts the centre into the
                // polygon, so FillPolygon never has to unbox a null.
                outline.Add(null);
                polygon.Add(new PointF((float)centerX, (float)centerY));
            }
            else
            {
                double offset = Math.Abs(dataPoint.__n8527a891e224136950ff32ca() - valueAxis.__nf5ca38f748a1d6eaf726b8a4());
                // Radius 100, a value 50 from the first axis bound and an axis span of 200 give a
                // distance of 25, so on the first spoke the point sits 25 above the centre.
                double distance = radius * offset / (valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4());
                double x = centerX + distance * Math.Cos(angle);
                double y = centerY - distance * Math.Sin(angle);
                PointF point = new PointF((float)x, (float)y);
                outline.Add(point);
                polygon.Add(point);
                series.agwp().aewc((float)x, (float)y, (float)series.agwp().__nd4735e3a265e16eee03f5971());
                // Labels sit on the same spoke at 1.2 times the point's distance. The record order
                // matches the order DrawArcSegments unpacks.
                double labelX = centerX + distance * 1.2 * Math.Cos(angle);
                double labelY = centerY - distance * 1.2 * Math.Sin(angle);
                object[] value = new object[5] { seriesIndex, index, new PointF((float)labelX, (float)labelY), categoryAxis, radius };
                labels.Add(value);
            }
            // On the last pass the first point is appended again at the starting angle, which
            // closes the outline. AddPolygon closes the filled shape by itself.
            if (index == pointCount - 1)
            {
                DataPoint2 firstPoint = dataPoints.hiz(0);
                if (firstPoint == null)
                {
                    outline.Add(null);
                }
                else
                {
                    double offset = Math.Abs(firstPoint.__n8527a891e224136950ff32ca() - valueAxis.__nf5ca38f748a1d6eaf726b8a4());
                    double distance = radius * offset / (valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4());
                    double x = centerX + distance * Math.Cos(1.5707963267948966);
                    double y = centerY - distance * Math.Sin(1.5707963267948966);
                    outline.Add(new PointF((float)x, (float)y));
                }
            }
            angle -= step;
        }
        // Filled series paint only the polygon. Other series draw the outline, and only when it
        // has two or more entries.
        if (series.__n4a44dc15364204a80fe80e90() == TokenKind.RadarFilled)
        {
            FillPolygon(context, polygon, series);
        }
        else if (outline.Count > 1)
        {
            ArcPainter.apky(context, series, outline, bounds);
        }
        return labels;
    }

    internal static void DrawArcSegments(RenderContext context, PlotArea2 plotArea, ArrayList labels)
    {
        for (int i = 0; i < labels.Count; i++)
        {
            object[] array = (object[])labels[i];
            int seriesIndex = (int)array[0];
            int pointIndex = (int)array[1];
            PointF point = (PointF)array[2];
            Canvas2 sr = (Canvas2)array[3];
            // Convert.ToInt32 rounds halves to even, so a stored radius of 100.5 becomes 100 and
            // 101.5 becomes 102.
            int radius = Convert.ToInt32(array[4]);
            ArcPainter.apkz(context, sr, seriesIndex, pointIndex, point, radius);
        }
    }

    private static void FillPolygon(RenderContext context, IList points, Series2 series)
    {
        PointF[] array = new PointF[points.Count];
        int num = 0;
        while (num < points.Count)
        {
            PointF pointF = (PointF)points[num];
            array[num] = pointF;
            num++;
        }
        GraphicsPath sr = new GraphicsPath();
        sr.AddPolygon(array);
        series.agwo().__n5feceb66ffc86f38d952786c(sr);
        series.agwn().__n5feceb66ffc86f38d952786c(sr);
    }
}
