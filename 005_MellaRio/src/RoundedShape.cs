/*
 * Builds a rectangle whose top corners, bottom corners, or both are rounded. The radii come from
 * the ShapeData adjustments and are scaled by the shorter side of the bounds. Directions 1 and 4
 * put the first radius on top, while 2 and 3 swap top and bottom. A zero radius leaves those
 * corners square, and a plain rectangle is produced when both radii are zero.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundedShape : ShapePainter2
{
  internal RoundedShape(RenderContext2 A_0, float A_1, float A_2, ShapeStyle5 A_3) :
    base(A_0, A_1, A_2, A_3)
  {
  }

  internal override GraphicsPath CreatePath(RectangleF bounds)
  {
    float firstRadius = 0f;
    float secondRadius = 0f;
    GraphicsPath path = new GraphicsPath();

    if (ShapeData.Adjustments == null || ShapeData.Adjustments.Values.Count <= 0)
    {
      // With no adjustments the top radius defaults to 16% of the shorter side, so 200 by 100
      // bounds give 16.
      firstRadius = Math.Min(bounds.Width, bounds.Height) * 0.16f;
      secondRadius = 0f;
    }
    else
    {
      // Adjustment values are hundred-thousandths of the shorter side: 25000 on 200 by 100 bounds
      // gives 100 * 25000 / 100000 = 25.
      firstRadius = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(ShapeData.Adjustments.Values[0]) / 100000f;
      secondRadius = ShapeData.Adjustments.Values.Count > 1 ? Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(ShapeData.Adjustments.Values[1]) / 100000f : 0f;
    }

    // A negative first radius with no second radius also falls back to a plain rectangle.
    if (firstRadius <= 0f && secondRadius == 0f)
    {
      path.AddRectangle(bounds);
      path.CloseFigure();
      return path;
    }

    int direction = ShapeData.Direction;
    bool normal = direction == 1 || direction == 4;
    bool flipped = direction == 2 || direction == 3;

    // A direction outside 1 to 4 sets neither flag, so no corners are added and the path stays
    // empty.
    if (firstRadius != 0f && secondRadius != 0f)
    {
      if (normal)
      {
        AddBothSidesRounded(path, bounds, firstRadius, secondRadius);
      }
      else if (flipped)
      {
        AddBothSidesRounded(path, bounds, secondRadius, firstRadius);
      }
    }
    else if (firstRadius == 0f)
    {
      if (normal)
      {
        AddBottomRounded(path, bounds, secondRadius);
      }
      else if (flipped)
      {
        AddTopRounded(path, bounds, secondRadius);
      }
    }
    else
    {
      if (normal)
      {
        AddTopRounded(path, bounds, firstRadius);
      }
      else if (flipped)
      {
        AddBottomRounded(path, bounds, firstRadius);
      }
    }

    path.CloseFigure();
    return path;
  }

  /// <summary>
  /// Each corner arc sits in a square whose side is twice the radius. GraphicsPath joins
  /// consecutive arcs and lines with straight segments, which form the remaining sides and the
  /// square bottom edge.
  /// </summary>
  private static void AddTopRounded(GraphicsPath path, RectangleF bounds, float radius)
  {
    RectangleF corner = new RectangleF(bounds.Location, new SizeF(radius * 2f, radius * 2f));
    path.AddArc(corner, 180f, 90f);
    corner.X = bounds.Right - radius * 2f;
    path.AddArc(corner, 270f, 90f);
    path.AddLine(new PointF(bounds.Right, bounds.Bottom), new PointF(bounds.X, bounds.Bottom));
    path.CloseFigure();
  }

  private static void AddBottomRounded(GraphicsPath path, RectangleF bounds, float radius)
  {
    RectangleF corner = new RectangleF(bounds.Location, new SizeF(radius * 2f, radius * 2f));
    corner.X = bounds.Right - radius * 2f;
    corner.Y = bounds.Bottom - radius * 2f;
    path.AddArc(corner, 0f, 90f);
    corner.X = bounds.Left;
    path.AddArc(corner, 90f, 90f);
    path.AddLine(new PointF(bounds.X, bounds.Y), new PointF(bounds.Right, bounds.Y));
    path.CloseFigure();
  }

  /// <summary>
  /// Top arcs use topRadius and bottom arcs use bottomRadius, so the two pairs of corners can
  /// differ, and the automatic joins between arcs supply the straight edges.
  /// </summary>
  private static void AddBothSidesRounded(GraphicsPath path, RectangleF bounds, float topRadius, float bottomRadius)
  {
    RectangleF topCorner = new RectangleF(bounds.Location, new SizeF(topRadius * 2f, topRadius * 2f));
    RectangleF bottomCorner = new RectangleF(bounds.Location, new SizeF(bottomRadius * 2f, bottomRadius * 2f));
    path.AddArc(topCorner, 180f, 90f);
    topCorner.X = bounds.Right - topRadius * 2f;
    path.AddArc(topCorner, 270f, 90f);
    bottomCorner.X = bounds.Right - bottomRadius * 2f;
    bottomCorner.Y = bounds.Bottom - bottomRadius * 2f;
    path.AddArc(bottomCorner, 0f, 90f);
    bottomCorner.X = bounds.Left;
    path.AddArc(bottomCorner, 90f, 90f);
    path.CloseFigure();
  }
}
