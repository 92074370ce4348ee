/*
 * Builds a seven-point arrow as a GraphicsPath: a shaft of width innerWidth centred across the box
 * and a head as wide as the box. The arrow points down for Shape.ausl values 1 and 4 and up for 2
 * and 3. innerHeight, taken from Shape.ausx.agtn as a fraction of 21600 or from a fixed fraction,
 * marks where shaft and head meet. Degenerate sizes give an open T of lines or a closed triangle,
 * and points are placed inside bounds using bounds.X and bounds.Y.
 */
using System;
using System.Drawing;

class PlaqueGeometry : ShapeRenderer3 {
    internal PlaqueGeometry(RenderContext2 context, float originLeft, float originTop, ShapeStyle style) : base(context, originLeft, originTop, style) {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds) {
        float innerWidth = 1f;
        float innerHeight = 1f;
        PointF[] points = new PointF[7];
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        int adjustmentCount = Shape.ausx.agtn.Count;

        if (adjustmentCount == 1) {
            // Example: one entry with yaa() 327 and xzz() 10800, on a 100 by 100 box, gives
            // innerHeight 50 and innerWidth 100 - 2 * 24.842593, about 50.31.
            if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 327) {
                innerHeight = System.Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f * bounds.Height;
                innerWidth = bounds.Width - 2f * (bounds.Width * 0.24842593f);
            } else {
                innerWidth = bounds.Width - 2f * (System.Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f) * bounds.Width;
                innerHeight = bounds.Height * 0.74819446f;
            }
        } else if (adjustmentCount == 2) {
            innerWidth = bounds.Width - 2f * (System.Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz()) / 21600f) * bounds.Width;
            innerHeight = System.Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f * bounds.Height;
        } else {
            innerHeight = bounds.Height * 0.74819446f;
            innerWidth = bounds.Width - 2f * (bounds.Width * 0.24842593f);
        }

        if (innerWidth <= 0f) {
            // A zero-width shaft at full height draws three open lines, along the top edge and
            // down the centre, without CloseFigure.
            if (innerHeight == bounds.Height) {
                points[0] = new PointF(((float)(bounds.X)), ((float)(bounds.Y)));
                points[1] = new PointF(((float)(bounds.X + bounds.Width / 2f)), ((float)bounds.Y));
                points[2] = new PointF(((float)(bounds.Width + bounds.X)), ((float)bounds.Y));
                points[3] = new PointF(((float)(bounds.Width / 2f + bounds.X)), ((float)(bounds.Height + bounds.Y)));
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                path.AddLine(points[1], points[3]);
                return path;
            }

            // With both sizes non-positive, the outline becomes a closed triangle with its apex at
            // the top centre and its base along the bottom edge.
            if (innerHeight <= 0f) {
                points[0] = new PointF(((float)(bounds.Width / 2f + bounds.X)), ((float)bounds.Y));
                points[1] = new PointF(((float)(bounds.Width + bounds.X)), ((float)(bounds.Height + bounds.Y)));
                points[2] = new PointF(((float)(bounds.X)), ((float)(bounds.Height + bounds.Y)));
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                path.AddLine(points[2], points[0]);
                return path;
            }
        }

        int kind = Shape.ausl;
        // In the example above, with bounds at (0, 0), the shaft spans x about 24.84 to 75.16 from
        // the top down to y 50. There the head widens to the full width and narrows to the bottom
        // centre at (50, 100).
        if (kind == 1 || kind == 4) {
            points[0] = new PointF(((float)((bounds.Width - innerWidth) / 2f + bounds.X)), ((float)(bounds.Y)));
            points[1] = new PointF(((float)((bounds.Width - innerWidth) / 2f + innerWidth + bounds.X)), ((float)(bounds.Y)));
            points[2] = new PointF(((float)((bounds.Width - innerWidth) / 2f + innerWidth + bounds.X)), ((float)(innerHeight + bounds.Y)));
            points[3] = new PointF(((float)(bounds.Width + bounds.X)), ((float)(innerHeight + bounds.Y)));
            points[4] = new PointF(((float)(bounds.Width / 2f + bounds.X)), ((float)(bounds.Height + bounds.Y)));
            points[5] = new PointF(((float)(bounds.X)), ((float)(innerHeight + bounds.Y)));
            points[6] = new PointF(((float)((bounds.Width - innerWidth) / 2f + bounds.X)), ((float)(innerHeight + bounds.Y)));
        }

        // Here the head sits on top, with its apex at the top centre and its base at bounds.Height
        // - innerHeight, and the shaft runs from there to the bottom edge.
        if (kind == 2 || kind == 3) {
            points[0] = new PointF(((float)(bounds.X)), ((float)(bounds.Height - innerHeight + bounds.Y)));
            points[1] = new PointF(((float)(bounds.Width / 2f + bounds.X)), ((float)(bounds.Y)));
            points[2] = new PointF(((float)(bounds.Width + bounds.X)), ((float)(bounds.Height - innerHeight + bounds.Y)));
            points[3] = new PointF(((float)((bounds.Width - innerWidth) / 2f + innerWidth + bounds.X)), ((float)(bounds.Height - innerHeight + bounds.Y)));
            points[4] = new PointF(((float)((bounds.Width - innerWidth) / 2f + innerWidth + bounds.X)), ((float)(bounds.Height + bounds.Y)));
            points[5] = new PointF(((float)((bounds.Width - innerWidth) / 2f + bounds.X)), ((float)(bounds.Height + bounds.Y)));
            points[6] = new PointF(((float)((bounds.Width - innerWidth) / 2f + bounds.X)), ((float)(bounds.Height - innerHeight + bounds.Y)));
        }

        // Any other Shape.ausl value leaves all seven points at (0, 0), so the path collapses to
        // the origin.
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
}
