/// <summary>
/// Draws a curly brace that spans horizontally from num1 to num1 plus the box width, and vertically
/// over the box height. The half-height of each arc and the tip's distance from the top come from
/// the first two adjustment values when they exist, and from defaults otherwise. Orientation codes
/// 1 and 2 draw a brace whose tip points right, and codes 3 and 4 draw its mirror pointing left.
/// Each brace gets an optional filled path and an optional outline built from the same arcs and
/// lines. Text is drawn last, and the smoothing mode saved at the start is passed back at the end.
/// </summary>
internal class BraceShape : ShapeBase2 {
  internal BraceShape(RenderContext2 context, float x, float y, spr័ shape) : base(context, x, y, shape){}

  internal override void Draw()
  {
    float num1;
    float num2;
    float num3;
    float num4;
    System.Drawing.Drawing2D.SmoothingMode messageProcessingResult;
    System.Drawing.Pen pen;
    float num6;
    float num7;
    System.Drawing.Drawing2D.GraphicsPath graphicsPath1;
    System.Drawing.Brush brush1;
    System.Drawing.Drawing2D.GraphicsPath graphicsPath2;
    System.Drawing.Brush brush2;
    System.Drawing.RectangleF rectangleF;
    System.Drawing.RectangleF rect;
    num1 = this.fgh;
    num2 = this.ᜄ;
    rectangleF = this.transform.ᜏ();
    num3 = rectangleF.Width;
    rect = this.transform.ᜏ();
    num4 = rect.Height;
    // The current smoothing mode is kept here so it can be passed back once the anti-aliased
    // drawing and the text are done.
    messageProcessingResult = this.fgf.__n01485efd6a05ab365aec7ee8();
    this.fgf.ᜀ(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
    pen = sv.ᜀ(this.transform.ᜊ());
    if (this.transform.tnk != null && this.transform.tnk.ᜀ.Count > 0)
    {
      // num6 is the half-height of every corner arc: the first adjustment is divided by about
      // 210000, so height 210 and value 10000 give num6 = 10. num7 is the tip's distance from the
      // top, taken as adjustment/100000 of the height, so 50000 places the tip at mid-height.
      num6 = num4 * System.Convert.ToSingle(this.transform.tnk.ᜀ[0]) / 209999.98f;
      num7 = this.transform.tnk.ᜀ.Count > 1 ? num4 * System.Convert.ToSingle(this.transform.tnk.ᜀ[1]) / 100000f : 3f * num4 / 6f;
    }
    else
    {
      // These are the defaults: height 210 gives an arc half-height of 6 and puts the tip at 105,
      // the vertical middle.
      num6 = num4 / 35f;
      num7 = 3f * num4 / 6f;
    }
    // Only codes 1 to 4 draw a brace; any other value skips both fill and outline, and only the
    // text is drawn.
    switch (this.transform.tmy)
    {
      case 1:
      case 2:
        if (!this.transform.ᜮ().ᜂ())
        {
          // The path runs from the top end down the right-hand vertical, out to the tip at num1 +
          // num3, back and down to the bottom end at x = num1. CloseFigure joins the bottom end
          // straight back to the top so the region can be filled.
          graphicsPath1 = new System.Drawing.Drawing2D.GraphicsPath();
          graphicsPath1.AddArc(num1 - num3 / 2f, num2, num3, 2f * num6, 270f, 90f);
          graphicsPath1.AddLine(num1 + num3 / 2f, num2 + num6, num1 + num3 / 2f, num2 + num7 - num6);
          graphicsPath1.AddArc(num1 + num3 / 2f, num2 + num7 - 2f * num6, num3, 2f * num6, 180f, -90f);
          graphicsPath1.AddArc(num1 + num3 / 2f, num2 + num7, num3, 2f * num6, 270f, -90f);
          graphicsPath1.AddLine(num1 + num3 / 2f, num2 + num7 + num6, num1 + num3 / 2f, num2 + num4 - num6);
          graphicsPath1.AddArc(num1 - num3 / 2f, num2 + num4 - 2f * num6, num3, 2f * num6, 0.0f, 90f);
          graphicsPath1.CloseFigure();
          brush2 = sv.ᜀ(this.transform.ᜮ(), graphicsPath1);
          this.fgf.ᜀ(brush2, graphicsPath1);
        }
        // The outline is stroked as separate arcs and lines, not from the path, so the straight
        // closing edge added for the fill is never drawn.
        if (!this.transform.ᜊ().ᜊ())
        {
          this.fgf.ᜀ(pen, num1 - num3 / 2f, num2, num3, 2f * num6, 270f, 90f);
          this.fgf.ᜀ(pen, num1 + num3 / 2f, num2 + num7 - 2f * num6, num3, 2f * num6, 180f, -90f);
          this.fgf.ᜀ(pen, num1 + num3 / 2f, num2 + num7, num3, 2f * num6, 270f, -90f);
          this.fgf.ᜀ(pen, num1 - num3 / 2f, num2 + num4 - 2f * num6, num3, 2f * num6, 0.0f, 90f);
          this.fgf.ᜁ(pen, num1 + num3 / 2f, num2 + num6, num1 + num3 / 2f, num2 + num7 - num6);
          this.fgf.ᜁ(pen, num1 + num3 / 2f, num2 + num7 + num6, num1 + num3 / 2f, num2 + num4 - num6);
        }
        break;
      case 3:
      case 4:
        if (!this.transform.ᜮ().ᜂ())
        {
          // This is a mirror of the path above: the two ends sit at num1 + num3 and the tip at
          // num1, so the brace points left.
          graphicsPath2 = new System.Drawing.Drawing2D.GraphicsPath();
          graphicsPath2.AddArc(num1 + num3 / 2f, num2, num3, 2f * num6, 270f, -90f);
          graphicsPath2.AddLine(num1 + num3 / 2f, num2 + num6, num1 + num3 / 2f, num2 + num7 - num6);
          graphicsPath2.AddArc(num1 - num3 / 2f, num2 + num7 - 2f * num6, num3, 2f * num6, 0.0f, 90f);
          graphicsPath2.AddArc(num1 - num3 / 2f, num2 + num7, num3, 2f * num6, 270f, 90f);
          graphicsPath2.AddLine(num1 + num3 / 2f, num2 + num7 + num6, num1 + num3 / 2f, num2 + num4 - num6);
          graphicsPath2.AddArc(num1 + num3 / 2f, num2 + num4 - 2f * num6, num3, 2f * num6, 180f, -90f);
          graphicsPath2.CloseFigure();
          brush1 = sv.ᜀ(this.transform.ᜮ(), graphicsPath2);
          this.fgf.ᜀ(brush1, graphicsPath2);
        }
        if (!this.transform.ᜊ().ᜊ())
        {
          this.fgf.ᜀ(pen, num1 + num3 / 2f, num2, num3, 2f * num6, 270f, -90f);
          this.fgf.ᜀ(pen, num1 - num3 / 2f, num2 + num7 - 2f * num6, num3, 2f * num6, 0.0f, 90f);
          this.fgf.ᜀ(pen, num1 - num3 / 2f, num2 + num7, num3, 2f * num6, 270f, 90f);
          this.fgf.ᜀ(pen, num1 + num3 / 2f, num2 + num4 - 2f * num6, num3, 2f * num6, 180f, -90f);
          this.fgf.ᜁ(pen, num1 + num3 / 2f, num2 + num6, num1 + num3 / 2f, num2 + num7 - num6);
          this.fgf.ᜁ(pen, num1 + num3 / 2f, num2 + num7 + num6, num1 + num3 / 2f, num2 + num4 - num6);
        }
        break;
    }
    // Text goes on top of the brace, before the saved smoothing mode is passed back.
    base.DrawText();
    this.fgf.ᜀ(messageProcessingResult);
  }
}
