/*
 * Draws a chart marker centred on a point, using a fill style and an edge pen built from the chart
 * at construction. The marker size starts as 7 points converted to device pixels at the chart
 * device's DPI, or at 96 DPI when there is no device. ApplyShape and UpdateLineWidth change the
 * kind or size only while the kind is Automatic, so an explicitly chosen marker keeps its
 * settings. IsEquivalentTo compares two drawers by kind, fill, pen and size.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeDrawer : ShapeBase2
{
  private ChartModel chart;
  private PathStyle fill;
  private AxisOwner strokePen;
  private int lineWidth;
  private ShapeKind3 shapeKind;
  private object owner;
  /// <summary>
  /// A value of No makes GetShapeKind report None whatever shapeKind holds, so HasShape is false
  /// and nothing is drawn.
  /// </summary>
  private SixAlignment visibility = SixAlignment.Yes;

  internal ShapeDrawer(ChartModel A_0, object A_1)
  {
    chart = A_0;
    owner = A_1;
    Initialize();
  }

  private void Initialize()
  {
    float dpi;
    fill = new PathStyle(chart, owner, BorderSide.Outline);
    strokePen = new AxisOwner(chart, ExtendedIndex.createShapeEdge);
    RenderContext3 requiredDevice = chart.getRequiredDevice();
    if (requiredDevice != null)
    {
      dpi = requiredDevice.GetDpi();
    }
    else
    {
      dpi = 96;
    }
    // Points to pixels: at 96 DPI, 7 * 96 / 72 = 9.33 before MathHelper3.Round turns it into whole
    // pixels.
    lineWidth = MathHelper3.Round(7f * dpi / 72f);
  }

  internal PathStyle GetFill()
  {
    return fill;
  }

  public IColorFill GetColorFill()
  {
    return fill;
  }

  internal AxisOwner GetStrokePen()
  {
    return strokePen;
  }

  public IFormatSettings GetStrokeSurface()
  {
    return strokePen;
  }

  public int GetLineWidth()
  {
    return lineWidth;
  }

  public void SetLineWidth(int A_0)
  {
    lineWidth = A_0;
  }

  public ShapeKind3 GetShapeKind()
  {
    if (visibility == SixAlignment.No)
    {
      return ShapeKind3.None;
    }
    return shapeKind;
  }

  public void SetShapeKind(ShapeKind3 A_0)
  {
    shapeKind = A_0;
  }

  internal bool HasShape()
  {
    if (GetShapeKind() == ShapeKind3.None)
    {
      return false;
    }
    return true;
  }

  internal bool IsEquivalentTo(ShapeDrawer A_0)
  {
    // If only one of the two drawers has a shape, they differ. If neither has one, they match
    // without comparing fill or pen.
    if (HasShape() != A_0.HasShape())
    {
      return false;
    }
    if (!HasShape())
    {
      return true;
    }
    if (GetShapeKind() != A_0.GetShapeKind())
    {
      return false;
    }
    if (!GetFill().IsSameAs(A_0.GetFill()))
    {
      return false;
    }
    if (!GetStrokePen().IsSameAs(A_0.GetStrokePen()))
    {
      return false;
    }
    if (GetShapeKind() != A_0.GetShapeKind())
    {
      return false;
    }
    if (GetLineWidth() != A_0.GetLineWidth())
    {
      return false;
    }
    return true;
  }

  internal void ApplyShape(ShapeKind3 A_0)
  {
    if (GetShapeKind() != ShapeKind3.Automatic)
    {
      return;
    }
    SetShapeKind(A_0);
  }

  internal void UpdateLineWidth(int A_0)
  {
    // The size follows A_0 points only for an Automatic kind. For example, A_0 = 5 at 144 DPI
    // gives 5 * 144 / 72 = 10 pixels.
    if (GetShapeKind() != ShapeKind3.Automatic)
    {
      return;
    }
    float dpi;
    RenderContext3 requiredDevice = chart.getRequiredDevice();
    if (requiredDevice != null)
    {
      dpi = requiredDevice.GetDpi();
    }
    else
    {
      dpi = 96;
    }
    lineWidth = MathHelper3.Round(A_0 * dpi / 72f);
  }

  internal void DrawShapeCentered(float A_0, float A_1)
  {
    // The stored width is passed as the full marker size, not the half size.
    DrawShapeAt(A_0, A_1, (float)GetLineWidth());
  }

  internal void DrawShapeAt(float A_0, float A_1, float A_2)
  {
    if (GetShapeKind() == ShapeKind3.None)
    {
      return;
    }
    chart.getRequiredDevice();
    float num = A_2;
    // Every centred shape reaches num5 pixels on each side of (A_0, A_1). For example, A_2 = 10
    // gives num5 = 5 and a 10-pixel box.
    int num5 = MathHelper3.Round(num / 2);
    int num6;
    int num7;
    GraphicsPath graphicsPath = new GraphicsPath();
    switch (GetShapeKind())
    {
      case ShapeKind3.Diamond:
        // The vertices are left, top, right and bottom, each num5 from the centre.
        PointF[] array = new PointF[4];
        array[0].X = A_0 - num5;
        array[0].Y = A_1;
        array[1].X = A_0;
        array[1].Y = A_1 - num5;
        array[2].X = A_0 + num5;
        array[2].Y = A_1;
        array[3].X = A_0;
        array[3].Y = A_1 + num5;
        graphicsPath.AddPolygon(array);
        GetFill().Fill(graphicsPath);
        strokePen.DrawPath(graphicsPath);
        return;

      case ShapeKind3.Square:
        // RectangleF takes a top-left corner, so the centre is first moved up and left by the half
        // size.
        A_0 -= num5;
        A_1 -= num5;
        graphicsPath.AddRectangle(new RectangleF(A_0, A_1, num5 * 2, num5 * 2));
        GetFill().Fill(graphicsPath);
        strokePen.DrawPath(graphicsPath);
        return;

      case ShapeKind3.Triangle:
        // The apex points up because screen y grows downward: the base lies at y + num5 and the
        // tip at y - num5.
        PointF[] array2 = new PointF[3];
        array2[0].X = A_0 - num5;
        array2[0].Y = A_1 + num5;
        array2[1].X = A_0;
        array2[1].Y = A_1 - num5;
        array2[2].X = A_0 + num5;
        array2[2].Y = A_1 + num5;
        graphicsPath.AddPolygon(array2);
        GetFill().Fill(graphicsPath);
        strokePen.DrawPath(graphicsPath);
        return;

      case ShapeKind3.X:
        A_0 -= num5;
        A_1 -= num5;
        // X, Star and Plus fill their bounding square and then stroke lines over it.
        GetFill().Fill(new RectangleF(A_0, A_1, num5 * 2, num5 * 2));
        strokePen.DrawLine(new PointF(A_0, A_1), new PointF(A_0 + num5 * 2, A_1 + num5 * 2));
        strokePen.DrawLine(new PointF(A_0, A_1 + num5 * 2), new PointF(A_0 + num5 * 2, A_1));
        return;

      case ShapeKind3.Star:
        A_0 -= num5;
        A_1 -= num5;
        GetFill().Fill(new RectangleF(A_0, A_1, num5 * 2, num5 * 2));
        // Star is the two X diagonals plus a vertical line through the centre.
        strokePen.DrawLine(A_0, A_1, A_0 + num5 * 2, A_1 + num5 * 2);
        strokePen.DrawLine(A_0, A_1 + num5 * 2, A_0 + num5 * 2, A_1);
        strokePen.DrawLine(A_0 + num5, A_1, A_0 + num5, A_1 + num5 * 2);
        return;

      case ShapeKind3.Circle:
        A_0 -= num5;
        A_1 -= num5;
        graphicsPath.AddEllipse(A_0, A_1, num5 * 2, num5 * 2);
        GetFill().Fill(graphicsPath);
        strokePen.DrawPath(graphicsPath);
        return;

      case ShapeKind3.Plus:
        A_0 -= num5;
        A_1 -= num5;
        GetFill().Fill(new RectangleF(A_0, A_1, num5 * 2, num5 * 2));
        strokePen.DrawLine(A_0, A_1 + num5, A_0 + num5 * 2, A_1 + num5);
        strokePen.DrawLine(A_0 + num5, A_1, A_0 + num5, A_1 + num5 * 2);
        return;

      case ShapeKind3.Dot:
        // Dot is half the size wide and a quarter high, with its left edge at A_0 rather than
        // centred. When num7 is 1, integer num7 / 2 is 0, so the else branch just snaps A_1 with
        // (int)(A_1 + 0.5).
        num6 = MathHelper3.Round(num / 2);
        num7 = MathHelper3.Round(num / 4);
        if (num7 >= 2)
        {
          A_1 -= num7 / 2;
        }
        else
        {
          A_1 = (int)(A_1 - num7 / 2 + 0.5);
        }
        GetFill().Fill(new RectangleF(A_0, A_1, num6, num7));
        strokePen.DrawRectangle(new RectangleF(A_0, A_1, num6, num7));
        return;

      case ShapeKind3.Dash:
        // Dash is the full size wide and a quarter high, centred on both axes. The halves use
        // integer division.
        num6 = MathHelper3.Round(num);
        num7 = MathHelper3.Round(num / 4);
        A_0 -= num6 / 2;
        A_1 -= num7 / 2;
        GetFill().Fill(new RectangleF(A_0, A_1, num6, num7));
        strokePen.DrawRectangle(new RectangleF(A_0, A_1, num6, num7));
        return;

      case ShapeKind3.Picture:
        // The picture comes from the fill's picture fill. The box is 80% of the image's width and
        // 70% of its height and is filled only, so a 20x10 image gives 16x7.
        Image image = GetColorFill().GetFillFormat().GetPictureFill().GetImage();
        num6 = (int)(image.Width * 0.8);
        num7 = (int)(image.Height * 0.7);
        A_0 -= num6 / 2;
        A_1 -= num7 / 2;
        GetFill().Fill(new RectangleF(A_0, A_1, num6, num7));
        return;

      // Any kind not listed, including Automatic, draws nothing.
      default:
        return;
    }
  }
}
