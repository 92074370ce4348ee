/*
 * Draws a shape built from five outlines: a central band, a left and a right end piece, and a left
 * and a right curl. The constructor first applies a mirror transform to the canvas when the
 * shape's flip mode asks for one, so every later drawing call is flipped. Render asks BuildOutline
 * for each part by index 0 to 4, fills them all, then strokes them all, then draws the base
 * content. Each BuildOutline call first recomputes the shared fields rollHeight and centerOffset
 * from the shape's adjustments, then builds one part's geometry from them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class MirroredPainter : ShapeRenderer6
{
    /// <summary>
    /// Adjustment values are measured against this many units, so value / ShapeUnits is the
    /// fraction of the shape's height or width that the value stands for.
    /// </summary>
    private const float ShapeUnits = 21600f;
    /// <summary>
    /// With no adjustment given, the roll takes 5452 / 21600 of the height; for a height of 100
    /// that is about 25.24.
    /// </summary>
    private const float DefaultRollHeight = 5452f;
    /// <summary>
    /// With no adjustment given, centerOffset is a third of the width scaled by 18753 / 21600; for
    /// a width of 300 that is about 86.82, leaving edge = 150 - 86.82 = 63.18.
    /// </summary>
    private const float DefaultCenterOffset = 18753f;
    /// <summary>
    /// When only one adjustment is present, its property id decides which field it sets; 327 sets
    /// the roll height and 328 sets the center offset.
    /// </summary>
    private const int AdjustValueId = 327;
    private const int Adjust2ValueId = 328;

    /// <summary>
    /// Both fields are overwritten at the start of every BuildOutline call, so their values depend
    /// only on the shape's current adjustments.
    /// </summary>
    private float centerOffset;
    private float rollHeight;

    internal MirroredPainter(RenderContext2 context, float x, float y, ShapeStyle style)
        : base(context, x, y, style)
    {
        // Flip modes 1, 3 and 4 each mirror the canvas inside the shape's bounds; any other value
        // leaves the transform unchanged.
        switch ((int)Shape.FlipMode)
        {
            case 1:
                // Maps y to Height - y, which turns the shape upside down within its own height.
                Canvas.MultiplyTransform(new Matrix(1f, 0f, 0f, -1f, 0f, Shape.GetBounds().Height));
                break;
            case 3:
                // Mirrors both axes, mapping (x, y) to (Width - x, Height - y).
                Canvas.MultiplyTransform(new Matrix(-1f, 0f, 0f, -1f, Shape.GetBounds().Width, Shape.GetBounds().Height));
                break;
            case 4:
                // Maps x to Width - x, which mirrors the shape left to right within its own width.
                Canvas.MultiplyTransform(new Matrix(-1f, 0f, 0f, 1f, Shape.GetBounds().Width, 0f));
                break;
        }
    }

    internal override void Render()
    {
        float left = Shape.GetLeft();
        float top = Shape.GetTop();
        float width = Shape.GetWidth();
        float height = Shape.GetHeight();
        RectangleF bounds = new RectangleF(left, top, width, height);
        GraphicsPath boundsPath = new GraphicsPath();
        boundsPath.AddRectangle(bounds);
        BrushFactory2.CreateBrush(Shape.GetFill(), boundsPath);
        Pen pen = BrushFactory2.CreatePen(Shape.GetLine());

        // The part index selects the outline: 0 is the central band, 1 and 2 are the left and
        // right ends, and 3 and 4 are the left and right curls.
        GraphicsPath body = BuildOutline(left, top, width, height, 0);
        Brush bodyBrush = BrushFactory2.CreateBrush(Shape.GetFill(), body);
        GraphicsPath leftEnd = BuildOutline(left, top, width, height, 1);
        Brush leftEndBrush = BrushFactory2.CreateBrush(Shape.GetFill(), leftEnd);
        GraphicsPath rightEnd = BuildOutline(left, top, width, height, 2);
        Brush rightEndBrush = BrushFactory2.CreateBrush(Shape.GetFill(), rightEnd);
        GraphicsPath leftCurl = BuildOutline(left, top, width, height, 3);
        // The two curl brushes get the extra arguments 0.8f and 0f, which the band and end brushes
        // do not.
        Brush leftCurlBrush = BrushFactory2.CreateBrush(Shape.GetFill(), leftCurl, 0.8f, 0f);
        GraphicsPath rightCurl = BuildOutline(left, top, width, height, 4);
        Brush rightCurlBrush = BrushFactory2.CreateBrush(Shape.GetFill(), rightCurl, 0.8f, 0f);

        // Fills come before strokes so that no fill paints over an outline. Within the fills, the
        // curls are filled last, so they cover any overlap with the end pieces.
        if (!Shape.GetFill().IsEmpty())
        {
            Canvas.FillPath(bodyBrush, body);
            Canvas.FillPath(leftEndBrush, leftEnd);
            Canvas.FillPath(rightEndBrush, rightEnd);
            Canvas.FillPath(leftCurlBrush, leftCurl);
            Canvas.FillPath(rightCurlBrush, rightCurl);
        }

        if (!Shape.GetLine().IsEmpty())
        {
            Canvas.DrawPath(pen, body);
            Canvas.DrawPath(pen, leftEnd);
            Canvas.DrawPath(pen, rightEnd);
            Canvas.DrawPath(pen, leftCurl);
            Canvas.DrawPath(pen, rightCurl);
        }

        // The base content is drawn after the shape, so it sits on top of it.
        base.RenderContent();
    }

    /// <summary>
    /// The adjustment fields are computed from Shape.GetWidth and GetHeight, while the geometry
    /// uses the width and height arguments. Render passes the same values for both.
    /// </summary>
    internal GraphicsPath BuildOutline(float x, float y, float width, float height, int part)
    {
        GraphicsPath path = new GraphicsPath();

        var adjustments = Shape.Adjustments.Items;
        if (adjustments.Count == 2)
        {
            // With two adjustments, the first sets the roll and the second sets the offset,
            // inverted against ShapeUnits. For example, a second value of 10800 gives centerOffset
            // = W/3 * 0.5 = W/6, so edge = W/2 - W/6 = W/3.
            rollHeight = Shape.GetHeight() * Convert.ToSingle(((PathCommand2)adjustments[0]).GetValue()) / ShapeUnits;
            centerOffset = Shape.GetWidth() / 3f * Convert.ToSingle(ShapeUnits - ((PathCommand2)adjustments[1]).GetValue()) / ShapeUnits;
        }
        else if (adjustments.Count == 1)
        {
            PathCommand2 adjustment = (PathCommand2)adjustments[0];
            // A lone adjustment fills only the field its property id names, and the other field
            // falls back to its default.
            if (adjustment.GetPropertyId() == AdjustValueId)
                rollHeight = Shape.GetHeight() * Convert.ToSingle(adjustment.GetValue()) / ShapeUnits;
            else
                rollHeight = Shape.GetHeight() * DefaultRollHeight / ShapeUnits;

            if (adjustment.GetPropertyId() == Adjust2ValueId)
                centerOffset = Shape.GetWidth() / 3f * Convert.ToSingle(ShapeUnits - adjustment.GetValue()) / ShapeUnits;
            else
                centerOffset = Shape.GetWidth() / 3f * DefaultCenterOffset / ShapeUnits;
        }
        else
        {
            rollHeight = Shape.GetHeight() * DefaultRollHeight / ShapeUnits;
            centerOffset = Shape.GetWidth() / 3f * DefaultCenterOffset / ShapeUnits;
        }

        // edge is the inset of the band from each side, and bodyBottom is where the band's lower
        // edge sits. Because curl = height - (height - rollHeight), curl always equals rollHeight.
        float edge = width / 2f - centerOffset;
        float bodyBottom = height - rollHeight;
        float curl = height - bodyBottom;

        if (part == 0)
        {
            // The band's corners are quarter arcs 0.0555 of the width wide and curl / 2 tall. The
            // straight runs are inset by half that arc width, 0.0277 of the width, so that they
            // meet the arcs.
            path.AddArc(x + edge, y + bodyBottom, 0.0555f * width, curl / 2f, 180f, 90f);
            path.AddLine(x + edge + 0.0277f * width, y + bodyBottom, x + width - 0.0277f * width - edge, y + bodyBottom);
            path.AddArc(x + width - 0.0555f * width - edge, y + bodyBottom, 0.0555f * width, curl / 2f, -90f, 90f);
            // The band is built from two figures that are left open. Filling closes each figure,
            // while stroking leaves the joins between them undrawn.
            path.StartFigure();
            path.AddLine(x + width - edge, y + height - 3f * curl / 4f, x + width - edge, y + curl / 4f);
            path.AddArc(x + width - 0.0555f * width - edge, y, 0.0555f * width, curl / 2f, 0f, -90f);
            path.AddLine(x + width - edge - 0.0277f * width, y, x + edge + 0.0277f * width, y);
            path.AddArc(x + edge, y, 0.0555f * width, curl / 2f, 270f, -90f);
            path.AddLine(x + edge, y + curl / 4f, x + edge, y + height - 3f * curl / 4f);
        }
        else if (part == 1)
        {
            // The left end starts on the left edge at height curl, runs in to the band, and goes
            // down and around under it. It then goes back out to the bottom-left corner and cuts a
            // notch at 0.125 of the width, midway down the lower part.
            path.AddLine(x, y + curl, x + edge, y + curl);
            path.AddLine(x + edge, y + curl, x + edge, y + height - 3f * curl / 4f);
            path.AddArc(x + edge, y + bodyBottom, 0.0555f * width, curl / 2f, 180f, -90f);
            path.AddLine(x + edge + 0.0277f * width, y + height - curl / 2f, x + edge + 0.1f * width, y + height - curl / 2f);
            path.AddArc(x + edge + 0.0722f * width, y + bodyBottom + curl / 2f, 0.0555f * width, curl / 2f, 270f, 180f);
            path.AddLine(x, y + height, x + 0.125f * width, y + curl + bodyBottom / 2f);
            path.AddLine(x + 0.125f * width, y + curl + bodyBottom / 2f, x, y + curl);
            path.CloseFigure();
        }
        else if (part == 2)
        {
            // This mirrors part 1 about the vertical center, with its notch at 0.875 of the width.
            path.AddLine(x + width, y + curl, x + width - edge, y + curl);
            path.AddLine(x + width - edge, y + curl, x + width - edge, y + height - 3f * curl / 4f);
            path.AddArc(x + width - 0.0555f * width - edge, y + bodyBottom, 0.0555f * width, curl / 2f, 0f, 90f);
            path.AddArc(x + width - edge - 0.1277f * width, y + bodyBottom + curl / 2f, 0.0555f * width, curl / 2f, 270f, -180f);
            path.AddLine(x + width, y + height, x + 0.875f * width, y + curl + bodyBottom / 2f);
            path.AddLine(x + 0.875f * width, y + curl + bodyBottom / 2f, x + width, y + curl);
            path.CloseFigure();
        }
        else if (part == 3)
        {
            // The left curl is two arcs plus a separate open figure: a vertical line at edge +
            // 0.1277 of the width and a short line back to the band's arc.
            path.AddArc(x + edge, y + bodyBottom, 0.0555f * width, curl / 2f, 270f, -180f);
            path.AddArc(x + edge + 0.0722f * width, y + bodyBottom + curl / 2f, 0.0555f * width, curl / 2f, 270f, 90f);
            path.StartFigure();
            path.AddLine(x + edge + 0.1277f * width, y + height - curl / 4f, x + edge + 0.1277f * width, y + bodyBottom);
            path.AddLine(x + edge + 0.1277f * width, y + bodyBottom, x + edge + 0.0277f * width, y + bodyBottom);
        }
        else
        {
            // This mirrors part 3 for the right side, measuring inward from x + width - edge.
            path.AddArc(x + width - 0.0555f * width - edge, y + bodyBottom, 0.0555f * width, curl / 2f, 270f, 180f);
            path.AddArc(x + width - edge - 0.1277f * width, y + bodyBottom + curl / 2f, 0.0555f * width, curl / 2f, 270f, -90f);
            path.StartFigure();
            path.AddLine(x + width - edge - 0.1277f * width, y + height - curl / 4f, x + width - edge - 0.1277f * width, y + bodyBottom);
            path.AddLine(x + width - edge - 0.1277f * width, y + bodyBottom, x + width - edge - 0.0277f * width, y + bodyBottom);
        }

        return path;
    }
}
