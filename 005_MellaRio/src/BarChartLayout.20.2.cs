internal partial struct BarChartLayout
{
    /// <summary>
    /// Picks a vertical shift and a bar-size correction from the chart rotation divided by 45. It
    /// then measures the label's offset from the middle category and returns a corner point through
    /// GetCornerPoint. For example, a rotation of 90 falls in case 2, giving yShift = height and
    /// sizeShift = barSize / 2. A value outside 0 to 8 leaves both shifts at zero.
    /// </summary>
    private static System.Drawing.PointF ComputeLabelPosition(
      ChartModel chart,
      float x,
      float width,
      float y,
      float height,
      float barSize,
      int index,
      int count)
    {
      float yShift = 0f;
      float sizeShift = 0f;
      switch (chart.GetRotation() / 45)
      {
        case 0:
        case 7:
        case 8:
          yShift = height / 2f;
          break;
        case 1:
        case 2:
          yShift = height;
          sizeShift = barSize / 2f;
          break;
        case 3:
        case 4:
          yShift = height / 2f;
          sizeShift = barSize;
          break;
        case 5:
        case 6:
          yShift = 0f;
          sizeShift = barSize / 2f;
          break;
      }
      float center = chart.GetPlotArea().GetCenter();
      y += yShift;
      width /= 2f;
      AxisScale categoryAxis = chart.GetCategoryAxis();
      float gap = barSize * chart.GetGapWidth() / 100f;
      float step = chart.GetPlotArea().GetWidth() / count;
      float half = count / 2f;
      // Mirrors the index on a reversed axis; with count 4, index 1 becomes 4.
      if (categoryAxis.IsReversed())
        index = count + 1 - index;
      float offset;
      // Categories past the middle, and every category on a reversed axis, take corners 3 or 2.
      // The rest take corners 0 or 1. Within each pair, the choice depends on whether y lies at or
      // above the plot centre. Example: plot width 400 and count 4 give step 100 and half 2. With
      // index 3, barSize 20, a gap of 100 percent and sizeShift 0, offset is (100 - 10 - 20) * 2 =
      // 140.
      if (index > half || categoryAxis.IsReversed())
      {
        offset = ((index - half) * step - gap / 2f - barSize + sizeShift) * 2f;
        // The distance passed to GetCornerPoint is twice the gap between y and the centre.
        if (y <= center)
          return BarChartLayout.GetCornerPoint(chart, x + width, 2f * (center - y), offset, 3);
        return BarChartLayout.GetCornerPoint(chart, x + width, 2f * (y - center), offset, 2);
      }
      offset = ((half - index) * step + gap / 2f + barSize - sizeShift) * 2f;
      if (y <= center)
        return BarChartLayout.GetCornerPoint(chart, x + width, 2f * (center - y), offset, 0);
      return BarChartLayout.GetCornerPoint(chart, x + width, 2f * (y - center), offset, 1);
    }

    /// <summary>
    /// Finds, across every series at each category index, the largest raw distance above and below
    /// the crossing value. It returns the share of that extent not reached by this point's
    /// transformed position. Null points are skipped. Example: crossesAt 0, maxAbove 50 and
    /// position 20 give (50 - 20) / 50 = 0.6.
    /// </summary>
    internal static double ComputeOverlapRatio(DataPoint3 point)
    {
      double maxAbove = 0.0;
      double maxBelow = 0.0;
      AxisScale valueAxis = point.GetChart().GetValueAxis();
      double crossesAt = valueAxis.GetCrossesAt();
      DataSeries series = point.GetChart().GetSeries();
      series.GetPointCount();
      for (int pointIndex = 0; pointIndex < point.GetCategories().Count; ++pointIndex)
      {
        for (int seriesIndex = 0; seriesIndex < series.Count; ++seriesIndex)
        {
          DataPoint3 other = series.GetItem(seriesIndex).GetPoints().GetPoint(pointIndex);
          if (other == null)
            continue;
          double value = other.GetValue();
          if (value > crossesAt && maxAbove < value - crossesAt)
            maxAbove = value - crossesAt;
          if (value < crossesAt && maxBelow < crossesAt - value)
            maxBelow = crossesAt - value;
        }
      }
      double position = valueAxis.Transform(point.GetValue());
      if (point.GetValue() >= crossesAt)
      {
        // Returns 1.0 when no point lies on this side, which avoids dividing by zero.
        if (maxAbove == 0.0)
          return 1.0;
        return (maxAbove - (position - crossesAt)) / maxAbove;
      }
      if (maxBelow == 0.0)
        return 1.0;
      return (maxBelow - (crossesAt - position)) / maxBelow;
    }

    /// <summary>
    /// Sums the values at one point index over all series, keeping positive and negative totals
    /// apart; zeros add to neither. Values 3, -2 and 5 give 8 and -2.
    /// </summary>
    internal static void AccumulateSegmentValues(DataSeries series, int pointIndex, out double positiveSum, out double negativeSum)
    {
      positiveSum = 0.0;
      negativeSum = 0.0;
      for (int index = 0; index < series.Count; ++index)
      {
        double value = series.GetItem(index).GetPoints().GetPointAt(pointIndex).GetValue();
        if (value < 0.0)
        {
          negativeSum += value;
        }
        else if (value > 0.0)
        {
          positiveSum += value;
        }
      }
    }

    /// <summary>
    /// Keeps the tallest positive stack and the deepest negative stack over all point indices. Both
    /// start at zero, so maxSum is never negative and minSum never positive.
    /// </summary>
    internal static void ComputeStackedBounds(DataSeries series, int pointIndex, out double maxSum, out double minSum)
    {
      maxSum = 0.0;
      minSum = 0.0;
      int count = series.GetPointCount();
      for (int index = 0; index < count; ++index)
      {
        double positiveSum;
        double negativeSum;
        BarChartLayout.AccumulateSegmentValues(series, index, out positiveSum, out negativeSum);
        if (positiveSum > maxSum)
          maxSum = positiveSum;
        if (negativeSum < minSum)
          minSum = negativeSum;
      }
    }

    /// <summary>
    /// Builds the eight corners of a cube-like bar for RenderCube. Entries 0 to 3 hold the face at
    /// topScale. Entries 4 to 7 hold the face at bottomScale, each shifted down by depth.
    /// </summary>
    private static void DrawConnectorLines(
      RenderContext context,
      DataPoint3 point,
      ChartModel chart,
      float top,
      float height,
      float size,
      float x,
      float depth,
      float bottomScale,
      float topScale)
    {
      System.Drawing.PointF[] points = new System.Drawing.PointF[8];
      float center = chart.GetPlotArea().GetCenter();
      int step = 3;
      System.Drawing.PointF corner = System.Drawing.PointF.Empty;
      // Centres each scaled extent inside height; with height 100 and scale 0.5, the first edge
      // sits at top + 25.
      float bottomY = top + height * (1f - bottomScale) / 2f;
      float topY = top + height * (1f - topScale) / 2f;
      for (int index = 0; index < 2; ++index)
      {
        float distance;
        if (topY <= center)
        {
          distance = 2f * (center - topY);
          points[index] = BarChartLayout.GetCornerPoint(chart, x, distance, size * topScale, 0);
          points[index + step] = BarChartLayout.GetCornerPoint(chart, x, distance, size * topScale, 3);
        }
        else
        {
          distance = 2f * (topY - center);
          points[index] = BarChartLayout.GetCornerPoint(chart, x, distance, size * topScale, 1);
          points[index + step] = BarChartLayout.GetCornerPoint(chart, x, distance, size * topScale, 2);
        }
        if (bottomY <= center)
        {
          distance = 2f * (center - bottomY);
          corner = BarChartLayout.GetCornerPoint(chart, x, distance, size * bottomScale, 0);
          points[index + 4].X = corner.X;
          points[index + 4].Y = corner.Y + depth;
          corner = BarChartLayout.GetCornerPoint(chart, x, distance, size * bottomScale, 3);
          points[index + step + 4].X = corner.X;
          points[index + step + 4].Y = corner.Y + depth;
        }
        else
        {
          distance = 2f * (bottomY - center);
          corner = BarChartLayout.GetCornerPoint(chart, x, distance, size * bottomScale, 1);
          points[index + 4].X = corner.X;
          points[index + 4].Y = corner.Y + depth;
          corner = BarChartLayout.GetCornerPoint(chart, x, distance, size * bottomScale, 2);
          points[index + step + 4].X = corner.X;
          points[index + step + 4].Y = corner.Y + depth;
        }
        // On the first pass step is 3, so corners go to slots 0, 3, 4 and 7; on the second pass
        // they go to 1, 2, 5 and 6.
        step = 1;
        // Moves to the far edge of the scaled extent, which in the example above is top + 75.
        topY += height * topScale;
        bottomY += height * bottomScale;
      }
      BarChartLayout.RenderCube(context, chart, point, points, depth);
    }
}
