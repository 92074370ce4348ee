/*
 * Builds a block-arrow outline as a GraphicsPath. One or two shape adjustments, read as fractions
 * of 21600, set where the base of the arrowhead sits and how thick the shaft is. The outline is
 * then traced through seven points offset by OriginLeft and OriginTop, and Shape.ausl chooses
 * which end carries the head. When the shaft collapses, two special cases produce an open path or
 * a triangle instead.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowShape11 : ShapeRenderer3
{
    internal ArrowShape11(
        RenderContext2 context,
		float originLeft,
		float originTop,
		ShapeStyle style)
        : base(context, originLeft, originTop, style)
    {
    }

    #region ShapeRenderer3 Members

    /// <summary>
    /// Only the width and height of bounds are used; every point is placed relative to OriginLeft
    /// and OriginTop, not bounds.X or bounds.Y.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float shaftHeight = 1;
        float headStart = 1;
        var points = new PointF[7];
        var path = new GraphicsPath();
        var adjustmentCount = Shape.ausx.agtn.Count;

        // The number of adjustments decides how they are read: zero or more than two fall back to
        // fixed fractions, one is matched by its yaa() value, and two are taken by position.
        switch (adjustmentCount)
        {
            case 1:
                if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 327)
                {
                    // Example: width 100 and xzz() 5400 give 100 - 5400 / 21600 * 100 = 75; the
                    // shaft then uses the fixed fraction.
                    headStart = bounds.Width - Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f * bounds.Width;
                    shaftHeight = bounds.Height - 2f * (bounds.Height * 0.2336574f);
                }
                else
                {
                    headStart = bounds.Width * 0.74703705f;
                    // A lone adjustment with any other yaa() sets the shaft instead: height 40 and
                    // xzz() 5400 give 40 - 2 * 10 = 20.
                    shaftHeight = bounds.Height - 2f * (Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f * bounds.Height);
                }
                break;

            case 2:
                // With two adjustments no yaa() check is made, so the first must hold the head
                // position and the second the shaft inset.
                headStart = bounds.Width - Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f * bounds.Width;
                shaftHeight = bounds.Height - 2f * (Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz()) / 21600f * bounds.Height);
                break;

            default:
                shaftHeight = bounds.Height - 2f * (bounds.Height * 0.2336574f);
                headStart = bounds.Width * 0.74703705f;
                break;
        }

        // A non-positive shaft with headStart exactly equal to the width yields three lines and no
        // CloseFigure, so the figure stays open; xzz() 0 in the two-adjustment case reaches this
        // branch.
        if (shaftHeight <= 0 && headStart == bounds.Width)
        {
            points[0] = new PointF(OriginLeft, bounds.Height / 2f + OriginTop);
            points[1] = new PointF(bounds.Width + OriginLeft, OriginTop);
            points[2] = new PointF(bounds.Width + OriginLeft, bounds.Height / 2f + OriginTop);
            points[3] = new PointF(bounds.Width + OriginLeft, bounds.Height + OriginTop);
            path.AddLine(points[0], points[2]);
            path.AddLine(points[1], points[2]);
            path.AddLine(points[2], points[3]);
            return path;
        }

        // A non-positive shaft with headStart at or below zero becomes a triangle from the two
        // left corners to the right middle.
        if (shaftHeight <= 0 && headStart <= 0)
        {
            points[0] = new PointF(OriginLeft, OriginTop);
            points[1] = new PointF(bounds.Width + OriginLeft, bounds.Height / 2f + OriginTop);
            points[2] = new PointF(OriginLeft, bounds.Height + OriginTop);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            path.AddLine(points[2], points[0]);
            return path;
        }

        // Values 1 and 2 put the tip at the left middle and measure headStart back from the right
        // edge; 3 and 4 put the tip at the right middle.
        switch (Shape.ausl)
        {
            case 1:
            case 2:
                points[0] = new PointF(OriginLeft, bounds.Height / 2f + OriginTop);
                points[1] = new PointF(bounds.Width - headStart + OriginLeft, OriginTop);
                // The shaft is centred vertically: height 40 and shaftHeight 20 place its edges 10
                // and 30 below OriginTop.
                points[2] = new PointF(bounds.Width - headStart + OriginLeft, (bounds.Height - shaftHeight) / 2f + OriginTop);
                points[3] = new PointF(bounds.Width + OriginLeft, (bounds.Height - shaftHeight) / 2f + OriginTop);
                points[4] = new PointF(bounds.Width + OriginLeft, (bounds.Height - shaftHeight) / 2f + shaftHeight + OriginTop);
                points[5] = new PointF(bounds.Width - headStart + OriginLeft, bounds.Height - (bounds.Height - shaftHeight) / 2f + OriginTop);
                points[6] = new PointF(bounds.Width - headStart + OriginLeft, bounds.Height + OriginTop);
                break;

            case 3:
            case 4:
                points[0] = new PointF(OriginLeft, (bounds.Height - shaftHeight) / 2f + OriginTop);
                points[1] = new PointF(headStart + OriginLeft, (bounds.Height - shaftHeight) / 2f + OriginTop);
                points[2] = new PointF(headStart + OriginLeft, OriginTop);
                points[3] = new PointF(bounds.Width + OriginLeft, bounds.Height / 2f + OriginTop);
                points[4] = new PointF(headStart + OriginLeft, bounds.Height + OriginTop);
                points[5] = new PointF(headStart + OriginLeft, bounds.Height - (bounds.Height - shaftHeight) / 2f + OriginTop);
                points[6] = new PointF(OriginLeft, bounds.Height - (bounds.Height - shaftHeight) / 2f + OriginTop);
                break;
        }

        // The seven lines run around the outline in point order, and the last returns to points[0]
        // before CloseFigure ends the figure.
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[5]);
        path.AddLine(points[5], points[6]);
        path.AddLine(points[6], points[0]);
        path.CloseFigure();
        return path;
    }

    #endregion
}
