/*
 * Builds two equal horizontal bars separated by a gap, centred vertically in the bounds, spanning
 * 13.5% to 86.5% of the width and offset by hdp and hdq. The bar and gap heights scale with the
 * smaller side, taken from ShapeModel.arlg.mld scaled by 100000 or from fixed defaults. Degenerate
 * sizes fall back to two lines or to a single line.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Custom shape with 8 vertexs.
/// </summary>
internal class TwinBarShape : ShapeBase
{

    /// <summary>
    /// Initializes a new instance of the TwinBarShape class.
    /// </summary>
    internal TwinBarShape(RenderContext context, float offsetX, float offsetY, ShapeStyle2 style) : base(context, offsetX, offsetY, style)
    {
    }

    /// <summary>
    /// Covert bounds to GraphicsPath .
    /// </summary>
    /// <param name="bounds">The bounds of the shape.</param>
    /// <returns>GraphicsPath</returns>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[8];
        float barHeight = 0f;
        float gapHeight = 0f;
        if (ShapeModel.arlg == null || ShapeModel.arlg.mld.Count <= 0)
        {
            // For a 100 by 100 box the defaults give a barHeight of 24.562 and a gapHeight of
            // 11.76.
            barHeight = Math.Min(bounds.Width, bounds.Height) * 0.24562f;
            gapHeight = Math.Min(bounds.Width, bounds.Height) * 0.1176f;
        }
        else
        {
            // With adjustment values present, the first sets the bar and the second, if any, the gap.
            barHeight = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(ShapeModel.arlg.mld[0]) / 100000f;
            gapHeight = ShapeModel.arlg.mld.Count > 1 ? Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(ShapeModel.arlg.mld[1]) / 100000f : Math.Min(bounds.Width, bounds.Height) * 0.1176f;
        }
        // With no bar thickness but a nonzero gap, only the two lines bounding the gap are drawn.
        // Each is its own open figure, so no stroke joins them.
        if ((barHeight <= 0f) && (gapHeight != 0f))
        {
            points[0] = new PointF((0.135f * bounds.Width) + this.hdp, ((bounds.Height - gapHeight) / 2f) + this.hdq);
            points[1] = new PointF((0.865f * bounds.Width) + this.hdp, ((bounds.Height - gapHeight) / 2f) + this.hdq);
            points[2] = new PointF((0.135f * bounds.Width) + this.hdp, (((bounds.Height - gapHeight) / 2f) + gapHeight) + this.hdq);
            points[3] = new PointF((0.865f * bounds.Width) + this.hdp, (((bounds.Height - gapHeight) / 2f) + gapHeight) + this.hdq);
            path.AddLine(points[0], points[1]);
            path.StartFigure();
            path.AddLine(points[2], points[3]);
            path.StartFigure();
            return path;
        }
        // Any other case with a nonzero size draws two rectangles. The block of two bars and the
        // gap is centred, so its top is at (H - 2·bar - gap) / 2. In the 100 by 100 example the
        // edges fall at 19.558, 44.12, 55.88 and 80.442, which leaves 19.558 above and below.
        if ((barHeight != 0f) || (gapHeight != 0f))
        {
            points[0] = new PointF((0.135f * bounds.Width) + this.hdp, ((bounds.Height - (2f * barHeight) - gapHeight) / 2f) + this.hdq);
            points[1] = new PointF((0.865f * bounds.Width) + this.hdp, ((bounds.Height - (2f * barHeight) - gapHeight) / 2f) + this.hdq);
            points[2] = new PointF((0.865f * bounds.Width) + this.hdp, (((bounds.Height - (2f * barHeight) - gapHeight) / 2f) + barHeight) + this.hdq);
            points[3] = new PointF((0.135f * bounds.Width) + this.hdp, (((bounds.Height - (2f * barHeight) - gapHeight) / 2f) + barHeight) + this.hdq);
            points[4] = new PointF((0.135f * bounds.Width) + this.hdp, (((bounds.Height - (2f * barHeight) - gapHeight) / 2f) + barHeight + gapHeight) + this.hdq);
            points[5] = new PointF((0.865f * bounds.Width) + this.hdp, (((bounds.Height - (2f * barHeight) - gapHeight) / 2f) + barHeight + gapHeight) + this.hdq);
            points[6] = new PointF((0.865f * bounds.Width) + this.hdp, (((bounds.Height - (2f * barHeight) - gapHeight) / 2f) + barHeight + gapHeight + barHeight) + this.hdq);
            points[7] = new PointF((0.135f * bounds.Width) + this.hdp, (((bounds.Height - (2f * barHeight) - gapHeight) / 2f) + barHeight + gapHeight + barHeight) + this.hdq);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            path.AddLine(points[2], points[3]);
            path.AddLine(points[3], points[0]);
            // Starting a new figure keeps the second rectangle from being joined to the first.
            path.StartFigure();
            path.AddLine(points[4], points[5]);
            path.AddLine(points[5], points[6]);
            path.AddLine(points[6], points[7]);
            path.AddLine(points[7], points[4]);
            path.CloseFigure();
        }
        else
        {
            // When both sizes are zero, the shape collapses to one line at mid-height, traced out
            // and back and then closed.
            points[0] = new PointF((0.135f * bounds.Width) + this.hdp, ((bounds.Height / 2f) + this.hdq));
            points[1] = new PointF((0.865f * bounds.Width) + this.hdp, ((bounds.Height / 2f) + this.hdq));
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[0]);
            path.CloseFigure();
        }
        return path;
    }
}
