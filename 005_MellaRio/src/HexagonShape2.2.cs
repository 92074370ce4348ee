/*
 * Draws a chevron, a six-point outline with a notch cut into one short side and a point on the
 * opposite side, and places the label inside it. The notch depth comes from the shape's first
 * stored value or defaults to half the shorter side. The value of hex.arme selects whether the
 * point faces right (1, 2) or left (3, 4). DrawContent shifts or narrows the text box by a third
 * of the shape width, depending on the alignment returned by arnr().
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class HexagonShape2 : ShapePainter2
{
  internal HexagonShape2(RenderContext2 context, float x, float y, ShapeStyle5 style)
    : base(context, x, y, style)
  {
  }

  internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
  {
    float x = bounds.X;
    float y = bounds.Y;
    float width = bounds.Width;
    float height = bounds.Height;
    float indent = 0.0f;
    float minSide = Math.Min(width, height);
    // An empty list falls back to the default; for a 200 by 100 box at the origin the indent is
    // 50, giving the points (0,0), (150,0), (200,50), (150,100), (0,100), (50,50) in cases 1 and
    // 2.
    if (this.hex.armr != null)
      indent = this.hex.armr.mmn.Count <= 0 ? minSide * 0.5f : minSide * (Convert.ToSingle(this.hex.armr.mmn[0]) / 100000f);
    else
      indent = minSide * 0.5f;
    GraphicsPath graphicsPath = new GraphicsPath();
    PointF[] points = new PointF[6];
    switch (this.hex.arme)
    {
      case 1:
      case 2:
        points[0] = new PointF(x, y);
        points[1] = new PointF(x + width - indent, y);
        points[2] = new PointF(x + width, y + height / 2f);
        points[3] = new PointF(x + width - indent, y + height);
        points[4] = new PointF(x, y + height);
        points[5] = new PointF(x + indent, y + height / 2f);
        graphicsPath.AddPolygon(points);
        break;
      case 3:
      case 4:
        points[0] = new PointF(x + width, y);
        points[1] = new PointF(x + indent, y);
        points[2] = new PointF(x, y + height / 2f);
        points[3] = new PointF(x + indent, y + height);
        points[4] = new PointF(x + width, y + height);
        points[5] = new PointF(x + width - indent, y + height / 2f);
        // The last line returns to points[0], tracing the mirror image of the polygon branch.
        graphicsPath.AddLine(points[0], points[1]);
        graphicsPath.AddLine(points[1], points[2]);
        graphicsPath.AddLine(points[2], points[3]);
        graphicsPath.AddLine(points[3], points[4]);
        graphicsPath.AddLine(points[4], points[5]);
        graphicsPath.AddLine(points[5], points[0]);
        break;
    }
    return graphicsPath;
  }

  internal override void DrawContent()
  {
    RectangleF textBounds = this.hex.arnm();
    // When akxz() returns false, every side moves in by half of akyf().
    if (!this.hex.arno().akxz())
      textBounds.Inflate(-(this.hex.arno().akyf() / 2f), -(this.hex.arno().akyf() / 2f));
    RectangleF shapeBounds = this.hex.arnm();
    // The offset uses the unshrunk bounds, so a shape 90 wide gives an offset of 30.
    float offset = shapeBounds.Width / 3f;
    float spacing = LabelLayout3.LineSpacing(this.hex.arnp());
    // Right alignment moves the left edge right without narrowing the box, while left alignment
    // pulls the right edge in; other alignments leave the box as it is.
    if (this.hex.arnr() == ShapeKind2.Right || this.hex.arnr() == ShapeKind2.RightCenter)
      textBounds.X += spacing + offset;
    else if (this.hex.arnr() == ShapeKind2.Left || this.hex.arnr() == ShapeKind2.LeftCenter)
      textBounds.Width -= spacing + offset;
    LabelLayout3.DrawRotatedText(this.Graphics, this.hex, textBounds, this.hex.arob(), this.hex.arnv(), this.hex.arnp(), this.hex.arnq(), this.hex.arnr(), this.hex.arnt());
  }
}
