/*
 * Builds a ten-point outline as a GraphicsPath, with a head pointing up from the top centre and
 * another pointing down to the bottom centre, joined by a shaft centred across the width. One or
 * two entries of Shape.ausx.agtn set the shaft width and the heads' depth as fractions of 21600;
 * otherwise fixed fractions are used. Degenerate sizes give an open three-line path or a closed
 * triangle, and the value of Shape.ausl decides whether the points are placed.
 */
using System;
using System.Drawing;

class ChevronGeometry : ShapeRenderer3 {
    internal ChevronGeometry(RenderContext2 context, float originLeft, float originTop, ShapeStyle style) : base(context, originLeft, originTop, style) {
    }

    /// <summary>
    /// Only the Width and Height of bounds are used; every point is offset by OriginLeft and
    /// OriginTop rather than by bounds.X and bounds.Y.
    /// </summary>
    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds) {
        float innerWidth = 1f;
        float innerHeight = 1f;
        PointF[] points = new PointF[10];
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        int adjustmentCount = Shape.ausx.agtn.Count;

        // Example: with one entry whose yaa() is 327 and xzz() is 5400, on a 100 by 200 box,
        // innerWidth is 100 - 2 * 0.25 * 100 = 50 and innerHeight is 200 - 200 * 0.20101851, about
        // 159.8.
        if (adjustmentCount == 1) {
            if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 327) {
                innerWidth = bounds.Width - 2f * (System.Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f) * bounds.Width;
                innerHeight = bounds.Height - bounds.Height * 0.20101851f;
            } else {
                innerWidth = bounds.Width - 2f * (bounds.Width * 0.23685186f);
                innerHeight = bounds.Height - System.Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f * bounds.Height;
            }
        } else if (adjustmentCount == 2) {
            innerWidth = bounds.Width - 2f * (System.Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f) * bounds.Width;
            innerHeight = bounds.Height - System.Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz()) / 21600f * bounds.Height;
        } else {
            innerHeight = bounds.Height - bounds.Height * 0.20101851f;
            innerWidth = bounds.Width - 2f * (bounds.Width * 0.23685186f);
        }

        // If innerWidth is not positive and neither check below matches, the code falls through to
        // the ten-point outline.
        if (innerWidth <= 0f) {
            if (innerHeight == bounds.Width) {
                points[0] = new PointF(((float)(OriginLeft)), ((float)(bounds.Height / 2f + OriginTop)));
                points[1] = new PointF(((float)(bounds.Width + OriginLeft)), ((float)(OriginTop)));
                points[2] = new PointF(((float)(bounds.Width + OriginLeft)), ((float)(bounds.Height / 2f + OriginTop)));
                points[3] = new PointF(((float)(bounds.Width + OriginLeft)), ((float)(bounds.Height + OriginTop)));
                path.AddLine(points[0], points[2]);
                path.AddLine(points[1], points[2]);
                path.AddLine(points[2], points[3]);
                return path;
            }

            // When both sizes are non-positive, a closed triangle replaces the outline: it runs
            // from the top-left corner to the middle of the right edge and down to the bottom-left
            // corner.
            if (innerHeight <= 0f) {
                points[0] = new PointF(((float)OriginLeft), ((float)OriginTop));
                points[1] = new PointF(((float)(bounds.Width + OriginLeft)), ((float)((bounds.Height / 2f) + OriginTop)));
                points[2] = new PointF(((float)OriginLeft), ((float)(bounds.Height + OriginTop)));
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                path.AddLine(points[2], points[0]);
                return path;
            }
        }

        // Drawing modes 1, 2, 3 and 4 add OriginLeft and OriginTop. Any other mode leaves every
        // point at (0, 0).
        int kind = Shape.ausl;
        // The heads span y from OriginTop down to bounds.Height - innerHeight and from innerHeight
        // to the bottom. In the 100 by 200 example the shaft runs from x 25 to 75, and the heads
        // end at about y 40.2 and 159.8.
        if (kind == 1 || kind == 2 || kind == 4) {
            points[0] = new PointF(((float)OriginLeft), ((float)(bounds.Height - innerHeight + OriginTop)));
            points[1] = new PointF(((float)((bounds.Width / 2f) + OriginLeft)), ((float)(OriginTop)));
            points[2] = new PointF(((float)(bounds.Width + OriginLeft)), ((float)(bounds.Height - innerHeight + OriginTop)));
            points[3] = new PointF(((float)(((bounds.Width - innerWidth) / 2f) + innerWidth + OriginLeft)), ((float)(bounds.Height - innerHeight + OriginTop)));
            points[4] = new PointF(((float)(((bounds.Width - innerWidth) / 2f) + innerWidth + OriginLeft)), ((float)(innerHeight + OriginTop)));
            points[5] = new PointF(((float)(bounds.Width + OriginLeft)), ((float)(innerHeight + OriginTop)));
            points[6] = new PointF(((float)((bounds.Width / 2f) + OriginLeft)), ((float)(bounds.Height + OriginTop)));
            points[7] = new PointF(((float)(OriginLeft)), ((float)(innerHeight + OriginTop)));
            points[8] = new PointF(((float)(((bounds.Width - innerWidth) / 2f) + OriginLeft)), ((float)(innerHeight + OriginTop)));
            points[9] = new PointF(((float)(((bounds.Width - innerWidth) / 2f) + OriginLeft)), ((float)(bounds.Height - innerHeight + OriginTop)));
        }

        // Kind 3 yields exactly the same ten points as kinds 1, 2 and 4.
        if (kind == 3) {
            points[0] = new PointF(((float)OriginLeft), ((float)(bounds.Height - innerHeight + OriginTop)));
            points[1] = new PointF(((float)((bounds.Width / 2f) + OriginLeft)), ((float)(OriginTop)));
            points[2] = new PointF(((float)(bounds.Width + OriginLeft)), ((float)(bounds.Height - innerHeight + OriginTop)));
            points[3] = new PointF(((float)(((bounds.Width - innerWidth) / 2f) + innerWidth + OriginLeft)), ((float)(bounds.Height - innerHeight + OriginTop)));
            points[4] = new PointF(((float)(((bounds.Width - innerWidth) / 2f) + innerWidth + OriginLeft)), ((float)(innerHeight + OriginTop)));
            points[5] = new PointF(((float)(bounds.Width + OriginLeft)), ((float)(innerHeight + OriginTop)));
            points[6] = new PointF(((float)((bounds.Width / 2f) + OriginLeft)), ((float)(bounds.Height + OriginTop)));
            points[7] = new PointF(((float)(OriginLeft)), ((float)(innerHeight + OriginTop)));
            points[8] = new PointF(((float)(((bounds.Width - innerWidth) / 2f) + OriginLeft)), ((float)(innerHeight + OriginTop)));
            points[9] = new PointF(((float)(((bounds.Width - innerWidth) / 2f) + OriginLeft)), ((float)(bounds.Height - innerHeight + OriginTop)));
        }

        // The ten lines visit the points in order and end back at points[0], so CloseFigure joins
        // a figure that already ends where it starts.
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[5]);
        path.AddLine(points[5], points[6]);
        path.AddLine(points[6], points[7]);
        path.AddLine(points[7], points[8]);
        path.AddLine(points[8], points[9]);
        path.AddLine(points[9], points[0]);
        path.CloseFigure();
        return path;
    }
}
