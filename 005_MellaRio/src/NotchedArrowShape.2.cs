/*
 * Builds a horizontal band that spans from 13.5 to 86.5 percent of the width and is centred
 * vertically. Its height comes from the first armr.mmn entry, in 1/100000 of the shorter side, or
 * is 0.24153 of that side when armr is null or its list is empty. Points are offset by OriginX and
 * OriginY, not by bounds.X and bounds.Y. A height of 0 or less yields a single open horizontal
 * line through the middle instead.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class NotchedArrowShape : ShapePainter2 {
  internal NotchedArrowShape(RenderContext2 context, float x, float y, ShapeStyle5 style) : base(context, x, y, style) { }
  internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds) {
    GraphicsPath gp = new GraphicsPath();
    PointF[] pts = new PointF[12];
    float adj = 0f;
    if (ShapeData.armr == null) {
      // For a 100 by 60 box the default height is about 14.5, so the band spans from about 22.8 to
      // 37.2 below OriginY.
      adj = Math.Min(bounds.Width, bounds.Height) * 0.24153f;
    } else {
      if (ShapeData.armr.mmn.Count > 0) {
        adj = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(ShapeData.armr.mmn[0]) / 100000;
      } else {
        adj = Math.Min(bounds.Width, bounds.Height) * 0.24153f;
      }
    }
    if (adj > 0) {
      pts[0] = new PointF(0.13500f * bounds.Width + OriginX, (bounds.Height - adj) / 2f + OriginY);
      pts[5] = new PointF(0.865f * bounds.Width + OriginX, (bounds.Height - adj) / 2f + OriginY);
      pts[6] = new PointF(0.865f * bounds.Width + OriginX, (bounds.Height - adj) / 2 + adj + OriginY);
      pts[11] = new PointF(0.13500f * bounds.Width + OriginX, (bounds.Height - adj) / 2 + adj + OriginY);

      gp.AddLine(pts[0], pts[5]);
      gp.AddLine(pts[5], pts[6]);
      gp.AddLine(pts[6], pts[11]);
      gp.AddLine(pts[11], pts[0]);
    } else {
      pts[0] = new PointF(0.13500f * bounds.Width + OriginX, bounds.Height / 2f + OriginY);
      pts[2] = new PointF(0.865f * bounds.Width + OriginX, bounds.Height / 2f + OriginY);

      gp.AddLine(pts[0], pts[2]);
      // StartFigure leaves that line as an open figure, and the early return skips CloseFigure, so
      // no closing segment is added.
      gp.StartFigure();
      return gp;
    }
    gp.CloseFigure();
    return gp;
  }
}
