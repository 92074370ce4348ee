/*
 * Draws a three-dimensional box inside the shape's bounds: a front rectangle plus two slanted
 * faces whose thickness comes from the first adjustment value. Draw computes that depth, has
 * SetPoints lay out seven corner points for one of four directions, then fills three four-point
 * faces (built by CreateFace and AddQuad) and outlines them with one path. A depth of zero falls
 * back to a flat rectangle. Anti-aliasing is switched on for the drawing, and the caller's
 * smoothing mode is put back after the text is drawn.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class PointerShape : ShapeBase
{
    internal PointerShape(RenderContext context, float x, float y, ShapeStyle style)
        : base(context, x, y, style)
    {
    }

    internal override void Draw()
    {
        float left = this.X;
        float top = this.Y;
        float width = this.DrawingState.GetBounds().Width;
        float height = this.DrawingState.GetBounds().Height;
        RectangleF rectangleF = new RectangleF(left, top, width, height);
        // Saved here so it can be restored at the end of Draw.
        SmoothingMode figureSmoothingMode = this.Canvas.GetFigureSmoothingMode();
        this.Canvas.SetFigureSmoothingMode(SmoothingMode.AntiAlias);
        Brush brush = BoundsCalculator.CreateBrush(this.DrawingState.GetFill(), rectangleF);
        Pen pen = BoundsCalculator.CreatePen(this.DrawingState.GetLine());
        PointF[] array = new PointF[7];
        float num;
        // The depth scales with height only, even for the side faces. With no adjustments, a
        // height of 100 gives 24; with an adjustment of 25000 it gives 100 * 25000 / 100000 = 25.
        if (this.DrawingState.Adjustments == null || this.DrawingState.Adjustments.Values.Count <= 0)
        {
            num = rectangleF.Height * 0.24f;
        }
        else
        {
            num = rectangleF.Height * Convert.ToSingle(this.DrawingState.Adjustments.Values[0]) / 100000f;
        }

        if (!this.DrawingState.GetFill().IsNone())
        {
            if (num == 0f)
            {
                // A zero depth leaves no slanted faces to draw, so the whole bounds are filled as
                // a plain rectangle.
                this.Canvas.FillRectangle(brush, rectangleF);
            }
            else
            {
                int direction = this.DrawingState.Direction;
                SetPoints(array, direction, left, top, rectangleF, num);
                // Each face rectangle is only the area handed to CreateFillBrush for the shaded
                // variants. The polygons that get filled come from the points array.
                RectangleF topFace = new RectangleF(left, top, width, num);
                RectangleF sideFace = new RectangleF(left + width - num, top, num, height);
                RectangleF frontFace = new RectangleF(left, top + num, width, height - num);
                // For each direction, one face uses the plain brush and the other two use
                // CreateFillBrush with the factor pairs (1, 20) and (0.8, 0). A direction outside
                // 1 to 4 fills nothing here.
                switch (direction)
                {
                    case 1:
                        this.Canvas.FillPath(BoundsCalculator.CreateFillBrush(this.DrawingState.GetFill(), topFace, 1f, 20f), CreateFace(array, 0, 1, 2, 3));
                        this.Canvas.FillPath(brush, CreateFace(array, 0, 3, 5, 6));
                        this.Canvas.FillPath(BoundsCalculator.CreateFillBrush(this.DrawingState.GetFill(), sideFace, 0.8f, 0f), CreateFace(array, 3, 2, 4, 5));
                        break;
                    case 2:
                        this.Canvas.FillPath(brush, CreateFace(array, 0, 1, 2, 3));
                        this.Canvas.FillPath(BoundsCalculator.CreateFillBrush(this.DrawingState.GetFill(), frontFace, 0.8f, 0f), CreateFace(array, 3, 2, 4, 5));
                        this.Canvas.FillPath(BoundsCalculator.CreateFillBrush(this.DrawingState.GetFill(), sideFace, 1f, 20f), CreateFace(array, 0, 3, 5, 6));
                        break;
                    case 3:
                        this.Canvas.FillPath(brush, CreateFace(array, 1, 2, 3, 4));
                        this.Canvas.FillPath(BoundsCalculator.CreateFillBrush(this.DrawingState.GetFill(), topFace, 0.8f, 0f), CreateFace(array, 1, 4, 5, 0));
                        this.Canvas.FillPath(BoundsCalculator.CreateFillBrush(this.DrawingState.GetFill(), topFace, 1f, 20f), CreateFace(array, 4, 5, 6, 3));
                        break;
                    case 4:
                        this.Canvas.FillPath(BoundsCalculator.CreateFillBrush(this.DrawingState.GetFill(), topFace, 1f, 20f), CreateFace(array, 0, 1, 2, 3));
                        this.Canvas.FillPath(BoundsCalculator.CreateFillBrush(this.DrawingState.GetFill(), topFace, 0.8f, 0f), CreateFace(array, 3, 0, 6, 5));
                        this.Canvas.FillPath(brush, CreateFace(array, 3, 2, 4, 5));
                        break;
                }
            }
        }

        if (!this.DrawingState.GetLine().IsNone())
        {
            if (num == 0f)
            {
                this.Canvas.DrawRectangle(pen, (int)left, (int)top, (int)width, (int)height);
            }
            else
            {
                // The points are recomputed because the fill branch, which would have set them, is
                // skipped when there is no fill.
                int direction = this.DrawingState.Direction;
                SetPoints(array, direction, left, top, rectangleF, num);
                // All three quads go into one open figure, so the appended lines join end to
                // start. The whole outline is then stroked with a single DrawPath call.
                GraphicsPath graphicsPath = new GraphicsPath();
                switch (direction)
                {
                    case 1:
                        AddQuad(graphicsPath, array, 0, 1, 2, 3);
                        AddQuad(graphicsPath, array, 0, 3, 5, 6);
                        AddQuad(graphicsPath, array, 3, 2, 4, 5);
                        break;
                    case 2:
                        AddQuad(graphicsPath, array, 0, 1, 2, 3);
                        AddQuad(graphicsPath, array, 3, 2, 4, 5);
                        AddQuad(graphicsPath, array, 0, 3, 5, 6);
                        break;
                    case 3:
                        AddQuad(graphicsPath, array, 1, 2, 3, 4);
                        AddQuad(graphicsPath, array, 1, 4, 5, 0);
                        AddQuad(graphicsPath, array, 4, 5, 6, 3);
                        break;
                    case 4:
                        AddQuad(graphicsPath, array, 0, 1, 2, 3);
                        AddQuad(graphicsPath, array, 3, 0, 6, 5);
                        AddQuad(graphicsPath, array, 3, 2, 4, 5);
                        break;
                    default:
                        // A direction outside 1 to 4 leaves the outline undrawn, because the null
                        // path is skipped below.
                        graphicsPath = null;
                        break;
                }
                if (graphicsPath != null)
                {
                    graphicsPath.CloseFigure();
                    this.Canvas.DrawPath(pen, graphicsPath);
                }
            }
        }

        base.DrawText();
        this.Canvas.SetFigureSmoothingMode(figureSmoothingMode);
    }

    /// <summary>
    /// Fills points[0..6] with the silhouette and inner corner of the box for the given direction.
    /// For direction 1 with a 100 x 50 rect at (0,0) and depth 12, the points are (0,12), (12,0),
    /// (100,0), (88,12), (100,38), (88,50) and (0,50). Any other direction leaves the array
    /// unchanged.
    /// </summary>
    private static void SetPoints(PointF[] points, int direction, float left, float top, RectangleF rect, float depth)
    {
        float width = rect.Width;
        float height = rect.Height;
        switch (direction)
        {
            // Depth runs up and to the right. Face 0-1-2-3 is the top strip, 0-3-5-6 is the front
            // rectangle and 3-2-4-5 is the right side.
            case 1:
                points[0] = new PointF(left, depth + top);
                points[1] = new PointF(depth + left, top);
                points[2] = new PointF(width + left, top);
                points[3] = new PointF(width - depth + left, depth + top);
                points[4] = new PointF(width + left, height - depth + top);
                points[5] = new PointF(width - depth + left, height + top);
                points[6] = new PointF(left, height + top);
                break;
            // Depth runs down and to the right. Face 0-1-2-3 is the front rectangle at the top
            // left, 3-2-4-5 is the right side and 0-3-5-6 is the bottom strip.
            case 2:
                points[0] = new PointF(left, height - depth + top);
                points[1] = new PointF(left, top);
                points[2] = new PointF(width - depth + left, top);
                points[3] = new PointF(width - depth + left, height - depth + top);
                points[4] = new PointF(width + left, depth + top);
                points[5] = new PointF(width + left, height + top);
                points[6] = new PointF(depth + left, height + top);
                break;
            // Depth runs down and to the left. Face 1-2-3-4 is the front rectangle at the top
            // right, 1-4-5-0 is the left side and 4-5-6-3 is the bottom strip.
            case 3:
                points[0] = new PointF(left, depth + top);
                points[1] = new PointF(depth + left, top);
                points[2] = new PointF(width + left, top);
                points[3] = new PointF(width + left, height - depth + top);
                points[4] = new PointF(depth + left, height - depth + top);
                points[5] = new PointF(left, height + top);
                points[6] = new PointF(width - depth + left, height + top);
                break;
            // Depth runs up and to the left. Face 0-1-2-3 is the top strip, 3-0-6-5 is the left
            // side and 3-2-4-5 is the front rectangle at the bottom right.
            case 4:
                points[0] = new PointF(left, top);
                points[1] = new PointF(width - depth + left, top);
                points[2] = new PointF(width + left, depth + top);
                points[3] = new PointF(depth + left, depth + top);
                points[4] = new PointF(width + left, height + top);
                points[5] = new PointF(depth + left, height + top);
                points[6] = new PointF(left, height - depth + top);
                break;
        }
    }

    /// <summary>
    /// Appends the four edges of the quadrilateral in the order given, ending back at the first
    /// point. The path is not closed, so several quads can share one figure.
    /// </summary>
    private static void AddQuad(GraphicsPath path, PointF[] points, int first, int second, int third, int fourth)
    {
        path.AddLine(points[first], points[second]);
        path.AddLine(points[second], points[third]);
        path.AddLine(points[third], points[fourth]);
        path.AddLine(points[fourth], points[first]);
    }

    /// <summary>
    /// Gives each face its own closed path, so every FillPath call fills exactly one polygon.
    /// </summary>
    private static GraphicsPath CreateFace(PointF[] points, int first, int second, int third, int fourth)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        AddQuad(graphicsPath, points, first, second, third, fourth);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
