/*
 * Draws a curly-brace outline with Windows Forms drawing types: two vertical strokes joined by
 * quarter arcs, with the ends on one side of the bounds and a pointed middle on the other. Curve
 * size and middle height come from the shape's adjustment values, with defaults when they are
 * absent. The outline is filled as a closed path and stroked as separate arcs and lines, then
 * content is drawn and the canvas smoothing mode is restored.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PillShape : ShapeRenderer3
{
    internal PillShape(RenderContext2 saPara, float num, float num2, ShapeStyle saShape)
        : base(saPara, num, num2, saShape)
    {
    }

    /// <summary>
    /// Uses Left and Top as the origin and the shape's width and height as the bounds. Each quarter
    /// arc sits in a box one width wide and 2*size tall, offset half a width left or right of Left.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c()
    {
        var v = Left;
        var v2 = Top;
        var d = Shape.autr();
        var v5 = d.Width;
        var d2 = Shape.autr();
        var v6 = d2.Height;
        var smoothingMode = Canvas.__n8527a891e224136950ff32ca();
        Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        var rect = new RectangleF(v, v2, v5, v6);
        var brush = DrawingStyles.CreateRectBrush(Shape.auts(), rect);
        var brush2 = DrawingStyles.CreatePen(Shape.autt());
        float size = 0;
        float num3 = 0;

        // Adjustment values are on a 21600 scale of the height; with height 120 and value 1800,
        // 120*1800/21600 gives 10.
        if (Shape.ausx.agtn.Count == 2)
        {
            size = v6 * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f;
            num3 = v6 * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz()) / 21600f;
        }
        else if (Shape.ausx.agtn.Count == 1)
        {
            // With a single adjustment, its yaa() value picks which of the two sizes it sets. The
            // other size keeps its default.
            if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 327)
            {
                size = v6 * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f;
            }
            else
            {
                // Default arc height is a tenth of the height; with height 120, size is 12.
                size = v6 / 10f;
            }

            if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 328)
            {
                num3 = v6 * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f;
            }
            else
            {
                // Default middle position is half the height, 60 for height 120.
                num3 = 3f * v6 / 6f;
            }
        }
        else
        {
            size = v6 / 10f;
            num3 = 3f * v6 / 6f;
        }

        // Cases 1 and 2 put the ends at x = Left and the point at Left + width. Cases 3 and 4
        // mirror this. Any other value draws no outline but still renders content.
        switch (Shape.ausl)
        {
            case 1:
            case 2:
                if (!Shape.auts().xzt())
                {
                    // The path runs top to bottom. CloseFigure then joins the two ends with a
                    // straight edge, so the fill covers the area between that edge and the brace.
                    var graphicsPath = new GraphicsPath();
                    graphicsPath.AddArc(v - v5 / 2f, v2, v5, 2f * size, 270f, 90f);
                    graphicsPath.AddLine(v + v5 / 2f, v2 + size, v + v5 / 2f, v2 + num3 - size);
                    graphicsPath.AddArc(v + v5 / 2f, v2 + num3 - 2f * size, v5, 2f * size, 180f, -90f);
                    graphicsPath.AddArc(v + v5 / 2f, v2 + num3, v5, 2f * size, 270f, -90f);
                    graphicsPath.AddLine(v + v5 / 2f, v2 + num3 + size, v + v5 / 2f, v2 + v6 - size);
                    graphicsPath.AddArc(v - v5 / 2f, v2 + v6 - 2f * size, v5, 2f * size, 0f, 90f);
                    graphicsPath.CloseFigure();
                    Canvas.__n5feceb66ffc86f38d952786c(brush, graphicsPath);
                }

                // The stroke draws only the four arcs and two lines, leaving out the closing edge
                // the fill path uses.
                if (!Shape.autt().ayfa())
                {
                    Canvas.__n5feceb66ffc86f38d952786c(brush2, v - v5 / 2f, v2, v5, 2f * size, 270f, 90f);
                    Canvas.__n5feceb66ffc86f38d952786c(brush2, v + v5 / 2f, v2 + num3 - 2f * size, v5, 2f * size, 180f, -90f);
                    Canvas.__n5feceb66ffc86f38d952786c(brush2, v + v5 / 2f, v2 + num3, v5, 2f * size, 270f, -90f);
                    Canvas.__n5feceb66ffc86f38d952786c(brush2, v - v5 / 2f, v2 + v6 - 2f * size, v5, 2f * size, 0f, 90f);
                    Canvas.__n6b86b273ff34fce19d6b804e(brush2, v + v5 / 2f, v2 + size, v + v5 / 2f, v2 + num3 - size);
                    Canvas.__n6b86b273ff34fce19d6b804e(brush2, v + v5 / 2f, v2 + num3 + size, v + v5 / 2f, v2 + v6 - size);
                }
                break;
            case 3:
            case 4:
                if (!Shape.auts().xzt())
                {
                    var graphicsPath2 = new GraphicsPath();
                    // Starting the arc at 270 and sweeping -90 mirrors the first case, placing the
                    // ends at Left + width and the middle point at Left.
                    graphicsPath2.AddArc(v + v5 / 2f, v2, v5, 2f * size, 270f, -90f);
                    graphicsPath2.AddLine(v + v5 / 2f, v2 + size, v + v5 / 2f, v2 + num3 - size);
                    graphicsPath2.AddArc(v - v5 / 2f, v2 + num3 - 2f * size, v5, 2f * size, 0f, 90f);
                    graphicsPath2.AddArc(v - v5 / 2f, v2 + num3, v5, 2f * size, 270f, 90f);
                    graphicsPath2.AddLine(v + v5 / 2f, v2 + num3 + size, v + v5 / 2f, v2 + v6 - size);
                    graphicsPath2.AddArc(v + v5 / 2f, v2 + v6 - 2f * size, v5, 2f * size, 180f, -90f);
                    graphicsPath2.CloseFigure();
                    Canvas.__n5feceb66ffc86f38d952786c(brush, graphicsPath2);
                }

                if (!Shape.autt().ayfa())
                {
                    Canvas.__n5feceb66ffc86f38d952786c(brush2, v + v5 / 2f, v2, v5, 2f * size, 270f, -90f);
                    Canvas.__n5feceb66ffc86f38d952786c(brush2, v - v5 / 2f, v2 + num3 - 2f * size, v5, 2f * size, 0f, 90f);
                    Canvas.__n5feceb66ffc86f38d952786c(brush2, v - v5 / 2f, v2 + num3, v5, 2f * size, 270f, 90f);
                    Canvas.__n5feceb66ffc86f38d952786c(brush2, v + v5 / 2f, v2 + v6 - 2f * size, v5, 2f * size, 180f, -90f);
                    Canvas.__n6b86b273ff34fce19d6b804e(brush2, v + v5 / 2f, v2 + size, v + v5 / 2f, v2 + num3 - size);
                    Canvas.__n6b86b273ff34fce19d6b804e(brush2, v + v5 / 2f, v2 + num3 + size, v + v5 / 2f, v2 + v6 - size);
                }
                break;
        }

        // Content is drawn after the outline so it sits on top, and smoothing is restored last.
        RenderContent();
        Canvas.__n5feceb66ffc86f38d952786c(smoothingMode);
    }
}
