/*
 * Draws a shape made of vector figures, scaling each figure's own coordinates into the shape's
 * bounding rectangle. The drawing override reads the rectangle from DrawingState.aqfk() and builds
 * one brush and one pen. It then calls BuildPaths, which turns the elements of
 * DrawingState.aqew().adfd() into one GraphicsPath apiece. Each path is filled and then stroked,
 * subject to two flags. Smoothing is switched to anti-aliasing while drawing and is set back to
 * the saved mode at the end.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PathFigureShape : ShapeBase
{
    internal PathFigureShape(RenderContext A_0, float A_1, float A_2, ShapeStyle A_3) :
        base(A_0, A_1, A_2, A_3)
    {
    }
    /// <summary>
    /// Returns one path per element, in the same order. Points are scaled by integer math (point ×
    /// rectangle size ÷ element coordinate size) and offset by the rectangle's origin. currentX and
    /// currentY carry the pen position from one command to the next within a figure.
    /// </summary>
    private GraphicsPath[] BuildPaths(RectangleF bounds)
    {
        Outline2 outline;
        int count;
        GraphicsPath[] paths;
        long coordWidth;
        long coordHeight;
        long currentX;
        long currentY;
        long x1;
        long y1;
        long x2;
        long y2;
        long x3;
        long y3;
        long originX;
        long originY;
        long width;
        long height;
        PathElement element;
        Point[] points;
        int pointCount;
        GraphicsPath path;
        // Each figure gets its own path, created at the start of the loop below.
        path = new GraphicsPath();
        // A null result tells the caller there is nothing to draw.
        if (DrawingState.aqew() == null)
        {
            return null;
        }
        outline = DrawingState.aqew();
        count = outline.adfd().Count;
        paths = new GraphicsPath[count];
        coordWidth = 0;
        coordHeight = 0;
        currentX = 0;
        currentY = 0;
        originX = (long)bounds.X;
        originY = (long)bounds.Y;
        width = (long)bounds.Width;
        height = (long)bounds.Height;
        for (int index = 0; index < count; index++)
        {
            path = new GraphicsPath();
            element = (PathElement)outline.adfd()[index];
            // The two extents are cast to int and then widened to long, so any fraction is
            // dropped.
            coordWidth = (int)element.ajum();
            coordHeight = (int)element.ajul();
            // A zero extent becomes one, so the divisions below never divide by zero.
            if (coordWidth <= 0)
            {
                coordWidth++;
            }
            if (coordHeight <= 0)
            {
                coordHeight++;
            }
            foreach (CurveCommand command in element.ajuk())
            {
                // A new four-slot array is made for each command, and any slot beyond the
                // command's point count stays (0,0). Each kind reads fixed slots: a line reads
                // slot 1, a Bezier slots 1 to 3, a move slot 0, and an arc slots 1 and 2.
                points = new Point[4];
                pointCount = command.aodu().Count;
                if (pointCount == 1)
                {
                    points[0] = (Point)command.aodu()[0];
                }
                else if (pointCount == 2)
                {
                    points[0] = (Point)command.aodu()[0];
                    points[1] = (Point)command.aodu()[1];
                }
                else if (pointCount == 3)
                {
                    points[0] = (Point)command.aodu()[0];
                    points[1] = (Point)command.aodu()[1];
                    points[2] = (Point)command.aodu()[2];
                }
                else if (pointCount == 4)
                {
                    points[0] = (Point)command.aodu()[0];
                    points[1] = (Point)command.aodu()[1];
                    points[2] = (Point)command.aodu()[2];
                    points[3] = (Point)command.aodu()[3];
                }

                switch (command.aodt())
                {
                    case CommandKind.aodv:
                        {
                            // The multiplication comes before the division so precision is kept.
                            // For example, X=500, width=200, coordWidth=1000 and originX=10 give
                            // 500*200/1000+10 = 110.
                            x1 = points[1].X * width / coordWidth + originX;
                            y1 = points[1].Y * height / coordHeight + originY;
                            path.AddLine(currentX, currentY, x1, y1);
                            currentX = x1;
                            currentY = y1;
                            break;
                        }
                    case CommandKind.aodw:
                        {
                            x1 = points[1].X * width / coordWidth + originX;
                            y1 = points[1].Y * height / coordHeight + originY;
                            x2 = points[2].X * width / coordWidth + originX;
                            y2 = points[2].Y * height / coordHeight + originY;
                            x3 = points[3].X * width / coordWidth + originX;
                            y3 = points[3].Y * height / coordHeight + originY;
                            // The curve starts at the current pen position, and the end point
                            // becomes the new position.
                            path.AddBezier(currentX, currentY, x1, y1, x2, y2, x3, y3);
                            currentX = x3;
                            currentY = y3;
                            break;
                        }
                    case CommandKind.aodx:
                        {
                            // Begins a new subfigure. A move adds no segment and only sets where
                            // the next line or curve starts.
                            path.StartFigure();
                            currentX = points[0].X * width / coordWidth + originX;
                            currentY = points[0].Y * height / coordHeight + originY;
                            break;
                        }
                    case CommandKind.aody:
                        {
                            path.CloseFigure();
                            break;
                        }
                    case CommandKind.aoea:
                        {
                            // The arc's box is anchored at the rectangle origin, and its size is
                            // twice the scaled slot 1 values. The scaled slot 2 values are passed
                            // as the start and sweep angles in degrees.
                            currentX = originX;
                            currentY = originY;
                            x1 = points[1].X * width / coordWidth;
                            y1 = points[1].Y * height / coordHeight;
                            x2 = points[2].X * width / coordWidth;
                            y2 = points[2].Y * height / coordHeight;
                            path.AddArc(currentX, currentY, x1 * 2, y1 * 2, x2, y2);
                            break;
                        }
                    default:
                        break;
                }
            }

            paths[index] = path;
        }

        return paths;
    }
    /// <summary>
    /// Paints every path from BuildPaths onto Canvas with the shared brush and pen, then runs the
    /// base drawing step.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c()
    {
        int count;
        int index;
        float left;
        float top;
        float width;
        float height;
        RectangleF bounds;
        SmoothingMode previousMode;
        GraphicsPath boundsPath;
        Brush brush;
        Pen pen;
        GraphicsPath[] paths;
        left = DrawingState.aqfk().X;
        top = DrawingState.aqfk().Y;
        width = DrawingState.aqfk().Width;
        height = DrawingState.aqfk().Height;
        bounds = new RectangleF(left, top, width, height);
        // Saved so that the mode in effect before this shape can be restored after drawing.
        previousMode = Canvas.__n4ec9599fc203d176a301536c();
        Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        boundsPath = new GraphicsPath();
        boundsPath.AddRectangle(bounds);
        // The brush is mapped over the whole bounding rectangle rather than each figure, so all
        // figures share one fill region.
        brush = BoundsCalculator.CreatePathBrush(DrawingState.aqfl(), boundsPath);
        pen = BoundsCalculator.CreatePen(DrawingState.aqfm());
        paths = BuildPaths(bounds);
        if (paths == null)
        {
            return;
        }

        count = paths.Length;
        if (count == 0)
        {
            return;
        }

        for (index = 0; index < count; index++)
        {
            // Filling comes before stroking so the outline is drawn on top of the fill.
            if (!DrawingState.aqfl().adfj())
            {
                Canvas.__n5feceb66ffc86f38d952786c(brush, paths[index]);
            }

            if (!DrawingState.aqfm().ajtv())
            {
                Canvas.__n5feceb66ffc86f38d952786c(pen, paths[index]);
            }
        }

        // The base step runs while anti-aliasing is still on, and the saved mode is restored only
        // afterwards.
        base.__n6b86b273ff34fce19d6b804e();
        Canvas.__n5feceb66ffc86f38d952786c(previousMode);
    }
}
