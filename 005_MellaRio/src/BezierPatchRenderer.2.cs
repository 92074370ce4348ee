/*
 * Turns one area-type series into screen points stacked on the series below it, then hands the
 * point lists to DrawTreeConnectors, which fills the returned list. The public overload spaces
 * categories evenly across the bounds. When the category axis reports LabelPosition2.Date, it
 * delegates to the private overload, which places each category by its date offset from the axis
 * minimum. Both overloads pick axes by the series' axis group and build the baseline and Y scale
 * the same way. Both draw only the previous series in the stack and the given series, and they
 * feed error-bar offsets for the given series' points only.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BezierPatchRenderer
{
  /// <summary>
  /// Returns an empty list when fewer than two points are requested; otherwise the list comes back
  /// filled by DrawTreeConnectors.
  /// </summary>
  internal static System.Collections.ArrayList BuildPointList
  (
    RenderContext2 context,
    ChartModel chart,
    DataSeries series,
    System.Drawing.Rectangle bounds,
    float emptyY,
    int pointCount
  )
  {
    ArrayList result = new ArrayList();
    if (pointCount < 2)
      return result;
    // The axis group selects the axis pair here and also narrows every stack lookup below to
    // series on the same group with TokenKind.Area.
    LegendPosition axisGroup = series.agxv();
    TokenKind kind = TokenKind.Area;
    AxisScale categoryAxis;
    AxisScale valueAxis;
    if (axisGroup != LegendPosition.Primary)
    {
      categoryAxis = chart.alex();
      valueAxis = chart.alfe();
    }
    else
    {
      categoryAxis = chart.__n3fdba35f04dc8c462986c992();
      valueAxis = chart.alfd();
    }
    // Date category axes ignore pointCount and take their count from the collected categories in
    // the other overload.
    if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition2.Date)
      return BuildPointList(context, chart, series, bounds, emptyY, axisGroup);
    float baseline;
    // The baseline is the pixel row of value zero, measured from the top or the bottom edge
    // depending on the flag. Example: Y 0, Height 200, __nb17ef6d19c7a5b1ee83b907c() 10 and
    // __nf5ca38f748a1d6eaf726b8a4() -10 give 0 + 10 / 20 * 200 = 100.
    if (valueAxis.__n73475cb40a568e8da8a045ce())
      baseline = bounds.Bottom - (float) valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float) (valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
    else
      baseline = bounds.Y + (float) valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float) (valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
    SeriesCollection2 seriesCollection = chart.alfb();
    bool seriesFlag = series.__n9400f1b21cb527d7fa3d3eab();
    ArrowLineStyle lineStyle = series.__nef2d127de37b942baad06145();
    int divisions;
    int categoryCount = pointCount;
    // With arum set, the spacing follows the axis value __nb17ef6d19c7a5b1ee83b907c() instead of
    // the number of points, while the loop still visits pointCount points.
    if (categoryAxis.arum)
      categoryCount = (int) categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
    // When either flag is set, each category gets a full slot and points sit at slot centres.
    // Otherwise the points span the edges, so n points give n - 1 gaps, and a single category is
    // kept at one division so the width is never divided by zero.
    if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
      divisions = categoryCount;
    else
    {
      divisions = categoryCount - 1;
      if (divisions == 0)
        divisions = 1;
    }
    // Example: Width 400 with 5 points and neither flag gives 4 divisions of 100 pixels each.
    double categoryWidth = (double) bounds.Width / (double) divisions;
    ArrayList pointLists = new ArrayList();
    // stackedSeries is ordered so that an index returned by the int overload of own counts the
    // series below a given one.
    IList stackedSeries = seriesCollection.own(axisGroup, new TokenKind[] { kind });
    ArrayList seriesToDraw = new ArrayList();
    // Only the series directly below and the series itself are drawn. The lower one is included so
    // its top edge can be rendered together with this series.
    int seriesIndex = seriesCollection.own(series, axisGroup, new TokenKind[] { kind });
    DataSeries previousSeries = null;
    if (seriesIndex > 0)
      previousSeries = seriesCollection.own(seriesIndex - 1, axisGroup, new TokenKind[] { kind });
    if (previousSeries != null)
      seriesToDraw.Add(previousSeries);
    seriesToDraw.Add(series);
    for (int listIndex = 0; listIndex < seriesToDraw.Count; listIndex++)
    {
      DataSeries currentSeries = (DataSeries) seriesToDraw[listIndex];
      int stackDepth = seriesCollection.own(currentSeries, axisGroup, new TokenKind[] { kind });
      int collectionIndex = currentSeries.agxx();
      ArrayList points = new ArrayList();
      DataPointCollection dataPoints = seriesCollection.own(collectionIndex).agxm();
      for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
      {
        DataPoint2 dataPoint = dataPoints.GetPoint(pointIndex);
        // The +1 nudges every point one pixel right. Example: width 100 and index 2 give 201, or
        // 251 when the half-slot shift below applies.
        double pointX = (float) categoryWidth * pointIndex + 1f;
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
          pointX += (float) (categoryWidth / 2d);
        // With this flag set, x is mirrored from the right edge of the bounds.
        if (categoryAxis.__n73475cb40a568e8da8a045ce())
          pointX = bounds.X + bounds.Width - pointX;
        else
          pointX = bounds.X + pointX;
        // An empty point keeps its X slot but takes the caller's emptyY, and it gets no error
        // bars.
        if (dataPoint == null)
        {
          points.Add(new PointF((float) pointX, emptyY));
          continue;
        }
        double pointValue = dataPoint.__n8527a891e224136950ff32ca();
        double stackedValue = pointValue;
        // Stacking adds the values at the same point index from every series below this one in the
        // stack. Missing lower points add nothing.
        for (int lowerIndex = 0; lowerIndex < stackDepth; lowerIndex++)
        {
          DataPoint2 lowerPoint = ((DataSeries) stackedSeries[lowerIndex]).agxm().GetPoint(pointIndex);
          if (lowerPoint != null)
            stackedValue += lowerPoint.__n8527a891e224136950ff32ca();
        }
        // The pixel height uses the magnitude of the stacked total. The sign then picks the side
        // of the baseline. Example: a total of 5 on the 200-pixel, -10..10 scale gives 50, so the
        // point lands at 100 - 50 = 50 when the flag is false.
        float pointY = (float) Math.Abs(stackedValue) / (float) (valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
        if (valueAxis.__n73475cb40a568e8da8a045ce())
          pointY = stackedValue <= 0d ? baseline - pointY : baseline + pointY;
        else
          pointY = stackedValue <= 0d ? baseline + pointY : baseline - pointY;
        PointF location = new PointF((float) pointX, pointY);
        points.Add(location);
        // The lower series only contributes its outline; error bars are computed for the requested
        // series alone.
        if (!currentSeries.Equals(series))
          continue;
        SeriesErrorBars pointSeries = series.agxg();
        double startValue = 0d;
        double endValue = 0d;
        float startOffset = 0f;
        float endOffset = 0f;
        if (pointSeries != null)
        {
          // Any other mode leaves both values at zero, so the offsets passed on stay zero.
          switch (pointSeries.__ne7f6c011776e8db7cd330b54())
          {
          case LabelMode.Value:
          {
            // Per-point values come from two separate lists, and an index past the end of either
            // list falls back to zero for that side only.
            startValue = pointSeries.__n4b227777d4dd1fc61c6f884f().Count > pointIndex ? pointSeries.yct(pointSeries.__n4b227777d4dd1fc61c6f884f()[pointIndex]) : 0d;
            endValue = pointSeries.__nef2d127de37b942baad06145().Count > pointIndex ? pointSeries.yct(pointSeries.__nef2d127de37b942baad06145()[pointIndex]) : 0d;
            break;
          }
          case LabelMode.Fixed:
          {
            startValue = pointSeries.__nd4735e3a265e16eee03f5971();
            endValue = startValue;
            break;
          }
          case LabelMode.Percentage:
          {
            // The amount is a percentage of the point's own unstacked value. Example: 10 with a
            // value of -30 gives 3 on both sides.
            startValue = pointSeries.__nd4735e3a265e16eee03f5971() * Math.Abs(pointValue) / 100d;
            endValue = startValue;
            break;
          }
          }
          // Offsets use the same pixels-per-unit scale as pointY, without the baseline, so they
          // are lengths rather than positions.
          startOffset = (float) startValue / (float) (valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
          endOffset = (float) endValue / (float) (valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
        }
        // When an error-bar series is attached, the placed location and its two offsets are passed
        // on even when the offsets stay at zero.
        if (pointSeries != null)
          pointSeries.yct(location, startOffset, endOffset);
      }
      // pointLists stays parallel to seriesToDraw, one list per series in the same order, which
      // DrawTreeConnectors relies on when pairing them.
      pointLists.Add(points);
    }
    // Line style and the series flag are taken from the requested series here. The date overload
    // takes them from the first series on the axis group instead.
    DrawTreeConnectors(context, (IList) seriesToDraw, (IList) pointLists, emptyY, seriesFlag, lineStyle, result, categoryAxis, bounds);
    return result;
  }

  /// <summary>
  /// Date placement works the same way as the evenly spaced overload, except that X comes from each
  /// category's date offset and points are kept sorted by X.
  /// </summary>
  private static System.Collections.ArrayList BuildPointList
  (
    RenderContext2 context,
    ChartModel chart,
    DataSeries series,
    System.Drawing.Rectangle bounds,
    float emptyY,
    LegendPosition axisGroup
  )
  {
    ArrayList result = new ArrayList();
    TokenKind kind = TokenKind.Area;
    SeriesCollection2 seriesCollection = chart.alfb();
    // Without any area series on this axis group, nothing is drawn and an empty list is returned.
    DataSeries firstSeries = chart.alfb().own(axisGroup, kind);
    if (firstSeries == null)
      return result;
    AxisScale categoryAxis;
    AxisScale valueAxis;
    ArrayList categories;
    // Categories are gathered from the collection matching the axis group, using the same chart
    // setting that is later passed to every date calculation.
    if (axisGroup != LegendPosition.Primary)
    {
      categoryAxis = chart.alex();
      valueAxis = chart.alfe();
      categories = AxisLabelLayout.CollectDescendants(chart.alfb().owo(), chart.__n7a61b53701befdae0eeeffae());
    }
    else
    {
      categoryAxis = chart.__n3fdba35f04dc8c462986c992();
      valueAxis = chart.alfd();
      categories = AxisLabelLayout.CollectDescendants(chart.alfb().owm(), chart.__n7a61b53701befdae0eeeffae());
    }
    float baseline;
    if (valueAxis.__n73475cb40a568e8da8a045ce())
      baseline = bounds.Bottom - (float) valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float) (valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
    else
      baseline = bounds.Y + (float) valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float) (valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
    bool seriesFlag = firstSeries.__n9400f1b21cb527d7fa3d3eab();
    ArrowLineStyle lineStyle = firstSeries.__nef2d127de37b942baad06145();
    int categoryCount = categories.Count;
    AxisScale2 baseDate = categoryAxis.__nd4735e3a265e16eee03f5971();
    int minValue = (int) categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
    int maxValue = (int) categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
    int intervalCount;
    // The interval count is the date span between the axis minimum and maximum. It is widened by
    // one when points sit at slot centres, and otherwise kept at least one.
    if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
      intervalCount = LabelLayout2.DateDifference(baseDate, maxValue, minValue, chart.__n7a61b53701befdae0eeeffae()) + 1;
    else
    {
      intervalCount = LabelLayout2.DateDifference(baseDate, maxValue, minValue, chart.__n7a61b53701befdae0eeeffae());
      if (intervalCount == 0)
        intervalCount = 1;
    }
    double intervalWidth = (double) bounds.Width / (double) intervalCount;
    ArrayList pointLists = new ArrayList();
    IList stackedSeries = seriesCollection.own(axisGroup, new TokenKind[] { kind });
    ArrayList seriesToDraw = new ArrayList();
    int seriesIndex = seriesCollection.own(series, axisGroup, new TokenKind[] { kind });
    DataSeries previousSeries = null;
    if (seriesIndex > 0)
      previousSeries = seriesCollection.own(seriesIndex - 1, axisGroup, new TokenKind[] { kind });
    if (previousSeries != null)
      seriesToDraw.Add(previousSeries);
    seriesToDraw.Add(series);
    for (int listIndex = 0; listIndex < seriesToDraw.Count; listIndex++)
    {
      DataSeries currentSeries = (DataSeries) seriesToDraw[listIndex];
      int stackDepth = seriesCollection.own(currentSeries, axisGroup, new TokenKind[] { kind });
      int collectionIndex = currentSeries.agxx();
      ArrayList points = new ArrayList();
      for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
      {
        DataPoint2 dataPoint = seriesCollection.own(collectionIndex).agxm().GetPoint(pointIndex);
        // Each category must parse as an integer; a non-numeric category makes int.Parse throw.
        // The value is snapped to the start of its period before its offset from the axis minimum
        // is measured.
        int period = int.Parse(categories[pointIndex].ToString());
        period = LabelLayout2.ResolveDatePeriodStart(baseDate, period, chart.__n7a61b53701befdae0eeeffae());
        // Example: an offset of 3 intervals of 50 pixels places the point 150 pixels from the
        // start edge, plus 25 when centred.
        int offset = LabelLayout2.DateDifference(baseDate, period, minValue, chart.__n7a61b53701befdae0eeeffae());
        float offsetX = (float) (intervalWidth * offset);
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
          offsetX += (float) (intervalWidth / 2d);
        float pointX;
        if (categoryAxis.__n73475cb40a568e8da8a045ce())
          pointX = bounds.X + bounds.Width - offsetX;
        else
          pointX = bounds.X + offsetX;
        if (dataPoint == null)
        {
          points.Add(new PointF(pointX, emptyY));
          continue;
        }
        double pointValue = dataPoint.__n8527a891e224136950ff32ca();
        double stackedValue = pointValue;
        for (int lowerIndex = 0; lowerIndex < stackDepth; lowerIndex++)
        {
          DataPoint2 lowerPoint = ((DataSeries) stackedSeries[lowerIndex]).agxm().GetPoint(pointIndex);
          if (lowerPoint != null)
            stackedValue += lowerPoint.__n8527a891e224136950ff32ca();
        }
        float pointY = (float) Math.Abs(stackedValue) / (float) (valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
        if (valueAxis.__n73475cb40a568e8da8a045ce())
          pointY = stackedValue <= 0d ? baseline - pointY : baseline + pointY;
        else
          pointY = stackedValue <= 0d ? baseline + pointY : baseline - pointY;
        PointF location = new PointF(pointX, pointY);
        // Placed points are inserted in ascending X so the outline runs left to right even when
        // categories are out of date order. Empty points added above are appended in visiting
        // order instead.
        if (points.Count == 0)
          points.Add(location);
        else
        {
          int insertIndex = 0;
          while (insertIndex < points.Count)
          {
            // The strict comparison puts a point with an equal X after the ones already there.
            if (points[insertIndex] != null && location.X < ((PointF) points[insertIndex]).X)
            {
              points.Insert(insertIndex, location);
              break;
            }
            insertIndex++;
          }
          // No larger X was found, so the point goes at the end.
          if (insertIndex == points.Count)
            points.Add(location);
        }
        // Stacking and error-bar lookups still use pointIndex, so reordering the list by X does
        // not change which values are summed.
        if (!currentSeries.Equals(series))
          continue;
        SeriesErrorBars pointSeries = series.agxg();
        double startValue = 0d;
        double endValue = 0d;
        float startOffset = 0f;
        float endOffset = 0f;
        if (pointSeries != null)
        {
          switch (pointSeries.__ne7f6c011776e8db7cd330b54())
          {
          case LabelMode.Value:
          {
            startValue = pointSeries.__n4b227777d4dd1fc61c6f884f().Count > pointIndex ? pointSeries.yct(pointSeries.__n4b227777d4dd1fc61c6f884f()[pointIndex]) : 0d;
            endValue = pointSeries.__nef2d127de37b942baad06145().Count > pointIndex ? pointSeries.yct(pointSeries.__nef2d127de37b942baad06145()[pointIndex]) : 0d;
            break;
          }
          case LabelMode.Fixed:
          {
            startValue = pointSeries.__nd4735e3a265e16eee03f5971();
            endValue = startValue;
            break;
          }
          case LabelMode.Percentage:
          {
            startValue = pointSeries.__nd4735e3a265e16eee03f5971() * Math.Abs(pointValue) / 100d;
            endValue = startValue;
            break;
          }
          }
          startOffset = (float) startValue / (float) (valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
          endOffset = (float) endValue / (float) (valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
        }
        if (pointSeries != null)
          pointSeries.yct(location, startOffset, endOffset);
      }
      pointLists.Add(points);
    }
    // As in the other overload, the point lists line up with seriesToDraw, and the drawing routine
    // adds its output to result.
    DrawTreeConnectors(context, (IList) seriesToDraw, (IList) pointLists, emptyY, seriesFlag, lineStyle, result, categoryAxis, bounds);
    return result;
  }
}
