/*
 * Draws one series of a radar chart. Each data point sits on its own spoke around the center of
 * the bounds, at a distance proportional to its value within the chosen value axis, and a bullet
 * glyph is drawn there. The points are then filled as a polygon or stroked as an outline path.
 * Label records are returned so that DrawStoredItems can place the labels in a later pass.
 */
using System;
using System.Collections;
using System.Drawing;

internal struct RadialLayout2
{
    internal static ArrayList BuildRadialSegments(RenderContext context, ChartSeries2 series, Rectangle bounds, int count)
    {
        ChartModel2 data = series.Presentation();
        ArrowType2 mode = series.Mode();

        AxisRange labelAxis;
        AxisRange valueRange;
        // Secondary mode takes both axes from the secondary pair, and any other mode uses the
        // primary pair.
        if (mode == ArrowType2.Secondary)
        {
            labelAxis = data.SecondaryLabelAxis();
            valueRange = data.SecondaryValueAxis();
        }
        else
        {
            labelAxis = data.PrimaryLabelAxis();
            valueRange = data.PrimaryValueAxis();
        }

        // On a logarithmic axis the range ends are converted to log10 before scaling.
        double maxValue = valueRange.IsLogarithmic()
            ? GeometryHelper.ComputeLog10(valueRange.MaxValue)
            : valueRange.MaxValue;
        double minValue = valueRange.IsLogarithmic()
            ? GeometryHelper.ComputeLog10(valueRange.MinValue)
            : valueRange.MinValue;

        ArrayList labels = new ArrayList();
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        // The radius comes from the width alone, using integer division, so a width of 301 gives
        // 150.
        double radius = bounds.Width / 2;
        // The full circle is split evenly, so 5 points give spokes 72 degrees apart.
        double step = 6.283185307179586 / count;
        int seriesIndex = series.IndexInParent();
        Pen pen = StrokeDrawing.CreatePen(series.Trigger());
        ArrayList outline = new ArrayList();
        ArrayList polygon = new ArrayList();
        DataSeries points = series.Values2();
        // The first spoke points straight up at pi/2. The angle then decreases by step, and y is
        // subtracted, so the spokes run clockwise on screen: with 4 points they go up, right,
        // down, left.
        double angle = 1.5707963267948966;

        for (int index = 0; index < count; index++)
        {
            DataPoint point = points.GetPoint(index);
            // A missing, empty or hidden point adds null to break the outline, but a center vertex
            // to the polygon, so the fill still has count vertices.
            if (point == null || point.IsEmpty() || point.IsHidden())
            {
                outline.Add(null);
                polygon.Add(new PointF((float)centerX, (float)centerY));
            }
            else
            {
                // Each visible point replaces the pen, so the outline uses the line style of the
                // last visible point, or the series pen if no point is visible.
                pen = StrokeDrawing.CreatePen(point.LineStyle());
                double delta = Math.Abs(point.Value() - minValue);
                // For example, with min 0, max 100, value 50 and radius 150, the distance is
                // 150*50/100 = 75.
                double distance = radius * delta / (maxValue - minValue);
                double x = centerX + distance * Math.Cos(angle);
                double y = centerY - distance * Math.Sin(angle);
                PointF location = new PointF((float)x, (float)y);
                outline.Add(location);
                polygon.Add(location);
                ParagraphLayout.DrawBulletGlyph(context, (float)x, (float)y, series.Sound(), (float)series.Sound().Size());
                // The positions in this record are read back by position in DrawStoredItems.
                object[] label = new object[5];
                label[0] = seriesIndex;
                label[1] = index;
                label[2] = location;
                label[3] = labelAxis;
                label[4] = radius;
                labels.Add(label);
            }

            // After the last point, the first point is added again at pi/2 to close the outline.
            // This copy goes to the outline only, not the polygon.
            if (index == count - 1)
            {
                DataPoint first = points.GetPoint(0);
                if (first == null || first.IsEmpty())
                {
                    outline.Add(null);
                }
                else
                {
                    double delta = Math.Abs(first.Value() - minValue);
                    double distance = radius * delta / (maxValue - minValue);
                    double x = centerX + distance * Math.Cos(1.5707963267948966);
                    double y = centerY - distance * Math.Sin(1.5707963267948966);
                    outline.Add(new PointF((float)x, (float)y));
                }
            }

            angle -= step;
        }

        if (series.TargetKind() == SymbolSet.RadarFilled)
        {
            FillArea(context, polygon, series);
        }
        else
        {
            LabelLayout3.RenderPathSegments(context, series, outline, pen, bounds);
        }
        return labels;
    }

    internal static void DrawStoredItems(RenderContext context, ChartModel2 data, ArrayList items)
    {
        for (int index = 0; index < items.Count; index++)
        {
            object[] entry = (object[])items[index];
            int seriesIndex = (int)entry[0];
            int pointIndex = (int)entry[1];
            PointF location = (PointF)entry[2];
            AxisRange axis = (AxisRange)entry[3];
            // The radius is stored as a double, and Convert.ToInt32 rounds it to the nearest
            // integer.
            int radius = Convert.ToInt32(entry[4]);
            LabelLayout3.PlaceLabel(context, axis, seriesIndex, pointIndex, location, radius);
        }
    }

    private static void FillArea(RenderContext context, IList points, ChartSeries2 series)
    {
        // Entries are unboxed from the list; the polygon list never receives null.
        PointF[] array = new PointF[points.Count];
        for (int index = 0; index < points.Count; index++)
        {
            PointF point = (PointF)points[index];
            array[index] = point;
        }
        // The vertex bounding box sizes the brush. The filled shape is then edged with the series
        // pen.
        RectangleF area = Bounds3.GetBounds(array);
        Brush brush = BrushFactory.Create(series.Bounds(), area);
        context.FillPolygon(brush, array);
        context.DrawPolygon(StrokeDrawing.CreatePen(series.Trigger()), array);
    }
}
