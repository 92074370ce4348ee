/*
 * Draws a banner as five separate GraphicsPaths rather than one outline. The parts are a central
 * band with rounded corners, a notched tail on each side, and a small fold piece joining each tail
 * to the band. DrawFrame reads the shape's bounds, fill and line, then asks CreateTabPath for each
 * part by index. It fills every part, strokes every part, then renders the text. CreateTabPath
 * recomputes the shared fields ribbonHeight and centerHalfWidth from the shape on every call
 * before building the requested part.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundedTabBorder : ShapeBase
{
    /// <summary>
    /// Half the band's width: shape.Width()/2 scaled by the second adjust value. Overwritten by
    /// every CreateTabPath call.
    /// </summary>
    private float centerHalfWidth;
    /// <summary>
    /// Height of the lower strip: shape.Height() scaled by the first adjust value. Also overwritten
    /// by every call.
    /// </summary>
    private float ribbonHeight;

    internal RoundedTabBorder(IGraphicsCanvas canvas, float x, float y, DrawingShape shape) : base(canvas, x, y, shape)
    {
    }

    internal override void DrawFrame()
    {
        float left = shape.Left();
        float top = shape.Top();
        float width = shape.Width();
        float height = shape.Height();
        RectangleF bounds = new RectangleF(left, top, width, height);
        GraphicsPath boundsPath = new GraphicsPath();
        boundsPath.AddRectangle(bounds);
        // One brush, built against the full bounds rectangle, is shared by all five parts, so each
        // part is filled relative to the same rectangle.
        Brush brush = GraphicsHelper.CreatePathFillBrush(shape.TextBody(), boundsPath);
        Pen pen = GraphicsHelper.CreateLinePen(shape.Outline());

        GraphicsPath band = CreateTabPath(left, top, width, height, 0);
        GraphicsPath leftTail = CreateTabPath(left, top, width, height, 1);
        GraphicsPath rightTail = CreateTabPath(left, top, width, height, 2);
        GraphicsPath leftFold = CreateTabPath(left, top, width, height, 3);
        GraphicsPath rightFold = CreateTabPath(left, top, width, height, 4);

        // All fills happen before any stroke, so no later fill covers an outline. Text is rendered
        // last, above both.
        if (!shape.TextBody().IsNoFill())
        {
            canvas.FillPath(brush, band);
            canvas.FillPath(brush, leftTail);
            canvas.FillPath(brush, rightTail);
            canvas.FillPath(brush, leftFold);
            canvas.FillPath(brush, rightFold);
        }
        if (!shape.Outline().IsNoLine())
        {
            canvas.DrawPathSimple(pen, band);
            canvas.DrawPathSimple(pen, leftTail);
            canvas.DrawPathSimple(pen, rightTail);
            canvas.DrawPathSimple(pen, leftFold);
            canvas.DrawPathSimple(pen, rightFold);
        }
        base.RenderText();
    }

    /// <summary>
    /// part 0 is the band, 1 the left tail, 2 the right tail and 3 the left fold; any other value
    /// gives the right fold. The fields come from shape.Width()/Height(), while the geometry uses
    /// the width and height arguments.
    /// </summary>
    internal GraphicsPath CreateTabPath(float x, float y, float width, float height, int part)
    {
        GraphicsPath path = new GraphicsPath();

        float heightAdjust = 16667f;
        float centerAdjust = 50000f;
        // The second value is read only when a first one exists. With no values, the defaults
        // 16667 and 50000 over adjustScale apply.
        if (shape.hyperlink != null && shape.hyperlink.adjustValues.Count > 0)
        {
            heightAdjust = Convert.ToSingle(shape.hyperlink.adjustValues[0]);
            if (shape.hyperlink.adjustValues.Count > 1)
            {
                centerAdjust = Convert.ToSingle(shape.hyperlink.adjustValues[1]);
            }
        }
        ribbonHeight = shape.Height() * heightAdjust / adjustScale;
        centerHalfWidth = shape.Width() / 2f * centerAdjust / adjustScale;

        // side is the distance from the left edge to the band's left side. For example, width 300
        // with centerAdjust half of adjustScale gives centerHalfWidth 75 and side 75.
        float side = width / 2f - centerHalfWidth;
        float bandTop = height - ribbonHeight;
        // tabHeight equals ribbonHeight whenever height matches shape.Height(), as it does from
        // DrawFrame.
        float tabHeight = height - bandTop;

        if (part == 0)
        {
            // Corner arcs use ellipses 0.0555·width wide and tabHeight/2 tall, so their radii are
            // about 0.0277·width and tabHeight/4. The straight lines start and stop at those
            // offsets to meet the arc ends. This first figure traces the rounded edge at bandTop.
            path.AddArc(x + side, y + bandTop, 0.0555f * width, tabHeight / 2f, 180f, 90f);
            path.AddLine(x + side + 0.0277f * width, y + bandTop, x + width - 0.0277f * width - side, y + bandTop);
            path.AddArc(x + width - 0.0555f * width - side, y + bandTop, 0.0555f * width, tabHeight / 2f, -90f, 90f);
            // StartFigure keeps the outer outline apart from the lower edge. Here height -
            // 3·tabHeight/4 equals bandTop + tabHeight/4, where the lower arcs end.
            path.StartFigure();
            path.AddLine(x + width - side, y + height - 3f * tabHeight / 4f, x + width - side, y + tabHeight / 4f);
            path.AddArc(x + width - 0.0555f * width - side, y, 0.0555f * width, tabHeight / 2f, 0f, -90f);
            path.AddLine(x + width - side - 0.0277f * width, y, x + side + 0.0277f * width, y);
            path.AddArc(x + side, y, 0.0555f * width, tabHeight / 2f, 270f, -90f);
            path.AddLine(x + side, y + tabHeight / 4f, x + side, y + height - 3f * tabHeight / 4f);
        }
        else if (part == 1)
        {
            // The tail runs from y + tabHeight down to the bottom edge, with a V cut at 12.5% of
            // the width whose tip sits at y + tabHeight + bandTop/2.
            path.AddLine(x, y + tabHeight, x + side, y + tabHeight);
            path.AddLine(x + side, y + tabHeight, x + side, y + height - 3f * tabHeight / 4f);
            path.AddArc(x + side, y + bandTop, 0.0555f * width, tabHeight / 2f, 180f, -90f);
            // 0.0722 + 0.0277 ≈ 0.1, so this line ends at the top of the next arc's ellipse. That
            // arc sweeps 180° down to y + height, where the tail's bottom edge continues.
            path.AddLine(x + side + 0.0277f * width, y + height - tabHeight / 2f, x + side + 0.1f * width, y + height - tabHeight / 2f);
            path.AddArc(x + side + 0.0722f * width, y + bandTop + tabHeight / 2f, 0.0555f * width, tabHeight / 2f, 270f, 180f);
            path.AddLine(x, y + height, x + 0.125f * width, y + tabHeight + bandTop / 2f);
            path.AddLine(x + 0.125f * width, y + tabHeight + bandTop / 2f, x, y + tabHeight);
            path.CloseFigure();
        }
        else if (part == 2)
        {
            // Mirror of the left tail: 0.875 = 1 - 0.125 and 0.1277 ≈ 0.1 + 0.0277 place the cut
            // and the curl the same distance from the right edge.
            path.AddLine(x + width, y + tabHeight, x + width - side, y + tabHeight);
            path.AddLine(x + width - side, y + tabHeight, x + width - side, y + height - 3f * tabHeight / 4f);
            path.AddArc(x + width - 0.0555f * width - side, y + bandTop, 0.0555f * width, tabHeight / 2f, 0f, 90f);
            path.AddArc(x + width - side - 0.1277f * width, y + bandTop + tabHeight / 2f, 0.0555f * width, tabHeight / 2f, 270f, -180f);
            path.AddLine(x + width, y + height, x + 0.875f * width, y + tabHeight + bandTop / 2f);
            path.AddLine(x + 0.875f * width, y + tabHeight + bandTop / 2f, x + width, y + tabHeight);
            path.CloseFigure();
        }
        else if (part == 3)
        {
            // Two arcs curl from the band's lower corner into the strip. A separate figure then
            // draws the fold's vertical edge at side + 0.1277·width, the right side of the second
            // arc's ellipse, up to bandTop and back toward the corner.
            path.AddArc(x + side, y + bandTop, 0.0555f * width, tabHeight / 2f, 270f, -180f);
            path.AddArc(x + side + 0.0722f * width, y + bandTop + tabHeight / 2f, 0.0555f * width, tabHeight / 2f, 270f, 90f);
            path.StartFigure();
            path.AddLine(x + side + 0.1277f * width, y + height - tabHeight / 4f, x + side + 0.1277f * width, y + bandTop);
            path.AddLine(x + side + 0.1277f * width, y + bandTop, x + side + 0.0277f * width, y + bandTop);
        }
        else
        {
            // Mirror of part 3 measured from the right edge. This branch also catches every part
            // value outside 0 to 3.
            path.AddArc(x + width - 0.0555f * width - side, y + bandTop, 0.0555f * width, tabHeight / 2f, 270f, 180f);
            path.AddArc(x + width - side - 0.1277f * width, y + bandTop + tabHeight / 2f, 0.0555f * width, tabHeight / 2f, 270f, -90f);
            path.StartFigure();
            path.AddLine(x + width - side - 0.1277f * width, y + height - tabHeight / 4f, x + width - side - 0.1277f * width, y + bandTop);
            path.AddLine(x + width - side - 0.1277f * width, y + bandTop, x + width - side - 0.0277f * width, y + bandTop);
        }
        return path;
    }
}
