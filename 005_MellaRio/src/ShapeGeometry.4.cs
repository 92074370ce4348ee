/*
 * Builds the outline of a vertical block arrow as a GraphicsPath inside the given bounds, shifted
 * by LeftInset and TopInset. The shaft width and the point where the shaft meets the head come
 * from the adjust list DrawingState.aqep.mdr. When that list is absent or empty, they come from
 * defaults instead. Two degenerate settings return early with simpler figures. Otherwise
 * DrawingState.aqec selects an up- or down-pointing seven-point polygon. Because it reads shared
 * static DrawingState, the values held there at call time decide the shape.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeGeometry : ShapeBase
{
    internal ShapeGeometry(RenderContext context, float left, float top, ShapeStyle style)
        : base(context, left, top, style)
    {
    }

    /// <summary>
    /// Computes shaftWidth as a share of the width and headHeight as the shaft's length along the
    /// height, with the head taking the rest, then fills the points array for the chosen layout and
    /// links them in order.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float shaftWidth;
        float headHeight;
        float ratio;
        PointF[] points = new PointF[7];
        GraphicsPath path = new GraphicsPath();

        if (DrawingState.aqep == null || DrawingState.aqep.mdr.Count <= 0)
        {
            shaftWidth = bounds.Width * 0.5f;
            ratio = bounds.Height > bounds.Width ? bounds.Height / bounds.Width : 1f;
            // Dividing by ratio makes the head length a share of the shorter side: for W=100 and
            // H=200, ratio is 2, so headHeight = 200 * (1 - 50000/200000) = 150 and the head spans
            // 50, half the width.
            headHeight = bounds.Height * (1f - 50000f / (100000f * ratio));
        }
        else
        {
            // Adjust values are in 1/100000 of the width, so 50000 gives half the width; mdr[1]
            // falls back to 50000 when only one entry is stored.
            shaftWidth = bounds.Width * Convert.ToSingle(DrawingState.aqep.mdr[0]) / 100000f;
            ratio = bounds.Height > bounds.Width ? bounds.Height / bounds.Width : 1f;
            headHeight = bounds.Height * (1f - (DrawingState.aqep.mdr.Count > 1 ? Convert.ToSingle(DrawingState.aqep.mdr[1]) : 50000f) / (100000f * ratio));
        }

        // A second adjust of zero makes headHeight exactly equal bounds.Height, so with no shaft
        // width this draws an open T: a line across the top and a line from its middle straight
        // down.
        if (shaftWidth <= 0f && headHeight == bounds.Height)
        {
            points[0] = new PointF(this.LeftInset, this.TopInset);
            points[1] = new PointF(this.LeftInset + bounds.Width / 2f, this.TopInset);
            points[2] = new PointF(this.LeftInset + bounds.Width, this.TopInset);
            points[3] = new PointF(this.LeftInset + bounds.Width / 2f, bounds.Height + this.TopInset);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            path.AddLine(points[1], points[3]);
            return path;
        }

        // With no shaft width and headHeight at or below zero, the head fills the whole height, so
        // only a triangle is drawn with its apex at top centre and its base along the bottom; the
        // remaining points stay unused.
        if (shaftWidth <= 0f && headHeight <= 0f)
        {
            points[0] = new PointF(this.LeftInset + bounds.Width / 2f, this.TopInset);
            points[1] = new PointF(this.LeftInset + bounds.Width, bounds.Height + this.TopInset);
            points[2] = new PointF(this.LeftInset, bounds.Height + this.TopInset);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            path.AddLine(points[2], points[0]);
            return path;
        }

        // Values 1 and 4 give the same upward arrow, with the head on top and the shaft below; 2
        // and 3 give a downward one, with the shaft on top and the head at the bottom.
        switch (DrawingState.aqec)
        {
            case 1:
                points[0] = new PointF(this.LeftInset, bounds.Height - headHeight + this.TopInset);
                points[1] = new PointF(bounds.Width / 2f + this.LeftInset, this.TopInset);
                points[2] = new PointF(bounds.Width + this.LeftInset, bounds.Height - headHeight + this.TopInset);
                points[3] = new PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + this.LeftInset, bounds.Height - headHeight + this.TopInset);
                points[4] = new PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + this.LeftInset, bounds.Height + this.TopInset);
                points[5] = new PointF((bounds.Width - shaftWidth) / 2f + this.LeftInset, bounds.Height + this.TopInset);
                points[6] = new PointF((bounds.Width - shaftWidth) / 2f + this.LeftInset, bounds.Height - headHeight + this.TopInset);
                break;
            case 2:
            case 3:
                // The shaft is centred: for W=100 and shaftWidth=50, its sides sit 25 and 75 from
                // LeftInset.
                points[0] = new PointF(this.LeftInset + (bounds.Width - shaftWidth) / 2f, this.TopInset);
                points[1] = new PointF(this.LeftInset + (bounds.Width - shaftWidth) / 2f + shaftWidth, this.TopInset);
                points[2] = new PointF(this.LeftInset + (bounds.Width - shaftWidth) / 2f + shaftWidth, headHeight + this.TopInset);
                points[3] = new PointF(this.LeftInset + bounds.Width, headHeight + this.TopInset);
                points[4] = new PointF(this.LeftInset + bounds.Width / 2f, bounds.Height + this.TopInset);
                points[5] = new PointF(this.LeftInset, headHeight + this.TopInset);
                points[6] = new PointF(this.LeftInset + (bounds.Width - shaftWidth) / 2f, headHeight + this.TopInset);
                break;
            case 4:
                points[0] = new PointF(this.LeftInset, bounds.Height - headHeight + this.TopInset);
                points[1] = new PointF(this.LeftInset + bounds.Width / 2f, this.TopInset);
                points[2] = new PointF(this.LeftInset + bounds.Width, bounds.Height - headHeight + this.TopInset);
                points[3] = new PointF(this.LeftInset + (bounds.Width - shaftWidth) / 2f + shaftWidth, bounds.Height - headHeight + this.TopInset);
                points[4] = new PointF(this.LeftInset + (bounds.Width - shaftWidth) / 2f + shaftWidth, bounds.Height + this.TopInset);
                points[5] = new PointF(this.LeftInset + (bounds.Width - shaftWidth) / 2f, bounds.Height + this.TopInset);
                points[6] = new PointF(this.LeftInset + (bounds.Width - shaftWidth) / 2f, bounds.Height - headHeight + this.TopInset);
                break;
        }

        // Points are joined in array order and then back to the first, so each layout lists them
        // in sequence around the outline.
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[5]);
        path.AddLine(points[5], points[6]);
        path.AddLine(points[6], points[0]);
        path.CloseFigure();
        path.CloseFigure();
        return path;
    }
}
