/*
 * Computes RectangleF bounds for a ShapeStyle and builds fill brushes from a FillStyle. The
 * geometry methods read the shape's extents aqfd()/aqff(), its origin aqfh()/aqfi() and the line
 * width aqfm().ajub(). Where aqep is present, they also read adjustment values from aqep.mdr,
 * scaled so that 100000 equals the full extent. Every method is static and keeps no shared state.
 * When aqep is null or holds too few values, the methods fall back to built-in fractions.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal partial struct BoundsCalculator
{
  internal static RectangleF ComputeLabelBounds(ShapeStyle shape)
  {
    float headLength = 0.0f;
    float capWidth = 0.0f;
    float tailLength = 0.0f;
    float extraWidth = 0.0f;
    float extraHeight = 0.0f;
    float offset = 0.0f;
    float lineWidth = shape.aqfm().ajub();
    // size is the larger of the two extents, and the offset below is scaled from it.
    float size = shape.aqfd() > shape.aqff() ? shape.aqfd() : shape.aqff();
    // With no adjustments, offset is half of size. Otherwise offset is (mdr[0] − 50000) / 100000
    // of size, so it can be negative: for size 200 and mdr[0] 80000, offset = 60.
    if (shape.aqep == null)
      offset = size * 50000f / 100000f;
    else
      offset = size * (Convert.ToSingle(shape.aqep.mdr[0]) - 50000f) / 100000f;
    // Head and tail caps write into the same capWidth, but each end has its own length slot.
    if (shape.aqfm().ajuc() != CapType.None)
      BoundsCalculator.ResolveOffsets(shape.aqfm().ajuc(), shape.aqfm().ajud(), shape.aqfm().ajue(), shape.aqfm(), ref capWidth, ref headLength);
    if (shape.aqfm().ajuf() != CapType.None)
      BoundsCalculator.ResolveOffsets(shape.aqfm().ajuf(), shape.aqfm().ajug(), shape.aqfm().ajtu(), shape.aqfm(), ref capWidth, ref tailLength);
    // The caps and the line width grow the smaller extent. The offset grows the larger extent only
    // once |offset| reaches half of it. For example, aqfd 100, aqff 40, line width 2, no caps and
    // no aqep give offset 50, extraHeight 2 and extraWidth 1 + 50 − 50 = 1.
    if (shape.aqfd() > shape.aqff())
    {
      extraHeight += lineWidth + headLength + tailLength;
      if (Math.Abs(offset) >= shape.aqfd() / 2f)
        extraWidth += lineWidth / 2f + Math.Abs(offset) - shape.aqfd() / 2f;
    }
    else
    {
      extraWidth = lineWidth + headLength + tailLength;
      if (Math.Abs(offset) >= shape.aqff() / 2f)
        extraHeight += lineWidth / 2f + Math.Abs(offset) - shape.aqff() / 2f;
    }
    return new RectangleF(shape.aqfh(), shape.aqfi(), shape.aqfk().Width + extraWidth, shape.aqfk().Height + extraHeight);
  }

  private static void ResolveOffsets(CapType capType, SettingKind width, Anchor length, LabelStyle style, ref float widthOffset, ref float lengthOffset)
  {
    // Lines thicker than 1 skip the cap-type tables: each offset is 3 for the two smaller settings
    // and 5 otherwise.
    if (style.ajub() > 1f)
    {
      widthOffset = width == SettingKind.Narrow || width == SettingKind.Medium ? 3f : 5f;
      lengthOffset = length == Anchor.Short || length == Anchor.Medium ? 3f : 5f;
      return;
    }
    // A Narrow or Medium width writes widthOffset. Any other width writes lengthOffset, which the
    // length switch below overwrites for these same cap types. Cap types that no case lists leave
    // the ref values unchanged.
    if (width == SettingKind.Narrow || width == SettingKind.Medium)
    {
      switch (capType)
      {
        case CapType.Triangle:
        case CapType.Stealth:
        case CapType.Diamond:
        case CapType.Oval:
          widthOffset = 4f;
          break;
        case CapType.Arrow:
          widthOffset = 8f;
          break;
      }
    }
    else
    {
      switch (capType)
      {
        case CapType.Triangle:
        case CapType.Stealth:
        case CapType.Diamond:
        case CapType.Oval:
          lengthOffset = 4f;
          break;
        case CapType.Arrow:
          lengthOffset = 8f;
          break;
      }
    }
    // Length table: Short gives 4, or 8 for Arrow. Medium gives 6 for Triangle, 10 for Arrow and 4
    // for the rest. Every other length gives 6, or 10 for Arrow.
    switch (length)
    {
      case Anchor.Short:
        switch (capType)
        {
          case CapType.Triangle:
          case CapType.Stealth:
          case CapType.Diamond:
          case CapType.Oval:
            lengthOffset = 4f;
            break;
          case CapType.Arrow:
            lengthOffset = 8f;
            break;
        }
        break;
      case Anchor.Medium:
        switch (capType)
        {
          case CapType.Triangle:
            lengthOffset = 6f;
            break;
          case CapType.Stealth:
          case CapType.Diamond:
          case CapType.Oval:
            lengthOffset = 4f;
            break;
          case CapType.Arrow:
            lengthOffset = 10f;
            break;
        }
        break;
      default:
        switch (capType)
        {
          case CapType.Triangle:
          case CapType.Stealth:
          case CapType.Diamond:
          case CapType.Oval:
            lengthOffset = 6f;
            break;
          case CapType.Arrow:
            lengthOffset = 10f;
            break;
        }
        break;
    }
  }

  internal static RectangleF ComputeLimitBounds(ShapeStyle shape)
  {
    float limitX;
    float limitY;
    // At least two adjustments are needed. Otherwise the defaults −0.20473 and 0.61957 apply, so
    // limitX = aqfd/2 + 0.20473·aqfd, which is 70.473 when aqfd is 100.
    if (shape.aqep == null || shape.aqep.mdr.Count <= 1)
    {
      limitX = shape.aqfd() / 2f + Math.Abs(shape.aqfd() * -0.20473f);
      limitY = shape.aqff() / 2f + Math.Abs(shape.aqff() * 0.61957f);
    }
    else
    {
      limitX = shape.aqfd() / 2f + Math.Abs(shape.aqfd() * (Convert.ToSingle(shape.aqep.mdr[0]) / 100000f));
      limitY = shape.aqff() / 2f + Math.Abs(shape.aqff() * (Convert.ToSingle(shape.aqep.mdr[1]) / 100000f));
    }
    // If limitX or limitY equals its extent exactly, no branch matches and the rectangle stays at
    // (0,0,0,0) before inflation.
    RectangleF rectangleF = new RectangleF();
    // A limit past its extent replaces that dimension. A limit inside its extent keeps the aqfk()
    // size for that dimension.
    if (limitX > shape.aqfd())
    {
      if (limitY > shape.aqff())
        rectangleF = new RectangleF(shape.aqfh(), shape.aqfi(), limitX, limitY);
      else if (limitY < shape.aqff())
        rectangleF = new RectangleF(shape.aqfh(), shape.aqfi(), limitX, shape.aqfk().Height);
    }
    else if (limitX < shape.aqfd())
    {
      if (limitY > shape.aqff())
        rectangleF = new RectangleF(shape.aqfh(), shape.aqfi(), shape.aqfk().Width, limitY);
      else if (limitY < shape.aqff())
        rectangleF = new RectangleF(shape.aqfh(), shape.aqfi(), shape.aqfk().Width, shape.aqfk().Height);
    }
    // Inflating by half the line width on each side adds one full line width to each dimension.
    rectangleF.Inflate(shape.aqfm().ajub() / 2f, shape.aqfm().ajub() / 2f);
    return rectangleF;
  }

  internal static RectangleF ComputeRotatedBounds(ShapeStyle shape)
  {
    // Each extent is projected through the angle and its complement, both converted by
    // AngleConverter3.afrj. The absolute values are then summed to give the axis-aligned width and
    // height.
    double num1 = AngleConverter3.afrj(shape.aqfj());
    double num2 = AngleConverter3.afrj(90 - shape.aqfj());
    float num3 = (float) ((double) shape.aqfd() * Math.Sin(num1));
    float num4 = (float) ((double) shape.aqfd() * Math.Cos(num1));
    float num5 = (float) ((double) shape.aqff() * Math.Cos(num2));
    float num6 = (float) ((double) shape.aqff() * Math.Sin(num2));
    float width = Math.Abs(num4) + Math.Abs(num5);
    float height = Math.Abs(num3) + Math.Abs(num6);
    RectangleF bounds = new RectangleF(shape.aqfh(), shape.aqfi(), width, height);
    // Unlike the limit and full bounds, this inflates by the whole line width on each side.
    bounds.Inflate(shape.aqfm().ajub(), shape.aqfm().ajub());
    return bounds;
  }

  internal static RectangleF ComputeAdjustedBounds(ShapeStyle shape)
  {
    double num5 = AngleConverter3.afrj(shape.aqfj());
    double num6 = AngleConverter3.afrj(90 - shape.aqfj());
    float num7 = (float) ((double) shape.aqfd() * Math.Sin(num5));
    float num8 = (float) ((double) shape.aqfd() * Math.Cos(num5));
    float num9 = (float) ((double) shape.aqff() * Math.Cos(num6));
    float num10 = (float) ((double) shape.aqff() * Math.Sin(num6));
    float width = Math.Abs(num8) + Math.Abs(num9);
    float height = Math.Abs(num7) + Math.Abs(num10);
    RectangleF bounds = new RectangleF(shape.aqfh(), shape.aqfi(), width, height);
    bounds.Inflate(shape.aqfm().ajub(), shape.aqfm().ajub());
    // When either end has a cap, 4 is added to whichever dimension is smaller, or to the height
    // when the two are equal.
    if (shape.aqfm().ajuc() != CapType.None || shape.aqfm().ajuf() != CapType.None)
    {
      if (bounds.Width < bounds.Height)
        bounds.Width += 4f;
      else
        bounds.Height += 4f;
    }
    return bounds;
  }

  internal static RectangleF ComputeBoundingBox(ShapeStyle shape)
  {
    double num5 = AngleConverter3.afrj(shape.aqfj());
    double num6 = AngleConverter3.afrj(90 - shape.aqfj());
    float num7 = (float) ((double) shape.aqfd() * Math.Sin(num5));
    float num8 = (float) ((double) shape.aqfd() * Math.Cos(num5));
    float num9 = (float) ((double) shape.aqff() * Math.Cos(num6));
    float num10 = (float) ((double) shape.aqff() * Math.Sin(num6));
    float width = Math.Abs(num8) + Math.Abs(num9);
    float height = Math.Abs(num7) + Math.Abs(num10);
    RectangleF bounds = new RectangleF(shape.aqfh(), shape.aqfi(), width, height);
    // This is the same computation as ComputeRotatedBounds, with no cap adjustment.
    bounds.Inflate(shape.aqfm().ajub(), shape.aqfm().ajub());
    return bounds;
  }

  /// <summary>
  /// shift is truncated to an int before it is added. Each channel is clamped to 0–255 after
  /// factor is applied, so a factor above 1 saturates a channel at 255.
  /// </summary>
  private static Color AdjustColor(FillStyle fill, float factor, float shift)
  {
    // Alpha passes through unchanged.
    Color color = fill.adfk();
    float alpha = color.A;
    // The shift is added before the factor is applied. For example, R 100, shift 20.7 and factor
    // 1.5 give (100 + 20) · 1.5 = 180.
    float red = color.R + (int) shift;
    red = Math.Max(0f, Math.Min(red * factor, 255f));
    float green = color.G + (int) shift;
    green = Math.Max(0f, Math.Min(green * factor, 255f));
    float blue = color.B + (int) shift;
    blue = Math.Max(0f, Math.Min(blue * factor, 255f));
    return Color.FromArgb((int) alpha, (int) red, (int) green, (int) blue);
  }

  internal static Brush CreateFillBrush(FillStyle fill, RectangleF bounds, float factor, float shift)
  {
    Brush brush;
    // The checks run in order: adfj() gives a SolidBrush of Color.Empty, adfm() lets adfl().atib
    // build a brush for the bounds, and anything else gets a solid brush in the adjusted color.
    // New SolidBrush instances are returned undisposed, so the caller owns them.
    if (fill.adfj())
      brush = new SolidBrush(Color.Empty);
    else if (fill.adfm())
      brush = fill.adfl().atib(bounds);
    else
      brush = new SolidBrush(BoundsCalculator.AdjustColor(fill, factor, shift));
    return brush;
  }

  internal static Brush CreateBrush(FillStyle fill, RectangleF bounds)
  {
    Brush brush;
    // This follows the same order as CreateFillBrush but uses adfk() without any adjustment.
    if (fill.adfj())
      brush = new SolidBrush(Color.Empty);
    else if (fill.adfm())
      brush = fill.adfl().atib(bounds);
    else
      brush = new SolidBrush(fill.adfk());
    return brush;
  }

  internal static Brush CreatePathBrush(FillStyle fill, GraphicsPath path)
  {
    Brush brush;
    // For a path, atib receives the path with a null pen, false and 1f instead of a rectangle.
    if (fill.adfj())
      brush = new SolidBrush(Color.Empty);
    else if (fill.adfm())
      brush = fill.adfl().atib(path, (Pen) null, false, 1f);
    else
      brush = new SolidBrush(fill.adfk());
    return brush;
  }

  internal static RectangleF ComputeFullBounds(ShapeStyle shape)
  {
    float y1;
    float x1;
    float y2;
    float x2;
    // Four adjustments are needed. Even entries scale aqff() and odd entries scale aqfd(), so the
    // defaults put both x values left of the origin.
    if (shape.aqep == null || shape.aqep.mdr.Count <= 3)
    {
      y1 = 0.1875f * shape.aqff();
      x1 = -0.08333f * shape.aqfd();
      y2 = 1.125f * shape.aqff();
      x2 = -0.38333f * shape.aqfd();
    }
    else
    {
      y1 = Convert.ToSingle(shape.aqep.mdr[0]) / 100000f * shape.aqff();
      x1 = Convert.ToSingle(shape.aqep.mdr[1]) / 100000f * shape.aqfd();
      y2 = Convert.ToSingle(shape.aqep.mdr[2]) / 100000f * shape.aqff();
      x2 = Convert.ToSingle(shape.aqep.mdr[3]) / 100000f * shape.aqfd();
    }
    // Only the overhang past 0 or past an extent is added. For example, aqfd 120 and aqff 80 with
    // the defaults give x −10 and −46, adding 46 to the width, and y 15 and 90, adding 10 to the
    // height. That yields 166 × 90.
    float extraWidth = 0.0f;
    float minX = Math.Min(x1, x2);
    float maxX = Math.Max(x1, x2);
    if (minX < 0f)
      extraWidth += -minX;
    if (maxX > shape.aqfd())
      extraWidth += maxX - shape.aqfd();
    float extraHeight = 0.0f;
    float minY = Math.Min(y1, y2);
    float maxY = Math.Max(y1, y2);
    if (minY < 0f)
      extraHeight += -minY;
    if (maxY > shape.aqff())
      extraHeight += maxY - shape.aqff();
    // The origin stays at aqfh()/aqfi() even when the overhang lies on the negative side, so only
    // the size grows.
    RectangleF rectangleF = new RectangleF(shape.aqfh(), shape.aqfi(), shape.aqfd() + extraWidth, shape.aqff() + extraHeight);
    rectangleF.Inflate(shape.aqfm().ajub() / 2f, shape.aqfm().ajub() / 2f);
    return rectangleF;
  }
}
