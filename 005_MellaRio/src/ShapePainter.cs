/*
 * Draws a box with depth, made of three faces: a front face and two slanted faces offset toward
 * one corner. The depth comes from armr, and the direction from arme. GetCorners gives seven
 * points for the direction, and GetFaces lists three quads as index sets into them. FillFaces
 * paints each quad with the base, light or shade brush, and DrawEdges strokes them all in one
 * path. A depth of zero falls back to a plain rectangle. The painter then draws the content and
 * restores the smoothing mode saved at the start.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapePainter : ShapePainter2
{
  internal ShapePainter(RenderContext2 context, float originX, float originY, ShapeStyle5 style) : 
    base(context, originX, originY, style)
  {
  }

  internal override void __n5feceb66ffc86f38d952786c()
  {
    float left = this.OriginX;
    float top = this.OriginY;
    float width = this.hex.arnm().Width;
    float height = this.hex.arnm().Height;
    RectangleF rectf = new RectangleF(left, top, width, height);
    SmoothingMode smoothingMode = this.Graphics.__n8527a891e224136950ff32ca();
    this.Graphics.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
    Brush brush = LabelLayout3.CreateBrushForRect(this.hex.arnn(), rectf);
    Pen pen = LabelLayout3.CreatePen(this.hex.arno());
    float depth;
    // With no armr values the depth is 0.24 of the height, so height 100 gives 24. Otherwise the
    // first value is scaled by the height over 100000, so 50000 gives 50.
    if (this.hex.armr == null || this.hex.armr.mmn.Count <= 0)
      depth = rectf.Height * 0.24f;
    else
      depth = rectf.Height * Convert.ToSingle(this.hex.armr.mmn[0]) / 100000f;
    if (!this.hex.arnn().aeha())
    {
      // Only a depth of exactly zero takes the flat path. Any other value goes through the face
      // geometry.
      if (depth != 0f)
        this.FillFaces(brush, rectf, depth);
      else
        this.Graphics.__n6b86b273ff34fce19d6b804e(brush, rectf);
    }
    if (!this.hex.arno().akxz())
    {
      if (depth != 0f)
        this.DrawEdges(pen, rectf, depth);
      else
        this.Graphics.__nd4735e3a265e16eee03f5971(pen, (int) left, (int) top, (int) width, (int) height);
    }
    base.DrawContent();
    this.Graphics.__n5feceb66ffc86f38d952786c(smoothingMode);
  }

  /// <summary>
  /// Returns without drawing when the direction has no corner set. In that case a nonzero depth
  /// leaves the shape unfilled rather than falling back to the plain rectangle.
  /// </summary>
  private void FillFaces(Brush brush, RectangleF rectf, float depth)
  {
    int direction = this.hex.arme;
    PointF[] points = ShapePainter.GetCorners(direction, rectf, depth);
    if (points == null)
      return;
    int[][] faces = ShapePainter.GetFaces(direction);
    // These bands are the bounds passed to the light and shade brushes. topBand is the top strip
    // of height depth, lowerBand is the rest below it, and rightBand is the right strip of width
    // depth.
    RectangleF topBand = new RectangleF(rectf.X, rectf.Y, rectf.Width, depth);
    RectangleF lowerBand = new RectangleF(rectf.X, rectf.Y + depth, rectf.Width, rectf.Height - depth);
    RectangleF rightBand = new RectangleF(rectf.X + rectf.Width - depth, rectf.Y, depth, rectf.Height);
    switch (direction)
    {
      case 1:
        this.FillFace(this.CreateLightBrush(topBand), points, faces[0]);
        this.FillFace(brush, points, faces[1]);
        this.FillFace(this.CreateShadeBrush(rightBand), points, faces[2]);
        break;
      case 2:
        this.FillFace(brush, points, faces[0]);
        this.FillFace(this.CreateShadeBrush(lowerBand), points, faces[1]);
        this.FillFace(this.CreateLightBrush(rightBand), points, faces[2]);
        break;
      case 3:
        this.FillFace(brush, points, faces[0]);
        this.FillFace(this.CreateShadeBrush(topBand), points, faces[1]);
        this.FillFace(this.CreateLightBrush(topBand), points, faces[2]);
        break;
      case 4:
        this.FillFace(this.CreateLightBrush(topBand), points, faces[0]);
        this.FillFace(this.CreateShadeBrush(topBand), points, faces[1]);
        this.FillFace(brush, points, faces[2]);
        break;
    }
  }

  /// <summary>
  /// The faces are appended to a single path and stroked with one call, so the outline follows the
  /// same corners the fills use.
  /// </summary>
  private void DrawEdges(Pen pen, RectangleF rectf, float depth)
  {
    int direction = this.hex.arme;
    PointF[] points = ShapePainter.GetCorners(direction, rectf, depth);
    if (points == null)
      return;
    GraphicsPath graphicsPath = new GraphicsPath();
    foreach (int[] face in ShapePainter.GetFaces(direction))
      ShapePainter.AddFace(graphicsPath, points, face);
    graphicsPath.CloseFigure();
    this.Graphics.__n5feceb66ffc86f38d952786c(pen, graphicsPath);
  }

  /// <summary>
  /// The light and shade brushes are built from the same arnn() style over the given band. They
  /// differ only in the two numeric arguments passed to CreateBrush.
  /// </summary>
  private Brush CreateLightBrush(RectangleF rect)
  {
    return LabelLayout3.CreateBrush(this.hex.arnn(), rect, 1f, 20f);
  }

  private Brush CreateShadeBrush(RectangleF rect)
  {
    return LabelLayout3.CreateBrush(this.hex.arnn(), rect, 0.8f, 0.0f);
  }

  private void FillFace(Brush brush, PointF[] points, int[] face)
  {
    GraphicsPath graphicsPath = new GraphicsPath();
    ShapePainter.AddFace(graphicsPath, points, face);
    graphicsPath.CloseFigure();
    this.Graphics.__n5feceb66ffc86f38d952786c(brush, graphicsPath);
  }

  /// <summary>
  /// Traces one quad through four corner indices, ending with an edge from the last corner back to
  /// the first.
  /// </summary>
  private static void AddFace(GraphicsPath graphicsPath, PointF[] points, int[] face)
  {
    graphicsPath.AddLine(points[face[0]], points[face[1]]);
    graphicsPath.AddLine(points[face[1]], points[face[2]]);
    graphicsPath.AddLine(points[face[2]], points[face[3]]);
    graphicsPath.AddLine(points[face[3]], points[face[0]]);
  }

  /// <summary>
  /// Each index set names a quad in the seven-point array from GetCorners for the same direction.
  /// The caller's order matters, because FillFaces picks the brush by position in this array.
  /// </summary>
  private static int[][] GetFaces(int direction)
  {
    switch (direction)
    {
      case 1:
        return new int[][] { new int[] { 0, 1, 2, 3 }, new int[] { 0, 3, 5, 6 }, new int[] { 3, 2, 4, 5 } };
      case 2:
        return new int[][] { new int[] { 0, 1, 2, 3 }, new int[] { 3, 2, 4, 5 }, new int[] { 0, 3, 5, 6 } };
      case 3:
        return new int[][] { new int[] { 1, 2, 3, 4 }, new int[] { 1, 4, 5, 0 }, new int[] { 4, 5, 6, 3 } };
      case 4:
        return new int[][] { new int[] { 0, 1, 2, 3 }, new int[] { 3, 0, 6, 5 }, new int[] { 3, 2, 4, 5 } };
      default:
        return new int[0][];
    }
  }

  /// <summary>
  /// Returns seven corners for a box whose front is cut back by depth on two sides. For a rect at
  /// 0,0 that is 100 by 60 with depth 20, direction 1 gives (0,20) (20,0) (100,0) (80,20) (100,40)
  /// (80,60) (0,60). That puts the top face above y 20 and the side face right of x 80, so the
  /// depth rises to the upper right. Direction 2 runs toward the lower right, 3 toward the lower
  /// left and 4 toward the upper left. Any other direction returns null.
  /// </summary>
  private static PointF[] GetCorners(int direction, RectangleF rectf, float depth)
  {
    float left = rectf.X;
    float top = rectf.Y;
    switch (direction)
    {
      case 1:
        return new PointF[7]
        {
          new PointF(left, depth + top),
          new PointF(depth + left, top),
          new PointF(rectf.Width + left, top),
          new PointF(rectf.Width - depth + left, depth + top),
          new PointF(rectf.Width + left, rectf.Height - depth + top),
          new PointF(rectf.Width - depth + left, rectf.Height + top),
          new PointF(left, rectf.Height + top)
        };
      case 2:
        return new PointF[7]
        {
          new PointF(left, rectf.Height - depth + top),
          new PointF(left, top),
          new PointF(rectf.Width - depth + left, top),
          new PointF(rectf.Width - depth + left, rectf.Height - depth + top),
          new PointF(rectf.Width + left, depth + top),
          new PointF(rectf.Width + left, rectf.Height + top),
          new PointF(depth + left, rectf.Height + top)
        };
      case 3:
        return new PointF[7]
        {
          new PointF(left, depth + top),
          new PointF(depth + left, top),
          new PointF(rectf.Width + left, top),
          new PointF(rectf.Width + left, rectf.Height - depth + top),
          new PointF(depth + left, rectf.Height - depth + top),
          new PointF(left, rectf.Height + top),
          new PointF(rectf.Width - depth + left, rectf.Height + top)
        };
      case 4:
        return new PointF[7]
        {
          new PointF(left, top),
          new PointF(rectf.Width - depth + left, top),
          new PointF(rectf.Width + left, depth + top),
          new PointF(depth + left, depth + top),
          new PointF(rectf.Width + left, rectf.Height + top),
          new PointF(depth + left, rectf.Height + top),
          new PointF(left, rectf.Height - depth + top)
        };
      default:
        return null;
    }
  }
}
