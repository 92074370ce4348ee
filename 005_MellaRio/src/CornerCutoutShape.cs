/*
 * Builds the outline of a rectangle with an equal square notch cut from each corner, giving a
 * cross-like shape. Notch size is a fraction of the shorter side, taken from the first entry of
 * gee.asvn.aksh in units of 1/100000, or 0.24 when there is no entry. Points are placed from the
 * geg/geh offsets rather than bounds.X and bounds.Y.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CornerCutoutShape : ShapeBase2 {
    internal CornerCutoutShape(RenderContext context, float x, float y, ShapeStyle style) : base(context, x, y, style) {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds) {
        GraphicsPath path = new GraphicsPath();
        PointF[] pts = new PointF[12];

        float num = 0f;
        
        if (gee.asvn == null) {
            num = Math.Min(bounds.Width, bounds.Height) * 0.24f;
        }
        
        else if (gee.asvn.aksh.Count <= 0) {
            num = Math.Min(bounds.Width, bounds.Height) * 0.24f;
        }
        else {
            // For a 200x100 box and an entry of 25000, the notch is 100*25000/100000 = 25.
            num = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(gee.asvn.aksh[0]) / 100000f;
        }

        // A zero or negative notch falls back to the plain rectangle; this comes from a zero side
        // or a non-positive entry.
        if (num <= 0f) {
            path.AddRectangle(bounds);
            path.CloseFigure();
            return path;
        }

        pts[0] = new PointF(geg, num + geh);
        pts[1] = new PointF(num + geg, num + geh);
        pts[2] = new PointF(num + geg, geh);
        pts[3] = new PointF(bounds.Width - num + geg, geh);
        pts[4] = new PointF(bounds.Width - num + geg, num + geh);
        pts[5] = new PointF(bounds.Width + geg, num + geh);
        pts[6] = new PointF(bounds.Width + geg, bounds.Height - num + geh);
        pts[7] = new PointF(bounds.Width - num + geg, bounds.Height - num + geh);
        pts[8] = new PointF(bounds.Width - num + geg, bounds.Height + geh);
        pts[9] = new PointF(num + geg, bounds.Height + geh);
        pts[10] = new PointF(num + geg, bounds.Height - num + geh);
        pts[11] = new PointF(geg, bounds.Height - num + geh);
        // Twelve edges walk clockwise from the left edge, through each notch corner, back to the
        // start.
        path.AddLine(pts[0], pts[1]);
        path.AddLine(pts[1], pts[2]);
        path.AddLine(pts[2], pts[3]);
        path.AddLine(pts[3], pts[4]);
        path.AddLine(pts[4], pts[5]);
        path.AddLine(pts[5], pts[6]);
        path.AddLine(pts[6], pts[7]);
        path.AddLine(pts[7], pts[8]);
        path.AddLine(pts[8], pts[9]);
        path.AddLine(pts[9], pts[10]);
        path.AddLine(pts[10], pts[11]);
        path.AddLine(pts[11], pts[0]);
        path.CloseFigure();
        return path;
    }
}
