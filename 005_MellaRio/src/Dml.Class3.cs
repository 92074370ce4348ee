/*
 * Draws one data point as a shaded solid. A two-pass loop projects two pairs of corners and raises
 * a copy of each by a scaled depth, giving eight points. Up to three quadrilateral faces built
 * from those points are filled with the point's fill and outlined with its border pen. The first
 * pass uses the start angle and bottom scale, and the second adds the angle step and uses the top
 * scale, so the two ends can differ in size. The sign of the angle step decides which side face is
 * drawn and with which shade argument.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BarChartLayout
{
    private static void DrawScaledColumn(RenderContext3 context, DataPoint point, ChartData2 chart, float baseY, float height, float width, float startAngle, float angleStep, float topScale, float bottomScale)
    {
        FillSpec fill = point.GetFill();
        // Slots 0 to 3 hold projected points, and slots 4 to 7 hold copies moved up by the current
        // depth, so slot n+4 always sits directly above slot n.
        PointF[] corners = new PointF[8];
        float viewAngle = chart.GetView().GetRotation();
        float angle = startAngle;
        // On the first pass offset 3 fills slots 0, 3, 4 and 7, and on the second pass offset 1
        // fills slots 1, 2, 5 and 6.
        int offset = 3;
        float radius = width * bottomScale;
        float depth = height * bottomScale;
        // For example, with height 10 and bottomScale 0.8, center is baseY minus 1, radius is 0.8
        // times width, and depth is 8.
        float center = baseY - height * (1f - bottomScale) / 2f;

        for (int index = 0; index < 2; index++)
        {
            // The side of the view rotation the angle falls on picks projection modes 0 and 3 or 1
            // and 2, and delta is twice the gap either way, so it is never negative.
            if (angle <= viewAngle)
            {
                float delta = 2f * (viewAngle - angle);
                corners[index] = MarkerFactory.ProjectPoint(chart, center, delta, radius, 0);
                corners[index + 4].X = corners[index].X;
                corners[index + 4].Y = corners[index].Y - depth;
                corners[index + offset] = MarkerFactory.ProjectPoint(chart, center, delta, radius, 3);
                corners[index + offset + 4].X = corners[index + offset].X;
                corners[index + offset + 4].Y = corners[index + offset].Y - depth;
            }
            else
            {
                float delta = 2f * (angle - viewAngle);
                corners[index] = MarkerFactory.ProjectPoint(chart, center, delta, radius, 1);
                corners[index + 4].X = corners[index].X;
                corners[index + 4].Y = corners[index].Y - depth;
                corners[index + offset] = MarkerFactory.ProjectPoint(chart, center, delta, radius, 2);
                corners[index + offset + 4].X = corners[index + offset].X;
                corners[index + offset + 4].Y = corners[index + offset].Y - depth;
            }

            // These reassignments make the second pass use the stepped angle and the top scale.
            offset = 1;
            angle += angleStep;
            center = baseY - height * (1f - topScale) / 2f;
            radius = width * topScale;
            depth = height * topScale;
        }

        using (Pen pen = LineDrawer.CreatePen(point.GetBorder()))
        {
            // With a zero step the front and top faces are skipped, leaving only the side face.
            if (angleStep != 0f)
            {
                GraphicsPath frontPath = new GraphicsPath();
                frontPath.AddPolygon(new PointF[] { corners[0], corners[1], corners[5], corners[4] });
                using (Brush frontBrush = BrushFactory.CreateBrush(fill, PathConverter.GetBounds(frontPath)))
                {
                    context.DrawPath(frontBrush, frontPath);
                }

                GraphicsPath topPath = new GraphicsPath();
                topPath.AddPolygon(new PointF[] { corners[4], corners[5], corners[6], corners[7] });
                using (Brush topBrush = BrushFactory.CreateBrush(fill, PathConverter.GetBounds(topPath), 0.6666667f))
                {
                    context.DrawPath(topBrush, topPath);
                }

                // Outlines come after both fills so the top fill cannot paint over the shared
                // front edge.
                context.DrawPath(pen, frontPath);
                context.DrawPath(pen, topPath);
            }

            // A positive step draws the face through the second-pass slots 1, 2, 6 and 5.
            // Otherwise the face through first-pass slots 0, 3, 7 and 4 is drawn, with shade
            // argument 0 for a negative step and 0.5 for zero.
            if (angleStep > 0f)
            {
                GraphicsPath sidePath = new GraphicsPath();
                sidePath.AddPolygon(new PointF[] { corners[1], corners[2], corners[6], corners[5] });
                using (Brush sideBrush = BrushFactory.CreateBrush(fill, PathConverter.GetBounds(sidePath), 0.5f))
                {
                    context.DrawPath(sideBrush, sidePath);
                }
                context.DrawPath(pen, sidePath);
            }
            else if (angleStep < 0f)
            {
                GraphicsPath sidePath = new GraphicsPath();
                sidePath.AddPolygon(new PointF[] { corners[0], corners[3], corners[7], corners[4] });
                using (Brush sideBrush = BrushFactory.CreateBrush(fill, PathConverter.GetBounds(sidePath), 0f))
                {
                    context.DrawPath(sideBrush, sidePath);
                }
                context.DrawPath(pen, sidePath);
            }
            else
            {
                GraphicsPath sidePath = new GraphicsPath();
                sidePath.AddPolygon(new PointF[] { corners[0], corners[3], corners[7], corners[4] });
                using (Brush sideBrush = BrushFactory.CreateBrush(fill, PathConverter.GetBounds(sidePath), 0.5f))
                {
                    context.DrawPath(sideBrush, sidePath);
                }
                context.DrawPath(pen, sidePath);
            }
        }
    }
}
