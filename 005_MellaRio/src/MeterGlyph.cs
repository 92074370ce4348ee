/*
 * Draws a box in oblique projection: a front rectangle plus two slanted faces that give it depth.
 * It fills first and then outlines, and the element's Direction chooses which way the depth
 * recedes. Draw works out the depth, has SetFacePoints place seven shared corner points, and
 * passes groups of four of them to FillFace or DrawOutline. The face indices in each case of Draw
 * must match the point layout of the same case in SetFacePoints. Smoothing is anti-aliased for the
 * whole call, and the caller's mode is put back at the end.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class MeterGlyph : ShapeElement
{
    internal MeterGlyph(RenderContext context, float x, float y, ShapeStyle3 style)
        : base(context, x, y, style)
    {}

    internal override void Draw()
    {
        float x = this.originX;
        float y = this.originY;
        float width = this.element.GetBounds().Width;
        float height = this.element.GetBounds().Height;
        RectangleF bounds = new RectangleF(x, y, width, height);
        // Saved so the caller's smoothing mode can be restored after drawing and text layout.
        SmoothingMode smoothingMode = this.graphics.GetSmoothingMode();

        this.graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
        // The plain solid brush paints the front face. The slanted faces get brushes from
        // CreateFillBrush over a given rectangle, using one of two parameter pairs.
        Brush brush = ShapeGeometry2.CreateSolidBrush(this.element.GetFill(), bounds);
        Pen pen = ShapeGeometry2.CreatePen(this.element.GetLine());
        // Seven points are enough because the three quadrilaterals share corners.
        PointF[] points = new PointF[7];

        float depth;
        // The first adjustment sets the depth as a share of the height in units of 1/100000, so
        // 25000 on a height of 80 gives 20. Without adjustments the depth is 24% of the height,
        // which is 12 for a height of 50.
        if (this.element.Adjustments != null && this.element.Adjustments.Values.Count > 0)
        {
            depth = bounds.Height * Convert.ToSingle(this.element.Adjustments.Values[0]) / 100000f;
        }
        else
        {
            depth = bounds.Height * 0.24f;
        }

        if (!this.element.GetFill().IsNone())
        {
            // With zero depth there are no slanted faces, so the whole bounds are filled as one
            // rectangle.
            if (depth != 0f)
            {
                int direction = this.element.Direction;
                SetFacePoints(points, direction, x, y, width, height, depth);
                // Direction 1 fills the top, front and right faces; 2 fills front, right and
                // bottom; 3 fills front, left and bottom; 4 fills top, left and front. Directions
                // outside 1 to 4 match no case and fill nothing.
                switch (direction)
                {
                    case 1:
                        this.FillFace(ShapeGeometry2.CreateFillBrush(this.element.GetFill(), new RectangleF(x, y, width, depth), 1f, 20f), points[0], points[1], points[2], points[3]);
                        this.FillFace(brush, points[0], points[3], points[5], points[6]);
                        this.FillFace(ShapeGeometry2.CreateFillBrush(this.element.GetFill(), new RectangleF(x + width - depth, y, depth, height), 0.8f, 0f), points[3], points[2], points[4], points[5]);
                        break;
                    case 2:
                        this.FillFace(brush, points[0], points[1], points[2], points[3]);
                        this.FillFace(ShapeGeometry2.CreateFillBrush(this.element.GetFill(), new RectangleF(x, y + depth, width, height - depth), 0.8f, 0f), points[3], points[2], points[4], points[5]);
                        this.FillFace(ShapeGeometry2.CreateFillBrush(this.element.GetFill(), new RectangleF(x + width - depth, y, depth, height), 1f, 20f), points[0], points[3], points[5], points[6]);
                        break;
                    case 3:
                        this.FillFace(brush, points[1], points[2], points[3], points[4]);
                        this.FillFace(ShapeGeometry2.CreateFillBrush(this.element.GetFill(), new RectangleF(x, y, width, depth), 0.8f, 0f), points[1], points[4], points[5], points[0]);
                        this.FillFace(ShapeGeometry2.CreateFillBrush(this.element.GetFill(), new RectangleF(x, y, width, depth), 1f, 20f), points[4], points[5], points[6], points[3]);
                        break;
                    case 4:
                        this.FillFace(ShapeGeometry2.CreateFillBrush(this.element.GetFill(), new RectangleF(x, y, width, depth), 1f, 20f), points[0], points[1], points[2], points[3]);
                        this.FillFace(ShapeGeometry2.CreateFillBrush(this.element.GetFill(), new RectangleF(x, y, width, depth), 0.8f, 0f), points[3], points[0], points[6], points[5]);
                        this.FillFace(brush, points[3], points[2], points[4], points[5]);
                        break;
                }
            }
            else
            {
                this.graphics.FillRectangle(brush, bounds);
            }
        }

        // The outline pass recomputes the same points and traces the same three faces for each
        // direction, so these cases must stay in step with the fill cases above.
        if (!this.element.GetLine().IsNone())
        {
            if (depth != 0f)
            {
                int direction = this.element.Direction;
                SetFacePoints(points, direction, x, y, width, height, depth);
                switch (direction)
                {
                    case 1:
                        this.DrawOutline(pen,
                            points[0], points[1], points[2], points[3],
                            points[0], points[3], points[5], points[6],
                            points[3], points[2], points[4], points[5]);
                        break;
                    case 2:
                        this.DrawOutline(pen,
                            points[0], points[1], points[2], points[3],
                            points[3], points[2], points[4], points[5],
                            points[0], points[3], points[5], points[6]);
                        break;
                    case 3:
                        this.DrawOutline(pen,
                            points[1], points[2], points[3], points[4],
                            points[1], points[4], points[5], points[0],
                            points[4], points[5], points[6], points[3]);
                        break;
                    case 4:
                        this.DrawOutline(pen,
                            points[0], points[1], points[2], points[3],
                            points[3], points[0], points[6], points[5],
                            points[3], points[2], points[4], points[5]);
                        break;
                }
            }
            else
            {
                // With no depth the border is a single rectangle, and the int casts truncate its
                // coordinates, so an x of 10.7 becomes 10.
                this.graphics.DrawRectangle(pen, (int)x, (int)y, (int)width, (int)height);
            }
        }

        // Text is laid out while anti-aliasing is still on; the saved mode is restored only
        // afterwards.
        base.LayoutContent();
        this.graphics.SetSmoothingMode(smoothingMode);
    }

    /// <summary>
    /// Places seven corners for a box whose front rectangle is inset by the depth on two sides. For
    /// direction 1 with left 0, top 0, width 100, height 50 and depth 12, the points are (0,12),
    /// (12,0), (100,0), (88,12), (100,38), (88,50), (0,50). The front face then spans x 0 to 88 and
    /// y 12 to 50, and the depth recedes up and to the right. Direction 2 recedes down-right, 3
    /// down-left and 4 up-left; any other direction leaves the array unchanged.
    /// </summary>
    private static void SetFacePoints(PointF[] points, int direction, float left, float top, float width, float height, float depth)
    {
        switch (direction)
        {
            case 1:
                points[0] = new PointF(left, top + depth);
                points[1] = new PointF(left + depth, top);
                points[2] = new PointF(left + width, top);
                points[3] = new PointF(left + width - depth, top + depth);
                points[4] = new PointF(left + width, top + height - depth);
                points[5] = new PointF(left + width - depth, top + height);
                points[6] = new PointF(left, top + height);
                break;
            case 2:
                points[0] = new PointF(left, top + height - depth);
                points[1] = new PointF(left, top);
                points[2] = new PointF(left + width - depth, top);
                points[3] = new PointF(left + width - depth, top + height - depth);
                points[4] = new PointF(left + width, top + depth);
                points[5] = new PointF(left + width, top + height);
                points[6] = new PointF(left + depth, top + height);
                break;
            case 3:
                points[0] = new PointF(left, top + depth);
                points[1] = new PointF(left + depth, top);
                points[2] = new PointF(left + width, top);
                points[3] = new PointF(left + width, top + height - depth);
                points[4] = new PointF(left + depth, top + height - depth);
                points[5] = new PointF(left, top + height);
                points[6] = new PointF(left + width - depth, top + height);
                break;
            case 4:
                points[0] = new PointF(left, top);
                points[1] = new PointF(left + width - depth, top);
                points[2] = new PointF(left + width, top + depth);
                points[3] = new PointF(left + depth, top + depth);
                points[4] = new PointF(left + width, top + height);
                points[5] = new PointF(left + depth, top + height);
                points[6] = new PointF(left, top + height - depth);
                break;
        }
    }

    /// <summary>
    /// Fills one closed quadrilateral traced p0, p1, p2, p3; a face filled later paints over an
    /// earlier one where they overlap.
    /// </summary>
    private void FillFace(Brush brush, PointF p0, PointF p1, PointF p2, PointF p3)
    {
        GraphicsPath path = new GraphicsPath();
        path.AddLine(p0, p1);
        path.AddLine(p1, p2);
        path.AddLine(p2, p3);
        path.AddLine(p3, p0);
        path.CloseFigure();
        this.graphics.FillPath(brush, path);
    }

    /// <summary>
    /// Traces each run of four corners as a four-sided loop, puts all loops in one path and strokes
    /// them with a single DrawPath call. Corners left over after the last full group of four are
    /// ignored, and CloseFigure is called only once, after the last group.
    /// </summary>
    private void DrawOutline(Pen pen, params PointF[] corners)
    {
        GraphicsPath path = new GraphicsPath();
        for (int i = 0; i + 3 < corners.Length; i += 4)
        {
            path.AddLine(corners[i], corners[i + 1]);
            path.AddLine(corners[i + 1], corners[i + 2]);
            path.AddLine(corners[i + 2], corners[i + 3]);
            path.AddLine(corners[i + 3], corners[i]);
        }
        path.CloseFigure();
        this.graphics.DrawPath(pen, path);
    }
}
