/*
 * Draws a curly-brace outline inside the shape's box. It runs from one tip through an arc, a
 * straight run, two arcs meeting at a middle point, another run and a final arc at the other tip.
 * Arc height and the middle point's depth come from the shape's adjustments scaled against the
 * height, with fixed fallbacks. Shape.ausl picks one of two mirror images, and the fill path and
 * the stroked pieces repeat the same coordinates, so an edit must change both. The smoothing mode
 * is saved, set to antialiasing for the drawing, and put back after RenderContent.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArcBracketShape : ShapeRenderer3
{
    internal ArcBracketShape(RenderContext2 canvas, float left, float top, ShapeStyle shape) : base(canvas, left, top, shape)
    {

    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        int orientation;
        float left;
        float top;
        float width;
        float height;
        SmoothingMode smoothingMode;
        RectangleF rect;
        Brush brush;
        Pen pen;
        float radius;
        float height2;
        GraphicsPath graphicsPath;
        GraphicsPath graphicsPath2;

        left = Left;
        top = Top;
        width = Shape.autr().Width;
        height = Shape.autr().Height;
        smoothingMode = Canvas.__n8527a891e224136950ff32ca();
        Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        rect = new RectangleF(Left, Top, width, height);
        brush = DrawingStyles.CreateRectBrush(Shape.auts(), rect);
        pen = DrawingStyles.CreatePen(Shape.autt());
        // Each curl is a quarter of an ellipse in a box width wide and 2 × radius tall; height2 is
        // the distance from top down to the brace's middle point.
        radius = 0f;
        height2 = 0f;
        if (Shape.ausx.ShapeAdjustments.Count == 2)
        {
            // Adjustment values are on a 21600 scale of the height: height 216 with a stored value
            // 2160 gives radius = 216 × 2160 / 21600 = 21.6.
            radius = height * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.ShapeAdjustments[0]).xzz()) / 21600f;
            height2 = height * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.ShapeAdjustments[1]).xzz()) / 21600f;
        }
        else if (Shape.ausx.ShapeAdjustments.Count == 1)
        {
            // With one adjustment, its yaa() value decides which of the two it sets (327 for
            // radius, 328 for height2); the other keeps its default.
            if (((ShapeAdjustment)Shape.ausx.ShapeAdjustments[0]).yaa() == 327)
            {
                radius = height * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.ShapeAdjustments[0]).xzz()) / 21600f;
            }
            else
            {
                radius = height / 10f;
            }

            if (((ShapeAdjustment)Shape.ausx.ShapeAdjustments[0]).yaa() == 328)
            {
                height2 = height * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.ShapeAdjustments[0]).xzz()) / 21600f;
            }
            else
            {
                height2 = 3f * height / 6f;
            }
        }
        else
        {
            // Defaults: radius is a tenth of the height and height2 half of it (3/6), so height
            // 120 gives radius 12 and a middle point 60 below top.
            radius = height / 10f;
            height2 = 3f * height / 6f;
        }

        // Only orientations 1 to 4 draw anything; any other value skips fill and stroke and leaves
        // just RenderContent.
        orientation = Shape.ausl;
        switch (orientation)
        {
            // Both tips sit at left + width and the middle point at left, giving a '{' shape; the
            // straight runs stay on x = left + width/2.
            case 1:
            case 2:
                if (!Shape.auts().xzt())
                {
                    graphicsPath = new GraphicsPath();
                    graphicsPath.AddArc(left + width / 2f, top, width, 2f * radius, 270f, -90f);
                    graphicsPath.AddLine(left + width / 2f, top + radius, left + width / 2f, top + height2 - radius);
                    // These two arcs meet at (left, top + height2), the first ending and the
                    // second starting there, which keeps the figure continuous.
                    graphicsPath.AddArc(left - width / 2f, top + height2 - 2f * radius, width, 2f * radius, 0f, 90f);
                    graphicsPath.AddArc(left - width / 2f, top + height2, width, 2f * radius, 270f, 90f);
                    graphicsPath.AddLine(left + width / 2f, top + height2 + radius, left + width / 2f, top + height - radius);
                    graphicsPath.AddArc(left + width / 2f, top + height - 2f * radius, width, 2f * radius, 180f, -90f);
                    // CloseFigure joins the bottom tip back to the top tip with a straight edge,
                    // so the fill covers the area between the brace and that edge.
                    graphicsPath.CloseFigure();
                    Canvas.__n5feceb66ffc86f38d952786c(brush, graphicsPath);
                }
                // The outline is stroked piece by piece instead of through the path, so the
                // closing edge added for the fill is never drawn.
                if (!Shape.autt().ayfa())
                {
                    Canvas.__n5feceb66ffc86f38d952786c(pen, left + width / 2f, top, width, 2f * radius, 270f, -90f);
                    Canvas.__n5feceb66ffc86f38d952786c(pen, left - width / 2f, top + height2 - 2f * radius, width, 2f * radius, 0f, 90f);
                    Canvas.__n5feceb66ffc86f38d952786c(pen, left - width / 2f, top + height2, width, 2f * radius, 270f, 90f);
                    Canvas.__n5feceb66ffc86f38d952786c(pen, left + width / 2f, top + height - 2f * radius, width, 2f * radius, 180f, -90f);
                    Canvas.__n6b86b273ff34fce19d6b804e(pen, left + width / 2f, top + radius, left + width / 2f, top + height2 - radius);
                    Canvas.__n6b86b273ff34fce19d6b804e(pen, left + width / 2f, top + height2 + radius, left + width / 2f, top + height - radius);
                }
                break;
            // Mirror of the first case: tips at left and the middle point at left + width, giving
            // a '}' shape.
            case 3:
            case 4:
                if (!Shape.auts().xzt())
                {
                    graphicsPath2 = new GraphicsPath();
                    graphicsPath2.AddArc(left - width / 2f, top, width, 2f * radius, 270f, 90f);
                    graphicsPath2.AddLine(left + width / 2f, top + radius, left + width / 2f, top + height2 - radius);
                    graphicsPath2.AddArc(left + width / 2f, top + height2 - 2f * radius, width, 2f * radius, 180f, -90f);
                    graphicsPath2.AddArc(left + width / 2f, top + height2, width, 2f * radius, 270f, -90f);
                    graphicsPath2.AddLine(left + width / 2f, top + height2 + radius, left + width / 2f, top + height - radius);
                    graphicsPath2.AddArc(left - width / 2f, top + height - 2f * radius, width, 2f * radius, 0f, 90f);
                    graphicsPath2.CloseFigure();
                    Canvas.__n5feceb66ffc86f38d952786c(brush, graphicsPath2);
                }
                if (!Shape.autt().ayfa())
                {
                    Canvas.__n5feceb66ffc86f38d952786c(pen, left - width / 2f, top, width, 2f * radius, 270f, 90f);
                    Canvas.__n5feceb66ffc86f38d952786c(pen, left + width / 2f, top + height2 - 2f * radius, width, 2f * radius, 180f, -90f);
                    Canvas.__n5feceb66ffc86f38d952786c(pen, left + width / 2f, top + height2, width, 2f * radius, 270f, -90f);
                    Canvas.__n5feceb66ffc86f38d952786c(pen, left - width / 2f, top + height - 2f * radius, width, 2f * radius, 0f, 90f);
                    Canvas.__n6b86b273ff34fce19d6b804e(pen, left + width / 2f, top + radius, left + width / 2f, top + height2 - radius);
                    Canvas.__n6b86b273ff34fce19d6b804e(pen, left + width / 2f, top + height2 + radius, left + width / 2f, top + height - radius);
                }
                break;
        }

        RenderContent();
        // RenderContent above still runs with antialiasing; the saved mode is restored only after
        // it.
        Canvas.__n5feceb66ffc86f38d952786c(smoothingMode);
    }
}
