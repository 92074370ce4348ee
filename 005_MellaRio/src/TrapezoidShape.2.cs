/*
 * Builds the slanted four-sided outline for this shape and lays out its text. The outline method
 * turns the first adjustment, read as a fraction of 21600, into a horizontal inset, and falls back
 * to a plain rectangle when that inset is not positive. RenderContent shrinks the shape's
 * rectangle for line width and alignment, then hands it to the shared text drawing routine.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TrapezoidShape : ShapeRenderer3
{
    internal TrapezoidShape(RenderContext2 context, float x, float y, ShapeStyle style)
        : base(context, x, y, style)
    {
    }

    /// <summary>
    /// Only the size of bounds is used; the corners are placed from OriginLeft and OriginTop. For
    /// example, width 200 and adjustment 5400 give an inset of 200 * 5400 / 21600 = 50; with no
    /// adjustment the factor 0.25444445 equals 5496/21600.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float num = 0.0f;
        PointF[] pointFArray = null;
        GraphicsPath graphicsPath = new GraphicsPath();
        if (Shape.ausx.agtn.Count <= 0)
            num = bounds.Width * 0.25444445f;
        else
            num = bounds.Width * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f;
        // A zero or negative inset would give no slant, so the full rectangle is returned instead.
        if (num <= 0f)
        {
            graphicsPath.AddRectangle(bounds);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }
        pointFArray = new PointF[4];
        switch (Shape.ausl)
        {
            // Top edge starts at the inset and bottom edge ends inset from the right, so both
            // edges are width minus inset long, and the figure leans right.
            case 1:
            case 3:
                pointFArray[0] = new PointF(num + OriginLeft, OriginTop);
                pointFArray[1] = new PointF(bounds.Width + OriginLeft, OriginTop);
                pointFArray[2] = new PointF(bounds.Width - num + OriginLeft, bounds.Height + OriginTop);
                pointFArray[3] = new PointF(OriginLeft, bounds.Height + OriginTop);
                break;
            // Mirror of the case above: the top edge ends inset from the right and the bottom edge
            // starts at the inset, leaning the other way.
            case 2:
            case 4:
                pointFArray[0] = new PointF(OriginLeft, OriginTop);
                pointFArray[1] = new PointF(bounds.Width - num + OriginLeft, OriginTop);
                pointFArray[2] = new PointF(bounds.Width + OriginLeft, bounds.Height + OriginTop);
                pointFArray[3] = new PointF(num + OriginLeft, bounds.Height + OriginTop);
                break;
        }
        graphicsPath.AddLine(pointFArray[0], pointFArray[1]);
        graphicsPath.AddLine(pointFArray[1], pointFArray[2]);
        graphicsPath.AddLine(pointFArray[2], pointFArray[3]);
        graphicsPath.AddLine(pointFArray[3], pointFArray[0]);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }

    internal override void RenderContent()
    {
        float num2 = 0f;
        float num3 = 0f;
        Canvas.__n4e07408562bedb8b60ce05c1();
        RectangleF bounds = Shape.autr();
        // Inflating by minus half the line width on each side narrows the box by the full line
        // width; a width of 4 removes 2 from each edge.
        if (!Shape.autt().ayfa())
            bounds.Inflate(-(Shape.autt().ayfh() / 2f), -(Shape.autt().ayfh() / 2f));
        RectangleF rectangleF = Shape.autr();
        // A quarter of the unshrunk width, taken before the line-width shrink, added to the font
        // spacing as extra margin.
        num2 = rectangleF.Width / 4f;
        num3 = DrawingStyles.GetFontSpacing(Shape.autu());
        // Right alignment moves the left edge right without shrinking the width; left alignment
        // (enum value 0) trims the width on the right instead.
        if (Shape.autw() == ShapeKind2.Right || Shape.autw() == ShapeKind2.RightDistributed)
            bounds.X += num3 + num2;
        else if ((int)Shape.autw() == 0 || Shape.autw() == ShapeKind2.LeftDistributed)
            bounds.Width -= num3 + num2;
        // The two offsets from aute() are applied last, after the alignment margins.
        bounds.X += (float)Shape.aute().aenp();
        bounds.Y += (float)Shape.aute().aenr();
        DrawingStyles.DrawTextInRect(Canvas, Shape, bounds, Shape.auti(), Shape.autz(), Shape.autu(), Shape.autv(), Shape.autw(), Shape.autx());
    }
}
