/*
 * Builds the outline of a closed 18-point polygon for a rectangle: a horizontal bar with an
 * arrowhead at each end, crossed by a vertical bar that spans the full height. Four proportions,
 * measured in 1/21600 of the bounds, set the shape. Each comes from the element's adjustment list
 * when present and otherwise from a fixed default. The path method resolves those four values
 * first, derives the bar and head sizes from them, and then lists the corners in a fixed order.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Only the path-building override is added here; construction passes straight through to
/// ShapePainter2.
/// </summary>
internal class AdjustedPolygonShape : ShapePainter2
{
    internal AdjustedPolygonShape(RenderContext context, float width, float height, ShapeStyle2 style)
        : base(context, width, height, style)
    {
    }

    /// <summary>
    /// Reads the kind code of the adjustment at index; codes 327 to 330 select which of the four
    /// proportions that entry overrides.
    /// </summary>
    private int AdjustKind(int index)
    {
        return ((AdjustValue)element.atkk.afru[index]).xdr();
    }

    /// <summary>
    /// Reads the adjustment's amount as a float in 1/21600 units of the bounds.
    /// </summary>
    private float AdjustAmount(int index)
    {
        return Convert.ToSingle(((AdjustValue)element.atkk.afru[index]).xdq());
    }

    /// <summary>
    /// Returns a new path each call, scaled to bounds; the adjustment count and the order of kind
    /// codes decide which proportions are overridden.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        // Four proportions: vertical-bar inset from left and right, arrowhead corner offset from
        // the top, arrowhead length, and horizontal-bar inset from top and bottom; their defaults
        // are 5500, 5200, 2630 and 8193 out of 21600.
        float stemInsetX = 0f;
        float headOffset = 0f;
        float headLength = 0f;
        float stemInsetY = 0f;
        // One corner per array slot, in the fixed order set below.
        PointF[] points = new PointF[18];
        int count = element.atkk.afru.Count;
        switch (count)
        {
            // With a single adjustment, any kind other than 327, 328 or 329 is treated as the
            // horizontal-bar inset.
            case 1:
                if (AdjustKind(0) == 327)
                {
                    stemInsetX = bounds.Width * (AdjustAmount(0) / 21600f);
                    headOffset = bounds.Height * 5200f / 21600f;
                    headLength = bounds.Width * 2630f / 21600f;
                    stemInsetY = bounds.Height * 8193f / 21600f;
                }
                else if (AdjustKind(0) == 328)
                {
                    // 0.25462964 equals 5500/21600, the default vertical-bar inset.
                    stemInsetX = bounds.Width * 0.25462964f;
                    headOffset = bounds.Height * AdjustAmount(0) / 21600f;
                    headLength = bounds.Width * 2630f / 21600f;
                    stemInsetY = bounds.Height * 8193f / 21600f;
                }
                else if (AdjustKind(0) == 329)
                {
                    stemInsetX = bounds.Width * 0.25462964f;
                    headOffset = bounds.Height * 5200f / 21600f;
                    headLength = bounds.Width * AdjustAmount(0) / 21600f;
                    stemInsetY = bounds.Height * 8193f / 21600f;
                }
                else
                {
                    stemInsetX = bounds.Width * 0.25462964f;
                    headOffset = bounds.Height * 5200f / 21600f;
                    headLength = bounds.Width * 2630f / 21600f;
                    stemInsetY = bounds.Height * AdjustAmount(0) / 21600f;
                }
                break;
            // Pairs must appear in ascending kind order; a pair in any other combination matches
            // no branch, so all four values remain 0.
            case 2:
                if (AdjustKind(0) == 327 && AdjustKind(1) == 328)
                {
                    stemInsetX = bounds.Width * (AdjustAmount(0) / 21600f);
                    headOffset = bounds.Height * AdjustAmount(1) / 21600f;
                    headLength = bounds.Width * 2630f / 21600f;
                    stemInsetY = bounds.Height * 8193f / 21600f;
                }
                else if (AdjustKind(0) == 327 && AdjustKind(1) == 329)
                {
                    stemInsetX = bounds.Width * (AdjustAmount(0) / 21600f);
                    headOffset = bounds.Height * 5200f / 21600f;
                    headLength = bounds.Width * AdjustAmount(1) / 21600f;
                    stemInsetY = bounds.Height * 8193f / 21600f;
                }
                else if (AdjustKind(0) == 327 && AdjustKind(1) == 330)
                {
                    stemInsetX = bounds.Width * (AdjustAmount(0) / 21600f);
                    headOffset = bounds.Height * 5200f / 21600f;
                    headLength = bounds.Width * 2630f / 21600f;
                    stemInsetY = bounds.Height * AdjustAmount(1) / 21600f;
                }
                else if (AdjustKind(0) == 328 && AdjustKind(1) == 329)
                {
                    stemInsetX = bounds.Width * 0.25462964f;
                    headOffset = bounds.Height * AdjustAmount(0) / 21600f;
                    headLength = bounds.Width * AdjustAmount(1) / 21600f;
                    stemInsetY = bounds.Height * 8193f / 21600f;
                }
                else if (AdjustKind(0) == 328 && AdjustKind(1) == 330)
                {
                    stemInsetX = bounds.Width * 0.25462964f;
                    headOffset = bounds.Height * AdjustAmount(0) / 21600f;
                    headLength = bounds.Width * 2630f / 21600f;
                    stemInsetY = bounds.Height * AdjustAmount(1) / 21600f;
                }
                else if (AdjustKind(0) == 329 && AdjustKind(1) == 330)
                {
                    stemInsetX = bounds.Width * 0.25462964f;
                    headOffset = bounds.Height * 5200f / 21600f;
                    headLength = bounds.Width * AdjustAmount(0) / 21600f;
                    stemInsetY = bounds.Height * AdjustAmount(1) / 21600f;
                }
                break;
            // Triples also need ascending kinds; an unmatched triple leaves all four values at 0.
            case 3:
                if (AdjustKind(0) == 327 && AdjustKind(1) == 328 && AdjustKind(2) == 329)
                {
                    stemInsetX = bounds.Width * (AdjustAmount(0) / 21600f);
                    headOffset = bounds.Height * AdjustAmount(1) / 21600f;
                    headLength = bounds.Width * AdjustAmount(2) / 21600f;
                    stemInsetY = bounds.Height * 8193f / 21600f;
                }
                else if (AdjustKind(0) == 327 && AdjustKind(1) == 329 && AdjustKind(2) == 330)
                {
                    stemInsetX = bounds.Width * (AdjustAmount(0) / 21600f);
                    headOffset = bounds.Height * 5200f / 21600f;
                    headLength = bounds.Width * AdjustAmount(1) / 21600f;
                    stemInsetY = bounds.Height * AdjustAmount(2) / 21600f;
                }
                else if (AdjustKind(0) == 328 && AdjustKind(1) == 329 && AdjustKind(2) == 330)
                {
                    stemInsetX = bounds.Width * 0.25462964f;
                    headOffset = bounds.Height * AdjustAmount(0) / 21600f;
                    headLength = bounds.Width * AdjustAmount(1) / 21600f;
                    stemInsetY = bounds.Height * AdjustAmount(2) / 21600f;
                }
                else if (AdjustKind(0) == 327 && AdjustKind(1) == 328 && AdjustKind(2) == 330)
                {
                    stemInsetX = bounds.Width * (AdjustAmount(0) / 21600f);
                    headOffset = bounds.Height * AdjustAmount(1) / 21600f;
                    headLength = bounds.Width * 2630f / 21600f;
                    stemInsetY = bounds.Height * AdjustAmount(2) / 21600f;
                }
                break;
            // With four adjustments the kind codes are not checked; position alone decides each
            // value.
            case 4:
                stemInsetX = bounds.Width * (AdjustAmount(0) / 21600f);
                headOffset = bounds.Height * AdjustAmount(1) / 21600f;
                headLength = bounds.Width * AdjustAmount(2) / 21600f;
                stemInsetY = bounds.Height * AdjustAmount(3) / 21600f;
                break;
            // No adjustments, or more than four, fall back to all four defaults.
            default:
                stemInsetX = bounds.Width * 0.25462964f;
                headOffset = bounds.Height * 5200f / 21600f;
                headLength = bounds.Width * 2630f / 21600f;
                stemInsetY = bounds.Height * 8193f / 21600f;
                break;
        }

        // With 216x108 bounds at the origin and defaults: stemInsetY is 40.965, so the bar is
        // 26.07 tall; headHalf is 54 - 26 = 28; stemWidth is 216 - 110 = 106; stemLeft is 55.
        float stemHeight = bounds.Height - stemInsetY * 2f;
        float headHalf = bounds.Height / 2f - headOffset;
        float head = headLength;
        float stemWidth = bounds.Width - stemInsetX * 2f;
        float centerY = bounds.Y + bounds.Height / 2f;
        // Equivalent to bounds.X + stemInsetX, so the vertical bar is centred horizontally.
        float stemLeft = bounds.X + (bounds.Width - stemWidth) / 2f;

        // Corners run from the left tip along the upper arrowhead and bar edge, around the top of
        // the vertical bar, to the right tip, then back along the lower edges and the bottom of
        // the vertical bar.
        points[0] = new PointF(bounds.X, centerY);
        points[1] = new PointF(bounds.X + head, centerY - headHalf);
        points[2] = new PointF(bounds.X + head, centerY - stemHeight / 2f);
        points[3] = new PointF(stemLeft, centerY - stemHeight / 2f);
        points[4] = new PointF(stemLeft, bounds.Y);
        points[5] = new PointF(stemLeft + stemWidth, bounds.Y);
        points[6] = new PointF(stemLeft + stemWidth, centerY - stemHeight / 2f);
        points[7] = new PointF(bounds.X + bounds.Width - head, centerY - stemHeight / 2f);
        points[8] = new PointF(bounds.X + bounds.Width - head, centerY - headHalf);
        points[9] = new PointF(bounds.X + bounds.Width, centerY);
        points[10] = new PointF(bounds.X + bounds.Width - head, centerY + headHalf);
        // centerY - stemHeight/2 + stemHeight is the lower edge of the horizontal bar.
        points[11] = new PointF(bounds.X + bounds.Width - head, centerY - stemHeight / 2f + stemHeight);
        points[12] = new PointF(stemLeft + stemWidth, centerY - stemHeight / 2f + stemHeight);
        points[13] = new PointF(stemLeft + stemWidth, bounds.Y + bounds.Height);
        points[14] = new PointF(stemLeft, bounds.Y + bounds.Height);
        points[15] = new PointF(stemLeft, centerY - stemHeight / 2f + stemHeight);
        points[16] = new PointF(bounds.X + head, centerY - stemHeight / 2f + stemHeight);
        points[17] = new PointF(bounds.X + head, centerY + headHalf);
        // AddPolygon closes the figure from the last point back to the left tip.
        graphicsPath.AddPolygon(points);
        return graphicsPath;
    }
}
