/*
 * Paints a shape whose outline is a list of figures. BuildPaths turns each figure's command list
 * into one GraphicsPath scaled into the target rectangle. The override then fills and strokes
 * every path with a brush and pen built from the style, and runs the base content drawing. Points
 * are mapped with long integer arithmetic, so positions are truncated to whole units. Graphics is
 * set to AntiAlias for the drawing, and the value read beforehand is passed back at the end.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class GeometryShapePainter : ShapePainter2
{
    internal GeometryShapePainter(RenderContext2 context, float offsetX, float offsetY, ShapeStyle5 style) : base(context, offsetX, offsetY, style)
    {
    }

    /// <summary>
    /// Returns null when hex.army() is null; otherwise it returns one path per figure in builder
    /// order, and a figure with no commands yields an empty path.
    /// </summary>
    private GraphicsPath[] BuildPaths(RectangleF bounds)
    {
        var path = new GraphicsPath();

        if (hex.army() == null)
        {
            return null;
        }

        var builder = hex.army();

        int figureCount = builder.aegu().Count;

        var paths = new GraphicsPath[figureCount];

        long figureWidth = 0;
        long figureHeight = 0;
        long currentX = 0;
        long currentY = 0;
        long pointX1 = 0;
        long pointY1 = 0;
        long pointX2 = 0;
        long pointY2 = 0;
        long pointX3 = 0;
        long pointY3 = 0;

        long left = (long) bounds.X;
        long top = (long) bounds.Y;
        long width = (long) bounds.Width;
        long height = (long) bounds.Height;

        int figure = 0;

        while (figure < figureCount)
        {
            path = new GraphicsPath();
            figureWidth = (int)((PathFigure)builder.aegu()[figure]).akyq();
            figureHeight = (int)((PathFigure)builder.aegu()[figure]).akyp();

            // A zero size is raised to one so the scaling divisions below never divide by zero.
            if (figureWidth <= 0)
            {
                figureWidth++;
            }

            if (figureHeight <= 0)
            {
                figureHeight++;
            }

            IEnumerator enumerator = ((PathFigure)builder.aegu()[figure]).akyo().GetEnumerator();

            try
            {
                while (enumerator.MoveNext())
                {
                    ShapeState state = ((ShapeState)enumerator.Current);

                    // Unfilled slots stay at (0,0), so a command that reads more slots than its
                    // items supply uses (0,0) for the rest.
                    Point[] points = new Point[4];

                    if (state.Items.Count == 1)
                    {
                        points[0] = ((Point)state.Items[0]);
                    }
                    else if (state.Items.Count == 2)
                    {
                        points[0] = ((Point)state.Items[0]);
                        points[1] = ((Point)state.Items[1]);
                    }
                    else if (state.Items.Count == 3)
                    {
                        points[0] = ((Point)state.Items[0]);
                        points[1] = ((Point)state.Items[1]);
                        points[2] = ((Point)state.Items[2]);
                    }
                    else if (state.Items.Count == 4)
                    {
                        points[0] = ((Point)state.Items[0]);
                        points[1] = ((Point)state.Items[1]);
                        points[2] = ((Point)state.Items[2]);
                        points[3] = ((Point)state.Items[3]);
                    }

                    switch (state.Style)
                    {
                        // LineTo reads slot 1, not 0, and draws from the current point. For a
                        // 1000-unit figure in a 200-wide box at left 10, x = 500 maps to 500 * 200
                        // / 1000 + 10 = 110.
                        case PathCommand.LineTo:
                            pointX1 = points[1].X * width / figureWidth + left;
                            pointY1 = points[1].Y * height / figureHeight + top;
                            path.AddLine((float) currentX, (float) currentY, (float) pointX1, (float) pointY1);

                            currentX = pointX1;
                            currentY = pointY1;

                            break;
                        // A cubic Bezier runs from the current point through control slots 1 and 2
                        // to end slot 3, which becomes the new current point.
                        case PathCommand.CurveTo:
                            pointX1 = points[1].X * width / figureWidth + left;
                            pointY1 = points[1].Y * height / figureHeight + top;
                            pointX2 = points[2].X * width / figureWidth + left;
                            pointY2 = points[2].Y * height / figureHeight + top;
                            pointX3 = points[3].X * width / figureWidth + left;
                            pointY3 = points[3].Y * height / figureHeight + top;
                            path.AddBezier((float) currentX, (float) currentY, (float) pointX1, (float) pointY1, (float) pointX2, (float) pointY2, (float) pointX3, (float) pointY3);

                            currentX = pointX3;
                            currentY = pointY3;

                            break;
                        // Starts a new subpath so the next segment is not joined to the previous
                        // one; only this command reads slot 0.
                        case PathCommand.MoveTo:
                            path.StartFigure();
                            currentX = points[0].X * width / figureWidth + left;
                            currentY = points[0].Y * height / figureHeight + top;
                            break;
                        case PathCommand.Close:
                            path.CloseFigure();
                            break;
                        // The arc's rectangle sits at the box's top-left corner with twice the
                        // scaled slot 1 as its size. Slot 2 gives the start and sweep angles,
                        // scaled like lengths but not offset. The current point is reset to the
                        // box corner, not to the arc's end.
                        case PathCommand.ArcTo:
                            currentX = left;
                            currentY = top;
                            pointX1 = points[1].X * width / figureWidth;
                            pointY1 = points[1].Y * height / figureHeight;
                            pointX2 = points[2].X * width / figureWidth;
                            pointY2 = points[2].Y * height / figureHeight;
                            path.AddArc((float) currentX, (float) currentY, (float) (pointX1 * 2L), (float) (pointY1 * 2L), (float) pointX2, (float) pointY2);

                            break;
                    }
                }
            }
            finally
            {
                // Disposes the enumerator the same way a foreach loop would.
                IDisposable disposable = enumerator as IDisposable;

                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }

            paths[figure] = path;

            figure++;
        }

        return paths;
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        float left = hex.arnm().X;
        float top = hex.arnm().Y;
        float width = hex.arnm().Width;
        float height = hex.arnm().Height;

        var bounds = new RectangleF(left, top, width, height);
        // Read before switching to AntiAlias so the same value can be handed back at the end.
        var smoothing = Graphics.__n8527a891e224136950ff32ca();

        Graphics.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);

        var outline = new GraphicsPath();

        outline.AddRectangle(bounds);

        var brush = LabelLayout3.CreatePathBrush(hex.arnn(), outline);
        var pen = LabelLayout3.CreatePen(hex.arno());

        GraphicsPath[] paths = BuildPaths(bounds);

        // On these early returns neither base.DrawContent nor the final Graphics call runs.
        if (paths == null)
        {
            return;
        }

        int count = paths.Length;

        if (count == 0)
        {
            return;
        }

        int index = 0;

        while (index < count)
        {
            // Each path is filled before it is stroked, so the outline stays on top; arnn().aeha()
            // skips the fill and arno().akxz() skips the stroke.
            if (!hex.arnn().aeha())
            {
                Graphics.__n5feceb66ffc86f38d952786c(brush, paths[index]);
            }

            if (!hex.arno().akxz())
            {
                Graphics.__n5feceb66ffc86f38d952786c(pen, paths[index]);
            }

            index++;
        }

        base.DrawContent();

        Graphics.__n5feceb66ffc86f38d952786c(smoothing);
    }
}
