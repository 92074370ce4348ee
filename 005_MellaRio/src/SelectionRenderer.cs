/// <summary>
/// Renders a box at OriginX, OriginY sized by hex.arnm(). The brush from hex.arnn() is passed with
/// the box unless hex.arnn().aeha() holds. Unless hex.arno().akxz() holds, the pen from hex.arno()
/// is passed for the outline and two crossing diagonals. base.DrawContent() then runs, and the
/// saved smoothing mode is put back.
/// </summary>
internal class SelectionRenderer : ShapePainter2 {
  internal SelectionRenderer(RenderContext2 context, float originX, float originY, ShapeStyle5 style) : base(context,
  originX, originY, style) {}

  internal override void __n5feceb66ffc86f38d952786c() {
    System.Drawing.Drawing2D.SmoothingMode oldMode;
    float x, y, width, height;
    System.Drawing.RectangleF bounds;
    System.Drawing.Pen pen;
    System.Drawing.Drawing2D.GraphicsPath path;
    System.Drawing.Brush brush;
    // The current SmoothingMode is saved here and passed back on the last line, so the mode in
    // effect before this call is restored after base.DrawContent().
    oldMode = Graphics.__n8527a891e224136950ff32ca();
    Graphics.__n5feceb66ffc86f38d952786c(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
    x = OriginX;
    y = OriginY;
    width = hex.arnm().Width;
    height = hex.arnm().Height;
    bounds = new System.Drawing.RectangleF(x, y, width, height);
    pen = LabelLayout3.CreatePen(hex.arno());
    path = new System.Drawing.Drawing2D.GraphicsPath();
    path.AddRectangle(bounds);
    brush = LabelLayout3.CreatePathBrush(hex.arnn(), path);
    if (!hex.arnn().aeha()) {
      Graphics.__n5feceb66ffc86f38d952786c(brush, bounds);
    }
    if (!hex.arno().akxz()) {
      Graphics.__n5feceb66ffc86f38d952786c(pen, x, y, width, height);
      // The endpoints lie on the ellipse inscribed in the box at 45° and 225°, with the sine
      // subtracted because screen y grows downward; for a 100 by 50 box at 0,0 they are about
      // (85.4, 7.3) and (14.6, 42.7).
      Graphics.__n6b86b273ff34fce19d6b804e(pen, x + width / 2.0f + (float) (width / 2.0f * System.Math.Cos(AngleConversion.DegreesToRadians(45d))), y + height / 2.0f - (float) (height / 2.0f * System.Math.Sin(AngleConversion.DegreesToRadians(45d))),
      x + width / 2.0f + (float) (width / 2.0f * System.Math.Cos(AngleConversion.DegreesToRadians(225d))), y + height / 2.0f - (float) (height / 2.0f * System.Math.Sin(AngleConversion.DegreesToRadians(225d))));
      // The 135° and 315° pair mirrors the first pair, so the two segments cross at the box
      // center.
      Graphics.__n6b86b273ff34fce19d6b804e(pen, x + width / 2.0f + (float) (width / 2.0f * System.Math.Cos(AngleConversion.DegreesToRadians(135d))), y + height / 2.0f - (float) (height / 2.0f * System.Math.Sin(AngleConversion.DegreesToRadians(135d))),
      x + width / 2.0f + (float) (width / 2.0f * System.Math.Cos(AngleConversion.DegreesToRadians(315d))), y + height / 2.0f - (float) (height / 2.0f * System.Math.Sin(AngleConversion.DegreesToRadians(315d))));
    }
    // The base content runs while AntiAlias is still set, before the saved mode is restored.
    base.DrawContent();
    Graphics.__n5feceb66ffc86f38d952786c(oldMode);
  }
}
