/*
 * Builds the outline of a shape made of two horizontal bars spanning 13.5% to 86.5% of the width
 * and centred vertically, with bar thickness and spacing taken from AppState.appw adjust values.
 * bounds contributes only its width and height; the guo and gup offsets are added to every point
 * to place it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PathShape : ShapeBase
{
    internal PathShape(RenderContext3 context, float offsetX, float offsetY, ShapeStyle style)
        : base(context, offsetX, offsetY, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        PointF[] points = new PointF[8];
        // Both sizes scale with the shorter side of bounds, reading an adjust value as a fraction
        // of 100000, so 25000 on a 100-unit side gives 25; without appw or without lsm entries the
        // defaults are 0.24562 and 0.1176 of that side, and a missing second entry replaces only
        // the gap.
        float barHeight = 0f;
        float gap = 0f;
        if (AppState.appw != null)
        {
            if (AppState.appw.lsm.Count > 0)
            {
                barHeight = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(AppState.appw.lsm[0]) / 100000f;
                gap = AppState.appw.lsm.Count > 1 ? Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(AppState.appw.lsm[1]) / 100000f : Math.Min(bounds.Width, bounds.Height) * 0.1176f;
            }
            else
            {
                barHeight = Math.Min(bounds.Width, bounds.Height) * 0.24562f;
                gap = Math.Min(bounds.Width, bounds.Height) * 0.1176f;
            }
        }
        else
        {
            barHeight = Math.Min(bounds.Width, bounds.Height) * 0.24562f;
            gap = Math.Min(bounds.Width, bounds.Height) * 0.1176f;
        }
        // A non-positive bar height with a non-zero gap draws just two open lines gap apart;
        // StartFigure after each keeps them from joining into one figure.
        if (barHeight <= 0f && gap != 0f)
        {
            points[0] = new PointF(0.135f * bounds.Width + guo, (bounds.Height - gap) / 2f + gup);
            points[1] = new PointF(0.865f * bounds.Width + guo, (bounds.Height - gap) / 2f + gup);
            points[2] = new PointF(0.135f * bounds.Width + guo, (bounds.Height - gap) / 2f + gap + gup);
            points[3] = new PointF(0.865f * bounds.Width + guo, (bounds.Height - gap) / 2f + gap + gup);
            graphicsPath.AddLine(points[0], points[1]);
            graphicsPath.StartFigure();
            graphicsPath.AddLine(points[2], points[3]);
            graphicsPath.StartFigure();
        }
        else if (barHeight != 0f || gap != 0f)
        {
            // Every other non-zero combination draws two rectangles, including a negative bar
            // height with zero gap. Example with bounds 200x100 and defaults: bar 24.562, gap
            // 11.76, top edge at (100 - 49.124 - 11.76)/2 = 19.558 plus gup, x from 27 to 173 plus
            // guo.
            points[0] = new PointF(0.135f * bounds.Width + guo, (bounds.Height - 2f * barHeight - gap) / 2f + gup);
            points[1] = new PointF(0.865f * bounds.Width + guo, (bounds.Height - 2f * barHeight - gap) / 2f + gup);
            points[2] = new PointF(0.865f * bounds.Width + guo, (bounds.Height - 2f * barHeight - gap) / 2f + barHeight + gup);
            points[3] = new PointF(0.135f * bounds.Width + guo, (bounds.Height - 2f * barHeight - gap) / 2f + barHeight + gup);
            points[4] = new PointF(0.135f * bounds.Width + guo, (bounds.Height - 2f * barHeight - gap) / 2f + barHeight + gap + gup);
            points[5] = new PointF(0.865f * bounds.Width + guo, (bounds.Height - 2f * barHeight - gap) / 2f + barHeight + gap + gup);
            points[6] = new PointF(0.865f * bounds.Width + guo, (bounds.Height - 2f * barHeight - gap) / 2f + barHeight + gap + barHeight + gup);
            points[7] = new PointF(0.135f * bounds.Width + guo, (bounds.Height - 2f * barHeight - gap) / 2f + barHeight + gap + barHeight + gup);
            graphicsPath.AddLine(points[0], points[1]);
            graphicsPath.AddLine(points[1], points[2]);
            graphicsPath.AddLine(points[2], points[3]);
            graphicsPath.AddLine(points[3], points[0]);
            // The fourth line returns to the first point, and StartFigure then separates the
            // second rectangle, which CloseFigure marks closed.
            graphicsPath.StartFigure();
            graphicsPath.AddLine(points[4], points[5]);
            graphicsPath.AddLine(points[5], points[6]);
            graphicsPath.AddLine(points[6], points[7]);
            graphicsPath.AddLine(points[7], points[4]);
            graphicsPath.CloseFigure();
        }
        else
        {
            // With both sizes zero a single mid-height line is drawn out and back and closed, so
            // the returned path is never empty.
            points[0] = new PointF(0.135f * bounds.Width + guo, bounds.Height / 2f + gup);
            points[1] = new PointF(0.865f * bounds.Width + guo, bounds.Height / 2f + gup);
            graphicsPath.AddLine(points[0], points[1]);
            graphicsPath.AddLine(points[1], points[0]);
            graphicsPath.CloseFigure();
        }
        return graphicsPath;
    }
}
