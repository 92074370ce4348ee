/*
 * Draws one pie series: it sums the absolute point values, fills and outlines each slice, and then
 * places each slice's label and optional leader line. Two angles run side by side. startAngle is
 * in the clockwise, degree-based system that GraphicsPath.AddPie uses, and angle is the same
 * boundary measured counter-clockwise for the trigonometry. The first loop collects every slice
 * path into outline and slicePaths, which the second loop needs to route leader lines.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer
{
    private static void DrawPieSlices(RenderContext context, ChartModel chart, Rectangle bounds, DataSeries series)
    {
        chart.Prepare();
        int seriesIndex = series.GetIndex();
        double total = 0d;
        NodeList points = series.GetPoints();
        for (int index = 0; index < points.Count; index++)
        {
            total += Math.Abs(points.GetItem(index).GetValue());
        }

        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        // Subtracting 90 puts a first-slice angle of 0 at the top of the pie rather than at three
        // o'clock.
        double startAngle = series.GetFirstSliceAngle() - 90f;
        double sweep = 0d;
        double angle = 90f - series.GetFirstSliceAngle();
        GraphicsPath outline = new GraphicsPath();
        ArrayList slicePaths = new ArrayList();
        // Shrinks the radius so an exploded slice still fits in bounds: for a width of 200 and an
        // explosion of 25, the radius is 100 / 1.25 = 80.
        double radius = bounds.Width / 2d / (1f + series.GetExplosion() / 100f);

        for (int sliceIndex = 0; sliceIndex < points.Count; sliceIndex++)
        {
            points.GetDataPoint(sliceIndex).GetLabel();
            sweep = AngleFraction(points.GetItem(sliceIndex).GetValue(), total);
            // This is the slice's middle direction in radians, and the explosion offset is pushed
            // along it.
            double midRadians = (angle - sweep / 2d) * Math.PI / 180d % (2d * Math.PI);
            DataPoint3 point = points.GetDataPoint(sliceIndex);
            double explosion = point.GetExplosion() / 100f;
            double offset = radius * explosion;
            double offsetX = offset * Math.Cos(midRadians);
            double offsetY = offset * Math.Sin(midRadians);
            double sliceCenterX = centerX + offsetX;
            // Y is subtracted because screen y grows downward while the sine assumes y grows
            // upward.
            double sliceCenterY = centerY - offsetY;
            RectangleF sliceBounds = new RectangleF((float)(sliceCenterX - radius), (float)(sliceCenterY - radius), (float)(2d * radius), (float)(2d * radius));
            if (sweep == 0d)
            {
                // A zero-value point still gets a tiny positive sweep, so it still yields a path
                // and a bounding box.
                sweep = 0.001;
            }

            GraphicsPath slicePath = new GraphicsPath();
            slicePath.AddPie(sliceBounds.X, sliceBounds.Y, sliceBounds.Width, sliceBounds.Height, (float)startAngle, (float)sweep);
            RectangleF brushBounds = GetPieOutline(sliceBounds, (float)startAngle, (float)sweep);
            using (Brush brush = BrushFactory.CreateBrush(point.GetFill(), brushBounds))
            {
                context.FillPath(brush, slicePath);
            }

            outline.AddPath(slicePath, false);
            slicePaths.Add(slicePath);
            using (Pen pen = StrokeDrawer.CreatePen(point.GetBorder()))
            {
                context.DrawPath(pen, slicePath);
            }

            // Both angles advance by the same sweep in opposite directions, so they stay on the
            // same slice boundary.
            startAngle += sweep;
            angle -= sweep;
        }

        // Resets to the first slice so the label pass walks the slices in the same order as the
        // drawing pass.
        angle = 90f - series.GetFirstSliceAngle();
        RectangleF outlineBounds = PathConverter.GetBounds(outline);
        for (int labelIndex = 0; labelIndex < points.Count; labelIndex++)
        {
            DataPoint3 point = points.GetDataPoint(labelIndex);
            SliceLabel label = point.GetLabel();
            // When the total is zero, each point gets a nominal share of 0.01.
            double share = total == 0d ? 0.01 : Math.Abs(point.GetValue()) / total;
            sweep = AngleFraction(points.GetItem(labelIndex).GetValue(), total);
            double midAngle = (angle - sweep / 2d) % 360d;
            double radians = midAngle * Math.PI / 180d;
            label.Angle = radians;
            double explosion = point.GetExplosion() / 100f;
            // The anchor lies on the outer edge of the exploded slice, at (1 + explosion) times
            // the radius from the pie center.
            double anchorX = (1d + explosion) * radius * Math.Cos(radians);
            double anchorY = (1d + explosion) * radius * Math.Sin(radians);
            anchorX = centerX + anchorX;
            anchorY = centerY - anchorY;
            RectangleF labelBounds = label.Bounds;
            DrawContent(context, chart, seriesIndex, labelIndex, share, labelBounds, 0d);
            label.AnchorPoint = new PointF((float)anchorX, (float)anchorY);
            float padding = (float)(radius * PaddingFactor);
            if (series.HasLeaderLines())
            {
                LabelPosition position = label.GetPosition();
                // Leader lines are drawn only for BestFit and Automatic label positions.
                if (position == LabelPosition.BestFit || position == LabelPosition.Automatic)
                {
                    DrawConnectorRoute(context, outlineBounds, slicePaths, series.GetLeaderLine(), labelBounds, label.AnchorPoint, padding);
                }
            }

            angle -= sweep;
        }
    }
}
