/*
 * Picks, for each data point of a 3D bar chart, the pair of taper scales that shapes its drawn
 * solid, and computes the corners of a bar's rotated base outline. LayoutLabel branches on the
 * series' element kind and on two series flags. It derives scaleStart and scaleEnd from stacked
 * totals, the value range or a per-point ratio, then hands them to DrawSliceWithLeader (box and
 * pyramid kinds) or GrowBranches (cylinder and cone kinds). GetLabelCorner is independent of it:
 * it projects a width-by-depth footprint through the area's rotation and elevation angles and
 * returns one corner.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{

  // Methods

  private static void LayoutLabel(RenderContext context, DataPoint2 point, ChartArea area, float left, float top, float width, float height, float depth, double value, ref double defaultScale)
  {
    // Both scales start at 1, so Box and Cylinder draw untapered, and any branch that sets only
    // scaleStart keeps scaleEnd at 1.
    DataSeries2 series = point.aqkh().hgz();
    double scaleStart = 1d;
    double scaleEnd = 1d;
    double offset;
    // Every case returns after its single draw call, so a kind not listed here draws nothing.
    switch (series.__ne629fa6598d732768f7c726b())
    {
      case ElementKind.Box:
        DrawSliceWithLeader(context, point, area, left, top, width, height, depth, (float)scaleStart, (float)scaleEnd);
        return;

      case ElementKind.PyramidToPoint:
        // When series.afwk() is true, the scales are measured against the stacked totals at this
        // point's position, less a baseline that depends on how many series the layout engine
        // holds.
        if (series.afwk())
        {
          LayoutEngine engine = area.akaz();
          ArrayList seriesList = engine.omr();
          DataSeries2 firstSeries = (DataSeries2)seriesList[0];
          int seriesCount = ListBuilder.awyg(seriesList);
          double baseline = 0d;
          // Only one or two series pick a baseline from the area; any other count, including zero,
          // leaves it at 0.
          if (seriesCount == 1)
            baseline = area.__n670671cd97404156226e5079().__nf5ca38f748a1d6eaf726b8a4();
          else if (seriesCount == 2)
            baseline = area.__n670671cd97404156226e5079().__nb17ef6d19c7a5b1ee83b907c();
          double positiveTotal;
          double negativeTotal;
          // SumSeriesValues fills separate positive and negative totals, so a bar above zero
          // tapers against the positive stack and one below against the negative stack.
          SumSeriesValues(series.afwf(), point.aqkn(), out positiveTotal, out negativeTotal);
          offset = point.__n8527a891e224136950ff32ca();
          // A zero offset means no height to taper over, so both ends take the caller's
          // defaultScale.
          if (offset == 0d)
          {
            scaleStart = defaultScale;
            scaleEnd = defaultScale;
          }
          else if (offset > 0d)
          {
            double shift = offset;
            // Only the first series in the engine's list has the baseline taken off its shift; the
            // shift feeds scaleEnd only, not scaleStart.
            if (ReferenceEquals(series, firstSeries))
              shift -= baseline;
            // Example: positiveTotal 10, baseline 2, value 6, offset 4 on the first series gives
            // shift 2, scaleStart (10-6)/8 = 0.5 and scaleEnd (10-4)/8 = 0.75. A zero total gives
            // scale 1 rather than dividing by zero.
            scaleStart = positiveTotal == 0d ? 1d : (positiveTotal - value) / (positiveTotal - baseline);
            scaleEnd = positiveTotal == 0d ? 1d : (positiveTotal - (value - shift)) / (positiveTotal - baseline);
          }
          else
          {
            double shift = offset;
            if (ReferenceEquals(series, firstSeries))
              shift -= baseline;
            scaleStart = negativeTotal == 0d ? 1d : (negativeTotal - value) / (negativeTotal - baseline);
            scaleEnd = negativeTotal == 0d ? 1d : (negativeTotal - (value - shift)) / (negativeTotal - baseline);
          }
        }
        else if (series.afwm())
        {
          double positiveTotal;
          double negativeTotal;
          SumSeriesValues(series.afwf(), point.aqkn(), out positiveTotal, out negativeTotal);
          offset = point.__n8527a891e224136950ff32ca();
          if (offset == 0d)
          {
            scaleStart = defaultScale;
            scaleEnd = defaultScale;
          }
          else if (offset > 0d)
          {
            scaleStart = positiveTotal == 0d ? 1d : (positiveTotal - value) / positiveTotal;
            scaleEnd = positiveTotal == 0d ? 1d : (positiveTotal - (value - offset)) / positiveTotal;
          }
          else
          {
            scaleStart = negativeTotal == 0d ? 1d : (negativeTotal - value) / negativeTotal;
            scaleEnd = negativeTotal == 0d ? 1d : (negativeTotal - (value - offset)) / negativeTotal;
          }
        }
        else
        {
          // With neither flag set, the start narrows to 0 while the end stays at 1.
          scaleStart = 0d;
        }
        DrawSliceWithLeader(context, point, area, left, top, width, height, depth, (float)scaleStart, (float)scaleEnd);
        return;

      case ElementKind.PyramidToMax:
        // Here afwk() measures against the largest and smallest values from ComputeValueRange
        // rather than the totals; the afwm() branch below matches the one used for pyramids to a
        // point.
        if (series.afwk())
        {
          double maximum;
          double minimum;
          ComputeValueRange(series.afwf(), point.aqkn(), out maximum, out minimum);
          offset = point.__n8527a891e224136950ff32ca();
          if (offset == 0d)
          {
            scaleStart = defaultScale;
            scaleEnd = defaultScale;
          }
          else if (offset > 0d)
          {
            // Example: maximum 8, value 6, offset 4 gives scaleStart 2/8 = 0.25 and scaleEnd
            // (8-2)/8 = 0.75; a zero maximum or minimum yields 1.
            scaleStart = maximum == 0d ? 1d : (maximum - value) / maximum;
            scaleEnd = maximum == 0d ? 1d : (maximum - (value - offset)) / maximum;
          }
          else
          {
            scaleStart = minimum == 0d ? 1d : (minimum - value) / minimum;
            scaleEnd = minimum == 0d ? 1d : (minimum - (value - offset)) / minimum;
          }
        }
        else if (series.afwm())
        {
          double positiveTotal;
          double negativeTotal;
          SumSeriesValues(series.afwf(), point.aqkn(), out positiveTotal, out negativeTotal);
          offset = point.__n8527a891e224136950ff32ca();
          if (offset == 0d)
          {
            scaleStart = defaultScale;
            scaleEnd = defaultScale;
          }
          else if (offset > 0d)
          {
            scaleStart = positiveTotal == 0d ? 1d : (positiveTotal - value) / positiveTotal;
            scaleEnd = positiveTotal == 0d ? 1d : (positiveTotal - (value - offset)) / positiveTotal;
          }
          else
          {
            scaleStart = negativeTotal == 0d ? 1d : (negativeTotal - value) / negativeTotal;
            scaleEnd = negativeTotal == 0d ? 1d : (negativeTotal - (value - offset)) / negativeTotal;
          }
        }
        else
        {
          // With neither flag set, the start comes from ComputeOffsetRatio, narrowed to float
          // before it is stored, and the end stays 1.
          scaleStart = (float)ComputeOffsetRatio(point);
          scaleEnd = 1d;
        }
        DrawSliceWithLeader(context, point, area, left, top, width, height, depth, (float)scaleStart, (float)scaleEnd);
        return;

      case ElementKind.Cylinder:
        GrowBranches(context, point, area, left, top, width, height, depth, (float)scaleStart, (float)scaleEnd);
        return;

      case ElementKind.ConeToPoint:
        // Unlike the pyramid case, either flag selects the stacked-total formula, and neither form
        // takes a baseline.
        if (series.afwk() || series.afwm())
        {
          double positiveTotal;
          double negativeTotal;
          SumSeriesValues(series.afwf(), point.aqkn(), out positiveTotal, out negativeTotal);
          offset = point.__n8527a891e224136950ff32ca();
          if (offset == 0d)
          {
            scaleStart = defaultScale;
            scaleEnd = defaultScale;
          }
          else if (offset > 0d)
          {
            scaleStart = positiveTotal == 0d ? 1d : (positiveTotal - value) / positiveTotal;
            scaleEnd = positiveTotal == 0d ? 1d : (positiveTotal - (value - offset)) / positiveTotal;
          }
          else
          {
            scaleStart = negativeTotal == 0d ? 1d : (negativeTotal - value) / negativeTotal;
            scaleEnd = negativeTotal == 0d ? 1d : (negativeTotal - (value - offset)) / negativeTotal;
          }
        }
        else
        {
          scaleStart = 0d;
        }
        GrowBranches(context, point, area, left, top, width, height, depth, (float)scaleStart, (float)scaleEnd);
        return;

      // ConeToMax repeats the PyramidToMax rules exactly but draws through GrowBranches.
      case ElementKind.ConeToMax:
        if (series.afwk())
        {
          double maximum;
          double minimum;
          ComputeValueRange(series.afwf(), point.aqkn(), out maximum, out minimum);
          offset = point.__n8527a891e224136950ff32ca();
          if (offset == 0d)
          {
            scaleStart = defaultScale;
            scaleEnd = defaultScale;
          }
          else if (offset > 0d)
          {
            scaleStart = maximum == 0d ? 1d : (maximum - value) / maximum;
            scaleEnd = maximum == 0d ? 1d : (maximum - (value - offset)) / maximum;
          }
          else
          {
            scaleStart = minimum == 0d ? 1d : (minimum - value) / minimum;
            scaleEnd = minimum == 0d ? 1d : (minimum - (value - offset)) / minimum;
          }
        }
        else if (series.afwm())
        {
          double positiveTotal;
          double negativeTotal;
          SumSeriesValues(series.afwf(), point.aqkn(), out positiveTotal, out negativeTotal);
          offset = point.__n8527a891e224136950ff32ca();
          if (offset == 0d)
          {
            scaleStart = defaultScale;
            scaleEnd = defaultScale;
          }
          else if (offset > 0d)
          {
            scaleStart = positiveTotal == 0d ? 1d : (positiveTotal - value) / positiveTotal;
            scaleEnd = positiveTotal == 0d ? 1d : (positiveTotal - (value - offset)) / positiveTotal;
          }
          else
          {
            scaleStart = negativeTotal == 0d ? 1d : (negativeTotal - value) / negativeTotal;
            scaleEnd = negativeTotal == 0d ? 1d : (negativeTotal - (value - offset)) / negativeTotal;
          }
        }
        else
        {
          scaleStart = (float)ComputeOffsetRatio(point);
          scaleEnd = 1d;
        }
        GrowBranches(context, point, area, left, top, width, height, depth, (float)scaleStart, (float)scaleEnd);
        return;
    }
  }

  /// <summary>
  /// Returns one of four corners, chosen by index, of the parallelogram that a width-by-depth
  /// footprint centred on the area's horizontal midpoint at height y becomes under the area's
  /// rotation and elevation. index must be 0 to 3 or the array access throws.
  /// </summary>
  internal static PointF GetLabelCorner(ChartArea area, float y, float width, float depth, int index)
  {
    PointF center = new PointF(area.akbf().aftb() + area.akbf().aftd() / 2f, y);
    // The rotation is folded into 0 to 44 degrees within its quarter turn. Example: 60 gives 60 %
    // 90 = 60, folded to 30.
    int angle = area.__nc2356069e9d1e79ca9243781() % 90;
    if (angle >= 45)
      angle = 90 - angle;
    // Integer division gives the 45-degree sector: 0 to 44 is sector 0, and 360 is sector 8, which
    // is handled like 0. A value outside 0 to 8 matches no layout case below and leaves every
    // corner at (0,0).
    int octant = area.__nc2356069e9d1e79ca9243781() / 45;
    float front;
    float side;
    // In sectors 0, 3, 4, 7 and 8 width faces the viewer and depth recedes; in the others the two
    // swap. At rotation 60, sector 1 makes depth the front edge and width the receding side.
    switch (octant)
    {
      case 0:
      case 3:
      case 4:
      case 7:
      case 8:
        front = width;
        side = depth;
        break;
      default:
        front = depth;
        side = width;
        break;
    }
    // The receding side is projected as a horizontal shift of side times the sine of the folded
    // angle and a vertical shift of side times the sine of the elevation. Example: depth 10 at
    // rotation 30 gives offsetX 5.
    float offsetX = side * (float)Math.Sin(angle * 3.141592653589793 / 180d);
    float offsetY = side * (float)Math.Sin(area.__n59e19706d51d39f66711c265() * 3.141592653589793 / 180d);
    PointF[] array = new PointF[4];
    // Each case places the front edge and the receding edge parallel, offset by (offsetX,
    // offsetY). The whole shape spans front + offsetX horizontally and offsetY vertically, centred
    // on center; the cases differ only in which side each corner index lands on.
    switch (octant)
    {
      // Corners 0 and 1 form the front edge on the larger Y; corners 3 and 2 are the same edge
      // moved right by offsetX and to smaller Y by offsetY.
      case 0:
      case 8:
        array[0].X = center.X - (front + offsetX) / 2f;
        array[1].X = array[0].X + front;
        array[2].X = array[1].X + offsetX;
        array[3].X = array[0].X + offsetX;
        array[0].Y = center.Y + offsetY / 2f;
        array[1].Y = array[0].Y;
        array[2].Y = array[1].Y - offsetY;
        array[3].Y = array[2].Y;
        break;
      case 1:
        array[0].X = center.X - (front + offsetX) / 2f;
        array[1].X = array[0].X + offsetX;
        array[2].X = array[1].X + front;
        array[3].X = array[0].X + front;
        array[0].Y = center.Y - offsetY / 2f;
        array[1].Y = array[0].Y + offsetY;
        array[2].Y = array[1].Y;
        array[3].Y = array[0].Y;
        break;
      case 2:
        array[1].X = center.X - (front + offsetX) / 2f;
        array[0].X = array[1].X + offsetX;
        array[2].X = array[1].X + front;
        array[3].X = array[0].X + front;
        array[0].Y = center.Y - offsetY / 2f;
        array[1].Y = array[0].Y + offsetY;
        array[2].Y = array[1].Y;
        array[3].Y = array[0].Y;
        break;
      case 3:
        array[1].X = center.X - (front + offsetX) / 2f;
        array[0].X = array[1].X + front;
        array[2].X = array[1].X + offsetX;
        array[3].X = array[2].X + front;
        array[0].Y = center.Y - offsetY / 2f;
        array[1].Y = array[0].Y;
        array[2].Y = array[1].Y + offsetY;
        array[3].Y = array[2].Y;
        break;
      // From sector 4 on, the layout starts at the right edge and steps leftwards, mirroring
      // sectors 0 to 3.
      case 4:
        array[0].X = center.X + (front + offsetX) / 2f;
        array[1].X = array[0].X - front;
        array[2].X = array[1].X - offsetX;
        array[3].X = array[2].X + front;
        array[0].Y = center.Y - offsetY / 2f;
        array[1].Y = array[0].Y;
        array[2].Y = array[1].Y + offsetY;
        array[3].Y = array[2].Y;
        break;
      case 5:
        array[0].X = center.X + (front + offsetX) / 2f;
        array[1].X = array[0].X - offsetX;
        array[2].X = array[1].X - front;
        array[3].X = array[0].X - front;
        array[0].Y = center.Y + offsetY / 2f;
        array[1].Y = array[0].Y - offsetY;
        array[2].Y = array[1].Y;
        array[3].Y = array[0].Y;
        break;
      case 6:
        array[1].X = center.X + (front + offsetX) / 2f;
        array[0].X = array[1].X - offsetX;
        array[2].X = array[1].X - front;
        array[3].X = array[0].X - front;
        array[0].Y = center.Y + offsetY / 2f;
        array[1].Y = array[0].Y - offsetY;
        array[2].Y = array[1].Y;
        array[3].Y = array[0].Y;
        break;
      case 7:
        array[1].X = center.X + (front + offsetX) / 2f;
        array[0].X = array[1].X - front;
        array[2].X = array[1].X - offsetX;
        array[3].X = array[2].X - front;
        array[0].Y = center.Y + offsetY / 2f;
        array[1].Y = array[0].Y;
        array[2].Y = array[1].Y - offsetY;
        array[3].Y = array[2].Y;
        break;
    }
    // Only the requested corner leaves the method; the other three are discarded.
    return array[index];
  }
}
