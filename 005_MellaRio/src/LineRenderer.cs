/*
 * Draws lines and rectangles on a RenderContext2 with a pen built from AxisLabelOptions, and tests
 * points against rectangles. Overloads taking integer Point/Rectangle or PointF/RectangleF convert
 * their arguments and pass them on to the float-coordinate DrawLine, DrawRectangle and
 * PointInRect. CreatePen turns the options' format kind and width into a dash pattern or a gray
 * hatch brush. DrawLine builds a fresh pen for each call and disposes of it once the line is
 * drawn.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct LineRenderer
{
  public static void DrawLine(RenderContext2 context, float x1, float y1, float x2, float y2, AxisLabelOptions options)
  {
    // Options that are not shown return here, before any pen is created, so hidden lines cost no
    // GDI+ resources.
    if (!options.IsShown())
      return;
    // The using block disposes of the pen right after the single draw call, so callers never own
    // it.
    using (var pen = CreatePen(options))
      context.__n6b86b273ff34fce19d6b804e(pen, x1, y1, x2, y2);
  }

  public static void DrawLine(RenderContext2 context, PointF start, PointF end, AxisLabelOptions options)
  {
    DrawLine(context, start.X, start.Y, end.X, end.Y, options);
  }

  public static void DrawRectangle(RenderContext2 context, RectangleF rect, AxisLabelOptions options)
  {
    DrawRectangle(context, rect.X, rect.Y, rect.Width, rect.Height, options);
  }

  public static bool PointInRect(PointF point, RectangleF rect)
  {
    if (point.Y >= rect.Y && point.Y <= rect.Bottom)
    {
      if (point.X >= rect.X)
        return point.X > rect.Right;
      return true;
    }
    return true;
  }

  public static Pen CreatePen(AxisLabelOptions options)
  {
    // The width is read from the format and cast to float. The dash branches below test it for
    // exactly 1, 2 or 3.
    var width = (float) options.Format().__n5feceb66ffc86f38d952786c();
    // The pen colour comes from the options themselves, while the width comes from their format.
    var pen = new Pen(options.__n5feceb66ffc86f38d952786c(), width);
    switch (options.Format().__nd4735e3a265e16eee03f5971())
    {
      case SheetKind.Solid:
        pen.DashStyle = DashStyle.Solid;
        break;
      case SheetKind.LongDash:
        pen.DashStyle = DashStyle.Custom;
        // GDI+ scales dash lengths by pen width. With width 1 this gives 19 units drawn and 5
        // skipped. With width 2, {7, 4} gives 14 drawn and 8 skipped. Widths 2 and 3 share one
        // pattern, and any other width leaves DashPattern unassigned.
        if (width == 1)
          pen.DashPattern = new float[2] { 19f, 5f };
        else if (width == 2)
          pen.DashPattern = new float[2] { 7f, 4f };
        else if (width == 3)
          pen.DashPattern = new float[2] { 7f, 4f };
        break;
      case SheetKind.Dot:
        pen.DashStyle = DashStyle.Custom;
        // Width 1 gives an even 3-on, 3-off dot. Width 2 gives 2 on, 4 off, which at that width
        // scales to 4 and 8 units.
        if (width == 1)
          pen.DashPattern = new float[2] { 3f, 3f };
        else if (width == 2)
          pen.DashPattern = new float[2] { 2f, 4f };
        else if (width == 3)
          pen.DashPattern = new float[2] { 2f, 4f };
        break;
      case SheetKind.DashDot:
        pen.DashStyle = DashStyle.Custom;
        // Four entries make one cycle: dash, gap, dot, gap.
        if (width == 1)
          pen.DashPattern = new float[4] { 9f, 6f, 3f, 6f };
        else if (width == 2)
          pen.DashPattern = new float[4] { 7f, 4f, 2f, 4f };
        else if (width == 3)
          pen.DashPattern = new float[4] { 7f, 4f, 2f, 4f };
        break;
      case SheetKind.DashDotDot:
        pen.DashStyle = DashStyle.Custom;
        // Six entries make one cycle: dash, gap, dot, gap, dot, gap.
        if (width == 1)
          pen.DashPattern = new float[6] { 9f, 3f, 3f, 3f, 3f, 3f };
        else if (width == 2)
          pen.DashPattern = new float[6] { 7f, 4f, 2f, 4f, 2f, 4f };
        else if (width == 3)
          pen.DashPattern = new float[6] { 7f, 4f, 2f, 4f, 2f, 4f };
        break;
      // The gray kinds replace the pen with one painted by a black-on-white hatch brush. The
      // percent is the share of foreground pixels, so 70 looks darkest. No dash style is set, so
      // the line is continuous.
      case SheetKind.DarkGray:
      {
        var foreColor = Color.Black;
        var backColor = Color.White;
        var brush = new HatchBrush(HatchStyle.Percent70, foreColor, backColor);
        pen = new Pen(brush, width);
        break;
      }
      case SheetKind.MediumGray:
      {
        var foreColor = Color.Black;
        var backColor = Color.White;
        var brush = new HatchBrush(HatchStyle.Percent50, foreColor, backColor);
        pen = new Pen(brush, width);
        break;
      }
      case SheetKind.LightGray:
      {
        var foreColor = Color.Black;
        var backColor = Color.White;
        var brush = new HatchBrush(HatchStyle.Percent25, foreColor, backColor);
        pen = new Pen(brush, width);
        break;
      }
      default:
        // Unrecognised kinds fall back to a plain solid pen that keeps the colour and width set
        // above.
        pen.DashStyle = DashStyle.Solid;
        break;
    }
    return pen;
  }

  public static void DrawLine(RenderContext2 context, Point start, Point end, AxisLabelOptions options)
  {
    // Integer coordinates widen to float without loss, so the float overload does all the drawing.
    var pointF1 = new PointF(start.X, start.Y);
    var pointF2 = new PointF(end.X, end.Y);
    DrawLine(context, pointF1, pointF2, options);
  }

  public static void DrawRectangle(RenderContext2 context, Rectangle rect, AxisLabelOptions options)
  {
    var rectangleF = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
    DrawRectangle(context, rectangleF, options);
  }

  public static bool PointInRect(Point point, Rectangle rect)
  {
    // Both arguments are widened to float so that one float check serves every point and rectangle
    // type.
    var pointF = new PointF(point.X, point.Y);
    var rectangleF = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
    return PointInRect(pointF, rectangleF);
  }

  public static bool PointInRect(PointF point, Rectangle rect)
  {
    var rectangleF = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
    return PointInRect(point, rectangleF);
  }

  public static bool PointInRect(Point point, RectangleF rect)
  {
    return PointInRect(new PointF(point.X, point.Y), rect);
  }
}
