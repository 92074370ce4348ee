/*
 * Computes a drawing rectangle for a ShapeStyle3 that also covers points lying outside its armk()
 * by arml() area. Each method reads pairs of offsets from shape.arlw.mls, or uses fixed fractions
 * when the list is null or too short. It scales the offsets into points, finds how far the
 * smallest and largest point overhang that area, and adds the overhang to the size. The result is
 * then inflated by half of armt().akxk() on every side. The methods share no state and can be
 * called in any order.
 */
using System;
using System.Drawing;

internal partial struct ShapeGeometry2
{
  /// <summary>
  /// Reads six stored values, pairing index 5 with 4, 1 with 0 and 3 with 2 as (x, y). Odd indices
  /// scale by armk() and even indices by arml().
  /// </summary>
  internal static RectangleF ComputeBoundsFromSixOffsets(ShapeStyle3 shape)
  {
    float x1;
    float y1;
    float x2;
    float y2;
    float x3;
    float y3;
    // At least six entries are needed because index 5 is read; anything shorter falls back to the
    // fixed fractions.
    if (shape.arlw == null || shape.arlw.mls.Count <= 5)
    {
      // Worked example with armk()=100 and arml()=80: x values are -46.667, -8.333 and -16.667,
      // and y values are 90, 15 and 15.
      x1 = -0.46667f * shape.armk();
      y1 = 1.125f * shape.arml();
      x2 = -0.08333f * shape.armk();
      y2 = 0.1875f * shape.arml();
      x3 = -0.16667f * shape.armk();
      y3 = 0.1875f * shape.arml();
    }
    else
    {
      // Dividing by 100000 makes a stored 50000 give half of armk(); a stored 0 puts the point at
      // the origin.
      x1 = Convert.ToSingle(shape.arlw.mls[5]) / 100000f * shape.armk();
      y1 = Convert.ToSingle(shape.arlw.mls[4]) / 100000f * shape.arml();
      x2 = Convert.ToSingle(shape.arlw.mls[1]) / 100000f * shape.armk();
      y2 = Convert.ToSingle(shape.arlw.mls[0]) / 100000f * shape.arml();
      x3 = Convert.ToSingle(shape.arlw.mls[3]) / 100000f * shape.armk();
      y3 = Convert.ToSingle(shape.arlw.mls[2]) / 100000f * shape.arml();
    }
    float extraWidth = 0.0f;
    // Nested ternaries take the smallest of the three x values, and the next line takes the
    // largest. In the example, minX is -46.667 and maxX is -8.333.
    float minX = x3 > (x1 > x2 ? x2 : x1) ? (x1 > x2 ? x2 : x1) : x3;
    float maxX = x3 < (x1 < x2 ? x2 : x1) ? (x1 < x2 ? x2 : x1) : x3;
    // Overhang on both sides can add up. In the example, only the negative side applies, so
    // extraWidth is 46.667.
    if (minX < 0.0f)
      extraWidth += -minX;
    if (maxX > shape.armk())
      extraWidth += maxX - shape.armk();
    float extraHeight = 0.0f;
    float minY = y3 > (y1 > y2 ? y2 : y1) ? (y1 > y2 ? y2 : y1) : y3;
    float maxY = y3 < (y1 < y2 ? y2 : y1) ? (y1 < y2 ? y2 : y1) : y3;
    if (minY < 0.0f)
      extraHeight += -minY;
    // In the example, maxY is 90 and exceeds 80, so extraHeight is 10 and the size becomes 146.667
    // by 90.
    if (maxY > shape.arml())
      extraHeight += maxY - shape.arml();
    // The origin stays at armn(), armo(), so overhang on the negative side widens the rectangle
    // rather than moving it.
    RectangleF rectangleF = new RectangleF(shape.armn(), shape.armo(), shape.armk() + extraWidth, shape.arml() + extraHeight);
    // Inflate moves the origin by minus half of akxk() and grows the width and height by the full
    // akxk().
    rectangleF.Inflate(shape.armt().akxk() / 2f, shape.armt().akxk() / 2f);
    return rectangleF;
  }

  /// <summary>
  /// Uses four (x, y) points from indices (1,0), (3,2), (5,4) and (7,6), so more than seven entries
  /// are required.
  /// </summary>
  internal static RectangleF ComputeBoundsFromEightOffsets(ShapeStyle3 shape)
  {
    float x1;
    float y1;
    float x2;
    float y2;
    float x3;
    float y3;
    float x4;
    float y4;
    if (shape.arlw == null || shape.arlw.mls.Count <= 7)
    {
      x1 = -0.08333f * shape.armk();
      y1 = 0.1875f * shape.arml();
      x2 = -0.16667f * shape.armk();
      y2 = 0.1875f * shape.arml();
      x3 = -0.16667f * shape.armk();
      y3 = 1f * shape.arml();
      x4 = -0.08333f * shape.armk();
      y4 = 1.12963f * shape.arml();
    }
    else
    {
      x1 = Convert.ToSingle(shape.arlw.mls[1]) / 100000f * shape.armk();
      y1 = Convert.ToSingle(shape.arlw.mls[0]) / 100000f * shape.arml();
      x2 = Convert.ToSingle(shape.arlw.mls[3]) / 100000f * shape.armk();
      y2 = Convert.ToSingle(shape.arlw.mls[2]) / 100000f * shape.arml();
      x3 = Convert.ToSingle(shape.arlw.mls[5]) / 100000f * shape.armk();
      y3 = Convert.ToSingle(shape.arlw.mls[4]) / 100000f * shape.arml();
      x4 = Convert.ToSingle(shape.arlw.mls[7]) / 100000f * shape.armk();
      y4 = Convert.ToSingle(shape.arlw.mls[6]) / 100000f * shape.arml();
    }
    float extraWidth = 0.0f;
    float minX = x3 > (x1 > x2 ? x2 : x1) ? (x1 > x2 ? x2 : x1) : x3;
    // Folds the fourth x into the minimum of the first three; the same pattern follows for maxX,
    // minY and maxY.
    minX = x4 > minX ? minX : x4;
    float maxX = x3 < (x1 < x2 ? x2 : x1) ? (x1 < x2 ? x2 : x1) : x3;
    maxX = x4 < maxX ? maxX : x4;
    if (minX < 0.0f)
      extraWidth += -minX;
    if (maxX > shape.armk())
      extraWidth += maxX - shape.armk();
    float extraHeight = 0.0f;
    float minY = y3 > (y1 > y2 ? y2 : y1) ? (y1 > y2 ? y2 : y1) : y3;
    minY = y4 > minY ? minY : y4;
    float maxY = y3 < (y1 < y2 ? y2 : y1) ? (y1 < y2 ? y2 : y1) : y3;
    maxY = y4 < maxY ? maxY : y4;
    if (minY < 0.0f)
      extraHeight += -minY;
    if (maxY > shape.arml())
      extraHeight += maxY - shape.arml();
    RectangleF rectangleF = new RectangleF(shape.armn(), shape.armo(), shape.armk() + extraWidth, shape.arml() + extraHeight);
    rectangleF.Inflate(shape.armt().akxk() / 2f, shape.armt().akxk() / 2f);
    return rectangleF;
  }

  /// <summary>
  /// Four values are read: indices 1 and 3 give the x values, indices 0 and 2 the y values.
  /// Stored values therefore need at least four entries.
  /// </summary>
  internal static RectangleF ComputeBoundsFromFourOffsets(ShapeStyle3 shape)
  {
    float x1;
    float x2;
    float y1;
    float y2;
    // With fewer than four entries the fallback is used. With armk()=100, x runs from -38.333 to
    // -8.333, so extraWidth is 38.333.
    if (shape.arlw == null || shape.arlw.mls.Count <= 3)
    {
      x1 = -0.08333f * shape.armk();
      x2 = -0.38333f * shape.armk();
      y1 = 0.1875f * shape.arml();
      y2 = 1.125f * shape.arml();
    }
    else
    {
      // Indices 1 and 3 are scaled by width and indices 0 and 2 by height.
      x1 = Convert.ToSingle(shape.arlw.mls[1]) / 100000f * shape.armk();
      x2 = Convert.ToSingle(shape.arlw.mls[3]) / 100000f * shape.armk();
      y1 = Convert.ToSingle(shape.arlw.mls[0]) / 100000f * shape.arml();
      y2 = Convert.ToSingle(shape.arlw.mls[2]) / 100000f * shape.arml();
    }
    float extraWidth = 0.0f;
    // With only two values per axis, one comparison gives the minimum and the next gives the
    // maximum.
    float minX = x1 > x2 ? x2 : x1;
    float maxX = x1 < x2 ? x2 : x1;
    if (minX < 0.0f)
      extraWidth += -minX;
    if (maxX > shape.armk())
      extraWidth += maxX - shape.armk();
    float extraHeight = 0.0f;
    float minY = y2 > y1 ? y1 : y2;
    float maxY = y2 < y1 ? y1 : y2;
    if (minY < 0.0f)
      extraHeight += -minY;
    if (maxY > shape.arml())
      extraHeight += maxY - shape.arml();
    RectangleF rectangleF = new RectangleF(shape.armn(), shape.armo(), shape.armk() + extraWidth, shape.arml() + extraHeight);
    rectangleF.Inflate(shape.armt().akxk() / 2f, shape.armt().akxk() / 2f);
    return rectangleF;
  }

  /// <summary>
  /// Uses the same index pairing, fallback fractions and overhang steps as
  /// ComputeBoundsFromSixOffsets, so it yields the same rectangle for the same shape.
  /// </summary>
  internal static RectangleF ComputeAlternateBoundsFromSixOffsets(ShapeStyle3 shape)
  {
    float x1;
    float y1;
    float x2;
    float y2;
    float x3;
    float y3;
    if (shape.arlw == null || shape.arlw.mls.Count <= 5)
    {
      x1 = -0.46667f * shape.armk();
      y1 = 1.125f * shape.arml();
      x2 = -0.08333f * shape.armk();
      y2 = 0.1875f * shape.arml();
      x3 = -0.16667f * shape.armk();
      y3 = 0.1875f * shape.arml();
    }
    else
    {
      x1 = Convert.ToSingle(shape.arlw.mls[5]) / 100000f * shape.armk();
      y1 = Convert.ToSingle(shape.arlw.mls[4]) / 100000f * shape.arml();
      x2 = Convert.ToSingle(shape.arlw.mls[1]) / 100000f * shape.armk();
      y2 = Convert.ToSingle(shape.arlw.mls[0]) / 100000f * shape.arml();
      x3 = Convert.ToSingle(shape.arlw.mls[3]) / 100000f * shape.armk();
      y3 = Convert.ToSingle(shape.arlw.mls[2]) / 100000f * shape.arml();
    }
    float extraWidth = 0.0f;
    float minX = x3 > (x1 > x2 ? x2 : x1) ? (x1 > x2 ? x2 : x1) : x3;
    float maxX = x3 < (x1 < x2 ? x2 : x1) ? (x1 < x2 ? x2 : x1) : x3;
    if (minX < 0.0f)
      extraWidth += -minX;
    if (maxX > shape.armk())
      extraWidth += maxX - shape.armk();
    float extraHeight = 0.0f;
    float minY = y3 > (y1 > y2 ? y2 : y1) ? (y1 > y2 ? y2 : y1) : y3;
    float maxY = y3 < (y1 < y2 ? y2 : y1) ? (y1 < y2 ? y2 : y1) : y3;
    if (minY < 0.0f)
      extraHeight += -minY;
    if (maxY > shape.arml())
      extraHeight += maxY - shape.arml();
    RectangleF rectangleF = new RectangleF(shape.armn(), shape.armo(), shape.armk() + extraWidth, shape.arml() + extraHeight);
    rectangleF.Inflate(shape.armt().akxk() / 2f, shape.armt().akxk() / 2f);
    return rectangleF;
  }
}
