/*
 * Lays out one series of a percent-stacked line chart on a horizontal category axis. Each point's
 * height is its stacked value's share of the category's absolute total, scaled into bounds against
 * the value axis; a vertical category axis hands the whole job to DrawStackedBars. While placing
 * points it feeds error bars and drop lines and draws the series path. A second pass across
 * categories then uses the per-series point lists to emit high-low lines and up/down bars, before
 * ChartRenderer2.mjx receives the series' own points.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
  /// <summary>
  /// Returns one object array {seriesOrder, index, location, categoryAxis} per non-null point of
  /// series; baseline is used only as the far end of drop lines.
  /// </summary>
  internal static ArrayList LayoutBars(RenderContext context, DataSeries2 series, Rectangle bounds, float baseline, int pointCount)
  {
    ChartArea area = series.afvk();
    // These two percent-stacked line kinds pick, through engine.omj, which series of the area
    // share one stack.
    ElementKind2[] kinds = new ElementKind2[2];
    kinds[0] = ElementKind2.LinePercentStacked;
    kinds[1] = ElementKind2.LineMarkersPercentStacked;
    AxisKind axisKind = series.afwd();
    AxisRange categoryAxis;
    AxisRange valueAxis;
    // Any axis kind other than Primary takes the akav/akbc axis pair.
    if (axisKind != AxisKind.Primary)
    {
      categoryAxis = area.akav();
      valueAxis = area.akbc();
    }
    else
    {
      categoryAxis = area.akau();
      valueAxis = area.akbb();
    }
    if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Orientation3.Vertical)
    {
      return DrawStackedBars(context, series, bounds, baseline);
    }

    float zeroLine;
    // zeroLine is where value 0 falls: with __nb17ef6d19c7a5b1ee83b907c() = 100,
    // __nf5ca38f748a1d6eaf726b8a4() = 0, Y = 10 and Height = 200, the unflipped branch gives 10 +
    // 100/100*200 = 210.
    if (valueAxis.__n2c624232cdd221771294dfbb())
    {
      zeroLine = bounds.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
    }
    else
    {
      zeroLine = bounds.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
    }

    LayoutEngine engine = area.akaz();
    _ = engine.Count;
    float gapRatio = series.__n4523540f1504cd17100c4835() / 100f;
    valueAxis.__nf5ca38f748a1d6eaf726b8a4();
    valueAxis.__nb17ef6d19c7a5b1ee83b907c();
    bool showDropLines = series.__n9400f1b21cb527d7fa3d3eab();
    PlotArea dropLines = series.afvv();
    PlotArea highLowLines = series.afvw();
    BarShape upBars = series.afvy();
    BarShape downBars = series.afvz();
    ArrayList result = new ArrayList();
    int divisions = 0;
    int categoryCount = pointCount;
    // When aqmm is set, the axis value replaces pointCount as the category count.
    if (categoryAxis.aqmm)
    {
      categoryCount = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
    }
    // With either flag set, each category gets a whole step and points sit mid-step; otherwise n
    // points need n-1 gaps, and a count of one is raised from zero divisions to one.
    if (categoryAxis.__n5feceb66ffc86f38d952786c())
    {
      divisions = categoryCount;
    }
    else if (area.__ne29c9c180c6279b0b02abd6a())
    {
      divisions = categoryCount;
    }
    else
    {
      divisions = categoryCount - 1;
      if (divisions == 0)
      {
        divisions = 1;
      }
    }

    // Width 300 with 4 points and neither flag gives 3 divisions and a step of 100.
    double categoryStep = (double)bounds.Width / (double)divisions;
    ArrayList seriesPoints = new ArrayList();
    ArrayList ownPoints = new ArrayList();
    // List order is stack order; stackIndex is the current series' position in it.
    IList allSeries = engine.omj(axisKind, kinds);
    for (int seriesIndex = 0; seriesIndex < allSeries.Count; seriesIndex++)
    {
      DataSeries2 current = (DataSeries2)allSeries[seriesIndex];
      // Skipped series still count in the stacking and total sums below, which read allSeries
      // directly.
      if (area.akbs() && !current.Equals(series))
      {
        continue;
      }
      if (!series.__n6f4b6612125fb3a0daecd279() && !series.__nf5ca38f748a1d6eaf726b8a4() && !current.Equals(series))
      {
        continue;
      }
      int stackIndex = engine.omj(current, axisKind, kinds);
      int seriesOrder = current.afwg();
      ArrayList points = new ArrayList();
      ValueList values = current.afvs();
      for (int index = 0; index < pointCount; index++)
      {
        DataPoint2 point = values.hgz(index);
        // Nulls keep each list aligned with the point index, so the second pass can match
        // categories by position.
        if (point == null || point.__n5feceb66ffc86f38d952786c())
        {
          points.Add(null);
          if (current.Equals(series))
          {
            ownPoints.Add(null);
          }
          continue;
        }

        // Index 2 with step 100 gives x = 201 before the half-step shift and the bounds offset.
        double x = (float)categoryStep * index + 1f;
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || area.__ne29c9c180c6279b0b02abd6a())
        {
          x += (float)(categoryStep / 2d);
        }
        // When __n2c624232cdd221771294dfbb is set on the category axis, x is measured from the
        // right edge instead.
        if (!categoryAxis.__n2c624232cdd221771294dfbb())
        {
          x = bounds.X + x;
        }
        else
        {
          x = bounds.X + bounds.Width - x;
        }

        double value = point.__n8527a891e224136950ff32ca();
        double stacked = value;
        double total = 0d;
        // Positive values stack only on positive values of earlier series and non-positive ones on
        // non-positive values, so signs never cancel.
        if (value >= 0d)
        {
          for (int i = 0; i < stackIndex; i++)
          {
            DataPoint2 below = ((DataSeries2)allSeries[i]).afvs().hgz(index);
            if (below != null)
            {
              double belowValue = below.__n8527a891e224136950ff32ca();
              if (belowValue > 0d)
              {
                stacked += belowValue;
              }
            }
          }
        }
        else
        {
          for (int i = 0; i < stackIndex; i++)
          {
            DataPoint2 below = ((DataSeries2)allSeries[i]).afvs().hgz(index);
            if (below != null)
            {
              double belowValue = below.__n8527a891e224136950ff32ca();
              if (belowValue <= 0d)
              {
                stacked += belowValue;
              }
            }
          }
        }
        // The total uses the absolute values of every series at this index, so the stacked shares
        // add up to 100.
        for (int i = 0; i < allSeries.Count; i++)
        {
          DataPoint2 other = ((DataSeries2)allSeries[i]).afvs().hgz(index);
          if (other != null)
          {
            double otherValue = other.__n8527a891e224136950ff32ca();
            total += Math.Abs(otherValue);
          }
        }

        float offset = 0f;
        // Values 30 and 20 stacked give 50 of a total of 50, which is 100 percent; on an axis span
        // of 100 and Height 200, offset is 200. A zero total leaves the point on zeroLine.
        if (total != 0d)
        {
          offset = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
        }

        PlotSeries errorBars = series.afvm();
        // Error bars are built only for the series' own points and only when their kind is not
        // Horizontal.
        if (errorBars != null && errorBars.__n4e07408562bedb8b60ce05c1() != ValueKind4.Horizontal && current.Equals(series))
        {
          PointF center = new PointF((float)x, zeroLine);
          double plusValue = 0d;
          double minusValue = 0d;
          // Custom reads per-index entries with a bounds check, Fixed uses Opacity for both sides,
          // Percentage takes Opacity percent of |value|; other kinds leave both at zero.
          switch (errorBars.Kind)
          {
            case LabelPosition2.Custom:
              plusValue = errorBars.Labels.Count > index ? errorBars.ConvertToDouble(errorBars.Labels[index]) : 0d;
              minusValue = errorBars.__nef2d127de37b942baad06145().Count > index ? errorBars.ConvertToDouble(errorBars.__nef2d127de37b942baad06145()[index]) : 0d;
              break;
            case LabelPosition2.Fixed:
              plusValue = errorBars.Opacity;
              minusValue = plusValue;
              break;
            case LabelPosition2.Percentage:
              plusValue = errorBars.Opacity * Math.Abs(value) / 100d;
              minusValue = plusValue;
              break;
          }
          // Converting to percent of the total puts the bar lengths in the same units as offset.
          if (total != 0d)
          {
            minusValue = minusValue * 100d / total;
            plusValue = plusValue * 100d / total;
          }
          float plusLength = (float)plusValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
          float minusLength = (float)minusValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
          // The centre moves away from zeroLine exactly as the point's y does below, so the bar
          // starts at the plotted point.
          if (valueAxis.__n2c624232cdd221771294dfbb())
          {
            if (value < 0d)
            {
              center.Y -= offset;
            }
            else
            {
              center.Y += offset;
            }
          }
          else
          {
            if (value < 0d)
            {
              center.Y += offset;
            }
            else
            {
              center.Y -= offset;
            }
          }
          errorBars.AddPoint(center, plusLength, minusLength);
        }

        float y;
        // With the value axis flag set, positive values move toward larger Y; otherwise toward
        // smaller Y.
        if (valueAxis.__n2c624232cdd221771294dfbb())
        {
          y = value < 0d ? zeroLine - offset : zeroLine + offset;
        }
        else
        {
          y = value < 0d ? zeroLine + offset : zeroLine - offset;
        }
        PointF location = new PointF((float)x, y);
        points.Add(location);
        if (current.Equals(series))
        {
          // Drop lines run from the own point straight to baseline.
          if (showDropLines)
          {
            dropLines.afxf((float)x, y, (float)x, baseline);
          }
          ownPoints.Add(location);
          result.Add(new object[] { seriesOrder, index, location, categoryAxis });
        }
      }
      if (current.Equals(series))
      {
        // The path receives the list including null gaps.
        DrawSmoothedPath(context, current, points, bounds);
      }
      seriesPoints.Add(points);
    }

    // The second pass runs only when area.akbs() is false, since otherwise the lists hold just
    // this series.
    if (!area.akbs())
    {
      for (int index = 0; index < pointCount; index++)
      {
        bool hasMax = false;
        bool hasMin = false;
        float maxY = 0f;
        float minY = 0f;
        float pointX = 0f;
        bool hasFirst = false;
        bool hasLast = false;
        float firstY = 0f;
        float lastY = 0f;
        for (int seriesIndex = 0; seriesIndex < seriesPoints.Count; seriesIndex++)
        {
          ArrayList points = (ArrayList)seriesPoints[seriesIndex];
          if (points.Count <= index || points[index] == null)
          {
            continue;
          }
          PointF point = (PointF)points[index];
          pointX = point.X;
          // The first point fills maxY, the second sorts the pair, and later points widen the
          // range; these are pixel Y values.
          if (!hasMax)
          {
            maxY = point.Y;
            hasMax = true;
          }
          else if (!hasMin)
          {
            if (maxY < point.Y)
            {
              minY = maxY;
              maxY = point.Y;
            }
            else
            {
              minY = point.Y;
            }
            hasMin = true;
          }
          else
          {
            if (maxY < point.Y)
            {
              maxY = point.Y;
            }
            if (minY > point.Y)
            {
              minY = point.Y;
            }
          }
          // lastY comes only from the final list and never from list 0, so a single list yields no
          // up/down bar.
          if (seriesIndex == 0)
          {
            firstY = point.Y;
            hasFirst = true;
          }
          else if (seriesIndex == seriesPoints.Count - 1)
          {
            lastY = point.Y;
            hasLast = true;
          }
        }

        if (series.__nf5ca38f748a1d6eaf726b8a4() && hasMax && hasMin)
        {
          highLowLines.afxf(pointX, maxY, pointX, minY);
        }
        if (series.__n6f4b6612125fb3a0daecd279() && hasFirst && hasLast)
        {
          // A step of 100 with a gap of 150 percent gives 100 / 2.5 = 40 pixels, truncated to an
          // int.
          int barWidth = (int)(categoryStep / (1f + gapRatio));
          RectangleF bar = default(RectangleF);
          // When the first series' point is at or above the last one on screen, the bar uses
          // downBars; otherwise upBars.
          if (firstY <= lastY)
          {
            bar.Width = (float)barWidth;
            bar.Height = lastY - firstY;
            bar.X = pointX - bar.Width / 2f;
            bar.Y = firstY;
            LayoutLabel(context, downBars, bar);
          }
          else
          {
            bar.Width = (float)barWidth;
            bar.Height = firstY - lastY;
            bar.X = pointX - bar.Width / 2f;
            bar.Y = lastY;
            LayoutLabel(context, upBars, bar);
          }
        }
      }
      // The own points, with nulls at missing indexes, are handed on after every line and bar has
      // been laid out.
      ChartRenderer2.mjx(context, series, ownPoints, bounds);
    }
    return result;
  }
}
