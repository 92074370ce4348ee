/*
 * Fills a rectangle with one solid color chosen by where a cell's value falls between scale
 * points. The entry override uses a flag on the gradient to pick two-point or three-point
 * blending. Both paths resolve their scale values through the shared RendererBase helper, blend
 * red, green and blue linearly and wrap the color in a single shape. Any exception yields null
 * instead of a layer.
 */
using System.Drawing;

internal partial class GradientBrushFactory2 : RendererBase
{
  /// <summary>
  /// Set once by the constructor and read by both layer builders; none is checked for null, so a
  /// null here ends in the catch and a null layer.
  /// </summary>
  internal GradientDefinition gradient;
  internal ColorMap colorMap;
  internal Cell2 valueSource;
  internal CellRange3 scale;

  public GradientBrushFactory2(
    GradientDefinition gradient,
    ColorMap colorMap,
    Cell2 valueSource,
    CellRange3 scale)
  {
    this.gradient = gradient;
    this.colorMap = colorMap;
    this.valueSource = valueSource;
    this.scale = scale;
  }

  private ColorLayer CreateTwoColorLayer(RectangleF bounds, double[] positions, AlignmentKind alignment)
  {
    try
    {
      double maxValue = (double) RendererBase.__n5feceb66ffc86f38d952786c(this.valueSource, this.gradient.awbo(), this.scale, this.colorMap);
      double minValue = (double) RendererBase.__n5feceb66ffc86f38d952786c(this.valueSource, this.gradient.awbl(), this.scale, this.colorMap);
      double ratio;
      // Values at or above the upper bound take the ratio-1 color, so equal bounds only reach the
      // division-free branch below when the value is under them.
      if (this.valueSource.tdy() >= maxValue)
        ratio = 1.0;
      else if (maxValue == minValue)
      {
        // Equal bounds with a value below them give the ratio-0 color instead of dividing by zero.
        ratio = 0.0;
      }
      else
      {
        double value = (double) this.valueSource.tdy();
        // Values below the minimum take the full min color. E.g. min 0, max 10, value 2.5 gives
        // 0.25, a quarter of the way from the min color.
        ratio = (double) (float) ((value - minValue) / (maxValue - minValue));
        if (ratio < 0.0)
          ratio = 0.0;
      }
      // Each channel moves from the ratio-0 color toward the ratio-1 color: R from 0 to 200 at
      // ratio 0.25 gives 50, and the int cast truncates rather than rounds.
      int R = (int) ((double) (this.gradient.awbr().R - this.gradient.awbp().R) * ratio + (double) this.gradient.awbp().R);
      int G = (int) ((double) (this.gradient.awbr().G - this.gradient.awbp().G) * ratio + (double) this.gradient.awbp().G);
      int B = (int) ((double) (this.gradient.awbr().B - this.gradient.awbp().B) * ratio + (double) this.gradient.awbp().B);
      // Alpha is forced opaque; Color.FromArgb throws if a channel leaves 0 to 255, and the catch
      // then returns null.
      Color color = Color.FromArgb((int) byte.MaxValue, R, G, B);
      ColorLayer layer = new ColorLayer();
      CompositeShape shape = CompositeShape.__n37834f2f25762f23e1f74a53(bounds);
      shape.__nad57366865126e55649ecb23((BrushBase) new SolidBrushWrapper(ColorConverter2.__ne7f6c011776e8db7cd330b54(color)));
      ((DrawingContainer) layer).__nad57366865126e55649ecb23((DrawingElement) shape);
      return layer;
    }
    catch
    {
      return null;
    }
  }

  private ColorLayer CreateThreeColorLayer(RectangleF bounds, double[] positions, AlignmentKind alignment)
  {
    try
    {
      Color maxColor = this.gradient.awbr();
      Color minColor = this.gradient.awbp();
      double maxValue = (double) RendererBase.__n5feceb66ffc86f38d952786c(this.valueSource, this.gradient.awbo(), this.scale, this.colorMap);
      double minValue = (double) RendererBase.__n5feceb66ffc86f38d952786c(this.valueSource, this.gradient.awbl(), this.scale, this.colorMap);
      double midValue = (double) RendererBase.__n5feceb66ffc86f38d952786c(this.valueSource, this.gradient.awbm(), this.scale, this.colorMap);
      double ratio;
      // The midpoint splits the scale into halves: at or below it, the midpoint and its color
      // become the upper end, and above it they become the lower end. With points 0, 50, 100 and
      // value 75, the blend runs over 50 to 100, giving ratio 0.5 between the middle and top
      // colors.
      if (this.valueSource.tdy() <= midValue)
      {
        maxValue = midValue;
        maxColor = this.gradient.awbq();
      }
      else
      {
        minValue = midValue;
        minColor = this.gradient.awbq();
      }
      if (this.valueSource.tdy() < minValue)
        ratio = 0.0;
      else if (this.valueSource.tdy() > maxValue)
      {
        ratio = 1.0;
      }
      else if (maxValue != minValue)
      {
        double value = (double) this.valueSource.tdy();
        ratio = (double) (float) ((value - minValue) / (maxValue - minValue));
      }
      else
      {
        // A half whose two bounds coincide gets the average of its two colors.
        ratio = 0.5;
      }
      int R = (int) ((double) (maxColor.R - minColor.R) * ratio + (double) minColor.R);
      int G = (int) ((double) (maxColor.G - minColor.G) * ratio + (double) minColor.G);
      int B = (int) ((double) (maxColor.B - minColor.B) * ratio + (double) minColor.B);
      Color color = Color.FromArgb((int) byte.MaxValue, R, G, B);
      ColorLayer layer = new ColorLayer();
      CompositeShape shape = CompositeShape.__n37834f2f25762f23e1f74a53(bounds);
      shape.__nad57366865126e55649ecb23((BrushBase) new SolidBrushWrapper(ColorConverter2.__ne7f6c011776e8db7cd330b54(color)));
      ((DrawingContainer) layer).__nad57366865126e55649ecb23((DrawingElement) shape);
      return layer;
    }
    catch
    {
      return null;
    }
  }

  public override ColorLayer __n5feceb66ffc86f38d952786c(
    RectangleF bounds,
    double[] positions,
    AlignmentKind alignment)
  {
    try
    {
      // When the flag is set, the three-point path runs; otherwise only the two end points are
      // used.
      if (!this.gradient.awbn())
        return this.CreateTwoColorLayer(bounds, positions, alignment);
      return this.CreateThreeColorLayer(bounds, positions, alignment);
    }
    catch
    {
      return null;
    }
  }

  public override bool __n5feceb66ffc86f38d952786c()
  {
    return true;
  }
}
