/*
 * Builds the outline of a symmetric shape as one closed 32-point GraphicsPath: a central square
 * with an arm running to a pointed tip at the middle of each side of the bounds. Four adjust
 * amounts set the shape's proportions: the size of the square, the position of the barbs, the
 * depth of each arrowhead and the width of each shaft. Each amount is given in a 21600-unit space
 * and is scaled separately by the bounds width and the bounds height. An amount keeps its default
 * unless an entry in the shared GaugeMetrics.atmn.aftx list supplies it, chosen by the entry's
 * xfu() id and read from its xft() value. Only the upper-left quarter is worked out directly, and
 * the other three quarters are mirrored from it across the two centre lines.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Supplies only the path geometry on top of ShapeBase2, and declares no fields of its own.
/// </summary>
internal class AdjustedPolygonShape : ShapeBase2
{
    /// <summary>
    /// Passes everything to ShapeBase2 unchanged, so any use of width, height and style happens
    /// there.
    /// </summary>
    internal AdjustedPolygonShape(RenderContext context, float width, float height, ShapeStyle2 style)
        : base(context, width, height, style)
    {
    }

    /// <summary>
    /// Returns a new GraphicsPath on each call. The result depends on bounds and on whatever
    /// GaugeMetrics.atmn.aftx holds at the moment of the call, so that list must be filled before
    /// this runs.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        // All eight amounts start at 0. They stay at 0 when a two- or three-entry list matches
        // none of the id orders tested below, and then every point falls on an edge or a centre
        // line of the bounds.
        float adjust1X = 0f;
        float adjust1Y = 0f;
        float adjust2X = 0f;
        float adjust2Y = 0f;
        float adjust3X = 0f;
        float adjust3Y = 0f;
        float adjust4X = 0f;
        float adjust4Y = 0f;
        // Exactly 32 vertices are used, eight per quarter, with the four tips at indices 0, 8, 16
        // and 24.
        PointF[] array = new PointF[32];
        // The entry count picks the branch. One to four entries are read by id, and any other
        // count, including 0, uses the defaults in the final else.
        int count = GaugeMetrics.atmn.aftx.Count;
        if (count == 1)
        {
            // With one entry, its id picks the slot it fills (327 for adjust1, 328 for adjust2,
            // 329 for adjust3), and the other three slots keep their defaults.
            if (((AdjustValue)GaugeMetrics.atmn.aftx[0]).xfu() == 327)
            {
                // A value is a fraction of 21600 scaled to each axis. With bounds 200 wide and a
                // value of 5400, adjust1X = 200 * 5400 / 21600 = 50. The same value drives X and
                // Y, so the shape stretches with the aspect ratio of the bounds.
                adjust1Y = bounds.Height * (Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f);
                adjust1X = bounds.Width * (Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f);
                adjust2Y = bounds.Height * 8048f / 21600f;
                adjust2X = bounds.Width * 8048f / 21600f;
                adjust3Y = bounds.Height * 2716f / 21600f;
                adjust3X = bounds.Width * 2716f / 21600f;
                adjust4Y = bounds.Height * 9468f / 21600f;
                adjust4X = bounds.Width * 9468f / 21600f;
            }
            else if (((AdjustValue)GaugeMetrics.atmn.aftx[0]).xfu() == 328)
            {
                // 0.24851851 is 5368/21600 written out, so the default adjust1Y matches adjust1X.
                // The defaults for adjust1 through adjust4 are 5368, 8048, 2716 and 9468.
                adjust1Y = bounds.Height * 0.24851851f;
                adjust1X = bounds.Width * 5368f / 21600f;
                // adjust2 places the barbs of each arrowhead. With the default 8048, the barbs
                // reach 10800 - 8048 = 2752 units either side of the arm's centre line.
                adjust2Y = bounds.Height * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f;
                adjust2X = bounds.Width * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f;
                adjust3Y = bounds.Height * 2716f / 21600f;
                adjust3X = bounds.Width * 2716f / 21600f;
                adjust4Y = bounds.Height * 9468f / 21600f;
                adjust4X = bounds.Width * 9468f / 21600f;
            }
            else if (((AdjustValue)GaugeMetrics.atmn.aftx[0]).xfu() == 329)
            {
                adjust1Y = bounds.Height * 0.24851851f;
                adjust1X = bounds.Width * 5368f / 21600f;
                adjust2Y = bounds.Height * 8048f / 21600f;
                adjust2X = bounds.Width * 8048f / 21600f;
                // adjust3 is the arrowhead depth: the barbs and the outer end of each shaft lie
                // adjust3 in from the edge that holds the tip.
                adjust3Y = bounds.Height * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f;
                adjust3X = bounds.Width * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f;
                adjust4Y = bounds.Height * 9468f / 21600f;
                adjust4X = bounds.Width * 9468f / 21600f;
            }
            else
            {
                // This branch is reached for any id other than 327, 328 or 329, not only 330.
                adjust1Y = bounds.Height * 0.24851851f;
                adjust1X = bounds.Width * 5368f / 21600f;
                adjust2Y = bounds.Height * 8048f / 21600f;
                adjust2X = bounds.Width * 8048f / 21600f;
                adjust3Y = bounds.Height * 2716f / 21600f;
                adjust3X = bounds.Width * 2716f / 21600f;
                // adjust4 places the shaft edges. With the default 9468, a shaft spans 10800 -
                // 9468 = 1332 units on each side of its centre line.
                adjust4Y = bounds.Height * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f;
                adjust4X = bounds.Width * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f;
            }
        }
        else if (count == 2)
        {
            // With two entries, only the six ascending id pairs tested here are matched, and
            // entries 0 and 1 fill the slots named by their ids. A pair in another order, or one
            // with a repeated id, matches no branch and leaves all eight amounts at 0.
            if (((AdjustValue)GaugeMetrics.atmn.aftx[0]).xfu() == 327 && ((AdjustValue)GaugeMetrics.atmn.aftx[1]).xfu() == 328)
            {
                // For ids 327 then 328, entry 0 fills adjust1 and entry 1 fills adjust2, while
                // adjust3 and adjust4 keep 2716 and 9468.
                adjust1Y = bounds.Height * (Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f);
                adjust1X = bounds.Width * (Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f);
                adjust2Y = bounds.Height * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[1]).xft()) / 21600f;
                adjust2X = bounds.Width * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[1]).xft()) / 21600f;
                adjust3Y = bounds.Height * 2716f / 21600f;
                adjust3X = bounds.Width * 2716f / 21600f;
                adjust4Y = bounds.Height * 9468f / 21600f;
                adjust4X = bounds.Width * 9468f / 21600f;
            }
            else if (((AdjustValue)GaugeMetrics.atmn.aftx[0]).xfu() == 327 && ((AdjustValue)GaugeMetrics.atmn.aftx[1]).xfu() == 329)
            {
                adjust1Y = bounds.Height * (Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f);
                adjust1X = bounds.Width * (Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f);
                adjust2Y = bounds.Height * 8048f / 21600f;
                adjust2X = bounds.Width * 8048f / 21600f;
                adjust3Y = bounds.Height * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[1]).xft()) / 21600f;
                adjust3X = bounds.Width * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[1]).xft()) / 21600f;
                adjust4Y = bounds.Height * 9468f / 21600f;
                adjust4X = bounds.Width * 9468f / 21600f;
            }
            else if (((AdjustValue)GaugeMetrics.atmn.aftx[0]).xfu() == 327 && ((AdjustValue)GaugeMetrics.atmn.aftx[1]).xfu() == 330)
            {
                adjust1Y = bounds.Height * (Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f);
                adjust1X = bounds.Width * (Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f);
                adjust2Y = bounds.Height * 8048f / 21600f;
                adjust2X = bounds.Width * 8048f / 21600f;
                adjust3Y = bounds.Height * 2716f / 21600f;
                adjust3X = bounds.Width * 2716f / 21600f;
                adjust4Y = bounds.Height * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[1]).xft()) / 21600f;
                adjust4X = bounds.Width * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[1]).xft()) / 21600f;
            }
            else if (((AdjustValue)GaugeMetrics.atmn.aftx[0]).xfu() == 328 && ((AdjustValue)GaugeMetrics.atmn.aftx[1]).xfu() == 329)
            {
                // Entry 0 feeds adjust2 here, not adjust1, because an entry's position counts only
                // through the matched id order.
                adjust1Y = bounds.Height * 0.24851851f;
                adjust1X = bounds.Width * 5368f / 21600f;
                adjust2Y = bounds.Height * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f;
                adjust2X = bounds.Width * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f;
                adjust3Y = bounds.Height * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[1]).xft()) / 21600f;
                adjust3X = bounds.Width * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[1]).xft()) / 21600f;
                adjust4Y = bounds.Height * 9468f / 21600f;
                adjust4X = bounds.Width * 9468f / 21600f;
            }
            else if (((AdjustValue)GaugeMetrics.atmn.aftx[0]).xfu() == 328 && ((AdjustValue)GaugeMetrics.atmn.aftx[1]).xfu() == 330)
            {
                adjust1Y = bounds.Height * 0.24851851f;
                adjust1X = bounds.Width * 5368f / 21600f;
                adjust2Y = bounds.Height * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f;
                adjust2X = bounds.Width * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f;
                adjust3Y = bounds.Height * 2716f / 21600f;
                adjust3X = bounds.Width * 2716f / 21600f;
                adjust4Y = bounds.Height * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[1]).xft()) / 21600f;
                adjust4X = bounds.Width * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[1]).xft()) / 21600f;
            }
            else if (((AdjustValue)GaugeMetrics.atmn.aftx[0]).xfu() == 329 && ((AdjustValue)GaugeMetrics.atmn.aftx[1]).xfu() == 330)
            {
                // Both entries go to the last two slots, and adjust1 and adjust2 keep their
                // defaults.
                adjust1Y = bounds.Height * 0.24851851f;
                adjust1X = bounds.Width * 5368f / 21600f;
                adjust2Y = bounds.Height * 8048f / 21600f;
                adjust2X = bounds.Width * 8048f / 21600f;
                adjust3Y = bounds.Height * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f;
                adjust3X = bounds.Width * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f;
                adjust4Y = bounds.Height * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[1]).xft()) / 21600f;
                adjust4X = bounds.Width * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[1]).xft()) / 21600f;
            }
        }
        else if (count == 3)
        {
            // With three entries, four ascending id triples are matched, each leaving one slot at
            // its default. Any other triple leaves all amounts at 0.
            if (((AdjustValue)GaugeMetrics.atmn.aftx[0]).xfu() == 327 && ((AdjustValue)GaugeMetrics.atmn.aftx[1]).xfu() == 328 && ((AdjustValue)GaugeMetrics.atmn.aftx[2]).xfu() == 329)
            {
                adjust1Y = bounds.Height * (Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f);
                adjust1X = bounds.Width * (Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f);
                adjust2Y = bounds.Height * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[1]).xft()) / 21600f;
                adjust2X = bounds.Width * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[1]).xft()) / 21600f;
                adjust3Y = bounds.Height * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[2]).xft()) / 21600f;
                adjust3X = bounds.Width * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[2]).xft()) / 21600f;
                adjust4Y = bounds.Height * 9468f / 21600f;
                adjust4X = bounds.Width * 9468f / 21600f;
            }
            else if (((AdjustValue)GaugeMetrics.atmn.aftx[0]).xfu() == 327 && ((AdjustValue)GaugeMetrics.atmn.aftx[1]).xfu() == 329 && ((AdjustValue)GaugeMetrics.atmn.aftx[2]).xfu() == 330)
            {
                adjust1Y = bounds.Height * (Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f);
                adjust1X = bounds.Width * (Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f);
                adjust2Y = bounds.Height * 8048f / 21600f;
                adjust2X = bounds.Width * 8048f / 21600f;
                adjust3Y = bounds.Height * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[1]).xft()) / 21600f;
                adjust3X = bounds.Width * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[1]).xft()) / 21600f;
                adjust4Y = bounds.Height * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[2]).xft()) / 21600f;
                adjust4X = bounds.Width * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[2]).xft()) / 21600f;
            }
            else if (((AdjustValue)GaugeMetrics.atmn.aftx[0]).xfu() == 328 && ((AdjustValue)GaugeMetrics.atmn.aftx[1]).xfu() == 329 && ((AdjustValue)GaugeMetrics.atmn.aftx[2]).xfu() == 330)
            {
                adjust1Y = bounds.Height * 0.24851851f;
                adjust1X = bounds.Width * 5368f / 21600f;
                adjust2Y = bounds.Height * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f;
                adjust2X = bounds.Width * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f;
                adjust3Y = bounds.Height * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[1]).xft()) / 21600f;
                adjust3X = bounds.Width * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[1]).xft()) / 21600f;
                adjust4Y = bounds.Height * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[2]).xft()) / 21600f;
                adjust4X = bounds.Width * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[2]).xft()) / 21600f;
            }
            else if (((AdjustValue)GaugeMetrics.atmn.aftx[0]).xfu() == 327 && ((AdjustValue)GaugeMetrics.atmn.aftx[1]).xfu() == 328 && ((AdjustValue)GaugeMetrics.atmn.aftx[2]).xfu() == 330)
            {
                // The triple that leaves adjust3 at its default of 2716 is tested last.
                adjust1Y = bounds.Height * (Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f);
                adjust1X = bounds.Width * (Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f);
                adjust2Y = bounds.Height * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[1]).xft()) / 21600f;
                adjust2X = bounds.Width * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[1]).xft()) / 21600f;
                adjust3Y = bounds.Height * 2716f / 21600f;
                adjust3X = bounds.Width * 2716f / 21600f;
                adjust4Y = bounds.Height * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[2]).xft()) / 21600f;
                adjust4X = bounds.Width * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[2]).xft()) / 21600f;
            }
        }
        else if (count == 4)
        {
            // With four entries the ids are not checked: entries 0 to 3 fill adjust1 to adjust4 in
            // list order.
            adjust1Y = bounds.Height * (Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f);
            adjust1X = bounds.Width * (Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f);
            adjust2Y = bounds.Height * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[1]).xft()) / 21600f;
            adjust2X = bounds.Width * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[1]).xft()) / 21600f;
            adjust3Y = bounds.Height * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[2]).xft()) / 21600f;
            adjust3X = bounds.Width * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[2]).xft()) / 21600f;
            adjust4Y = bounds.Height * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[3]).xft()) / 21600f;
            adjust4X = bounds.Width * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[3]).xft()) / 21600f;
        }
        else
        {
            // With no entries or more than four, every amount takes the same default the
            // single-entry branches fall back on.
            adjust1Y = bounds.Height * 0.24851851f;
            adjust1X = bounds.Width * 5368f / 21600f;
            adjust2Y = bounds.Height * 8048f / 21600f;
            adjust2X = bounds.Width * 8048f / 21600f;
            adjust3Y = bounds.Height * 2716f / 21600f;
            adjust3X = bounds.Width * 2716f / 21600f;
            adjust4Y = bounds.Height * 9468f / 21600f;
            adjust4X = bounds.Width * 9468f / 21600f;
        }
        // Point 0 is the left tip at mid-height. Points 1 to 7 trace the upper side of the left
        // arm, the square's upper-left corner and the left side of the top arm, running clockwise
        // on screen.
        array[0] = new PointF(bounds.X, bounds.Y + bounds.Height / 2f);
        // This is the upper barb of the left arm. With defaults on a 216-by-216 box it sits at
        // (27.16, 80.48).
        array[1] = new PointF(bounds.X + adjust3X, bounds.Y + adjust2Y);
        array[2] = new PointF(bounds.X + adjust3X, bounds.Y + adjust4Y);
        // (Width - adjust1X * 2) / 2 equals Width / 2 - adjust1X, which is the left side of the
        // central square. With defaults on a 216-wide box that is 108 - 53.68 = 54.32. Point 3 is
        // where the shaft meets that side, and point 4 is the square's upper-left corner.
        array[3] = new PointF(bounds.X + (bounds.Width - adjust1X * 2f) / 2f, bounds.Y + adjust4Y);
        array[4] = new PointF(bounds.X + (bounds.Width - adjust1X * 2f) / 2f, bounds.Y + (bounds.Height - adjust1Y * 2f) / 2f);
        array[5] = new PointF(bounds.X + adjust4X, bounds.Y + (bounds.Height - adjust1Y * 2f) / 2f);
        array[6] = new PointF(bounds.X + adjust4X, bounds.Y + adjust3Y);
        array[7] = new PointF(bounds.X + adjust2X, bounds.Y + adjust3Y);
        // Top tip at mid-width. Points 9 to 15 mirror points 7 down to 1 across the vertical
        // centre line, with each x offset replaced by Width minus that offset.
        array[8] = new PointF(bounds.X + bounds.Width / 2f, bounds.Y);
        array[9] = new PointF(bounds.X + bounds.Width - adjust2X, bounds.Y + adjust3Y);
        array[10] = new PointF(bounds.X + bounds.Width - adjust4X, bounds.Y + adjust3Y);
        array[11] = new PointF(bounds.X + bounds.Width - adjust4X, bounds.Y + (bounds.Height - adjust1Y * 2f) / 2f);
        array[12] = new PointF(bounds.X + (bounds.Width - (bounds.Width - adjust1X * 2f) / 2f), bounds.Y + (bounds.Height - adjust1Y * 2f) / 2f);
        array[13] = new PointF(bounds.X + (bounds.Width - (bounds.Width - adjust1X * 2f) / 2f), bounds.Y + adjust4Y);
        array[14] = new PointF(bounds.X + bounds.Width - adjust3X, bounds.Y + adjust4Y);
        array[15] = new PointF(bounds.X + bounds.Width - adjust3X, bounds.Y + adjust2Y);
        // Right tip. Points 17 to 23 mirror points 15 down to 9 across the horizontal centre line,
        // with each y offset replaced by Height minus that offset.
        array[16] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f);
        array[17] = new PointF(bounds.X + bounds.Width - adjust3X, bounds.Y + bounds.Height - adjust2Y);
        array[18] = new PointF(bounds.X + bounds.Width - adjust3X, bounds.Y + bounds.Height - adjust4Y);
        array[19] = new PointF(bounds.X + bounds.Width - (bounds.Width - adjust1X * 2f) / 2f, bounds.Y + bounds.Height - adjust4Y);
        array[20] = new PointF(bounds.X + (bounds.Width - (bounds.Width - adjust1X * 2f) / 2f), bounds.Y + bounds.Height - (bounds.Height - adjust1Y * 2f) / 2f);
        array[21] = new PointF(bounds.X + (bounds.Width - adjust4X), bounds.Y + bounds.Height - (bounds.Height - adjust1Y * 2f) / 2f);
        array[22] = new PointF(bounds.X + bounds.Width - adjust4X, bounds.Y + bounds.Height - adjust3Y);
        array[23] = new PointF(bounds.X + bounds.Width - adjust2X, bounds.Y + bounds.Height - adjust3Y);
        // Bottom tip. Points 25 to 31 mirror points 23 down to 17 back across the vertical line,
        // ending on the lower barb of the left arm.
        array[24] = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height);
        array[25] = new PointF(bounds.X + adjust2X, bounds.Y + bounds.Height - adjust3Y);
        array[26] = new PointF(bounds.X + adjust4X, bounds.Y + bounds.Height - adjust3Y);
        array[27] = new PointF(bounds.X + adjust4X, bounds.Y + bounds.Height - (bounds.Height - adjust1Y * 2f) / 2f);
        array[28] = new PointF(bounds.X + (bounds.Width - adjust1X * 2f) / 2f, bounds.Y + bounds.Height - (bounds.Height - adjust1Y * 2f) / 2f);
        array[29] = new PointF(bounds.X + (bounds.Width - adjust1X * 2f) / 2f, bounds.Y + bounds.Height - adjust4Y);
        array[30] = new PointF(bounds.X + adjust3X, bounds.Y + bounds.Height - adjust4Y);
        array[31] = new PointF(bounds.X + adjust3X, bounds.Y + bounds.Height - adjust2Y);
        // AddPolygon closes the figure by joining point 31 back to the left tip at point 0, so no
        // closing vertex is stored in the array.
        graphicsPath.AddPolygon(array);
        return graphicsPath;
    }
}
