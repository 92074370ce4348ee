/*
 * Paints a rectangle with two vertical lines set one eighth of the width in from each side, then
 * draws the shape's text inside. The draw method switches the canvas to anti-aliasing, fills,
 * outlines, draws the text and then restores the saved smoothing mode.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class LinePainter : ShapeRenderer3
{
  internal LinePainter(RenderContext2 context, float originLeft, float originTop, ShapeStyle shape) : 
    base(context, originLeft, originTop, shape)
  {
  }

  internal override void __n5feceb66ffc86f38d952786c()
  {
    float left = this.OriginLeft;
    float top = this.OriginTop;
    float width = this.Shape.autr().Width;
    float height = this.Shape.autr().Height;
    RectangleF rectf = new RectangleF(left, top, width, height);
    // The current smoothing mode is saved here so it can be put back once the text has also been
    // drawn anti-aliased.
    SmoothingMode smoothingMode = this.Canvas.__n8527a891e224136950ff32ca();
    this.Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
    GraphicsPath graphicsPath = new GraphicsPath();
    graphicsPath.AddRectangle(rectf);
    Brush brush = DrawingStyles.CreatePathBrush(this.Shape.auts(), graphicsPath);
    Pen pen = DrawingStyles.CreatePen(this.Shape.autt());
    if (!this.Shape.auts().xzt())
      this.Canvas.__n6b86b273ff34fce19d6b804e(brush, rectf);
    if (!this.Shape.autt().ayfa())
    {
      this.Canvas.__nd4735e3a265e16eee03f5971(pen, left, top, width, height);
      // The inner lines sit at 1/8 and 7/8 of the width. A box 80 wide at left 0 gets lines at x
      // 10 and x 70.
      this.Canvas.__n6b86b273ff34fce19d6b804e(pen, left + width / 8f, top, left + width / 8f, top + height);
      this.Canvas.__n6b86b273ff34fce19d6b804e(pen, left + 7f * width / 8f, top, left + 7f * width / 8f, top + height);
    }
    this.RenderContent();
    this.Canvas.__n5feceb66ffc86f38d952786c(smoothingMode);
  }

  internal override void RenderContent()
  {
    this.Canvas.__n4e07408562bedb8b60ce05c1();
    // The text rectangle starts from autr() rather than from the origin and is three quarters as
    // wide. For width 80 that is 60, the gap between the two inner lines.
    RectangleF rectf = new RectangleF(this.Shape.autr().X, this.Shape.autr().Y, this.Shape.autr().Width * 3f / 4f, this.Shape.autr().Height);
    if (!this.Shape.autt().ayfa())
      rectf.Inflate(-(this.Shape.autt().ayfh() / 2f), -(this.Shape.autt().ayfh() / 2f));
    float spacing = DrawingStyles.GetFontSpacing(this.Shape.autu());
    // Left and justified text is pushed right by the spacing, and general and right text loses it
    // from the width. Other alignments keep the rectangle unchanged.
    if (this.Shape.autw() == ShapeKind2.Left || this.Shape.autw() == ShapeKind2.Justify)
      rectf.X += spacing;
    else if (this.Shape.autw() == ShapeKind2.General || this.Shape.autw() == ShapeKind2.Right)
      rectf.Width -= spacing;
    rectf.X += (float) this.Shape.aute().aenp() + this.Shape.auth() / 8f;
    rectf.Y += (float) this.Shape.aute().aenr();
    // A rectangle shorter than the font is grown to the font height around its centre. Height 10
    // with font 16 gives offset 3, so Y moves up 3 and the height becomes 16.
    if (rectf.Height < this.Shape.autu().Height)
    {
      float offset = (this.Shape.autu().Height - rectf.Height) / 2f;
      rectf = new RectangleF(rectf.X, rectf.Y - offset, rectf.Width, (float) this.Shape.autu().Height);
    }
    DrawingStyles.DrawTextInRect(this.Canvas, this.Shape, rectf, this.Shape.auti(), this.Shape.autz(), this.Shape.autu(), this.Shape.autv(), this.Shape.autw(), this.Shape.autx());
  }
}
