/*
 * Turns an arrow style into a GDI+ pen, and draws a shape's text, turned about the centre of its
 * bounds when needed. CreatePen blends a translucent colour onto white, sets a dash pattern and a
 * compound-stripe layout, then passes each arrow end that is not None to ApplyCap, which sizes and
 * builds a custom cap. DrawRotatedText applies a rotation when the shape's settings call for one,
 * paints either the text runs or wrapped plain text, and then calls UndoTextRotation to reverse
 * that transform, also on the early return for empty text.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ShapeGeometry2
{
  internal static Font DefaultFont;

  /// <summary>
  /// Composites the colour over opaque white and returns an opaque colour, using integer division.
  /// For example, red 255, green 0 at alpha 128 gives red 255*128/255+127 = 255 and green 0+127 =
  /// 127.
  /// </summary>
  internal static Color BlendWithWhite(Color color)
  {
    if (color.A == byte.MaxValue)
      return color;
    int alpha = color.A;
    int red = color.R * alpha / 255 + 255 - alpha;
    int green = color.G * alpha / 255 + 255 - alpha;
    int blue = color.B * alpha / 255 + 255 - alpha;
    return Color.FromArgb(red, green, blue);
  }

  internal static Pen CreatePen(ArrowStyle style)
  {
    // Color.Empty has zero alpha, so a hidden style yields an invisible pen and skips all dash,
    // compound and cap setup.
    if (style.IsHidden())
      return new Pen(Color.Empty);
    Pen pen = null;
    Color color = BlendWithWhite(style.GetColor());
    // Only line kind 0 gets a dash style; any other kind gets a plain solid pen of the same colour
    // and width.
    if (style.GetLineKind() == 0)
    {
      pen = new Pen(color, (float) style.GetWidth());
      switch (style.GetDashKind())
      {
        case DashKind.Dash:
          pen.DashStyle = DashStyle.Custom;
          // GDI+ dash pattern lengths are multiples of the pen width, so this is 4 widths drawn
          // and 4 widths blank.
          pen.DashPattern = new float[2]{ 4f, 4f };
          break;
        case DashKind.DashDot:
          pen.DashStyle = DashStyle.Custom;
          pen.DashPattern = new float[4]
          {
            4f,
            3f,
            1f,
            3f
          };
          break;
        case DashKind.Dot:
        // Dot and every long-dash kind fall through to the same dotted style.
        case DashKind.LongDash:
        case DashKind.LongDashDot:
        case DashKind.LongDashDotDot:
          pen.DashStyle = DashStyle.Dot;
          break;
        case DashKind.RoundDot:
          pen.DashStyle = DashStyle.Dot;
          pen.DashCap = DashCap.Round;
          break;
        case DashKind.Solid:
          pen.DashStyle = DashStyle.Solid;
          break;
      }
    }
    else
    {
      pen = new Pen(color, (float) style.GetWidth());
    }
    // Compound entries are start/end pairs, given as fractions of the pen width. ThickBetweenThin
    // gives thin, thick and thin stripes, and ThinThick gives a 0.2 stripe and a 0.6 stripe. Any
    // other kind keeps a single stripe.
    switch (style.GetCompoundKind())
    {
      case CompoundKind.ThickBetweenThin:
        pen.CompoundArray = new float[6]
        {
          0.0f,
          1f / 6f,
          1f / 3f,
          2f / 3f,
          5f / 6f,
          1f
        };
        break;
      case CompoundKind.ThinThick:
        pen.CompoundArray = new float[4]
        {
          0.0f,
          0.2f,
          0.4f,
          1f
        };
        break;
      case CompoundKind.ThickThin:
        pen.CompoundArray = new float[4]
        {
          0.0f,
          0.6f,
          0.8f,
          1f
        };
        break;
      case CompoundKind.Double:
        pen.CompoundArray = new float[4]
        {
          0.0f,
          1f / 3f,
          2f / 3f,
          1f
        };
        break;
    }
    ApplyCaps(pen, style);
    return pen;
  }

  private static void ApplyCaps(Pen pen, ArrowStyle style)
  {
    if (style.GetStartArrowKind() != EdgeKind.None)
      ApplyCap(pen, style.GetStartArrowKind(), style.GetStartArrowWidth(), style.GetStartArrowLength(), true, style);
    if (style.GetEndArrowKind() != EdgeKind.None)
      ApplyCap(pen, style.GetEndArrowKind(), style.GetEndArrowWidth(), style.GetEndArrowLength(), false, style);
  }

  private static void ApplyCap(
    Pen pen,
    EdgeKind kind,
    AnchorMode2 widthMode,
    AnchorKind lengthKind,
    bool isStart,
    ArrowStyle style)
  {
    float width = 0.0f;
    float length = 0.0f;
    // Pens of width up to 1 get fixed sizes by arrow kind and length, and widthMode is ignored.
    // For wider pens, each size is 3 or 5 whatever the kind, so Narrow width with a non-Short,
    // non-Medium length gives 3 by 5.
    if (style.GetWidth() <= 1f)
    {
      switch (kind)
      {
        case EdgeKind.Triangle:
        case EdgeKind.Stealth:
        case EdgeKind.Diamond:
        case EdgeKind.Oval:
          width = 4f;
          length = lengthKind == AnchorKind.Short || lengthKind == AnchorKind.Medium ? 4f : 6f;
          break;
        case EdgeKind.Open:
          width = 8f;
          length = lengthKind == AnchorKind.Short ? 8f : 10f;
          break;
      }
    }
    else
    {
      width = widthMode == AnchorMode2.Narrow || widthMode == AnchorMode2.Medium ? 3f : 5f;
      length = lengthKind == AnchorKind.Short || lengthKind == AnchorKind.Medium ? 3f : 5f;
    }
    CustomLineCap cap;
    switch (kind)
    {
      case EdgeKind.Triangle:
        // AdjustableArrowCap sizes are in multiples of the pen width, so wider pens get larger
        // arrows.
        cap = new AdjustableArrowCap(width, length);
        break;
      case EdgeKind.Stealth:
        AdjustableArrowCap stealthCap = new AdjustableArrowCap(width, length);
        stealthCap.MiddleInset = 0.9f;
        cap = stealthCap;
        break;
      case EdgeKind.Diamond:
        GraphicsPath diamondPath = new GraphicsPath();
        PointF[] points = new PointF[4];
        // The four points form a filled diamond centred on the line end, width across and length
        // along the line.
        points[0] = new PointF(-width / 2f, 0.0f);
        points[1] = new PointF(0.0f, -length / 2f);
        points[2] = new PointF(width / 2f, 0.0f);
        points[3] = new PointF(0.0f, length / 2f);
        diamondPath.AddPolygon(points);
        cap = new CustomLineCap(diamondPath, (GraphicsPath) null);
        break;
      case EdgeKind.Oval:
        GraphicsPath ovalPath = new GraphicsPath();
        RectangleF rect = new RectangleF(-width / 2f, -length / 2f, width, length);
        ovalPath.AddEllipse(rect);
        cap = new CustomLineCap(ovalPath, (GraphicsPath) null);
        break;
      case EdgeKind.Open:
        // Open arrows grow half a unit in each size. They are drawn as two stroked lines meeting
        // at the origin, not as a filled shape, with round joins and caps.
        width += 0.5f;
        length += 0.5f;
        GraphicsPath openPath = new GraphicsPath();
        openPath.AddLine(new PointF(width / 2f, -length), new PointF(0.0f, 0.0f));
        openPath.AddLine(new PointF(-width / 2f, -length), new PointF(0.0f, 0.0f));
        cap = new CustomLineCap((GraphicsPath) null, openPath)
        {
          BaseCap = LineCap.Flat,
          StrokeJoin = LineJoin.Round
        };
        cap.SetStrokeCaps(LineCap.Round, LineCap.Round);
        break;
      // Kinds not listed leave the pen's existing cap in place.
      default:
        return;
    }
    if (isStart)
      pen.CustomStartCap = cap;
    else
      pen.CustomEndCap = cap;
  }

  internal static void DrawRotatedText(
    RenderContext context,
    ShapeStyle3 shape,
    RectangleF bounds,
    string text,
    Alignment2 alignment,
    Font font,
    Color color,
    ShapeKind2 horizontal,
    ShapeKind2 vertical)
  {
    context.SetSmoothingMode(SmoothingMode.AntiAlias);
    // Rotation applies only in mode 1 for a nonzero multiple of 90 when the text is not upright.
    // The steps translate to the centre, rotate by the negated rotation, and translate back, so a
    // rotation of 90 turns the text by -90 degrees.
    if (shape.GetRotationMode() == 1 && shape.GetRotation() != 0 && shape.GetRotation() % 90 == 0 && !shape.UprightText)
    {
      context.TranslateTransform(bounds.X, bounds.Y);
      context.TranslateTransform(bounds.Width / 2f, bounds.Height / 2f);
      context.RotateTransform((float) -shape.GetRotation());
      context.TranslateTransform(-bounds.Width / 2f, -bounds.Height / 2f);
      context.TranslateTransform(-bounds.X, -bounds.Y);
    }
    // When text runs are present they take priority; text, alignment, font, colour and the kinds
    // are not used on that path.
    if (shape.GetTextRuns().Count > 0)
    {
      PaintRotatedLabel(context, shape, bounds);
    }
    else
    {
      // Null or empty text still has its rotation undone before returning, so the context's
      // transform is left as it was found.
      if (text == null || text == "")
      {
        UndoTextRotation(context, shape, bounds);
        return;
      }
      int angle = 0;
      // Upward paints at -90 degrees, Downward at 90, and any other alignment at 0.
      switch (alignment)
      {
        case Alignment2.Upward:
          angle = -90;
          break;
        case Alignment2.Downward:
          angle = 90;
          break;
      }
      PaintWrappedText(context, shape, bounds, text, angle, font, color, horizontal, vertical);
    }
    UndoTextRotation(context, shape, bounds);
  }

  // The same test as above decides whether the rotation is undone, about the same centre.
  private static void UndoTextRotation(RenderContext context, ShapeStyle3 shape, RectangleF bounds)
  {
    if (shape.GetRotationMode() == 1 && shape.GetRotation() != 0 && shape.GetRotation() % 90 == 0 && !shape.UprightText)
    {
      context.TranslateTransform(bounds.X, bounds.Y);
      context.TranslateTransform(bounds.Width / 2f, bounds.Height / 2f);
      // This rotates by the positive angle inside the same translations, which cancels the earlier
      // turn as long as the shape's rotation settings have not changed in between.
      context.RotateTransform((float) shape.GetRotation());
      context.TranslateTransform(-bounds.Width / 2f, -bounds.Height / 2f);
      context.TranslateTransform(-bounds.X, -bounds.Y);
    }
  }
}
