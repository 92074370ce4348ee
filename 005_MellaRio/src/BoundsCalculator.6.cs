/*
 * Estimates the drawn extent of a shape whose adjustment points may fall outside its frame. Each
 * method converts adjustment values, held in units of 1/100000 of the frame size, into x and y
 * offsets from the frame's left and top. When too few values are present, it uses fixed fractional
 * defaults instead. It then finds the smallest and largest offset on each axis, grows width and
 * height by however far those extremes fall below zero or past the frame size, keeps left and top
 * as given, and inflates the result by half the line weight on every side.
 */
using System;
using System.Drawing;

internal partial struct BoundsCalculator
{
  /// <summary>
  /// Reads three points, pairing Values[5]/[4], [1]/[0] and [3]/[2] as x/y; for example Values[5]
  /// of 50000 on a 200-wide frame gives x1 = 0.5 * 200 = 100.
  /// </summary>
  internal static RectangleF ComputeFrameBounds(
    ShapeStyle style)
  {
    float x1;
    float y1;
    float x2;
    float y2;
    float x3;
    float y3;
    if (style.Adjustments != null && style.Adjustments.Values.Count > 5)
    {
      // Fewer than six entries take the defaults; Convert.ToSingle on each entry throws if an
      // entry is not numeric.
      x1 = Convert.ToSingle(style.Adjustments.Values[5]) / 100000f * style.GetWidth();
      y1 = Convert.ToSingle(style.Adjustments.Values[4]) / 100000f * style.GetHeight();
      x2 = Convert.ToSingle(style.Adjustments.Values[1]) / 100000f * style.GetWidth();
      y2 = Convert.ToSingle(style.Adjustments.Values[0]) / 100000f * style.GetHeight();
      x3 = Convert.ToSingle(style.Adjustments.Values[3]) / 100000f * style.GetWidth();
      y3 = Convert.ToSingle(style.Adjustments.Values[2]) / 100000f * style.GetHeight();
    }
    else
    {
      // On a 100 by 80 frame these defaults give x1 = -46.667, x2 = -8.333, x3 = -16.667 and y1 =
      // 90, y2 = 15, y3 = 15.
      x1 = -0.46667f * style.GetWidth();
      y1 = 1.125f * style.GetHeight();
      x2 = -0.08333f * style.GetWidth();
      y2 = 0.1875f * style.GetHeight();
      x3 = -0.16667f * style.GetWidth();
      y3 = 0.1875f * style.GetHeight();
    }
    float extraWidth = 0.0f;
    float minX;
    // Takes min(x1, x2) unless x3 is at or below it, which yields the smallest of the three; with
    // the defaults above minX is -46.667.
    if (x3 > (x1 > x2 ? x2 : x1))
    {
      if (x1 > x2)
        minX = x2;
      else
        minX = x1;
    }
    else
      minX = x3;
    float maxX;
    // Largest of the three x values, chosen the same way; with the defaults maxX is -8.333.
    if (x3 < (x1 < x2 ? x2 : x1))
    {
      if (x1 < x2)
        maxX = x2;
      else
        maxX = x1;
    }
    else
      maxX = x3;
    // Only overflow counts, so points inside [0, width] add nothing; the defaults add 46.667 for
    // minX and nothing for maxX, since -8.333 is below 100.
    if (minX < 0f)
      extraWidth += -minX;
    if (maxX > style.GetWidth())
      extraWidth += maxX - style.GetWidth();
    float extraHeight = 0.0f;
    float minY;
    if (y3 > (y1 > y2 ? y2 : y1))
    {
      if (y1 > y2)
        minY = y2;
      else
        minY = y1;
    }
    else
      minY = y3;
    float maxY;
    if (y3 < (y1 < y2 ? y2 : y1))
    {
      if (y1 < y2)
        maxY = y2;
      else
        maxY = y1;
    }
    else
      maxY = y3;
    // With the default y values, minY of 15 adds nothing and maxY of 90 exceeds the height of 80
    // by 10, so extraHeight is 10.
    if (minY < 0f)
      extraHeight += -minY;
    if (maxY > style.GetHeight())
      extraHeight += maxY - style.GetHeight();
    // Left and top stay at the frame's own origin and only width and height grow, so a 100 by 80
    // frame with the defaults becomes 146.667 by 90.
    RectangleF bounds = new RectangleF(style.GetLeft(), style.GetTop(), style.GetWidth() + extraWidth, style.GetHeight() + extraHeight);
    // Inflate moves every edge outward by half the line weight, so a weight of 2 shifts left and
    // top by -1 and adds 2 to both width and height.
    bounds.Inflate(style.GetLineFormat().GetWeight() / 2f, style.GetLineFormat().GetWeight() / 2f);
    return bounds;
  }

  /// <summary>
  /// Four-point form: pairs Values[1]/[0], [3]/[2], [5]/[4] and [7]/[6] as x/y, and needs at least
  /// eight values or falls back to the defaults.
  /// </summary>
  internal static RectangleF ComputeFrameBoundsAlt(
    ShapeStyle style)
  {
    float x1;
    float y1;
    float x2;
    float y2;
    float x3;
    float y3;
    float x4;
    float y4;
    if (style.Adjustments != null && style.Adjustments.Values.Count > 7)
    {
      x1 = Convert.ToSingle(style.Adjustments.Values[1]) / 100000f * style.GetWidth();
      y1 = Convert.ToSingle(style.Adjustments.Values[0]) / 100000f * style.GetHeight();
      x2 = Convert.ToSingle(style.Adjustments.Values[3]) / 100000f * style.GetWidth();
      y2 = Convert.ToSingle(style.Adjustments.Values[2]) / 100000f * style.GetHeight();
      x3 = Convert.ToSingle(style.Adjustments.Values[5]) / 100000f * style.GetWidth();
      y3 = Convert.ToSingle(style.Adjustments.Values[4]) / 100000f * style.GetHeight();
      x4 = Convert.ToSingle(style.Adjustments.Values[7]) / 100000f * style.GetWidth();
      y4 = Convert.ToSingle(style.Adjustments.Values[6]) / 100000f * style.GetHeight();
    }
    else
    {
      x1 = -0.08333f * style.GetWidth();
      y1 = 0.1875f * style.GetHeight();
      x2 = -0.16667f * style.GetWidth();
      y2 = 0.1875f * style.GetHeight();
      x3 = -0.16667f * style.GetWidth();
      y3 = 1f * style.GetHeight();
      x4 = -0.08333f * style.GetWidth();
      // With these defaults all x values are negative, so extraWidth is 0.16667 of the width; y
      // runs from 0.1875 to 1.12963 of the height, so only the bottom overflows, by 0.12963 of the
      // height.
      y4 = 1.12963f * style.GetHeight();
    }
    float extraWidth = 0.0f;
    float minX;
    if (x3 > (x1 > x2 ? x2 : x1))
    {
      if (x1 > x2)
        minX = x2;
      else
        minX = x1;
    }
    else
      minX = x3;
    // x4 is folded in after the three-way minimum; the negated test also replaces minX when x4
    // equals it, which leaves the value unchanged.
    if (!(x4 > minX))
      minX = x4;
    float maxX;
    if (x3 < (x1 < x2 ? x2 : x1))
    {
      if (x1 < x2)
        maxX = x2;
      else
        maxX = x1;
    }
    else
      maxX = x3;
    if (!(x4 < maxX))
      maxX = x4;
    if (minX < 0f)
      extraWidth += -minX;
    if (maxX > style.GetWidth())
      extraWidth += maxX - style.GetWidth();
    float extraHeight = 0.0f;
    float minY;
    if (y3 > (y1 > y2 ? y2 : y1))
    {
      if (y1 > y2)
        minY = y2;
      else
        minY = y1;
    }
    else
      minY = y3;
    // The y range takes in y4 the same way as x4 on the x axis, after the three-way minimum and
    // maximum.
    if (!(y4 > minY))
      minY = y4;
    float maxY;
    if (y3 < (y1 < y2 ? y2 : y1))
    {
      if (y1 < y2)
        maxY = y2;
      else
        maxY = y1;
    }
    else
      maxY = y3;
    if (!(y4 < maxY))
      maxY = y4;
    if (minY < 0f)
      extraHeight += -minY;
    if (maxY > style.GetHeight())
      extraHeight += maxY - style.GetHeight();
    RectangleF bounds = new RectangleF(style.GetLeft(), style.GetTop(), style.GetWidth() + extraWidth, style.GetHeight() + extraHeight);
    bounds.Inflate(style.GetLineFormat().GetWeight() / 2f, style.GetLineFormat().GetWeight() / 2f);
    return bounds;
  }

  /// <summary>
  /// Reads four adjustment values: two x values bound the width and two y values bound the height.
  /// Values[2] must be numeric or the call throws.
  /// </summary>
  internal static RectangleF ComputeFrameBoundsCompact(
    ShapeStyle style)
  {
    float x1;
    float x2;
    float y1;
    float y2;
    // Values[1] and [3] give x, Values[0] and [2] give y; with the defaults on a 100-wide frame x
    // runs from -38.333 to -8.333, so extraWidth is 38.333.
    if (style.Adjustments != null && style.Adjustments.Values.Count > 3)
    {
      x1 = Convert.ToSingle(style.Adjustments.Values[1]) / 100000f * style.GetWidth();
      x2 = Convert.ToSingle(style.Adjustments.Values[3]) / 100000f * style.GetWidth();
      y1 = Convert.ToSingle(style.Adjustments.Values[0]) / 100000f * style.GetHeight();
      y2 = Convert.ToSingle(style.Adjustments.Values[2]) / 100000f * style.GetHeight();
    }
    else
    {
      x1 = -0.08333f * style.GetWidth();
      x2 = -0.38333f * style.GetWidth();
      y1 = 0.1875f * style.GetHeight();
      y2 = 1.125f * style.GetHeight();
    }
    float extraWidth = 0.0f;
    float minX;
    if (x1 > x2)
      minX = x2;
    else
      minX = x1;
    float maxX;
    if (x1 < x2)
      maxX = x2;
    else
      maxX = x1;
    if (minX < 0f)
      extraWidth += -minX;
    if (maxX > style.GetWidth())
      extraWidth += maxX - style.GetWidth();
    float extraHeight = 0.0f;
    // The height range is taken from y1 together with y2.
    float low;
    if (y2 > y1)
      low = y1;
    else
      low = y2;
    float high;
    if (y2 < y1)
      high = y1;
    else
      high = y2;
    if (low < 0f)
      extraHeight += -low;
    // The default y range of 0.1875 to 1.125 of the height adds 0.125 of the height, for example
    // 10 on an 80-high frame.
    if (high > style.GetHeight())
      extraHeight += high - style.GetHeight();
    RectangleF bounds = new RectangleF(style.GetLeft(), style.GetTop(), style.GetWidth() + extraWidth, style.GetHeight() + extraHeight);
    bounds.Inflate(style.GetLineFormat().GetWeight() / 2f, style.GetLineFormat().GetWeight() / 2f);
    return bounds;
  }

  /// <summary>
  /// Uses the same adjustment indices, defaults and min/max steps as ComputeFrameBounds, so both
  /// return the same rectangle for the same style.
  /// </summary>
  internal static RectangleF ComputeFrameBoundsAligned(
    ShapeStyle style)
  {
    float x1;
    float y1;
    float x2;
    float y2;
    float x3;
    float y3;
    if (style.Adjustments != null && style.Adjustments.Values.Count > 5)
    {
      x1 = Convert.ToSingle(style.Adjustments.Values[5]) / 100000f * style.GetWidth();
      y1 = Convert.ToSingle(style.Adjustments.Values[4]) / 100000f * style.GetHeight();
      x2 = Convert.ToSingle(style.Adjustments.Values[1]) / 100000f * style.GetWidth();
      y2 = Convert.ToSingle(style.Adjustments.Values[0]) / 100000f * style.GetHeight();
      x3 = Convert.ToSingle(style.Adjustments.Values[3]) / 100000f * style.GetWidth();
      y3 = Convert.ToSingle(style.Adjustments.Values[2]) / 100000f * style.GetHeight();
    }
    else
    {
      x1 = -0.46667f * style.GetWidth();
      y1 = 1.125f * style.GetHeight();
      x2 = -0.08333f * style.GetWidth();
      y2 = 0.1875f * style.GetHeight();
      x3 = -0.16667f * style.GetWidth();
      y3 = 0.1875f * style.GetHeight();
    }
    float extraWidth = 0.0f;
    float minX;
    if (x3 > (x1 > x2 ? x2 : x1))
    {
      if (x1 > x2)
        minX = x2;
      else
        minX = x1;
    }
    else
      minX = x3;
    float maxX;
    if (x3 < (x1 < x2 ? x2 : x1))
    {
      if (x1 < x2)
        maxX = x2;
      else
        maxX = x1;
    }
    else
      maxX = x3;
    if (minX < 0f)
      extraWidth += -minX;
    if (maxX > style.GetWidth())
      extraWidth += maxX - style.GetWidth();
    float extraHeight = 0.0f;
    float minY;
    if (y3 > (y1 > y2 ? y2 : y1))
    {
      if (y1 > y2)
        minY = y2;
      else
        minY = y1;
    }
    else
      minY = y3;
    float maxY;
    if (y3 < (y1 < y2 ? y2 : y1))
    {
      if (y1 < y2)
        maxY = y2;
      else
        maxY = y1;
    }
    else
      maxY = y3;
    if (minY < 0f)
      extraHeight += -minY;
    if (maxY > style.GetHeight())
      extraHeight += maxY - style.GetHeight();
    RectangleF bounds = new RectangleF(style.GetLeft(), style.GetTop(), style.GetWidth() + extraWidth, style.GetHeight() + extraHeight);
    bounds.Inflate(style.GetLineFormat().GetWeight() / 2f, style.GetLineFormat().GetWeight() / 2f);
    return bounds;
  }
}
