/*
 * Draws four kinds of shape onto a graphics surface. The cylinder is built directly from GDI+
 * paths: it works out a cap height, fills the caps and body with one brush, strokes the same
 * outline with a pen, lays out content, then restores the smoothing mode it saved. The other three
 * shapes build a ShapeGeometry from static vertex, segment and formula tables in a 21600 by 21600
 * unit space. They add adjust values read from the host, then hand everything to ShapeRenderer6
 * with the host's position, line, fill and rotation.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;


/// <summary>
/// Draws a cylinder whose caps are ellipses as wide as its bounding rectangle, using the element's
/// fill and line directly rather than a geometry table.
/// </summary>
internal class CylinderShape2 : ShapeElement
{
  internal CylinderShape2(RenderContext context, float left, float top, ShapeStyle3 style) : base(context, left, top, style)
  {
  }

  internal override void Draw()
  {
    // Only the size of the element bounds is used; the position comes from originX and originY.
    float x = originX;
    float y = originY;
    RectangleF elementBounds = element.GetBounds();
    float width = elementBounds.Width;
    RectangleF elementBounds2 = element.GetBounds();
    float height = elementBounds2.Height;
    RectangleF rectangleF = new RectangleF(x, y, width, height);
    // The current smoothing mode is saved so it can be restored at the very end, after content
    // layout.
    SmoothingMode smoothingMode = graphics.GetSmoothingMode();
    graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
    GraphicsPath path = new GraphicsPath();
    path.AddRectangle(rectangleF);
    // One brush, made for the whole rectangle path, paints both the caps and the body.
    Brush objectBrush = ShapeGeometry2.CreatePathBrush(element.GetFill(), path);
    Pen pen = ShapeGeometry2.CreatePen(element.GetLine());
    // Cap height defaults to 17% of the height; otherwise the first adjustment is read in units of
    // 1/100000 of the smaller side. Example: width 200, height 100 and adjustment 25000 give 100 ×
    // 25000 / 100000 = 25; with no adjustments, height 100 gives 17.
    float capHeight;
    if (element.Adjustments == null || element.Adjustments.Values.Count <= 0)
      capHeight = rectangleF.Height * 0.17f;
    else
      capHeight = Math.Min(rectangleF.Width, rectangleF.Height) * Convert.ToSingle(element.Adjustments.Values[0]) / 100000f;
    PointF[] points = new PointF[4];
    // Side lines run between the two cap centre lines. With y 0, height 100 and cap 17: topMiddle
    // is 8.5, bottomMiddle is 91.5 and bottomCapY is 83.
    float topMiddle = capHeight / 2f + y;
    float bottomMiddle = height - capHeight / 2f + y;
    float bottomCapY = y + height - capHeight;

    // The fill is painted before the outline, so the stroke lands on top of it.
    if (!element.GetFill().IsNone())
    {
      // A zero cap height leaves no ellipse, so the shape is drawn as a plain rectangle.
      if (capHeight == 0f)
      {
        graphics.FillRectangle(objectBrush, rectangleF);
      }
      else
      {
        // Directions 1 and 4 show the full cap ellipse at the top, and 2 and 3 show it at the
        // bottom; any other value draws nothing in this pass.
        switch (element.Direction)
        {
          case 1:
          case 4:
          {
            RectangleF capRect = new RectangleF(rectangleF.Location, new SizeF(rectangleF.Width, capHeight));
            SetSidePoints(points, x, x + width, topMiddle, bottomMiddle);
            graphics.FillEllipse(objectBrush, capRect);
            GraphicsPath graphicsPath = new GraphicsPath();
            // The body runs along the lower half of the top ellipse from right to left, down the
            // left side, along the lower half of the bottom ellipse from left to right, and back
            // up the right side.
            graphicsPath.AddArc(capRect, 0f, 180f);
            graphicsPath.AddLine(points[0], points[3]);
            capRect.Y = bottomCapY;
            graphicsPath.AddArc(capRect, 180f, -180f);
            graphicsPath.AddLine(points[2], points[1]);
            graphicsPath.CloseFigure();
            graphics.FillPath(objectBrush, graphicsPath);
            break;
          }
          case 2:
          case 3:
          {
            RectangleF capRect = new RectangleF(x, bottomCapY, width, capHeight);
            // Start and end are swapped here, so points[0] to points[3] runs upward along the left
            // side.
            SetSidePoints(points, x, x + width, bottomMiddle, topMiddle);
            graphics.FillEllipse(objectBrush, capRect);
            GraphicsPath graphicsPath = new GraphicsPath();
            // This mirrors the other case: the upper half of the bottom ellipse, up the left side,
            // the upper half of the top ellipse, then down the right side.
            graphicsPath.AddArc(capRect, 0f, -180f);
            graphicsPath.AddLine(points[0], points[3]);
            capRect.Y = y;
            graphicsPath.AddArc(capRect, 180f, 180f);
            graphicsPath.AddLine(points[2], points[1]);
            graphicsPath.CloseFigure();
            graphics.FillPath(objectBrush, graphicsPath);
            break;
          }
        }
      }
    }

    if (!element.GetLine().IsNone())
    {
      if (capHeight == 0f)
      {
        // The rectangle outline uses coordinates truncated to int.
        graphics.DrawRectangle(pen, (int) x, (int) y, (int) width, (int) height);
      }
      else
      {
        switch (element.Direction)
        {
          case 1:
          case 4:
          {
            RectangleF capRect = new RectangleF(rectangleF.Location, new SizeF(rectangleF.Width, capHeight));
            SetSidePoints(points, x, x + width, topMiddle, bottomMiddle);
            // The full ellipse outlines the visible cap; the arcs and lines that follow trace the
            // same body edges as the fill path above.
            graphics.DrawEllipse(pen, capRect);
            graphics.DrawArc(pen, capRect, 0f, 180f);
            graphics.DrawLine(pen, points[0], points[3]);
            capRect.Y = bottomCapY;
            graphics.DrawArc(pen, capRect, 180f, -180f);
            graphics.DrawLine(pen, points[2], points[1]);
            break;
          }
          case 2:
          case 3:
          {
            RectangleF capRect = new RectangleF(x, bottomCapY, width, capHeight);
            SetSidePoints(points, x, x + width, bottomMiddle, topMiddle);
            graphics.DrawEllipse(pen, capRect);
            graphics.DrawArc(pen, capRect, 0f, -180f);
            graphics.DrawLine(pen, points[0], points[3]);
            capRect.Y = y;
            graphics.DrawArc(pen, capRect, 180f, 180f);
            graphics.DrawLine(pen, points[2], points[1]);
            break;
          }
        }
      }
    }

    // Content layout runs after both the fill and line passes, before the saved smoothing mode is
    // put back.
    base.LayoutContent();
    graphics.SetSmoothingMode(smoothingMode);
  }

  /// <summary>
  /// Sets the four corners of the side band in the order left-start, right-start, right-end,
  /// left-end; callers draw points[0] to points[3] as the left side and points[2] to points[1] as
  /// the right.
  /// </summary>
  private static void SetSidePoints(PointF[] points, float left, float right, float startY, float endY)
  {
    points[0] = new PointF(left, startY);
    points[1] = new PointF(right, startY);
    points[2] = new PointF(right, endY);
    points[3] = new PointF(left, endY);
  }
}

/// <summary>
/// Builds a geometry with one adjustable value and hands it to ShapeRenderer6 for drawing.
/// </summary>
internal class ArcShape2 : ShapeBase
{
  internal const int UnboundedLimit = -2147483648;
  private static readonly Point[] Vertices = new Point[4]{ new Point(0, 0), new Point(int.MinValue, 0), new Point(int.MinValue, 21600), new Point(21600, 21600) };
  private static readonly ushort[] Segments = new ushort[2]{ (ushort) 3, (ushort) 32768 };
  private static readonly PathCommand2[] Formulas = new PathCommand2[1]{ new PathCommand2(8192, 327, 0, 0) };
  private static readonly Point[] ConnectionSites = new Point[0];
  /// <summary>
  /// Holds the adjust values most recently passed to the geometry; Draw replaces it on every call.
  /// </summary>
  private int[] adjustValues = new int[1]{ 10800 };

  internal ArcShape2(RenderContext context, float left, float top, ShapeStyle style) : base(context, left, top, style)
  {
  }

  internal override void Draw()
  {
    // Position and size are truncated to int before the draw rectangle is built, so fractional
    // parts are dropped.
    int x = (int) ShapeHost.GetLeft();
    int y = (int) ShapeHost.GetTop();
    int width = (int) ShapeHost.GetWidth();
    int height = (int) ShapeHost.GetHeight();
    RectangleF rectangleF = new RectangleF((float) x, (float) y, (float) width, (float) height);
    ArrayList arrayList = ShapeHost.Geometry.AdjustValues;
    int adjustValue = 10800;
    // Only the first adjust parameter is checked. If the list is empty, or that first entry has
    // any id other than 327, the default 10800 is used, even when a 327 entry appears later.
    if (arrayList.Count > 0 && ((ShapeParameter) arrayList[0]).GetId() == 327)
      adjustValue = Convert.ToInt32(((ShapeParameter) arrayList[0]).GetValue());
    adjustValues = new int[1]{ adjustValue };
    // The static vertex, segment and formula tables are reused on every draw, with coordinates in
    // a 21600 by 21600 space.
    ShapeGeometry geometry = new ShapeGeometry(Vertices, Segments, Formulas, adjustValues, (PointPair[]) null, 21600, 21600, int.MinValue, int.MinValue, ConnectionSites);
    ShapeRenderer6 renderer = new ShapeRenderer6(ShapeKind3.BentConnector3, x, y, width, height, ShapeHost.GetLine().GetColor(), ShapeHost.GetLine().GetWeight(), ShapeHost.GetFill().GetColor(), geometry);
    // Rotation, flip and shadow are set on the renderer before Render is called.
    renderer.SetRotation((float) ShapeHost.GetRotation());
    renderer.SetFlip(ShapeHost.GetFlip());
    renderer.SetShadow(ShapeHost.GetShadow());
    renderer.Render(Canvas, ShapeHost, rectangleF);
  }
}

/// <summary>
/// Draws a fixed triangle with no adjustable values, so null is passed for the formulas and adjust
/// values.
/// </summary>
internal class RightTriangleShape2 : ShapeBase
{
  internal const int UnboundedLimit = -2147483648;
  /// <summary>
  /// In the 21600-unit space these points are the top-left, top-right and bottom-right corners.
  /// </summary>
  private static readonly Point[] Vertices = new Point[3]{ new Point(0, 0), new Point(21600, 0), new Point(21600, 21600) };
  private static readonly ushort[] Segments = new ushort[2]{ (ushort) 2, (ushort) 32768 };
  private static readonly Point[] ConnectionSites = new Point[0];

  internal RightTriangleShape2(RenderContext context, float left, float top, ShapeStyle style) : base(context, left, top, style)
  {
  }

  internal override void Draw()
  {
    int x = (int) ShapeHost.GetLeft();
    int y = (int) ShapeHost.GetTop();
    int width = (int) ShapeHost.GetWidth();
    int height = (int) ShapeHost.GetHeight();
    RectangleF rectangleF = new RectangleF((float) x, (float) y, (float) width, (float) height);
    ShapeGeometry geometry = new ShapeGeometry(Vertices, Segments, (PathCommand2[]) null, (int[]) null, (PointPair[]) null, 21600, 21600, int.MinValue, int.MinValue, ConnectionSites);
    ShapeRenderer6 renderer = new ShapeRenderer6(ShapeKind3.BentConnector2, x, y, width, height, ShapeHost.GetLine().GetColor(), ShapeHost.GetLine().GetWeight(), ShapeHost.GetFill().GetColor(), geometry);
    renderer.SetRotation((float) ShapeHost.GetRotation());
    renderer.SetFlip(ShapeHost.GetFlip());
    renderer.SetShadow(ShapeHost.GetShadow());
    renderer.Render(Canvas, ShapeHost, rectangleF);
  }
}


/// <summary>
/// Draws a button shape whose geometry depends on four adjust values, with a text rectangle
/// covering the full unit space.
/// </summary>
internal class ActionButtonShape : ShapeBase
{
  internal const int UnboundedLimit = -2147483648;
  private static readonly Point[] Vertices = new Point[9]{ new Point(0, 0), new Point(21600, 0), new Point(21600, 21600), new Point(0, 21600), new Point(0, 0), new Point(int.MinValue, int.MinValue + 1), new Point(int.MinValue + 2, int.MinValue + 3), new Point(int.MinValue + 2, 0), new Point(int.MinValue + 2, 21600) };
  private static readonly ushort[] Segments = new ushort[9]{ (ushort) 4, (ushort) 24576, (ushort) 32784, (ushort) 1, (ushort) 43520, (ushort) 32768, (ushort) 1, (ushort) 43520, (ushort) 32803 };
  private static readonly Point[] ConnectionSites = new Point[5]{ new Point(10800, 0), new Point(0, 10800), new Point(10800, 21600), new Point(21600, 10800), new Point(int.MinValue, int.MinValue + 1) };
  private static readonly PathCommand2[] Formulas = new PathCommand2[8]{ new PathCommand2(8192, 327, 0, 0), new PathCommand2(8192, 328, 0, 0), new PathCommand2(8192, 329, 0, 0), new PathCommand2(8192, 330, 0, 0), new PathCommand2(8192, 331, 0, 0), new PathCommand2(8192, 332, 0, 0), new PathCommand2(8192, 333, 0, 0), new PathCommand2(8192, 334, 0, 0) };
  private static readonly PointPair[] TextRects = new PointPair[1]{ new PointPair(0, 0, 21600, 21600) };
  /// <summary>
  /// These defaults apply until the host supplies adjust parameters; when the host list is empty,
  /// the array keeps whatever the previous draw stored.
  /// </summary>
  private int[] adjustValues = new int[4]{ -8280, 24300, -1800, 4050 };

  internal ActionButtonShape(RenderContext context, float left, float top, ShapeStyle style) : base(context, left, top, style)
  {
  }

  internal override void Draw()
  {
    int x = (int) ShapeHost.GetLeft();
    int y = (int) ShapeHost.GetTop();
    int width = (int) ShapeHost.GetWidth();
    int height = (int) ShapeHost.GetHeight();
    RectangleF rectangleF = new RectangleF((float) x, (float) y, (float) width, (float) height);
    // Anti-aliasing is switched on for the shared Canvas and is not reset in this method.
    Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
    ArrayList arrayList = ShapeHost.Geometry.AdjustValues;
    int num2 = -8280;
    int num3 = 24300;
    int num4 = -1800;
    int num5 = 4050;
    // Each parameter is matched by its id, so list order does not matter, and if an id repeats the
    // last one wins. Example: a list holding only id 329 with value 500 gives {-8280, 24300, 500,
    // 4050}.
    if (arrayList.Count > 0)
    {
      foreach (ShapeParameter parameter in arrayList)
      {
        if (parameter.GetId() == 327)
          num2 = Convert.ToInt32(parameter.GetValue());
        if (parameter.GetId() == 328)
          num3 = Convert.ToInt32(parameter.GetValue());
        if (parameter.GetId() == 329)
          num4 = Convert.ToInt32(parameter.GetValue());
        if (parameter.GetId() == 330)
          num5 = Convert.ToInt32(parameter.GetValue());
      }
      adjustValues = new int[4]{ num2, num3, num4, num5 };
    }
    ShapeGeometry geometry = new ShapeGeometry(Vertices, Segments, Formulas, adjustValues, TextRects, 21600, 21600, int.MinValue, int.MinValue, ConnectionSites);
    // A default fill is set to white on the host's fill object before its color is read for the
    // renderer.
    if (ShapeHost.GetFill().IsDefault())
      ShapeHost.GetFill().SetColor(Color.White);
    ShapeRenderer6 renderer = new ShapeRenderer6(ShapeKind3.AccentCallout1, x, y, width, height, ShapeHost.GetLine().GetColor(), ShapeHost.GetLine().GetWeight(), ShapeHost.GetFill().GetColor(), geometry);
    // Only rotation is passed to this renderer; flip and shadow are not set.
    renderer.SetRotation((float) ShapeHost.GetRotation());
    renderer.Render(Canvas, ShapeHost, rectangleF);
    // Content is laid out after the shape has been rendered.
    base.LayoutContent();
  }
}
