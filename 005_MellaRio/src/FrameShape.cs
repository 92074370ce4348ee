/*
 * Builds a single closed polygon that is symmetric about both centre lines of the bounds. It has a
 * pointed head at the top and bottom centre, a stem joining each head to a band that spans the
 * full width across the middle. Four proportions set the outline: the band's top edge, the head's
 * side inset, the head's depth and the stem's side inset. Each proportion comes from the shape's
 * adjustment list or from a fixed default. The adjustments are read in 21600ths of the bounds.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FrameShape : ShapeRenderer3
{
    internal FrameShape(RenderContext2 context, float originX, float originY, ShapeStyle style) : base(context, originX, originY, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        // The four adjustment-driven values start at 0 and keep it when no branch of the switch
        // assigns them; the other four are derived after the switch.
        float stemWidth = 0f;
        float headSpan = 0f;
        float headTop = 0f;
        float barHeight = 0f;
        float barTop = 0f;
        float headInset = 0f;
        float headDepth = 0f;
        float stemInset = 0f;
        // Eighteen vertices, walked from the top tip down the right side, round the bottom tip and
        // up the left side.
        PointF[] points = new PointF[18];
        // Each adjustment's yaa() is compared as an id and its xzz() is converted and divided by
        // 21600: id 327 sets barTop as a fraction of height, 328 headInset of width, 329 headDepth
        // of height, 330 stemInset of width. The branch is picked by list length, then by ids in
        // list order.
        switch (Shape.ausx.agtn.Count)
        {
            // A single adjustment overrides one value; the other three take the defaults of the
            // default case.
            case 1:
                if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 327)
                {
                    barTop = bounds.Height * (Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f);
                    headInset = bounds.Width * 5200f / 21600f;
                    headDepth = bounds.Height * 2630f / 21600f;
                    stemInset = bounds.Width * 8193f / 21600f;
                }
                else if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 328)
                {
                    barTop = bounds.Height * 0.25462964f;
                    headInset = bounds.Width * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f;
                    headDepth = bounds.Height * 2630f / 21600f;
                    stemInset = bounds.Width * 8193f / 21600f;
                }
                else if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 329)
                {
                    barTop = bounds.Height * 0.25462964f;
                    headInset = bounds.Width * 5200f / 21600f;
                    headDepth = bounds.Height * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f;
                    stemInset = bounds.Width * 8193f / 21600f;
                }
                else
                {
                    // Any id other than 327, 328 or 329 lands here and is used as stemInset, with
                    // no check for 330.
                    barTop = bounds.Height * 0.25462964f;
                    headInset = bounds.Width * 5200f / 21600f;
                    headDepth = bounds.Height * 2630f / 21600f;
                    stemInset = bounds.Width * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f;
                }
                break;
            // Only these six ascending id pairs are recognised; a pair in another order or with
            // other ids matches no branch and leaves all four values at 0.
            case 2:
                if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 327 && ((ShapeAdjustment)Shape.ausx.agtn[1]).yaa() == 328)
                {
                    barTop = bounds.Height * (Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f);
                    headInset = bounds.Width * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz()) / 21600f;
                    headDepth = bounds.Height * 2630f / 21600f;
                    stemInset = bounds.Width * 8193f / 21600f;
                }
                else if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 327 && ((ShapeAdjustment)Shape.ausx.agtn[1]).yaa() == 329)
                {
                    barTop = bounds.Height * (Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f);
                    headInset = bounds.Width * 5200f / 21600f;
                    headDepth = bounds.Height * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz()) / 21600f;
                    stemInset = bounds.Width * 8193f / 21600f;
                }
                else if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 327 && ((ShapeAdjustment)Shape.ausx.agtn[1]).yaa() == 330)
                {
                    barTop = bounds.Height * (Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f);
                    headInset = bounds.Width * 5200f / 21600f;
                    headDepth = bounds.Height * 2630f / 21600f;
                    stemInset = bounds.Width * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz()) / 21600f;
                }
                else if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 328 && ((ShapeAdjustment)Shape.ausx.agtn[1]).yaa() == 329)
                {
                    barTop = bounds.Height * 0.25462964f;
                    headInset = bounds.Width * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f;
                    headDepth = bounds.Height * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz()) / 21600f;
                    stemInset = bounds.Width * 8193f / 21600f;
                }
                else if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 328 && ((ShapeAdjustment)Shape.ausx.agtn[1]).yaa() == 330)
                {
                    barTop = bounds.Height * 0.25462964f;
                    headInset = bounds.Width * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f;
                    headDepth = bounds.Height * 2630f / 21600f;
                    stemInset = bounds.Width * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz()) / 21600f;
                }
                else if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 329 && ((ShapeAdjustment)Shape.ausx.agtn[1]).yaa() == 330)
                {
                    barTop = bounds.Height * 0.25462964f;
                    headInset = bounds.Width * 5200f / 21600f;
                    headDepth = bounds.Height * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f;
                    stemInset = bounds.Width * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz()) / 21600f;
                }
                break;
            // Four ascending id triples are recognised, tested in this order; any other triple
            // leaves all four values at 0.
            case 3:
                if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 327 && ((ShapeAdjustment)Shape.ausx.agtn[1]).yaa() == 328 && ((ShapeAdjustment)Shape.ausx.agtn[2]).yaa() == 329)
                {
                    barTop = bounds.Height * (Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f);
                    headInset = bounds.Width * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz()) / 21600f;
                    headDepth = bounds.Height * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[2]).xzz()) / 21600f;
                    stemInset = bounds.Width * 8193f / 21600f;
                }
                else if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 327 && ((ShapeAdjustment)Shape.ausx.agtn[1]).yaa() == 329 && ((ShapeAdjustment)Shape.ausx.agtn[2]).yaa() == 330)
                {
                    barTop = bounds.Height * (Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f);
                    headInset = bounds.Width * 5200f / 21600f;
                    headDepth = bounds.Height * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz()) / 21600f;
                    stemInset = bounds.Width * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[2]).xzz()) / 21600f;
                }
                else if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 328 && ((ShapeAdjustment)Shape.ausx.agtn[1]).yaa() == 329 && ((ShapeAdjustment)Shape.ausx.agtn[2]).yaa() == 330)
                {
                    barTop = bounds.Height * 0.25462964f;
                    headInset = bounds.Width * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f;
                    headDepth = bounds.Height * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz()) / 21600f;
                    stemInset = bounds.Width * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[2]).xzz()) / 21600f;
                }
                else if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 327 && ((ShapeAdjustment)Shape.ausx.agtn[1]).yaa() == 328 && ((ShapeAdjustment)Shape.ausx.agtn[2]).yaa() == 330)
                {
                    barTop = bounds.Height * (Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f);
                    headInset = bounds.Width * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz()) / 21600f;
                    headDepth = bounds.Height * 2630f / 21600f;
                    stemInset = bounds.Width * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[2]).xzz()) / 21600f;
                }
                break;
            // With four adjustments the ids are not checked: positions 0 to 3 feed barTop,
            // headInset, headDepth and stemInset in turn.
            case 4:
                barTop = bounds.Height * (Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f);
                headInset = bounds.Width * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz()) / 21600f;
                headDepth = bounds.Height * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[2]).xzz()) / 21600f;
                stemInset = bounds.Width * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[3]).xzz()) / 21600f;
                break;
            // An empty list, or more than four entries, gives the default proportions: barTop
            // 0.25462964 of height (5500/21600), and headInset 5200, headDepth 2630 and stemInset
            // 8193 in 21600ths.
            default:
                barTop = bounds.Height * 0.25462964f;
                headInset = bounds.Width * 5200f / 21600f;
                headDepth = bounds.Height * 2630f / 21600f;
                stemInset = bounds.Width * 8193f / 21600f;
                break;
        }
        // Centre plus or minus half of stemWidth lands exactly at bounds.Width - stemInset and at
        // stemInset. headSpan runs from a head corner to the centre line, and barHeight is what
        // remains after barTop above and below.
        stemWidth = bounds.Width - stemInset * 2f;
        headSpan = bounds.Width / 2f - headInset;
        headTop = headDepth;
        barHeight = bounds.Height - barTop * 2f;
        // With 216 by 216 bounds at the origin and defaults: barTop 55, headInset 52, headDepth
        // 26.3 and stemInset 81.93, so stemWidth 52.14 and barHeight 106. Points run (108,0),
        // (164,26.3), (134.07,26.3), (134.07,55), (216,55), (216,161), then mirror down to
        // (108,216) and back up the left.
        points[0] = new PointF(bounds.X + bounds.Width / 2f, bounds.Y);
        points[1] = new PointF(bounds.X + bounds.Width - headInset, bounds.Y + headTop);
        points[2] = new PointF(bounds.X + bounds.Width / 2f + stemWidth / 2f, bounds.Y + headTop);
        points[3] = new PointF(bounds.X + bounds.Width / 2f + stemWidth / 2f, bounds.Y + barTop);
        points[4] = new PointF(bounds.X + bounds.Width, bounds.Y + barTop);
        points[5] = new PointF(bounds.X + bounds.Width, bounds.Y + barTop + barHeight);
        points[6] = new PointF(bounds.X + bounds.Width / 2f + stemWidth / 2f, bounds.Y + barTop + barHeight);
        // barTop + barHeight + barTop equals bounds.Height, so this y is bounds.Height - headTop,
        // mirroring point 2 about the horizontal centre.
        points[7] = new PointF(bounds.X + bounds.Width / 2f + stemWidth / 2f, bounds.Y + barTop + barHeight + barTop - headTop);
        points[8] = new PointF(bounds.X + bounds.Width - headInset, bounds.Y + barTop + barHeight + barTop - headTop);
        points[9] = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height);
        points[10] = new PointF(bounds.X + headInset, bounds.Y + barTop + barHeight + barTop - headTop);
        // headInset + headSpan - stemWidth / 2 simplifies to stemInset, the same x as points 12,
        // 15 and 16.
        points[11] = new PointF(bounds.X + headInset + headSpan - stemWidth / 2f, bounds.Y + barTop + barHeight + barTop - headTop);
        points[12] = new PointF(bounds.X + headInset + headSpan - stemWidth / 2f, bounds.Y + barTop + barHeight);
        points[13] = new PointF(bounds.X, bounds.Y + barTop + barHeight);
        points[14] = new PointF(bounds.X, bounds.Y + barTop);
        points[15] = new PointF(bounds.X + stemInset, bounds.Y + barTop);
        points[16] = new PointF(bounds.X + stemInset, bounds.Y + headTop);
        points[17] = new PointF(bounds.X + headInset, bounds.Y + headTop);
        // AddPolygon adds the points as a closed figure, joining point 17 back to point 0.
        graphicsPath.AddPolygon(points);
        return graphicsPath;
    }
}
