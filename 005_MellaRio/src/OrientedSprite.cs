/*
 * Draws a callout as a filled rectangle, a bent leader line and a full-height vertical bar, then
 * places text inside the rectangle. The constructor sets a mirroring transform on Painter
 * according to AppState.flipH. Paint and PaintOutline each work out the same three leader points,
 * from the adjustment list or from fixed fractions of the shape size, and from them an offset that
 * moves the whole drawing. Paint fills and strokes, then calls PaintOutline, so text is drawn
 * after the lines. The offset logic in both methods must stay identical so the text box lands on
 * the filled rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Drawing.Printing;

/// <summary>
/// Callout shape with a two-segment leader line and an accent bar.
/// </summary>
internal class OrientedSprite : ShapeBase
{
    internal OrientedSprite(RenderContext3 context, float x, float y, ShapeStyle style)
        : base(context, x, y, style)
    {
        // Each flip case replaces Painter's transform with a matrix that mirrors the drawing area
        // and translates it back into view, so the area's corners swap rather than move
        // off-screen.
        switch (AppState.flipH)
        {
            case PPTFlipTypeValues.HV:
                // Both axes are negated and shifted by the area size: with a 200x100 area, point
                // (30,10) maps to (170,90).
                Matrix t2 = new Matrix(-1, 0, 0, -1, AppState.GetArea().Width, AppState.GetArea().Height);
                Painter.ResetTransform(t2);
                break;
            case PPTFlipTypeValues.V:
                Matrix leftCoordinatedFlipM = new Matrix(1, 0, 0, -1, 0, AppState.GetArea().Height);
                Painter.ResetTransform(leftCoordinatedFlipM);
                break;
            case PPTFlipTypeValues.H:
                Matrix m2 = new Matrix(-1, 0, 0, 1, AppState.GetArea().Width, 0);
                Painter.ResetTransform(m2);
                break;
            case PPTFlipTypeValues.None:
                break;
            default:
                break;
        }
    }

    internal override void Paint()
    {
        GraphicsPath gp = new GraphicsPath();
        float left = AppState.GetLeft(), top = AppState.GetTop(),
              width = AppState.GetWidth(), height = AppState.GetHeight();
        float x3, y3, x1, y1, x2, y2;
        // Indexes up to 5 are read below, so fewer than six entries falls back to the default
        // fractions.
        if (AppState.Adjustments != null && AppState.Adjustments.Values.Count > 5)
        {
            // Adjustment values are in 1/100000 of the shape size, so 18750 on a height of 100
            // gives 18.75. Indexes pair up as y1=0, x1=1, y2=2, x2=3, y3=4, x3=5. The list holds at
            // least six entries here.
            x3 = Convert.ToSingle(AppState.Adjustments.Values[5]) / 100000f * AppState.GetWidth();
            y3 = Convert.ToSingle(AppState.Adjustments.Values[4]) / 100000f * AppState.GetHeight();
            x1 = Convert.ToSingle(AppState.Adjustments.Values[1]) / 100000f * AppState.GetWidth();
            y1 = Convert.ToSingle(AppState.Adjustments.Values[0]) / 100000f * AppState.GetHeight();
            x2 = Convert.ToSingle(AppState.Adjustments.Values[3]) / 100000f * AppState.GetWidth();
            y2 = Convert.ToSingle(AppState.Adjustments.Values[2]) / 100000f * AppState.GetHeight();
        }
        else
        {
            // For a 120x80 shape these give x3 about -56, y3 90, x1 about -10, y1 15, x2 about -20
            // and y2 15, all relative to the shape's top-left.
            x3 = -0.46667f * AppState.GetWidth();
            y3 = 1.125f * AppState.GetHeight();
            x1 = -0.08333f * AppState.GetWidth();
            y1 = 0.1875f * AppState.GetHeight();
            x2 = -0.16667f * AppState.GetWidth();
            y2 = 0.1875f * AppState.GetHeight();
        }

        // Extent of the three leader points in shape-local coordinates, used to find how far they
        // stick out past each edge.
        float minX = Math.Min(x2, Math.Min(x3, x1));
        float maxX = Math.Max(x2, Math.Max(x3, x1));
        float minY = Math.Min(y2, Math.Min(y3, y1));
        float maxY = Math.Max(y2, Math.Max(y3, y1));

        float offsetX = 0f, overflowX = 0f, offsetY = 0f, overflowY = 0f;
        // With the default example, minX about -56 gives offsetX about 56, moving the rectangle
        // and lines right; minY 15 leaves offsetY 0, while maxY 90 against height 80 gives
        // overflowY 10.
        if (minX < 0f)
        {
            offsetX = -minX;
        }
        if (minY < 0f)
        {
            offsetY = -minY;
        }
        if (maxX > width)
        {
            overflowX = maxX - width;
        }
        if (maxY > height)
        {
            overflowY = maxY - height;
        }
        // Points are mirrored across the shape width, so the leader now sticks out on the right,
        // and the shift switches to the overflow amount; in the example x3 becomes about 176 and
        // offsetX becomes 0, because maxX was negative.
        if (AppState.IsFlippedH())
        {
            x3 = -x3 + width;
            x1 = -x1 + width;
            x2 = -x2 + width;
            offsetX = overflowX;
        }
        if (AppState.IsFlippedV())
        {
            y3 = -y3 + height;
            y1 = -y1 + height;
            y2 = -y2 + height;
            offsetY = overflowY;
        }

        //1. fill
        RectangleF bounds = new RectangleF(left + offsetX, top + offsetY, width, height);
        GraphicsPath brushPath = new GraphicsPath();
        brushPath.AddRectangle(bounds);
        Brush bh = DrawingHelper.CreatePathBrush(AppState.GetFill(), brushPath);
        Pen p = DrawingHelper.CreatePen(AppState.GetLine());
        if (!AppState.GetFill().IsEmpty())
        {
            gp.AddRectangle(bounds);
            Painter.FillPath(bh, gp);
        }

        //2. draw
        Painter.DrawLine(p, left + x3 + offsetX, top + y3 + offsetY, left + x2 + offsetX, top + y2 + offsetY);
        Painter.DrawLine(p, left + x2 + offsetX, top + y2 + offsetY, left + x1 + offsetX, top + y1 + offsetY);
        // The bar sits at x1 and spans the full shape height, ignoring y1.
        Painter.DrawLine(p, left + x1 + offsetX, top + offsetY, left + x1 + offsetX, top + height + offsetY);
        PaintOutline();
    }

    /// <summary>
    /// Repeats Paint's point and offset calculation but without mirroring the points, since only
    /// the offsets are needed to position the text box.
    /// </summary>
    internal override void PaintOutline()
    {
        float left = AppState.GetLeft(), top = AppState.GetTop(),
              width = AppState.GetWidth(), height = AppState.GetHeight();
        float x3, y3, x1, y1, x2, y2;
        if (AppState.Adjustments != null && AppState.Adjustments.Values.Count > 5)
        {
            x3 = Convert.ToSingle(AppState.Adjustments.Values[5]) / 100000f * AppState.GetWidth();
            y3 = Convert.ToSingle(AppState.Adjustments.Values[4]) / 100000f * AppState.GetHeight();
            x1 = Convert.ToSingle(AppState.Adjustments.Values[1]) / 100000f * AppState.GetWidth();
            y1 = Convert.ToSingle(AppState.Adjustments.Values[0]) / 100000f * AppState.GetHeight();
            x2 = Convert.ToSingle(AppState.Adjustments.Values[3]) / 100000f * AppState.GetWidth();
            y2 = Convert.ToSingle(AppState.Adjustments.Values[2]) / 100000f * AppState.GetHeight();
        }
        else
        {
            x3 = -0.46667f * AppState.GetWidth();
            y3 = 1.125f * AppState.GetHeight();
            x1 = -0.08333f * AppState.GetWidth();
            y1 = 0.1875f * AppState.GetHeight();
            x2 = -0.16667f * AppState.GetWidth();
            y2 = 0.1875f * AppState.GetHeight();
        }

        float minX = Math.Min(x2, Math.Min(x3, x1));
        float maxX = Math.Max(x2, Math.Max(x3, x1));
        float minY = Math.Min(y2, Math.Min(y3, y1));
        float maxY = Math.Max(y2, Math.Max(y3, y1));

        float offsetX = 0f, overflowX = 0f, offsetY = 0f, overflowY = 0f;
        if (minX < 0f)
        {
            offsetX = -minX;
        }
        if (minY < 0f)
        {
            offsetY = -minY;
        }
        if (maxX > width)
        {
            overflowX = maxX - width;
        }
        if (maxY > height)
        {
            overflowY = maxY - height;
        }
        if (AppState.IsFlippedH())
        {
            offsetX = overflowX;
        }
        if (AppState.IsFlippedV())
        {
            offsetY = overflowY;
        }

        RectangleF textArea = new RectangleF(left + offsetX, top + offsetY, width, height);
        if (!AppState.GetLine().IsEmpty())
        {
            // Shrinks each side by half the line width, e.g. a 4-unit line trims 2 from every
            // edge, keeping text clear of the stroke.
            textArea.Inflate(-(AppState.GetLine().GetWidth() / 2f), -(AppState.GetLine().GetWidth() / 2f));
        }

        float margin = DrawingHelper.GetFontMargin(AppState.GetFont());
        // The margin moves the left edge in for left or near alignment and the right edge in for
        // right or far alignment; other alignments get no margin.
        if (AppState.GetHorizontalAlignment() == AnchorMode.Left || AppState.GetHorizontalAlignment() == AnchorMode.Near)
        {
            textArea.X += margin;
        }
        else if (AppState.GetHorizontalAlignment() == AnchorMode.Right || AppState.GetHorizontalAlignment() == AnchorMode.Far)
        {
            textArea.Width -= margin;
        }

        float shiftX = 0f, shiftY = 0f;
        // The text shift is applied only when the shape belongs to a group whose type is None;
        // otherwise both shifts stay zero.
        if (AppState.Group != null && AppState.Group.GetGroupType() == GroupType.None)
        {
            ShapeBase.GetTextOffset(AppState, out shiftX, out shiftY);
        }
        textArea.X -= shiftX;
        textArea.Y -= shiftY;
        DrawingHelper.DrawTextWithFormat(Painter, AppState, textArea, AppState.GetText(), AppState.GetTextFormat(),
            AppState.GetFont(), AppState.GetFontColor(), AppState.GetHorizontalAlignment(), AppState.GetVerticalAlignment());
    }
}
