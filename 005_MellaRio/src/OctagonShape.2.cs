/*
 * Builds the outline of an octagon by cutting equal corners off a box, or a plain rectangle when
 * the cut size is zero or negative.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

class OctagonShape : ShapePainter2
{
    internal OctagonShape(RenderContext2 context, float originX, float originY, ShapeStyle5 style)
        : base(context, originX, originY, style)
    {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(RectangleF bounds)
    {
        float inset;
        System.Drawing.Drawing2D.GraphicsPath path;
        // The cut is a fraction of the shorter side: 0.3 by default, or mmn[0] in units of
        // 1/100000.
        if (this.hex.armr == null || this.hex.armr.mmn.Count <= 0)
        {
            inset = Math.Min(bounds.Width, bounds.Height) * 0.3f;
        }
        else
        {
            inset = Math.Min(bounds.Width, bounds.Height) * (Convert.ToSingle(this.hex.armr.mmn[0]) / 100000f);
        }
        // A zero or negative cut returns the bounds as a rectangle, placed by the bounds' own X
        // and Y rather than by the origin.
        if (inset <= 0f)
        {
            path = new GraphicsPath();
            path.AddRectangle(bounds);
            path.CloseFigure();
            return path;
        }
        // With bounds 200 by 100 and the default cut of 30, the corners relative to the origin are
        // (30,0), (170,0), (200,30), (200,70), (170,100), (30,100), (0,70), (0,30), clockwise from
        // the top edge in screen coordinates.
        PointF[] corners = new PointF[8];
        corners[0] = new PointF(inset + this.OriginX, this.OriginY);
        corners[1] = new PointF((bounds.Width - inset) + this.OriginX, this.OriginY);
        corners[2] = new PointF(bounds.Width + this.OriginX, inset + this.OriginY);
        corners[3] = new PointF(bounds.Width + this.OriginX, (bounds.Height - inset) + this.OriginY);
        corners[4] = new PointF((bounds.Width - inset) + this.OriginX, bounds.Height + this.OriginY);
        corners[5] = new PointF(inset + this.OriginX, bounds.Height + this.OriginY);
        corners[6] = new PointF(this.OriginX, (bounds.Height - inset) + this.OriginY);
        corners[7] = new PointF(this.OriginX, inset + this.OriginY);
        // Eight edges join consecutive corners, the last one returning to the first.
        path = new GraphicsPath();
        path.AddLine(corners[0], corners[1]);
        path.AddLine(corners[1], corners[2]);
        path.AddLine(corners[2], corners[3]);
        path.AddLine(corners[3], corners[4]);
        path.AddLine(corners[4], corners[5]);
        path.AddLine(corners[5], corners[6]);
        path.AddLine(corners[6], corners[7]);
        path.AddLine(corners[7], corners[0]);
        path.CloseFigure();
        return path;
    }
}
