/*
 * Builds the outline of a plus-shaped cross inside a rectangle and returns it as a GraphicsPath
 * for the shape painter base class. Arm thickness is the shorter side of bounds times a fraction:
 * the first adjustment value divided by 100000 when one exists, otherwise 0.24153. Both arms span
 * from 13.5% to 86.5% of their side. The shape is placed by OriginX and OriginY, not by bounds.X
 * and bounds.Y.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CrossShape2 : ShapePainter2
{
    internal CrossShape2(RenderContext2 context, float originX, float originY, ShapeStyle5 style) : base(context, originX, originY, style)
    {
    }

    /// <summary>
    /// For 100 by 80 bounds with adjustment 25000, thickness is 80 * 25000 / 100000 = 20; with no
    /// adjustment it would be 80 * 0.24153 ≈ 19.32.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[12];
        float thickness = 0f;
        if (ShapeData.armr == null)
        {
            thickness = Math.Min(bounds.Width, bounds.Height) * 0.24153f;
        }
        else if (ShapeData.armr.mmn.Count > 0)
        {
            thickness = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(ShapeData.armr.mmn[0]) / 100000f;
        }
        else
        {
            thickness = Math.Min(bounds.Width, bounds.Height) * 0.24153f;
        }
        // A zero or negative thickness, such as from an adjustment of 0, yields two open line
        // figures forming a plus instead of a closed outline, and only the first four points are
        // used.
        if (thickness <= 0f)
        {
            points[0] = new PointF((0.135f * bounds.Width) + this.OriginX, (bounds.Height / 2f) + this.OriginY);
            points[1] = new PointF((bounds.Width / 2f) + this.OriginX, (0.135f * bounds.Height) + this.OriginY);
            points[2] = new PointF((0.865f * bounds.Width) + this.OriginX, (bounds.Height / 2f) + this.OriginY);
            points[3] = new PointF((bounds.Width / 2f) + this.OriginX, (0.865f * bounds.Height) + this.OriginY);
            path.AddLine(points[0], points[2]);
            path.StartFigure();
            path.AddLine(points[1], points[3]);
            path.StartFigure();
            return path;
        }
        // The twelve corners run around the outline, starting at the upper edge of the left arm.
        // For 100 by 80 bounds with thickness 20 and origin (0, 0), points[0] is (13.5, 30),
        // points[1] (40, 30), points[2] (40, 10.8) and points[3] (60, 10.8).
        points[0] = new PointF((0.135f * bounds.Width) + this.OriginX, ((bounds.Height - thickness) / 2f) + this.OriginY);
        points[1] = new PointF(((bounds.Width - thickness) / 2f) + this.OriginX, ((bounds.Height - thickness) / 2f) + this.OriginY);
        points[2] = new PointF(((bounds.Width - thickness) / 2f) + this.OriginX, (0.135f * bounds.Height) + this.OriginY);
        points[3] = new PointF(((bounds.Width - thickness) / 2f) + thickness + this.OriginX, (0.135f * bounds.Height) + this.OriginY);
        points[4] = new PointF(((bounds.Width - thickness) / 2f) + thickness + this.OriginX, ((bounds.Height - thickness) / 2f) + this.OriginY);
        points[5] = new PointF((0.865f * bounds.Width) + this.OriginX, ((bounds.Height - thickness) / 2f) + this.OriginY);
        points[6] = new PointF((0.865f * bounds.Width) + this.OriginX, ((bounds.Height - thickness) / 2f) + thickness + this.OriginY);
        points[7] = new PointF(((bounds.Width - thickness) / 2f) + thickness + this.OriginX, ((bounds.Height - thickness) / 2f) + thickness + this.OriginY);
        points[8] = new PointF(((bounds.Width - thickness) / 2f) + thickness + this.OriginX, (0.865f * bounds.Height) + this.OriginY);
        points[9] = new PointF(((bounds.Width - thickness) / 2f) + this.OriginX, (0.865f * bounds.Height) + this.OriginY);
        points[10] = new PointF(((bounds.Width - thickness) / 2f) + this.OriginX, ((bounds.Height - thickness) / 2f) + thickness + this.OriginY);
        points[11] = new PointF((0.135f * bounds.Width) + this.OriginX, ((bounds.Height - thickness) / 2f) + thickness + this.OriginY);
        // Lines are added in corner order so that consecutive segments join, and CloseFigure
        // closes the polygon back to points[0].
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[5]);
        path.AddLine(points[5], points[6]);
        path.AddLine(points[6], points[7]);
        path.AddLine(points[7], points[8]);
        path.AddLine(points[8], points[9]);
        path.AddLine(points[9], points[10]);
        path.AddLine(points[10], points[11]);
        path.AddLine(points[11], points[0]);
        path.CloseFigure();
        return path;
    }
}
