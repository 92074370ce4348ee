/*
 * Draws a framed, scroll-like figure as five separate path segments instead of one outline. The
 * segment geometry depends on the shape's orientation and on a curl size taken from the first
 * adjust value. DrawFilledOutline fills every segment with one brush, strokes every segment with
 * one pen and then draws the caption. CreateSegmentPath builds the segment for a given part index,
 * 0 to 4, for orientations 1 to 4.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FramedRectangleShape : ShapeBase
{
    internal FramedRectangleShape(IGraphicsCanvas graphicsCanvas, float originX, float originY, DrawingShape drawingShape) : base(graphicsCanvas, originX, originY, drawingShape)
    {
    }

    /// <summary>
    /// This method replaces the base fill-and-stroke step, because the figure is made of several
    /// overlapping paths rather than one closed outline.
    /// </summary>
    internal override void DrawFilledOutline()
    {
        float x = shape.Left();
        float y = shape.Top();
        float width = shape.Width();
        float height = shape.Height();

        RectangleF rect = new RectangleF(x, y, width, height);
        GraphicsPath path = new GraphicsPath();
        // The full bounding rectangle is passed to the brush factory, so all five segments share
        // the same fill area and a gradient runs across the whole figure instead of restarting in
        // each piece.
        path.AddRectangle(rect);
        Brush brush = GraphicsHelper.CreatePathFillBrush(shape.TextBody(), path);
        Pen pen = GraphicsHelper.CreateLinePen(shape.Outline());

        // The five segments are built in full before anything is painted, so every fill lands
        // before any stroke and no later fill covers an earlier outline.
        GraphicsPath path1 = CreateSegmentPath(x, y, width, height, 0);
        GraphicsPath path2 = CreateSegmentPath(x, y, width, height, 1);
        GraphicsPath path3 = CreateSegmentPath(x, y, width, height, 2);
        GraphicsPath path4 = CreateSegmentPath(x, y, width, height, 3);
        GraphicsPath path5 = CreateSegmentPath(x, y, width, height, 4);

        // Fills depend only on TextBody() and strokes only on Outline(), so either can be switched
        // off on its own. Parts 3 and 4, passed as path4 then path3, are filled in that order,
        // while the strokes go strictly from part 0 to part 4.
        if (!shape.TextBody().IsNone())
        {
            canvas.FillPath(brush, path1);
            canvas.FillPath(brush, path2);
            canvas.FillPath(brush, path4);
            canvas.FillPath(brush, path3);
            canvas.FillPath(brush, path5);
        }
        if (!shape.Outline().IsNone())
        {
            canvas.DrawPathSimple(pen, path1);
            canvas.DrawPathSimple(pen, path2);
            canvas.DrawPathSimple(pen, path3);
            canvas.DrawPathSimple(pen, path4);
            canvas.DrawPathSimple(pen, path5);
        }

        // The caption is drawn after the frame, so text sits on top of the fill and strokes.
        DrawCaption();
    }

    /// <summary>
    /// Builds the path for one part of the frame: part 0 is the main body outline, parts 1 to 3 are
    /// detail strokes and curls, and any other value falls to part 4, the small closed curl. An
    /// orientation outside 1 to 4 matches no case and returns an empty path.
    /// </summary>
    private GraphicsPath CreateSegmentPath(float left, float top, float width, float height, int part)
    {
        GraphicsPath path = new GraphicsPath();
        // The curl size is the first adjust value, or the default 13630, times the shorter side of
        // the shape, divided by adjustDivisor. It reads the shape's own size, which in
        // DrawFilledOutline matches the width and height passed in.
        float scrollSize = 0f;
        if (shape.hyperlink != null)
        {
            if (shape.hyperlink.adjustValues.Count > 0)
                scrollSize = Convert.ToSingle(shape.hyperlink.adjustValues[0]) * (shape.Width() > shape.Height() ? shape.Height() : shape.Width()) / adjustDivisor;
            else
                scrollSize = 13630f * (shape.Width() > shape.Height() ? shape.Height() : shape.Width()) / adjustDivisor;
        }
        else
            scrollSize = 13630f * (shape.Width() > shape.Height() ? shape.Height() : shape.Width()) / adjustDivisor;

        float size = scrollSize;
        // The four orientations are mirrors of one another. Case 2 flips case 1 top to bottom,
        // case 3 flips case 2 left to right and case 4 flips case 1 left to right, so any change
        // to one case has to be repeated in the others.
        switch (shape.orientation)
        {
            // Orientation 1 puts the rolled end at the top right and the left-hand roll below it.
            // Arcs follow GDI+ rules: angles are in degrees clockwise from the positive X axis,
            // and a negative sweep runs counterclockwise.
            case 1:
                if (part == 0)
                {
                    path.AddArc(left + width - size, top, size, size, 0f, 90f);
                    path.AddLine(left + width - size / 2f, top + size, left + size / 2f, top + size);
                    path.AddArc(left, top + size, size, size, 270f, -180f);
                    path.AddLine(left + size / 2f, top + 2f * size, left + size / 2f, top + 1.5f * size);
                    path.AddArc(left + 0.5f * size, top + 1.25f * size, size / 2f, size / 2f, 180f, 180f);
                    path.AddLine(left + size, top + height - size, left + width - size / 2f, top + height - size);
                    path.AddArc(left + width - size, top + height - 2f * size, size, size, 90f, -90f);
                    path.AddLine(left + width, top + height - 1.5f * size, left + width, top + size / 2f);
                }
                else if (part == 1)
                {
                    path.AddArc(left + width - size, top + 0.25f * size, size / 2f, size / 2f, 180f, -180f);
                    // StartFigure keeps the following lines from being joined to the arc's end
                    // point, so the half-circle and the small square-cornered outline stay
                    // separate.
                    path.StartFigure();
                    path.AddLine(left + width - size / 2f, top + size / 2f, left + width - size / 2f, top + size);
                    path.AddLine(left + width - size / 2f, top + size, left + width - size, top + size);
                    path.AddLine(left + width - size, top + size, left + width - size, top + size / 2f);
                }
                else if (part == 2)
                {
                    // Part 2 is the curl at the top right: a small half arc, then a 270° sweep of
                    // the full-size circle, then a separate straight tail.
                    path.AddArc(left + width - size, top + 0.25f * size, size / 2f, size / 2f, 0f, 180f);
                    path.AddArc(left + width - size, top, size, size, 180f, 270f);
                    path.StartFigure();
                    path.AddLine(left + width - size / 2f, top + size, left + width - size / 2f, top + size / 2f);
                }
                else if (part == 3)
                {
                    // Part 3 is the left vertical roll: a straight edge down, a semicircle at the
                    // bottom and a straight edge back up. A separate figure then adds the top
                    // half-circle.
                    path.AddLine(left + size, top + 1.5f * size, left + size, top + height - size / 2f);
                    path.AddArc(left, top + height - size, size, size, 0f, 180f);
                    path.AddLine(left, top + height - size / 2f, left, top + 1.5f * size);
                    path.StartFigure();
                    path.AddArc(left, top + size, size, size, 180f, -180f);
                }
                else
                {
                    // CloseFigure makes part 4 a closed region, so the brush can fill the small
                    // curl on its own.
                    path.AddArc(left + 0.5f * size, top + 1.25f * size, size / 2f, size / 2f, 180f, 180f);
                    path.AddArc(left, top + size, size, size, 0f, 90f);
                    path.CloseFigure();
                }
                break;
            // Orientation 2 flips orientation 1 top to bottom: the Y offsets are measured up from
            // top + height, and the start and sweep angles change sign.
            case 2:
                if (part == 0)
                {
                    path.AddArc(left + width - size, top + height - size, size, size, 0f, -90f);
                    path.AddLine(left + width - size / 2f, top + height - size, left + size / 2f, top + height - size);
                    path.AddArc(left, top + height - 2f * size, size, size, 90f, 180f);
                    path.AddLine(left + size / 2f, top + height - 2f * size, left + size / 2f, top + height - 1.5f * size);
                    path.AddArc(left + 0.5f * size, top + height - 1.75f * size, size / 2f, size / 2f, 180f, -180f);
                    path.AddLine(left + size, top + size, left + width - size / 2f, top + size);
                    path.AddArc(left + width - size, top + size, size, size, 270f, 90f);
                    path.AddLine(left + width, top + 1.5f * size, left + width, top + height - size / 2f);
                }
                else if (part == 1)
                {
                    path.AddArc(left + width - size, top + height - 0.75f * size, size / 2f, size / 2f, 180f, 180f);
                    path.StartFigure();
                    path.AddLine(left + width - size / 2f, top + height - size / 2f, left + width - size / 2f, top + height - size);
                    path.AddLine(left + width - size / 2f, top + height - size, left + width - size, top + height - size);
                    path.AddLine(left + width - size, top + height - size, left + width - size, top + height - size / 2f);
                }
                else if (part == 2)
                {
                    path.AddArc(left + width - size, top + height - 0.75f * size, size / 2f, size / 2f, 0f, -180f);
                    path.AddArc(left + width - size, top + height - size, size, size, 180f, -270f);
                    path.AddLine(left + width - size / 2f, top + height - size, left + width - size / 2f, top + height - size / 2f);
                }
                else if (part == 3)
                {
                    path.AddLine(left, top + height - 1.5f * size, left, top + size / 2f);
                    path.AddArc(left, top, size, size, 180f, 180f);
                    path.AddLine(left + size, top + size / 2f, left + size, top + height - 1.5f * size);
                    path.StartFigure();
                    path.AddArc(left, top + height - 2f * size, size, size, 0f, -180f);
                }
                else
                {
                    path.AddArc(left + 0.5f * size, top + height - 1.75f * size, size / 2f, size / 2f, 180f, -180f);
                    path.AddArc(left, top + height - 2f * size, size, size, 0f, -90f);
                    path.CloseFigure();
                }
                break;
            // Orientation 3 flips orientation 2 left to right, so X offsets are measured from left
            // instead of from left + width - size.
            case 3:
                if (part == 0)
                {
                    path.AddArc(left, top + height - size, size, size, 180f, 90f);
                    path.AddLine(left + size / 2f, top + height - size, left + width - size / 2f, top + height - size);
                    path.AddArc(left + width - size, top + height - 2f * size, size, size, 90f, -180f);
                    path.AddLine(left + width - size / 2f, top + height - 2f * size, left + width - size / 2f, top + height - 1.5f * size);
                    path.AddArc(left + width - size, top + height - 1.75f * size, size / 2f, size / 2f, 0f, 180f);
                    path.AddLine(left + width - size, top + size, left + size / 2f, top + size);
                    path.AddArc(left, top + size, size, size, 270f, -90f);
                    path.AddLine(left, top + 1.5f * size, left, top + height - size / 2f);
                }
                else if (part == 1)
                {
                    path.AddArc(left + 0.5f * size, top + height - 0.75f * size, size / 2f, size / 2f, 180f, 180f);
                    path.StartFigure();
                    path.AddLine(left + size, top + height - size / 2f, left + size, top + height - size);
                    path.AddLine(left + size, top + height - size, left + size / 2f, top + height - size);
                    path.AddLine(left + size / 2f, top + height - size, left + size / 2f, top + height - size / 2f);
                }
                else if (part == 2)
                {
                    // Unlike the matching parts of cases 1 and 4, this curl has no StartFigure, so
                    // the two arcs are joined into one figure.
                    path.AddArc(left + size / 2f, top + height - 0.75f * size, size / 2f, size / 2f, 180f, 180f);
                    path.AddArc(left, top + height - size, size, size, 0f, 270f);
                }
                else if (part == 3)
                {
                    path.AddLine(left + width, top + height - 1.5f * size, left + width, top + size / 2f);
                    path.AddArc(left + width - size, top, size, size, 0f, -180f);
                    path.AddLine(left + width - size, top + size / 2f, left + width - size, top + height - 1.5f * size);
                    path.StartFigure();
                    path.AddArc(left + width - size, top + height - 2f * size, size, size, 180f, 180f);
                }
                else
                {
                    path.AddArc(left + width - size, top + height - 1.75f * size, size / 2f, size / 2f, 0f, 180f);
                    path.AddArc(left + width - size, top + height - 2f * size, size, size, 180f, 90f);
                    path.CloseFigure();
                }
                break;
            // Orientation 4 flips orientation 1 left to right, with the rolled end at the top left
            // and the roll column at the right edge.
            case 4:
                if (part == 0)
                {
                    path.AddArc(left, top, size, size, 180f, -90f);
                    path.AddLine(left + size / 2f, top + size, left + width - size / 2f, top + size);
                    path.AddArc(left + width - size, top + size, size, size, 270f, 180f);
                    path.AddLine(left + width - size / 2f, top + 2f * size, left + width - size / 2f, top + 1.5f * size);
                    path.AddArc(left + width - size, top + 1.25f * size, size / 2f, size / 2f, 0f, -180f);
                    path.AddLine(left + width - size, top + height - size, left + size / 2f, top + height - size);
                    path.AddArc(left, top + height - 2f * size, size, size, 90f, 90f);
                    path.AddLine(left, top + height - 1.5f * size, left, top + size / 2f);
                }
                else if (part == 1)
                {
                    path.AddArc(left + 0.5f * size, top + 0.25f * size, size / 2f, size / 2f, 180f, -180f);
                    path.StartFigure();
                    path.AddLine(left + size, top + size / 2f, left + size, top + size);
                    path.AddLine(left + size, top + size, left + size / 2f, top + size);
                    path.AddLine(left + size / 2f, top + size, left + size / 2f, top + size / 2f);
                }
                else if (part == 2)
                {
                    path.AddArc(left + size / 2f, top + 0.25f * size, size / 2f, size / 2f, 180f, -180f);
                    path.AddArc(left, top, size, size, 0f, -270f);
                }
                else if (part == 3)
                {
                    path.AddLine(left + width, top + 1.5f * size, left + width, top + height - size / 2f);
                    path.AddArc(left + width - size, top + height - size, size, size, 0f, 180f);
                    path.AddLine(left + width - size, top + height - size / 2f, left + width - size, top + 1.5f * size);
                    path.StartFigure();
                    path.AddArc(left + width - size, top + size, size, size, 180f, -180f);
                }
                else
                {
                    path.AddArc(left + width - size, top + 1.25f * size, size / 2f, size / 2f, 0f, -180f);
                    path.AddArc(left + width - size, top + size, size, size, 180f, -90f);
                    path.CloseFigure();
                }
                break;
        }
        // Any segment can be an empty path when the orientation matches no case. Filling or
        // stroking an empty path draws nothing.
        return path;
    }
}
