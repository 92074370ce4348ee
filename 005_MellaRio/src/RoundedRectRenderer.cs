/*
 * Builds a rectangle outline whose corners are cut inward by quarter-circle arcs centred on each
 * corner. The frame sits at (float_4, float_5) and takes the width and height of bounds. The cut
 * radius is the first hyperlink.arrayList_0 value times the shorter side, divided by float_2;
 * without that value it is 13% of the height. A radius of zero or less gives a plain rectangle
 * instead.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundedRectRenderer : ShapeBase
{
    //Methods
    internal RoundedRectRenderer(IGraphicsCanvas canvas, float offsetX, float offsetY, DrawingShape shape) : base(canvas, offsetX, offsetY, shape)
    {
    }
    internal override GraphicsPath CreateOutlinePath(RectangleF bounds)
    {
        GraphicsPath graphicsPath_semiRoundRect;
        graphicsPath_semiRoundRect = new GraphicsPath();
        PointF[] pointF_points = new PointF[8];
        float float_minDiameter = 0;
        if (class1065_0.hyperlink != null)
        {
            if (class1065_0.hyperlink.arrayList_0.Count > 0)
            {
                float_minDiameter = System.Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]) / float_2;
            }
            else
            {
                float_minDiameter = bounds.Height * 0.13f;
            }
        }
        else
        {
            float_minDiameter = bounds.Height * 0.13f;
        }
        if (float_minDiameter <= 0)
        {
            // This rectangle uses bounds as passed, including its X and Y, rather than float_4 and
            // float_5.
            graphicsPath_semiRoundRect.AddRectangle(bounds);
            graphicsPath_semiRoundRect.CloseFigure();
            return graphicsPath_semiRoundRect;
        }
        float c_float_diameter = float_minDiameter * 2;
        SizeF size_arc = new SizeF(c_float_diameter, c_float_diameter);
        // bounds is a struct copy, so these changes stay local. Moving it up and left by the
        // radius centres rectangle_arc on the top-left corner. Each later move of the arc box to
        // Right, Bottom or Left centres it on the next corner.
        bounds.X = -float_minDiameter + float_4;
        bounds.Y = -float_minDiameter + float_5;
        RectangleF rectangle_arc = new RectangleF(bounds.Location, size_arc);
        pointF_points[0] = new PointF(float_minDiameter + float_4, 0 + float_5);
        pointF_points[1] = new PointF(bounds.Width - float_minDiameter + float_4, float_5);
        pointF_points[2] = new PointF(bounds.Width + float_4, float_minDiameter + float_5);
        pointF_points[3] = new PointF(bounds.Width + float_4, bounds.Height - float_minDiameter + float_5);
        pointF_points[4] = new PointF(bounds.Width - float_minDiameter + float_4, bounds.Height + float_5);
        pointF_points[5] = new PointF(float_minDiameter + float_4, bounds.Height + float_5);
        pointF_points[6] = new PointF(float_4, bounds.Height - float_minDiameter + float_5);
        pointF_points[7] = new PointF(float_4, float_minDiameter + float_5);

        // Example: width 100, height 60, default radius 7.8. The first arc runs from (0, 7.8) to
        // (7.8, 0) around corner (0, 0), both relative to float_4 and float_5.
        graphicsPath_semiRoundRect.AddLine(pointF_points[6], pointF_points[7]);
        graphicsPath_semiRoundRect.AddArc(rectangle_arc, 90, -90);
        graphicsPath_semiRoundRect.AddLine(pointF_points[0], pointF_points[1]);

        rectangle_arc.X = bounds.Right;
        graphicsPath_semiRoundRect.AddArc(rectangle_arc, 180, -90);

        graphicsPath_semiRoundRect.AddLine(pointF_points[2], pointF_points[3]);

        rectangle_arc.Y = bounds.Bottom;
        graphicsPath_semiRoundRect.AddArc(rectangle_arc, 270, -90);

        graphicsPath_semiRoundRect.AddLine(pointF_points[4], pointF_points[5]);

        rectangle_arc.X = bounds.Left;
        graphicsPath_semiRoundRect.AddArc(rectangle_arc, 360, -90);

        graphicsPath_semiRoundRect.AddLine(pointF_points[6], pointF_points[7]);


        return graphicsPath_semiRoundRect;
    }
}
