/*
 * Paints the frame as a box seen in depth. A front rectangle gets the plain solid fill, and two
 * slanted faces run along a pair of adjacent edges. The shape's first adjustment value sets how
 * deep the faces are, and cornerIndex sets which edges they sit on. DrawShape works out one bevel
 * depth, fills the faces, strokes their outlines with the shape's pen, and then draws the label
 * through the base class. The fill pass and the outline pass each work out the same seven corner
 * points, so either one still works when the other is skipped.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Unlike the path builders that also derive from ShapeBase, this class overrides DrawShape and
/// paints every face itself. It reads its position from originX/originY and its size from
/// shape.Frame().
/// </summary>
internal class BevelBorderPainter : ShapeBase
{
    internal BevelBorderPainter(IGraphicsCanvas canvas, float x, float y, DrawingShape shape) : base(canvas, x, y, shape)
    {
    }

    /// <summary>
    /// The steps run in a fixed order: the fill pass, then the outline pass stroked over it, then
    /// the label on top of both, and only then the restore of the saved smoothing mode.
    /// </summary>
    internal override void DrawShape()
    {
        float x = originX;
        float y = originY;
        float width = shape.Frame().Width;
        float height = shape.Frame().Height;
        RectangleF rect = new RectangleF(x, y, width, height);
        // The caller's smoothing mode is saved here so it can be handed back at the end; in
        // between, every face, outline and the label are drawn with anti-aliasing.
        SmoothingMode smoothingMode = canvas.GetSmoothingMode();
        canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        // This one solid brush is laid out over the whole frame rectangle. It fills the front face
        // in every corner case, and the whole rectangle when there is no bevel.
        Brush brush = GraphicsHelper.CreateSolidFillBrush(shape.TextBody(), rect);
        Pen pen = GraphicsHelper.CreateLinePen(shape.Outline());
        GraphicsPath graphicsPath = new GraphicsPath();
        PointF[] points = new PointF[7];
        // The bevel depth is a fraction of the height alone, yet the same value is also used for
        // every horizontal offset, so a wide, short frame gets narrow slanted faces. The fraction
        // is shape.hyperlink.values[0] divided by adjustScale, or 0.24 when there is no hyperlink
        // or its value list is empty. Example: a 100 by 50 frame with no hyperlink gets a bevel of
        // 50 * 0.24 = 12.
        float bevel = 0f;
        if (shape.hyperlink != null)
        {
            if (shape.hyperlink.values.Count > 0)
            {
                bevel = rect.Height * Convert.ToSingle(shape.hyperlink.values[0]) / adjustScale;
            }
            else
            {
                bevel = rect.Height * 0.24f;
            }
        }
        else
        {
            bevel = rect.Height * 0.24f;
        }

        // The fill pass runs only when TextBody() is not none. A bevel of exactly zero, which
        // comes from a values[0] of 0, reduces the shape to one plain rectangle fill.
        if (!shape.TextBody().IsNone())
        {
            if (bevel == 0f)
            {
                canvas.FillRectangleFSpan(brush, rect, -1f);
            }
            else
            {
                // cornerIndex picks the two edges that carry the slanted faces. Any value other
                // than 1 to 4 fills nothing once the bevel is non-zero.
                switch (shape.cornerIndex)
                {
                    // Depth toward the upper right. Points 0-1-2-3 form the top parallelogram,
                    // 0-3-5-6 the front rectangle, and 3-2-4-5 the right parallelogram. With the
                    // 100 by 50 example and a bevel of 12, the front spans from origin plus (0,12)
                    // to origin plus (88,50), and the top face rises 12 units above it.
                    case 1:
                    {
                        points[0] = new PointF(originX, bevel + originY);
                        points[1] = new PointF(bevel + originX, originY);
                        points[2] = new PointF(rect.Width + originX, originY);
                        points[3] = new PointF(rect.Width - bevel + originX, bevel + originY);
                        points[4] = new PointF(rect.Width + originX, rect.Height - bevel + originY);
                        points[5] = new PointF(rect.Width - bevel + originX, rect.Height + originY);
                        points[6] = new PointF(originX, rect.Height + originY);
                        GraphicsPath topPath = new GraphicsPath();
                        RectangleF topBounds = new RectangleF(x, y, width, bevel);
                        topPath.AddLine(points[0], points[1]);
                        topPath.AddLine(points[1], points[2]);
                        topPath.AddLine(points[2], points[3]);
                        topPath.AddLine(points[3], points[0]);
                        topPath.CloseFigure();
                        // The top face uses CreateFillBrush with the arguments 1 and 20, while the
                        // side face below uses 0.8 and 0. Each brush is laid out over its own
                        // bounds rectangle, not over the whole frame.
                        canvas.FillPath(GraphicsHelper.CreateFillBrush(shape.TextBody(), topBounds, 1f, 20f), topPath);
                        GraphicsPath frontPath = new GraphicsPath();
                        new RectangleF(x, y + bevel, width, height - bevel);
                        frontPath.AddLine(points[0], points[3]);
                        frontPath.AddLine(points[3], points[5]);
                        frontPath.AddLine(points[5], points[6]);
                        frontPath.AddLine(points[6], points[0]);
                        frontPath.CloseFigure();
                        canvas.FillPath(brush, frontPath);
                        GraphicsPath sidePath = new GraphicsPath();
                        RectangleF sideBounds = new RectangleF(x + width - bevel, y, bevel, height);
                        sidePath.AddLine(points[3], points[2]);
                        sidePath.AddLine(points[2], points[4]);
                        sidePath.AddLine(points[4], points[5]);
                        sidePath.AddLine(points[5], points[3]);
                        sidePath.CloseFigure();
                        canvas.FillPath(GraphicsHelper.CreateFillBrush(shape.TextBody(), sideBounds, 0.8f, 0f), sidePath);
                        break;
                    }
                    // Depth toward the lower right. Points 0-1-2-3 form the front rectangle from
                    // the origin to (width - bevel, height - bevel), 3-2-4-5 the right face, and
                    // 0-3-5-6 the bottom face.
                    case 2:
                    {
                        points[0] = new PointF(originX, rect.Height - bevel + originY);
                        points[1] = new PointF(originX, originY);
                        points[2] = new PointF(rect.Width - bevel + originX, originY);
                        points[3] = new PointF(rect.Width - bevel + originX, rect.Height - bevel + originY);
                        points[4] = new PointF(rect.Width + originX, bevel + originY);
                        points[5] = new PointF(rect.Width + originX, rect.Height + originY);
                        points[6] = new PointF(bevel + originX, rect.Height + originY);
                        GraphicsPath frontPath = new GraphicsPath();
                        new RectangleF(x, y, width, bevel);
                        frontPath.AddLine(points[0], points[1]);
                        frontPath.AddLine(points[1], points[2]);
                        frontPath.AddLine(points[2], points[3]);
                        frontPath.AddLine(points[3], points[0]);
                        frontPath.CloseFigure();
                        // As in every case, the front face takes the plain solid brush, and only
                        // the two slanted faces get CreateFillBrush: 0.8 and 0 for the right face,
                        // 1 and 20 for the bottom face.
                        canvas.FillPath(brush, frontPath);
                        GraphicsPath sidePath = new GraphicsPath();
                        RectangleF sideBounds = new RectangleF(x, y + bevel, width, height - bevel);
                        sidePath.AddLine(points[3], points[2]);
                        sidePath.AddLine(points[2], points[4]);
                        sidePath.AddLine(points[4], points[5]);
                        sidePath.AddLine(points[5], points[3]);
                        sidePath.CloseFigure();
                        canvas.FillPath(GraphicsHelper.CreateFillBrush(shape.TextBody(), sideBounds, 0.8f, 0f), sidePath);
                        GraphicsPath bottomPath = new GraphicsPath();
                        RectangleF bottomBounds = new RectangleF(x + width - bevel, y, bevel, height);
                        bottomPath.AddLine(points[0], points[3]);
                        bottomPath.AddLine(points[3], points[5]);
                        bottomPath.AddLine(points[5], points[6]);
                        bottomPath.AddLine(points[6], points[0]);
                        bottomPath.CloseFigure();
                        canvas.FillPath(GraphicsHelper.CreateFillBrush(shape.TextBody(), bottomBounds, 1f, 20f), bottomPath);
                        break;
                    }
                    // Depth toward the lower left. Points 1-2-3-4 form the front rectangle from
                    // (bevel, 0) to (width, height - bevel), 1-4-5-0 the left face, and 4-5-6-3
                    // the bottom face.
                    case 3:
                    {
                        points[0] = new PointF(originX, bevel + originY);
                        points[1] = new PointF(bevel + originX, originY);
                        points[2] = new PointF(rect.Width + originX, originY);
                        points[3] = new PointF(rect.Width + originX, rect.Height - bevel + originY);
                        points[4] = new PointF(bevel + originX, rect.Height - bevel + originY);
                        points[5] = new PointF(originX, rect.Height + originY);
                        points[6] = new PointF(rect.Width - bevel + originX, rect.Height + originY);
                        GraphicsPath frontPath = new GraphicsPath();
                        new RectangleF(x, y, width, bevel);
                        frontPath.AddLine(points[1], points[2]);
                        frontPath.AddLine(points[2], points[3]);
                        frontPath.AddLine(points[3], points[4]);
                        frontPath.AddLine(points[4], points[1]);
                        frontPath.CloseFigure();
                        canvas.FillPath(brush, frontPath);
                        GraphicsPath sidePath = new GraphicsPath();
                        RectangleF sideBounds = new RectangleF(x, y, width, bevel);
                        sidePath.AddLine(points[1], points[4]);
                        sidePath.AddLine(points[4], points[5]);
                        sidePath.AddLine(points[5], points[0]);
                        sidePath.AddLine(points[0], points[1]);
                        sidePath.CloseFigure();
                        canvas.FillPath(GraphicsHelper.CreateFillBrush(shape.TextBody(), sideBounds, 0.8f, 0f), sidePath);
                        GraphicsPath bottomPath = new GraphicsPath();
                        RectangleF bottomBounds = new RectangleF(x, y, width, bevel);
                        bottomPath.AddLine(points[4], points[5]);
                        bottomPath.AddLine(points[5], points[6]);
                        bottomPath.AddLine(points[6], points[3]);
                        bottomPath.AddLine(points[3], points[4]);
                        bottomPath.CloseFigure();
                        canvas.FillPath(GraphicsHelper.CreateFillBrush(shape.TextBody(), bottomBounds, 1f, 20f), bottomPath);
                        break;
                    }
                    // Depth toward the upper left. Points 0-1-2-3 form the top face, 3-0-6-5 the
                    // left face, and 3-2-4-5 the front rectangle from (bevel, bevel) to (width,
                    // height). Here the front is filled last, after both slanted faces.
                    case 4:
                    {
                        points[0] = new PointF(originX, originY);
                        points[1] = new PointF(rect.Width - bevel + originX, originY);
                        points[2] = new PointF(rect.Width + originX, bevel + originY);
                        points[3] = new PointF(bevel + originX, bevel + originY);
                        points[4] = new PointF(rect.Width + originX, rect.Height + originY);
                        points[5] = new PointF(bevel + originX, rect.Height + originY);
                        points[6] = new PointF(originX, rect.Height - bevel + originY);
                        GraphicsPath topPath = new GraphicsPath();
                        RectangleF topBounds = new RectangleF(x, y, width, bevel);
                        topPath.AddLine(points[0], points[1]);
                        topPath.AddLine(points[1], points[2]);
                        topPath.AddLine(points[2], points[3]);
                        topPath.AddLine(points[3], points[0]);
                        topPath.CloseFigure();
                        canvas.FillPath(GraphicsHelper.CreateFillBrush(shape.TextBody(), topBounds, 1f, 20f), topPath);
                        GraphicsPath sidePath = new GraphicsPath();
                        RectangleF sideBounds = new RectangleF(x, y, width, bevel);
                        sidePath.AddLine(points[3], points[0]);
                        sidePath.AddLine(points[0], points[6]);
                        sidePath.AddLine(points[6], points[5]);
                        sidePath.AddLine(points[5], points[3]);
                        sidePath.CloseFigure();
                        canvas.FillPath(GraphicsHelper.CreateFillBrush(shape.TextBody(), sideBounds, 0.8f, 0f), sidePath);
                        GraphicsPath frontPath = new GraphicsPath();
                        new RectangleF(x, y, width, bevel);
                        frontPath.AddLine(points[3], points[2]);
                        frontPath.AddLine(points[2], points[4]);
                        frontPath.AddLine(points[4], points[5]);
                        frontPath.AddLine(points[5], points[3]);
                        frontPath.CloseFigure();
                        canvas.FillPath(brush, frontPath);
                        break;
                    }
                }
            }
        }

        // The outline pass does not depend on the fill pass. It runs whenever Outline() is not
        // none, even when nothing was filled.
        if (!shape.Outline().IsNone())
        {
            if (bevel == 0f)
            {
                // With no bevel, the frame is stroked as a plain rectangle. The coordinates are
                // truncated to whole numbers toward zero, so a frame at x 10.7 with width 40.9 is
                // stroked at 10 with width 40.
                canvas.DrawRectOutlineInts(pen, (int)x, (int)y, (int)width, (int)height);
            }
            else
            {
                // Each case sets the same seven points as its matching fill case, because the fill
                // pass may have been skipped and left the array unset.
                switch (shape.cornerIndex)
                {
                    case 1:
                    {
                        // All three face outlines go into one figure and are stroked by a single
                        // DrawPathSimple call. GraphicsPath joins each AddLine to the end of the
                        // previous one, and the edges shared between faces are traced more than
                        // once.
                        GraphicsPath outlinePath = new GraphicsPath();
                        points[0] = new PointF(originX, bevel + originY);
                        points[1] = new PointF(bevel + originX, originY);
                        points[2] = new PointF(rect.Width + originX, originY);
                        points[3] = new PointF(rect.Width - bevel + originX, bevel + originY);
                        points[4] = new PointF(rect.Width + originX, rect.Height - bevel + originY);
                        points[5] = new PointF(rect.Width - bevel + originX, rect.Height + originY);
                        points[6] = new PointF(originX, rect.Height + originY);
                        outlinePath.AddLine(points[0], points[1]);
                        outlinePath.AddLine(points[1], points[2]);
                        outlinePath.AddLine(points[2], points[3]);
                        outlinePath.AddLine(points[3], points[0]);
                        outlinePath.AddLine(points[0], points[3]);
                        outlinePath.AddLine(points[3], points[5]);
                        outlinePath.AddLine(points[5], points[6]);
                        outlinePath.AddLine(points[6], points[0]);
                        // The third face's segments start at point 3 while the previous one ended
                        // at point 0, so the path gains a joining segment from 0 to 3. That
                        // segment lies on the front face's top edge, which is already drawn.
                        outlinePath.AddLine(points[3], points[2]);
                        outlinePath.AddLine(points[2], points[4]);
                        outlinePath.AddLine(points[4], points[5]);
                        outlinePath.AddLine(points[5], points[3]);
                        // CloseFigure joins the last point, 3, back to the figure's first point,
                        // 0, again along an edge that is already part of the outline.
                        outlinePath.CloseFigure();
                        canvas.DrawPathSimple(pen, outlinePath);
                        break;
                    }
                    case 2:
                    {
                        GraphicsPath outlinePath = new GraphicsPath();
                        points[0] = new PointF(originX, rect.Height - bevel + originY);
                        points[1] = new PointF(originX, originY);
                        points[2] = new PointF(rect.Width - bevel + originX, originY);
                        points[3] = new PointF(rect.Width - bevel + originX, rect.Height - bevel + originY);
                        points[4] = new PointF(rect.Width + originX, bevel + originY);
                        points[5] = new PointF(rect.Width + originX, rect.Height + originY);
                        points[6] = new PointF(bevel + originX, rect.Height + originY);
                        outlinePath.AddLine(points[0], points[1]);
                        outlinePath.AddLine(points[1], points[2]);
                        outlinePath.AddLine(points[2], points[3]);
                        outlinePath.AddLine(points[3], points[0]);
                        outlinePath.AddLine(points[3], points[2]);
                        outlinePath.AddLine(points[2], points[4]);
                        outlinePath.AddLine(points[4], points[5]);
                        outlinePath.AddLine(points[5], points[3]);
                        outlinePath.AddLine(points[0], points[3]);
                        outlinePath.AddLine(points[3], points[5]);
                        outlinePath.AddLine(points[5], points[6]);
                        outlinePath.AddLine(points[6], points[0]);
                        outlinePath.CloseFigure();
                        canvas.DrawPathSimple(pen, outlinePath);
                        break;
                    }
                    case 3:
                    {
                        GraphicsPath outlinePath = new GraphicsPath();
                        points[0] = new PointF(originX, bevel + originY);
                        points[1] = new PointF(bevel + originX, originY);
                        points[2] = new PointF(rect.Width + originX, originY);
                        points[3] = new PointF(rect.Width + originX, rect.Height - bevel + originY);
                        points[4] = new PointF(bevel + originX, rect.Height - bevel + originY);
                        points[5] = new PointF(originX, rect.Height + originY);
                        points[6] = new PointF(rect.Width - bevel + originX, rect.Height + originY);
                        outlinePath.AddLine(points[1], points[2]);
                        outlinePath.AddLine(points[2], points[3]);
                        outlinePath.AddLine(points[3], points[4]);
                        outlinePath.AddLine(points[4], points[1]);
                        outlinePath.AddLine(points[1], points[4]);
                        outlinePath.AddLine(points[4], points[5]);
                        outlinePath.AddLine(points[5], points[0]);
                        outlinePath.AddLine(points[0], points[1]);
                        outlinePath.AddLine(points[4], points[5]);
                        outlinePath.AddLine(points[5], points[6]);
                        outlinePath.AddLine(points[6], points[3]);
                        outlinePath.AddLine(points[3], points[4]);
                        outlinePath.CloseFigure();
                        canvas.DrawPathSimple(pen, outlinePath);
                        break;
                    }
                    case 4:
                    {
                        GraphicsPath outlinePath = new GraphicsPath();
                        points[0] = new PointF(originX, originY);
                        points[1] = new PointF(rect.Width - bevel + originX, originY);
                        points[2] = new PointF(rect.Width + originX, bevel + originY);
                        points[3] = new PointF(bevel + originX, bevel + originY);
                        points[4] = new PointF(rect.Width + originX, rect.Height + originY);
                        points[5] = new PointF(bevel + originX, rect.Height + originY);
                        points[6] = new PointF(originX, rect.Height - bevel + originY);
                        outlinePath.AddLine(points[0], points[1]);
                        outlinePath.AddLine(points[1], points[2]);
                        outlinePath.AddLine(points[2], points[3]);
                        outlinePath.AddLine(points[3], points[0]);
                        outlinePath.AddLine(points[3], points[0]);
                        outlinePath.AddLine(points[0], points[6]);
                        outlinePath.AddLine(points[6], points[5]);
                        outlinePath.AddLine(points[5], points[3]);
                        outlinePath.AddLine(points[3], points[2]);
                        outlinePath.AddLine(points[2], points[4]);
                        outlinePath.AddLine(points[4], points[5]);
                        outlinePath.AddLine(points[5], points[3]);
                        outlinePath.CloseFigure();
                        canvas.DrawPathSimple(pen, outlinePath);
                        break;
                    }
                }
            }
        }

        // The label is drawn after both passes so the text sits over the fill and the outline.
        // Calling through base runs ShapeBase's own DrawLabel, not an override in a derived class.
        base.DrawLabel();
        // The restore comes after the label, so the label text is also drawn with anti-aliasing.
        canvas.SetSmoothingMode(smoothingMode);
    }
}
