/*
 * Builds the outline of two equal horizontal bars, each running from 13.5% to 86.5% of the bounds
 * width and stacked around the vertical middle with a gap between them. Bar thickness and gap come
 * from the first two adjustment values, in units of 1/100000 of the shorter side, or from fixed
 * ratios when there are none. Zero-thickness bars become two separate lines, and zero thickness
 * with no gap becomes one closed line. Only the width and height of bounds are read, and every
 * point is offset by originX and originY.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CubeShape : ShapeElement
{
    internal CubeShape(RenderContext context, float x, float y, ShapeStyle3 style)
        : base(context, x, y, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[8];
        float barHeight = 0f;
        float gap = 0f;

        // A single adjustment sets only the thickness, and the gap then keeps the 0.1176 ratio.
        // For example, a shorter side of 100 with mls[0] = 20000 gives barHeight 20.
        if (element.arlw != null && element.arlw.mls.Count > 0)
        {
            barHeight = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(element.arlw.mls[0]) / 100000f;
            gap = element.arlw.mls.Count > 1 ? Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(element.arlw.mls[1]) / 100000f : Math.Min(bounds.Width, bounds.Height) * 0.1176f;
        }
        else
        {
            barHeight = Math.Min(bounds.Width, bounds.Height) * 0.24562f;
            gap = Math.Min(bounds.Width, bounds.Height) * 0.1176f;
        }

        // A negative thickness also comes here when the gap is non-zero. Each line is its own open
        // figure.
        if (barHeight <= 0f && gap != 0f)
        {
            // Bars without thickness: two horizontal lines.
            points[0] = new PointF(0.135f * bounds.Width + originX, (bounds.Height - gap) / 2f + originY);
            points[1] = new PointF(0.865f * bounds.Width + originX, (bounds.Height - gap) / 2f + originY);
            points[2] = new PointF(0.135f * bounds.Width + originX, (bounds.Height - gap) / 2f + gap + originY);
            points[3] = new PointF(0.865f * bounds.Width + originX, (bounds.Height - gap) / 2f + gap + originY);
            path.AddLine(points[0], points[1]);
            path.StartFigure();
            path.AddLine(points[2], points[3]);
            path.StartFigure();
            return path;
        }

        // With no thickness and no gap, the line is traced out and back and then closed, giving a
        // figure with no area at the exact vertical middle.
        if (barHeight == 0f && gap == 0f)
        {
            points[0] = new PointF(0.135f * bounds.Width + originX, bounds.Height / 2f + originY);
            points[1] = new PointF(0.865f * bounds.Width + originX, bounds.Height / 2f + originY);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[0]);
            path.CloseFigure();
        }
        else
        {
            // Centres the pair vertically. For example, 200 x 100 with defaults gives barHeight
            // 24.562 and gap 11.76, so top is 19.558, the bars cover 19.558 to 44.12 and 55.88 to
            // 80.442, and x runs from 27 to 173.
            float top = (bounds.Height - 2f * barHeight - gap) / 2f;
            points[0] = new PointF(0.135f * bounds.Width + originX, top + originY);
            points[1] = new PointF(0.865f * bounds.Width + originX, top + originY);
            points[2] = new PointF(0.865f * bounds.Width + originX, top + barHeight + originY);
            points[3] = new PointF(0.135f * bounds.Width + originX, top + barHeight + originY);
            points[4] = new PointF(0.135f * bounds.Width + originX, top + barHeight + gap + originY);
            points[5] = new PointF(0.865f * bounds.Width + originX, top + barHeight + gap + originY);
            points[6] = new PointF(0.865f * bounds.Width + originX, top + barHeight + gap + barHeight + originY);
            points[7] = new PointF(0.135f * bounds.Width + originX, top + barHeight + gap + barHeight + originY);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            path.AddLine(points[2], points[3]);
            path.AddLine(points[3], points[0]);
            path.StartFigure();
            path.AddLine(points[4], points[5]);
            path.AddLine(points[5], points[6]);
            path.AddLine(points[6], points[7]);
            path.AddLine(points[7], points[4]);
            path.CloseFigure();
        }

        return path;
    }
}
