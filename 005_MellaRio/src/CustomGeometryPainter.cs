/*
 * Draws a shape whose outline comes from its own list of custom paths rather than from a preset
 * geometry. DrawShape uses the shape's frame as the target rectangle. BuildPaths scales every
 * command's points from each path's own Width()/Height() space into that rectangle, mirroring
 * vertically when IsFlipped() and horizontally when IsRotated(). Each resulting GraphicsPath is
 * filled and then stroked in turn, and the shape's text is drawn last so it sits over them. The
 * canvas smoothing mode is switched to antialiasing while drawing, and the earlier mode is put
 * back after the text is drawn.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

internal class CustomGeometryPainter : ShapeBase
{
    internal CustomGeometryPainter(IGraphicsCanvas canvas, float x, float y, DrawingShape shape)
        : base(canvas, x, y, shape)
    {
    }

    /// <summary>
    /// Returns one GraphicsPath for each entry of the paragraph's Paths(), in the same order. It
    /// returns null when the shape has no Paragraph(), and an empty Paths() list gives an empty
    /// array.
    /// </summary>
    private GraphicsPath[] BuildPaths(RectangleF bounds)
    {
        // Each custom path gets its own GraphicsPath, created at the start of the loop below.
        GraphicsPath path = new GraphicsPath();
        if (this.shape.Paragraph() == null)
        {
            return null;
        }
        ParagraphFormat format = this.shape.Paragraph();
        int count = format.Paths().Count;
        GraphicsPath[] pathArray = new GraphicsPath[count];
        // The current pen position lives in startX/startY. It carries over from one command to the
        // next and is not reset between paths, so a path whose first drawing command comes before
        // any Value2 starts where the previous path ended, or at (0,0) for the first path.
        long pathWidth = 0L;
        long pathHeight = 0L;
        long startX = 0L;
        long startY = 0L;
        long pointX1 = 0L;
        long pointY1 = 0L;
        long pointX2 = 0L;
        long pointY2 = 0L;
        long pointX3 = 0L;
        long pointY3 = 0L;
        // The bounds are truncated to whole numbers, so all the scaling below uses long integer
        // arithmetic.
        long left = (long)bounds.X;
        long top = (long)bounds.Y;
        long width = (long)bounds.Width;
        long height = (long)bounds.Height;
        for (int i = 0; i < count; i++)
        {
            CustomPath customPath = (CustomPath)format.Paths()[i];
            path = new GraphicsPath();
            pathWidth = (int)customPath.Width();
            pathHeight = (int)customPath.Height();
            // A zero width would make the divisions below divide by zero, so it is raised to 1.
            if (pathWidth <= 0L)
            {
                pathWidth++;
            }
            if (pathHeight <= 0L)
            {
                pathHeight++;
            }
            foreach (ItemList command in customPath.Commands())
            {
                // Commands with up to four items copy them into slots 0 to 3. Slots they do not
                // fill, and all four slots for a longer command, stay at (0,0).
                Point[] points = new Point[4];
                if (command.Items.Count <= 4)
                {
                    for (int j = 0; j < command.Items.Count; j++)
                    {
                        points[j] = (Point)command.Items[j];
                    }
                }
                // Value2 reads point 0, Value0 reads point 1, Value1 reads points 1 to 3, Value5
                // reads points 1 and 2, and Value3 reads none.
                switch (command.Kind)
                {
                    case ConnectionState3.Value0:
                        if (this.shape.IsFlipped())
                        {
                            pointY1 = height - points[1].Y * height / pathHeight + top;
                        }
                        else
                        {
                            pointY1 = points[1].Y * height / pathHeight + top;
                        }
                        // Scaling multiplies before it divides, which keeps precision. With
                        // points[1].X = 250, width = 200, pathWidth = 1000 and left = 10, the
                        // plain branch gives 250*200/1000+10 = 60, and the mirrored branch gives
                        // 200-50+10 = 160.
                        if (this.shape.IsRotated())
                        {
                            pointX1 = width - points[1].X * width / pathWidth + left;
                        }
                        else
                        {
                            pointX1 = points[1].X * width / pathWidth + left;
                        }
                        // Draws a straight segment from the current position, which then moves to
                        // the segment's end point.
                        path.AddLine((float)startX, (float)startY, (float)pointX1, (float)pointY1);
                        startX = pointX1;
                        startY = pointY1;
                        break;

                    case ConnectionState3.Value1:
                        if (this.shape.IsFlipped())
                        {
                            pointY1 = height - points[1].Y * height / pathHeight + top;
                            pointY2 = height - points[2].Y * height / pathHeight + top;
                            pointY3 = height - points[3].Y * height / pathHeight + top;
                        }
                        else
                        {
                            pointY1 = points[1].Y * height / pathHeight + top;
                            pointY2 = points[2].Y * height / pathHeight + top;
                            pointY3 = points[3].Y * height / pathHeight + top;
                        }
                        if (this.shape.IsRotated())
                        {
                            pointX1 = width - points[1].X * width / pathWidth + left;
                            pointX2 = width - points[2].X * width / pathWidth + left;
                            pointX3 = width - points[3].X * width / pathWidth + left;
                        }
                        else
                        {
                            pointX1 = points[1].X * width / pathWidth + left;
                            pointX2 = points[2].X * width / pathWidth + left;
                            pointX3 = points[3].X * width / pathWidth + left;
                        }
                        // Points 1 and 2 are the control points and point 3 is the end of the
                        // curve, which becomes the new current position.
                        path.AddBezier((float)startX, (float)startY, (float)pointX1, (float)pointY1, (float)pointX2, (float)pointY2, (float)pointX3, (float)pointY3);
                        startX = pointX3;
                        startY = pointY3;
                        break;

                    case ConnectionState3.Value2:
                        // Starts a new figure without drawing anything. Point 0 only moves the
                        // current position, so the next line or curve begins there.
                        path.StartFigure();
                        if (this.shape.IsFlipped())
                        {
                            startY = height - points[0].Y * height / pathHeight + top;
                        }
                        else
                        {
                            startY = points[0].Y * height / pathHeight + top;
                        }
                        if (this.shape.IsRotated())
                        {
                            startX = width - points[0].X * width / pathWidth + left;
                        }
                        else
                        {
                            startX = points[0].X * width / pathWidth + left;
                        }
                        break;

                    case ConnectionState3.Value3:
                        // Joins the figure back to its starting point. The current position
                        // variables are left unchanged.
                        path.CloseFigure();
                        break;

                    // The arc ignores flip and rotation and adds no left/top to its size values.
                    // It sits at the box's top-left corner, with twice the scaled point 1 as its
                    // width and height, and the scaled X and Y of point 2 are passed as the start
                    // and sweep angles. It also resets the current position to that corner.
                    case ConnectionState3.Value5:
                        startX = left;
                        startY = top;
                        pointX1 = points[1].X * width / pathWidth;
                        pointY1 = points[1].Y * height / pathHeight;
                        pointX2 = points[2].X * width / pathWidth;
                        pointY2 = points[2].Y * height / pathHeight;
                        path.AddArc((float)startX, (float)startY, (float)(pointX1 * 2L), (float)(pointY1 * 2L), (float)pointX2, (float)pointY2);
                        break;
                }
            }
            pathArray[i] = path;
        }
        return pathArray;
    }

    internal override void DrawShape()
    {
        float x = base.shape.Frame().X;
        float y = base.shape.Frame().Y;
        float width = base.shape.Frame().Width;
        float height = base.shape.Frame().Height;
        RectangleF btWarped = new RectangleF(x, y, width, height);
        SmoothingMode smoothingMode = base.canvas.GetSmoothingMode();
        base.canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        // The fill brush is built over a rectangle path covering the whole frame, not over each
        // custom path. The same brush and pen serve every path.
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddRectangle(btWarped);
        Brush brush = GraphicsHelper.CreatePathFillBrush(base.shape.TextBody(), graphicsPath);
        Pen pen = GraphicsHelper.CreateLinePen(base.shape.Outline());
        GraphicsPath[] graphicsPathArray = this.BuildPaths(btWarped);
        if (graphicsPathArray != null)
        {
            int length = graphicsPathArray.Length;
            if (length != 0)
            {
                for (int i = 0; i < length; i++)
                {
                    // Each path is filled before it is stroked, so its outline stays on top of its
                    // fill. An empty TextBody() skips the fill and an empty Outline() skips the
                    // stroke.
                    if (!(base.shape.TextBody().IsEmpty()))
                    {
                        base.canvas.FillPath(brush, graphicsPathArray[i]);
                    }
                    if (!(base.shape.Outline().IsEmpty()))
                    {
                        // The outline offsets are truncated to whole units before they reach the
                        // canvas.
                        base.canvas.DrawPathOffset(pen, graphicsPathArray[i], (int)base.shape.Outline().OffsetX(), (int)base.shape.Outline().OffsetY());
                    }
                }
                // Text is drawn once, after all paths, so it appears over every fill and outline.
                base.DrawText();
                base.canvas.SetSmoothingMode(smoothingMode);
            }
        }
    }
}
