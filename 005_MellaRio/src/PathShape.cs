/*
 * Draws a vector shape whose outline is stored as subpaths of drawing commands, scaled into the
 * element's bounding rectangle. Render reads the bounds, builds a fill brush and an outline pen,
 * then asks BuildPaths for one GraphicsPath per subpath. BuildPaths maps each command's points
 * from the subpath's own coordinate space into the bounds using whole-number arithmetic. Render
 * fills and strokes each path, lays out the element's content, then restores the smoothing mode it
 * changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Shape element whose geometry comes from the element's path definition rather than from a fixed
/// outline.
/// </summary>
internal class PathShape : ShapeElement
{
    internal PathShape(RenderContext A_0, float A_1, float A_2, ShapeStyle3 A_3) :
        base(A_0, A_1, A_2, A_3)
    {
    }

    /// <summary>
    /// Returns null when the element has no path definition; otherwise returns an array with one
    /// entry per subpath, in definition order.
    /// </summary>
    private GraphicsPath[] BuildPaths(RectangleF A_0)
    {
        GraphicsPath path = new GraphicsPath();
        if (element.GetPath() == null)
        {
            return null;
        }
        PathDefinition definition = element.GetPath();
        int count = definition.GetSubPaths().Count;
        GraphicsPath[] paths = new GraphicsPath[count];
        long pathWidth = 0L;
        long pathHeight = 0L;
        long currentX = 0L;
        long currentY = 0L;
        long x1 = 0L;
        long y1 = 0L;
        long x2 = 0L;
        long y2 = 0L;
        long x3 = 0L;
        long y3 = 0L;
        // The bounds are cut to whole numbers, so fractional offsets and sizes are dropped before
        // scaling.
        long left = (long)A_0.X;
        long top = (long)A_0.Y;
        long width = (long)A_0.Width;
        long height = (long)A_0.Height;
        for (int index = 0; index < count; index++)
        {
            path = new GraphicsPath();
            SubPath subPath = (SubPath)definition.GetSubPaths()[index];
            pathWidth = (int)subPath.GetWidth();
            pathHeight = (int)subPath.GetHeight();
            // A zero width becomes 1 so the scaling divisions below do not divide by zero.
            if (pathWidth <= 0L)
            {
                pathWidth++;
            }
            if (pathHeight <= 0L)
            {
                pathHeight++;
            }
            // The enumerator is disposed in the finally block if it supports IDisposable, matching
            // what foreach would do.
            IEnumerator enumerator = subPath.GetCommands().GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    PathCommand command = (PathCommand)enumerator.Current;
                    // Slots beyond the command's item count stay at (0,0), and a command with more
                    // than four items leaves all four at (0,0).
                    Point[] points = new Point[4];
                    int itemCount = command.GetItems().Count;
                    if (itemCount == 1)
                    {
                        points[0] = (Point)command.GetItems()[0];
                    }
                    else if (itemCount == 2)
                    {
                        points[0] = (Point)command.GetItems()[0];
                        points[1] = (Point)command.GetItems()[1];
                    }
                    else if (itemCount == 3)
                    {
                        points[0] = (Point)command.GetItems()[0];
                        points[1] = (Point)command.GetItems()[1];
                        points[2] = (Point)command.GetItems()[2];
                    }
                    else if (itemCount == 4)
                    {
                        points[0] = (Point)command.GetItems()[0];
                        points[1] = (Point)command.GetItems()[1];
                        points[2] = (Point)command.GetItems()[2];
                        points[3] = (Point)command.GetItems()[3];
                    }

                    // Each coordinate is scaled as point * boundsSize / pathSize + offset; for
                    // example X = 50 with a subpath width of 100, a bounds width of 200 and a left
                    // of 10 gives 50 * 200 / 100 + 10 = 110, with the division truncating.
                    PathVerb verb = command.GetStyle();
                    switch (verb)
                    {
                        // The end point is read from the second slot, and the current position
                        // moves to it so the next segment starts there.
                        case PathVerb.LineTo:
                            x1 = points[1].X * width / pathWidth + left;
                            y1 = points[1].Y * height / pathHeight + top;
                            path.AddLine((float)currentX, (float)currentY, (float)x1, (float)y1);
                            currentX = x1;
                            currentY = y1;
                            break;
                        // The three later points are the two Bezier control points and the end
                        // point, and the end point becomes the current position.
                        case PathVerb.CurveTo:
                            x1 = points[1].X * width / pathWidth + left;
                            y1 = points[1].Y * height / pathHeight + top;
                            x2 = points[2].X * width / pathWidth + left;
                            y2 = points[2].Y * height / pathHeight + top;
                            x3 = points[3].X * width / pathWidth + left;
                            y3 = points[3].Y * height / pathHeight + top;
                            path.AddBezier((float)currentX, (float)currentY, (float)x1, (float)y1, (float)x2, (float)y2, (float)x3, (float)y3);
                            currentX = x3;
                            currentY = y3;
                            break;
                        // Only MoveTo uses the first slot; it opens a new figure without drawing
                        // anything.
                        case PathVerb.MoveTo:
                            path.StartFigure();
                            currentX = points[0].X * width / pathWidth + left;
                            currentY = points[0].Y * height / pathHeight + top;
                            break;
                        case PathVerb.Close:
                            path.CloseFigure();
                            break;
                        // The arc is anchored at the bounds' top-left corner, and the current
                        // position is reset there. The doubled, unshifted second point gives the
                        // ellipse's width and height, while the third point's scaled values are
                        // passed as start and sweep angles in degrees.
                        case PathVerb.ArcTo:
                            currentX = left;
                            currentY = top;
                            x1 = points[1].X * width / pathWidth;
                            y1 = points[1].Y * height / pathHeight;
                            x2 = points[2].X * width / pathWidth;
                            y2 = points[2].Y * height / pathHeight;
                            path.AddArc((float)currentX, (float)currentY, (float)(x1 * 2L), (float)(y1 * 2L), (float)x2, (float)y2);
                            break;
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            // Each slot holds its own GraphicsPath with this subpath's figures.
            paths[index] = path;
        }

        return paths;
    }

    /// <summary>
    /// Brush and pen are built before the paths. When BuildPaths returns null or an empty array,
    /// the method returns before the content layout call and before the original smoothing mode is
    /// restored.
    /// </summary>
    internal override void Render()
    {
        RectangleF boundsX = element.GetBounds();
        float x = boundsX.X;
        RectangleF boundsY = element.GetBounds();
        float y = boundsY.Y;
        RectangleF boundsWidth = element.GetBounds();
        float width = boundsWidth.Width;
        RectangleF boundsHeight = element.GetBounds();
        float height = boundsHeight.Height;
        RectangleF rect = new RectangleF(x, y, width, height);
        // The old mode is kept so it can be restored after drawing with antialiasing.
        SmoothingMode oldMode = graphics.GetSmoothingMode();
        graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
        GraphicsPath boundsPath = new GraphicsPath();
        boundsPath.AddRectangle(rect);
        // The fill brush is sized from a rectangle covering the whole bounds, so every subpath
        // shares one brush laid out over the full element.
        Brush brush = ShapeGeometry2.CreatePathBrush(element.GetFill(), boundsPath);
        Pen pen = ShapeGeometry2.CreatePen(element.GetLine());
        GraphicsPath[] paths = BuildPaths(rect);
        if (paths == null)
        {
            return;
        }
        int count = paths.Length;
        if (count == 0)
        {
            return;
        }
        // Each subpath is filled before it is stroked so its outline stays visible on top of the
        // fill; a fill or line reporting none is skipped.
        for (int index = 0; index < count; index++)
        {
            if (!element.GetFill().IsNone())
            {
                graphics.FillPath(brush, paths[index]);
            }
            if (!element.GetLine().IsNone())
            {
                graphics.DrawPath(pen, paths[index]);
            }
        }
        // Content layout runs after the geometry is drawn, and the smoothing mode is restored only
        // after that.
        base.LayoutContent();
        graphics.SetSmoothingMode(oldMode);
    }
}
