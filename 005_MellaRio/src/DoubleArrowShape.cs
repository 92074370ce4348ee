/*
 * Builds an eighteen-point polygon within the given bounds: a central block spanning the full
 * height, a horizontal shaft through it, and an arrowhead at each side. Four offsets drive the
 * outline. adj1 insets the block from each side, adj2 sets where the arrowheads start below the
 * top, adj3 is the arrowhead length and adj4 insets the shaft from the top and bottom. Each offset
 * comes from the shape's adjustment list on a 21600-unit scale when present, and otherwise from a
 * fixed default. The offsets then feed four derived lengths used by the point list.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;


/// <summary>
/// Double arrow shape
/// </summary>
internal class DoubleArrowShape : ShapeRenderer3
{
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="context">Render context</param>
    /// <param name="left">Left Edge</param>
    /// <param name="top">Top Edge</param>
    /// <param name="style">Shape style</param>
    internal DoubleArrowShape(RenderContext2 context, float left, float top, ShapeStyle style)
        : base(context, left, top, style)
    {
    }

    /// <summary>
    /// To convert the shape type to GraphicsPath
    /// </summary>
    /// <returns>GraphicsPath</returns>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {

        GraphicsPath path = new GraphicsPath();
        // Derived lengths: h is the shaft thickness, t the arrowhead half-height about the
        // midline, l the arrowhead length and w the block width.
        float l, t, w, h;

        float adj1 = 0, adj2 = 0, adj3 = 0, adj4 = 0;

        // The points run around the outline from the left tip, over the top to the right tip, and
        // back along the bottom half.
        PointF[] points = new PointF[18];

        // Ids 327, 328, 329 and 330 feed adj1 to adj4 respectively; counts 1 to 3 inspect the ids,
        // while count 4 takes the four values by position.
        switch (this.Shape.ausx.agtn.Count)
        {
            case 2:
                // A two-value list is recognised only as one of the six id pairs in ascending
                // order; any other pair matches no branch and leaves all four offsets at 0.
                if ((((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 327) && (((ShapeAdjustment)Shape.ausx.agtn[1]).yaa() == 328))
                {
                    adj1 = bounds.Width * (Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600);
                    adj2 = bounds.Height * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz()) / 21600;
                    // For example, with a 216 by 216 bounds, adj3 = 216 * 2630 / 21600 = 26.3 and
                    // adj4 = 216 * 8193 / 21600, about 81.93.
                    adj3 = bounds.Width * 2630 / 21600;
                    adj4 = bounds.Height * 8193 / 21600;
                }
                else if ((((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 327) && (((ShapeAdjustment)Shape.ausx.agtn[1]).yaa() == 329))
                {
                    adj1 = bounds.Width * (Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600);
                    adj2 = bounds.Height * 5200 / 21600;
                    adj3 = bounds.Width * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz()) / 21600;
                    adj4 = bounds.Height * 8193 / 21600;
                }
                else if ((((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 327) && (((ShapeAdjustment)Shape.ausx.agtn[1]).yaa() == 330))
                {
                    adj1 = bounds.Width * (Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600);
                    adj2 = bounds.Height * 5200 / 21600;
                    adj3 = bounds.Width * 2630 / 21600;
                    adj4 = bounds.Height * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz()) / 21600;
                }
                else if ((((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 328) && (((ShapeAdjustment)Shape.ausx.agtn[1]).yaa() == 329))
                {
                    // 0.25462964 is the default adj1 fraction, the same as 5500 / 21600; width 216
                    // gives 55.
                    adj1 = bounds.Width * 0.25462964f;
                    adj2 = bounds.Height * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600;
                    adj3 = bounds.Width * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz()) / 21600;
                    adj4 = bounds.Height * 8193 / 21600;
                }
                else if ((((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 328) && (((ShapeAdjustment)Shape.ausx.agtn[1]).yaa() == 330))
                {
                    adj1 = bounds.Width * 0.25462964f;
                    adj2 = bounds.Height * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600;
                    adj3 = bounds.Width * 2630 / 21600;
                    adj4 = bounds.Height * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz()) / 21600;
                }
                else if ((((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 329) && (((ShapeAdjustment)Shape.ausx.agtn[1]).yaa() == 330))
                {
                    adj1 = bounds.Width * 0.25462964f;
                    adj2 = bounds.Height * 5200 / 21600;
                    adj3 = bounds.Width * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600;
                    adj4 = bounds.Height * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz()) / 21600;
                }

                break;
            // Counts not handled by the other cases, including an empty list and more than four
            // values, use the defaults for all four offsets; where default sits among the cases
            // does not change which counts reach it.
            default:
                adj1 = bounds.Width * 0.25462964f;
                adj2 = bounds.Height * 5200 / 21600;
                adj3 = bounds.Width * 2630 / 21600;
                adj4 = bounds.Height * 8193 / 21600;
                break;
            case 3:

                // A three-value list matches only the four ascending id triples; any other triple
                // leaves all offsets at 0.
                if ((((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 327) && (((ShapeAdjustment)Shape.ausx.agtn[1]).yaa() == 328) && (((ShapeAdjustment)Shape.ausx.agtn[2]).yaa() == 329))
                {
                    adj1 = bounds.Width * (Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600);
                    adj2 = bounds.Height * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz()) / 21600;
                    adj3 = bounds.Width * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[2]).xzz()) / 21600;
                    adj4 = bounds.Height * 8193 / 21600;
                }
                else if ((((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 327) && (((ShapeAdjustment)Shape.ausx.agtn[1]).yaa() == 329) && (((ShapeAdjustment)Shape.ausx.agtn[2]).yaa() == 330))
                {
                    adj1 = bounds.Width * (Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600);
                    adj2 = bounds.Height * 5200 / 21600;
                    adj3 = bounds.Width * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz()) / 21600;
                    adj4 = bounds.Height * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[2]).xzz()) / 21600;
                }
                else if ((((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 328) && (((ShapeAdjustment)Shape.ausx.agtn[1]).yaa() == 329) && (((ShapeAdjustment)Shape.ausx.agtn[2]).yaa() == 330))
                {
                    adj1 = bounds.Width * 0.25462964f;
                    adj2 = bounds.Height * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600;
                    adj3 = bounds.Width * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz()) / 21600;
                    adj4 = bounds.Height * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[2]).xzz()) / 21600;
                }
                else if ((((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 327) && (((ShapeAdjustment)Shape.ausx.agtn[1]).yaa() == 328) && (((ShapeAdjustment)Shape.ausx.agtn[2]).yaa() == 330))
                {
                    adj1 = bounds.Width * (Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600);
                    adj2 = bounds.Height * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz()) / 21600;
                    adj3 = bounds.Width * 2630 / 21600;
                    adj4 = bounds.Height * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[2]).xzz()) / 21600;
                }

                break;
            case 1:
                // With one value, any id other than 327, 328 or 329 is treated as adj4.
                if ((((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 327))
                {
                    adj1 = bounds.Width * (Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600);
                    adj2 = bounds.Height * 5200 / 21600;
                    adj3 = bounds.Width * 2630 / 21600;
                    adj4 = bounds.Height * 8193 / 21600;
                }
                else if ((((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 328))
                {
                    adj1 = bounds.Width * 0.25462964f;
                    adj2 = bounds.Height * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600;
                    adj3 = bounds.Width * 2630 / 21600;
                    adj4 = bounds.Height * 8193 / 21600;
                }
                else if ((((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 329))
                {
                    adj1 = bounds.Width * 0.25462964f;
                    adj2 = bounds.Height * 5200 / 21600;
                    adj3 = bounds.Width * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600;
                    adj4 = bounds.Height * 8193 / 21600;
                }
                else
                {
                    adj1 = bounds.Width * 0.25462964f;
                    adj2 = bounds.Height * 5200 / 21600;
                    adj3 = bounds.Width * 2630 / 21600;
                    adj4 = bounds.Height * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600;
                }
                break;
            case 4:
                // Four values are assigned by position without checking their ids.
                adj1 = bounds.Width * (Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600);
                adj2 = bounds.Height * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz()) / 21600;
                adj3 = bounds.Width * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[2]).xzz()) / 21600;
                adj4 = bounds.Height * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[3]).xzz()) / 21600;
                break;
        }

        // With the 216 by 216 defaults: h = 216 - 2 * 81.93 = 52.14, t = 108 - 52 = 56, l = 26.3
        // and w = 216 - 110 = 106. An adj4 larger than half the height makes h negative, which
        // swaps the shaft's upper and lower edges.
        h = bounds.Height - adj4 * 2;
        t = bounds.Height / 2 - adj2;
        l = adj3;
        w = bounds.Width - adj1 * 2;

        // The left arrow tip, on the vertical midline.
        points[0] = new PointF(bounds.X, bounds.Y + bounds.Height / 2);
        points[1] = new PointF(bounds.X + l, bounds.Y + bounds.Height / 2 - t);
        points[2] = new PointF(bounds.X + l, bounds.Y + bounds.Height / 2 - h / 2);
        // (Width - w) / 2 equals adj1, so the block's left side is adj1 in from the left edge,
        // which is 55 in the example.
        points[3] = new PointF(bounds.X + (bounds.Width - w) / 2, bounds.Y + bounds.Height / 2 - h / 2);

        // Points 4, 5, 13 and 14 are the only ones on the top or bottom edge; they are the block's
        // corners.
        points[4] = new PointF(bounds.X + (bounds.Width - w) / 2, bounds.Y);

        points[5] = new PointF(bounds.X + (bounds.Width - w) / 2 + w, bounds.Y);
        points[6] = new PointF(bounds.X + (bounds.Width - w) / 2 + w, bounds.Y + bounds.Height / 2 - h / 2);
        points[7] = new PointF(bounds.X + bounds.Width - l, bounds.Y + bounds.Height / 2 - h / 2);
        points[8] = new PointF(bounds.X + bounds.Width - l, bounds.Y + bounds.Height / 2 - t);
        // The right tip mirrors point 0 across the vertical centre line, and the points beside it
        // mirror the left arrowhead.
        points[9] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2);
        points[10] = new PointF(bounds.X + bounds.Width - l, bounds.Y + bounds.Height / 2 + t);
        points[11] = new PointF(bounds.X + bounds.Width - l, bounds.Y + bounds.Height / 2 - h / 2 + h);
        points[12] = new PointF(bounds.X + (bounds.Width - w) / 2 + w, bounds.Y + bounds.Height / 2 - h / 2 + h);
        points[13] = new PointF(bounds.X + (bounds.Width - w) / 2 + w, bounds.Y + bounds.Height);
        points[14] = new PointF(bounds.X + (bounds.Width - w) / 2, bounds.Y + bounds.Height);
        points[15] = new PointF(bounds.X + (bounds.Width - w) / 2, bounds.Y + bounds.Height / 2 - h / 2 + h);
        points[16] = new PointF(bounds.X + l, bounds.Y + bounds.Height / 2 - h / 2 + h);
        points[17] = new PointF(bounds.X + l, bounds.Y + bounds.Height / 2 + t);


        // AddPolygon closes the outline from point 17 back to point 0.
        path.AddPolygon(points);

        return path;
    }

}
