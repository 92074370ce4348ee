/*
 * Builds a closed D-shaped outline inside the bounds from one straight side and a half-ellipse,
 * with ShapeData.Direction choosing which side is curved; any other direction adds no lines.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArcShape7 : ShapePainter2
{
  internal ArcShape7(RenderContext2 A_0, float A_1, float A_2, ShapeStyle5 A_3) :
    base(A_0, A_1, A_2, A_3)
  {
  }

  internal override GraphicsPath CreatePath(RectangleF bounds)
  {
    float x = bounds.X;
    float y = bounds.Y;
    float width = bounds.Width;
    float height = bounds.Height;
    GraphicsPath path = new GraphicsPath();
    switch (ShapeData.Direction)
    {
      case 1:
      case 2:
        path.AddLine(x, y, x + 0.5f * width, y);
        // Sweeps from top-centre through the right edge to bottom-centre, so directions 1 and 2
        // bulge to the right.
        path.AddArc(x, y, width, height, 270f, 180f);
        path.AddLine(x + width / 2f, y + height, x, y + height);
        path.AddLine(x, y + height, x, y);
        break;
      case 3:
      case 4:
        // Directions 3 and 4 mirror this: the arc runs from bottom-centre through the left edge to
        // top-centre.
        path.AddArc(x, y, width, height, 90f, 180f);
        path.AddLine(x + width / 2f, y, x + width, y);
        path.AddLine(x + width, y, x + width, y + height);
        path.AddLine(x + width, y + height, x + width / 2f, y + height);
        break;
    }
    path.CloseFigure();
    return path;
  }
}
