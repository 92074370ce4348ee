/*
 * Renders stored vector paths scaled into the transform's bounds. Draw saves the canvas smoothing
 * mode, switches to anti-aliasing and prepares a brush and a pen. It then gets one GraphicsPath
 * per stored group from BuildPaths, fills or strokes each one depending on two flags, draws text
 * through the base class, and finally restores the saved mode. BuildPaths walks each group's
 * segments in order, carrying a current point that line, curve and figure-start segments update.
 * It maps every coordinate from the group's own size into the given rectangle with integer
 * arithmetic.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PathSprite : ShapeBase2
{
    internal PathSprite(RenderContext2 A_0, float A_1, float A_2, spr័ A_3) : base(A_0, A_1, A_2, A_3)
    {
    }

    /// <summary>
    /// Returns null when the transform has no path collection; otherwise one entry per stored path.
    /// Each entry holds its own GraphicsPath with that path's figures.
    /// </summary>
    private GraphicsPath[] BuildPaths(RectangleF A_0)
    {
        if (transform.ᜌ() != null)
        {
            GraphicsPath graphicsPath = new GraphicsPath();
            ShapeCollection2 converter = transform.ᜌ();
            int count = converter.ᜀ().Count;
            GraphicsPath[] array = new GraphicsPath[count];
            int pathWidth = 0;
            int pathHeight = 0;
            // The current point lives outside the group loop, so a group that does not open with a
            // figure-start segment continues from the previous group's last point, and the very
            // first such group starts from (0, 0) without the left/top offset.
            int currentX = 0;
            int currentY = 0;
            // The bounds are truncated to int before scaling, so fractional positions and sizes
            // are dropped.
            int left = (int)A_0.X;
            int top = (int)A_0.Y;
            int width = (int)A_0.Width;
            int height = (int)A_0.Height;
            int i = 0;
            while (i < count)
            {
                graphicsPath = new GraphicsPath();
                pathWidth = (int)((ShapeGroup2)converter.ᜀ()[i]).ᜂ();
                pathHeight = (int)((ShapeGroup2)converter.ᜀ()[i]).ᜁ();
                // A zero size becomes 1, so the divisions below have a nonzero divisor.
                if (pathWidth <= 0)
                {
                    pathWidth++;
                }
                if (pathHeight <= 0)
                {
                    pathHeight++;
                }
                // The enumerator is walked by hand, with a finally that disposes it when it is
                // disposable, just as a foreach would; each element is cast to PathSegment3.
                IEnumerator enumerator = ((ShapeGroup2)converter.ᜀ()[i]).ᜀ().GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        PathSegment3 segment = (PathSegment3)enumerator.Current;
                        // Up to four stored points are copied; slots not filled stay at (0, 0),
                        // and a segment with more than four points copies none.
                        System.Drawing.Point[] points = new System.Drawing.Point[4];
                        int pointCount = segment.ᜀ().Count;
                        if (pointCount == 1)
                        {
                            points[0] = (System.Drawing.Point)segment.ᜀ()[0];
                        }
                        else if (pointCount == 2)
                        {
                            points[0] = (System.Drawing.Point)segment.ᜀ()[0];
                            points[1] = (System.Drawing.Point)segment.ᜀ()[1];
                        }
                        else if (pointCount == 3)
                        {
                            points[0] = (System.Drawing.Point)segment.ᜀ()[0];
                            points[1] = (System.Drawing.Point)segment.ᜀ()[1];
                            points[2] = (System.Drawing.Point)segment.ᜀ()[2];
                        }
                        else if (pointCount == 4)
                        {
                            points[0] = (System.Drawing.Point)segment.ᜀ()[0];
                            points[1] = (System.Drawing.Point)segment.ᜀ()[1];
                            points[2] = (System.Drawing.Point)segment.ᜀ()[2];
                            points[3] = (System.Drawing.Point)segment.ᜀ()[3];
                        }
                        // Segment kinds not listed here are skipped and leave the current point
                        // unchanged.
                        switch (segment.ᜁ())
                        {
                            case spr᮪.ᜀ:
                                {
                                    // Each coordinate maps as value times target size, divided by
                                    // group size, plus the edge: x of 333 with width 200, group
                                    // width 1000 and left 10 gives 66600 / 1000 = 66 after
                                    // truncation, then 76.
                                    int endX = points[1].X * width / pathWidth + left;
                                    int endY = points[1].Y * height / pathHeight + top;
                                    // The line runs from the current point to points[1], which
                                    // then becomes the current point; points[0] is not used here.
                                    graphicsPath.AddLine(currentX, currentY, endX, endY);
                                    currentX = endX;
                                    currentY = endY;
                                    break;
                                }
                            case spr᮪.ᜁ:
                                {
                                    int control1X = points[1].X * width / pathWidth + left;
                                    int control1Y = points[1].Y * height / pathHeight + top;
                                    int control2X = points[2].X * width / pathWidth + left;
                                    int control2Y = points[2].Y * height / pathHeight + top;
                                    int endX = points[3].X * width / pathWidth + left;
                                    int endY = points[3].Y * height / pathHeight + top;
                                    // points[1] and points[2] are the Bezier control points and
                                    // points[3] is the end point, with the curve drawn from the
                                    // current point.
                                    graphicsPath.AddBezier(currentX, currentY, control1X, control1Y, control2X, control2Y, endX, endY);
                                    currentX = endX;
                                    currentY = endY;
                                    break;
                                }
                            case spr᮪.ᜂ:
                                {
                                    // A new figure starts at points[0] without drawing anything.
                                    graphicsPath.StartFigure();
                                    currentX = points[0].X * width / pathWidth + left;
                                    currentY = points[0].Y * height / pathHeight + top;
                                    break;
                                }
                            case spr᮪.ᜃ:
                                {
                                    // The figure is joined back to its start, and the current
                                    // point is left as it was.
                                    graphicsPath.CloseFigure();
                                    break;
                                }
                            case spr᮪.ᜅ:
                                {
                                    // The arc's box is anchored at the rectangle's top-left
                                    // corner, with twice the scaled points[1] as its size, and
                                    // points[2], scaled the same way, supplies the two angles; the
                                    // current point is reset to that corner.
                                    currentX = left;
                                    currentY = top;
                                    int radiusX = points[1].X * width / pathWidth;
                                    int radiusY = points[1].Y * height / pathHeight;
                                    int startAngle = points[2].X * width / pathWidth;
                                    int sweepAngle = points[2].Y * height / pathHeight;
                                    graphicsPath.AddArc(currentX, currentY, radiusX * 2, radiusY * 2, (float)startAngle, (float)sweepAngle);
                                    break;
                                }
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
                // This stores the path object built for this entry.
                array[i] = graphicsPath;
                i++;
            }
            return array;
        }
        return null;
    }

    internal override void Draw()
    {
        float left = transform.ᜏ().X;
        float top = transform.ᜏ().Y;
        float width = transform.ᜏ().Width;
        float height = transform.ᜏ().Height;
        RectangleF rect = new RectangleF(left, top, width, height);
        // The previous mode is captured so it can be put back after the paths and text are drawn.
        SmoothingMode smoothingMode = canvas.__n01485efd6a05ab365aec7ee8();
        canvas.ᜀ(SmoothingMode.AntiAlias);
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddRectangle(rect);
        // The brush is built once, against a rectangle path over the full bounds, and the same
        // brush fills every path.
        Brush brush = BrushFactory3.ᜀ(transform.ᜮ(), graphicsPath);
        Pen pen = BrushFactory3.ᜀ(transform.ᜊ());
        GraphicsPath[] array = this.BuildPaths(rect);
        if (array == null)
        {
            return;
        }
        int count = array.Length;
        if (count == 0)
        {
            return;
        }
        int i = 0;
        while (i < count)
        {
            // Each path is filled before it is stroked, so its outline lies over its own fill;
            // ᜮ().ᜂ() being true skips the fill, and ᜊ().ᜊ() being true skips the outline.
            if (!transform.ᜮ().ᜂ())
            {
                canvas.ᜀ(brush, array[i]);
            }
            if (!transform.ᜊ().ᜊ())
            {
                canvas.ᜀ(pen, array[i]);
            }
            i++;
        }
        // Text is drawn after all the paths, so it sits on top of them.
        base.DrawText();
        canvas.ᜀ(smoothingMode);
    }
}
