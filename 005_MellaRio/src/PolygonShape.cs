/*
 * Builds the outline of a four-way arrow: a central box with a shaft running out of each side,
 * each shaft ending in a triangular head whose point touches the middle of one edge of the bounds.
 * The sizes come from the style's adjustments, in units of 1/100000, or from defaults, and every
 * point is derived from the bounds passed in. The result is one closed 32-point polygon; the
 * constructor adds nothing to the base painter.
 */
using System;

internal class PolygonShape : ShapePainter2
{
    internal PolygonShape(RenderContext2 context, float left, float top, ShapeStyle5 style) : base(context, left, top, style)
    {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
      System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
      float shaftWidth = 0.0f;
      float headHalfWidth = 0.0f;
      float headLength = 0.0f;
      float innerHeight = 0.0f;
      float innerWidth = 0.0f;
      System.Drawing.PointF[] points = new System.Drawing.PointF[32];
      float minSide = Math.Min(bounds.Width, bounds.Height);
      // Shaft width and both head sizes scale with the shorter side, so all four arms match on
      // wide or tall bounds, while the central box scales with each side separately. For 200 × 100
      // bounds the defaults give 18.515 for each arm size and a box of 96.246 × 48.123.
      if (this.Style.Adjustments == null || this.Style.Adjustments.Values.Count <= 3)
      {
        shaftWidth = minSide * 0.18515f;
        headHalfWidth = minSide * 18515f / 100000f;
        headLength = minSide * 18515f / 100000f;
        innerHeight = bounds.Height * 48123f / 100000f;
        innerWidth = bounds.Width * 48123f / 100000f;
      }
      else
      {
        // Reads adjustments [0] to [3] when at least four values are present. Index [3]
        // sets both box dimensions, in proportion to width and height.
        shaftWidth = minSide * (Convert.ToSingle(this.Style.Adjustments.Values[0]) / 100000f);
        headHalfWidth = minSide * Convert.ToSingle(this.Style.Adjustments.Values[1]) / 100000f;
        headLength = minSide * Convert.ToSingle(this.Style.Adjustments.Values[2]) / 100000f;
        innerHeight = bounds.Height * Convert.ToSingle(this.Style.Adjustments.Values[3]) / 100000f;
        innerWidth = bounds.Width * Convert.ToSingle(this.Style.Adjustments.Values[3]) / 100000f;
      }
      // shaftWidth is the shaft's full thickness and is split in half around each centre line;
      // headHalfWidth is the distance from the centre line to one barb; headLength is measured
      // inward from the outer edge. Points run clockwise on screen from the left tip: left arrow
      // (0–3), box top-left corner (4), up arrow (5–11, tip 8), box top-right (12), right arrow
      // (13–19, tip 16), box bottom-right (20), down arrow (21–27, tip 24), box bottom-left (28),
      // then back along the left arrow (29–31).
      points[0] = new System.Drawing.PointF(bounds.X, bounds.Y + bounds.Height / 2f);
      points[1] = new System.Drawing.PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f - headHalfWidth);
      points[2] = new System.Drawing.PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f - shaftWidth / 2f);
      // With bounds (0, 0, 200, 100) and defaults, the box's left edge is at x = (200 − 96.246) /
      // 2 = 51.877 and its top at y = (100 − 48.123) / 2 = 25.9385. Point 1, the upper barb of the
      // left head, sits at (18.515, 50 − 18.515) = (18.515, 31.485).
      points[3] = new System.Drawing.PointF(bounds.X + (bounds.Width - innerWidth) / 2f, bounds.Y + bounds.Height / 2f - shaftWidth / 2f);
      points[4] = new System.Drawing.PointF(bounds.X + (bounds.Width - innerWidth) / 2f, bounds.Y + (bounds.Height - innerHeight) / 2f);
      points[5] = new System.Drawing.PointF(bounds.X + bounds.Width / 2f - shaftWidth / 2f, bounds.Y + (bounds.Height - innerHeight) / 2f);
      points[6] = new System.Drawing.PointF(bounds.X + bounds.Width / 2f - shaftWidth / 2f, bounds.Y + headLength);
      points[7] = new System.Drawing.PointF(bounds.X + (bounds.Width - 2f * headHalfWidth) / 2f, bounds.Y + headLength);
      points[8] = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y);
      points[9] = new System.Drawing.PointF(bounds.X + bounds.Width / 2f + headHalfWidth, bounds.Y + headLength);
      points[10] = new System.Drawing.PointF(bounds.X + bounds.Width / 2f + shaftWidth / 2f, bounds.Y + headLength);
      points[11] = new System.Drawing.PointF(bounds.X + bounds.Width / 2f + shaftWidth / 2f, bounds.Y + (bounds.Height - innerHeight) / 2f);
      points[12] = new System.Drawing.PointF(bounds.X + (bounds.Width - (bounds.Width - innerWidth) / 2f), bounds.Y + (bounds.Height - innerHeight) / 2f);
      points[13] = new System.Drawing.PointF(bounds.X + (bounds.Width - (bounds.Width - innerWidth) / 2f), bounds.Y + bounds.Height / 2f - shaftWidth / 2f);
      points[14] = new System.Drawing.PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f - shaftWidth / 2f);
      points[15] = new System.Drawing.PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f - headHalfWidth);
      points[16] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f);
      points[17] = new System.Drawing.PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f + headHalfWidth);
      points[18] = new System.Drawing.PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f + shaftWidth / 2f);
      points[19] = new System.Drawing.PointF(bounds.X + (bounds.Width - (bounds.Width - innerWidth) / 2f), bounds.Y + bounds.Height / 2f + shaftWidth / 2f);
      points[20] = new System.Drawing.PointF(bounds.X + (bounds.Width - (bounds.Width - innerWidth) / 2f), bounds.Y + (bounds.Height - innerHeight) / 2f + innerHeight);
      points[21] = new System.Drawing.PointF(bounds.X + bounds.Width / 2f + shaftWidth / 2f, bounds.Y + (bounds.Height - innerHeight) / 2f + innerHeight);
      points[22] = new System.Drawing.PointF(bounds.X + bounds.Width / 2f + shaftWidth / 2f, bounds.Y + bounds.Height - headLength);
      points[23] = new System.Drawing.PointF(bounds.X + bounds.Width / 2f + headHalfWidth, bounds.Y + bounds.Height - headLength);
      points[24] = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height);
      points[25] = new System.Drawing.PointF(bounds.X + (bounds.Width - 2f * headHalfWidth) / 2f, bounds.Y + bounds.Height - headLength);
      points[26] = new System.Drawing.PointF(bounds.X + bounds.Width / 2f - shaftWidth / 2f, bounds.Y + bounds.Height - headLength);
      points[27] = new System.Drawing.PointF(bounds.X + bounds.Width / 2f - shaftWidth / 2f, bounds.Y + (bounds.Height - innerHeight) / 2f + innerHeight);
      points[28] = new System.Drawing.PointF(bounds.X + (bounds.Width - innerWidth) / 2f, bounds.Y + (bounds.Height - innerHeight) / 2f + innerHeight);
      points[29] = new System.Drawing.PointF(bounds.X + (bounds.Width - innerWidth) / 2f, bounds.Y + bounds.Height / 2f + shaftWidth / 2f);
      points[30] = new System.Drawing.PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f + shaftWidth / 2f);
      points[31] = new System.Drawing.PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f + headHalfWidth);
      // AddPolygon closes the figure from point 31 back to point 0. No size is clamped, so the
      // points follow the adjustments exactly as given.
      graphicsPath.AddPolygon(points);
      return graphicsPath;
    }
}
