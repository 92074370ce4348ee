/*
 * Builds a closed four-sided outline offset by OriginX and OriginY. Its top and bottom edges are
 * each the full width less an inset and are shifted against each other, so the sides slant and
 * form a parallelogram. ShapeData.arme picks the slant: 1 and 3 shift the top edge right, and 2
 * and 4 shift the bottom edge right.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TrapezoidShape4 : ShapePainter2 {
  internal TrapezoidShape4(RenderContext2 context, float x, float y, ShapeStyle5 style) : base(context, x, y, style) { }
  internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds) {
    PointF[] pts = new PointF[4];
    // The inset is 30 percent of the shorter side, so a 100 by 60 box gives 18. Under arme 1, the
    // top edge then runs from x 18 to 100 and the bottom edge from 0 to 82, before OriginX is
    // added.
    float inset = 0.3f * Math.Min(bounds.Width, bounds.Height);
    GraphicsPath gp = default;
    // For any other arme value no case runs, and all four vertices stay at (0,0).
    switch (ShapeData.arme) {
      case 1:
        pts[0] = new PointF(inset + OriginX, OriginY);
        pts[1] = new PointF(bounds.Width + OriginX, OriginY);
        pts[2] = new PointF(bounds.Width - inset + OriginX, bounds.Height + OriginY);
        pts[3] = new PointF(OriginX, bounds.Height + OriginY);
        break;
      case 2:
        pts[0] = new PointF(OriginX, OriginY);
        pts[1] = new PointF(bounds.Width - inset + OriginX, OriginY);
        pts[2] = new PointF(bounds.Width + OriginX, bounds.Height + OriginY);
        pts[3] = new PointF(inset + OriginX, bounds.Height + OriginY);
        break;
      case 3:
        pts[0] = new PointF(inset + OriginX, OriginY);
        pts[1] = new PointF(bounds.Width + OriginX, OriginY);
        pts[2] = new PointF(bounds.Width - inset + OriginX, bounds.Height + OriginY);
        pts[3] = new PointF(OriginX, bounds.Height + OriginY);
        break;
      case 4:
        pts[0] = new PointF(OriginX, OriginY);
        pts[1] = new PointF(bounds.Width - inset + OriginX, OriginY);
        pts[2] = new PointF(bounds.Width + OriginX, bounds.Height + OriginY);
        pts[3] = new PointF(inset + OriginX, bounds.Height + OriginY);
        break;
    }
    gp = new GraphicsPath();
    // AddPolygon closes the figure itself, so no CloseFigure call is made before the path goes to
    // the caller.
    gp.AddPolygon(pts);
    return gp;
  }
}
