/*
 * Computes screen positions for the points of a percentage-stacked series and of the stacked
 * series just below it, then passes them to DrawConnectors, which fills the returned list. The
 * axis pair is chosen by scale mode, and date category axes are handed to BuildSeriesLayout
 * instead. Each point's cumulative value is turned into a share of the absolute total of all
 * stacked series at that index and scaled to the bounds height. Error bar sizes go through the
 * same scaling, but only for the current series.
 */
using System;
using System.Collections;
using System.Drawing;

#region OuterClass

internal partial struct BarChartLayout
{
  internal static ArrayList ComputeBars(RenderContext context, LayoutContext layout, ChartData data, Rectangle bounds, float baseline, int pointCount)
  {
    ArrayList result = new ArrayList();
    // With fewer than two points nothing is laid out and the empty list is returned.
    if (pointCount < 2)
    {
      return result;
    }
    ScaleMode scaleMode = data.mux();
    TokenKind kind = TokenKind.Stacked;
    AxisRange categoryAxis;
    AxisRange valueAxis;
    // Secondary scale mode reads the other pair of axes from the layout.
    if (scaleMode != ScaleMode.Secondary)
    {
      categoryAxis = layout.ahbd();
      valueAxis = layout.ahbk();
    }
    else
    {
      categoryAxis = layout.__n4a44dc15364204a80fe80e90();
      valueAxis = layout.ahbj();
    }
    if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Alignment3.Date)
    {
      return BuildSeriesLayout(context, layout, data, bounds, baseline, scaleMode);
    }
    float origin = 0f;
    // The origin sits the first range value's share of the span away from the top, or from the
    // bottom when this check holds; with range values 10 and -10 it lands at mid-height.
    if (valueAxis.__n44cb730c420480a0477b505a())
    {
      origin = bounds.Bottom - (float) valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float) (valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
    }
    else
    {
      origin = bounds.Y + (float) valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float) (valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
    }
    SeriesCollection seriesCollection = layout.ahbh();
    bool connect = data.__n9400f1b21cb527d7fa3d3eab();
    ValueList values = data.__nef2d127de37b942baad06145();
    int categoryCount = pointCount;
    if (categoryAxis.oye)
    {
      categoryCount = (int) categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
    }
    int slotCount;
    // Centred categories get one slot per category. Otherwise points sit on slot edges: 5
    // categories over 400 pixels give 4 slots of 100, and 5 centred categories give 5 slots of 80.
    if (categoryAxis.__n5feceb66ffc86f38d952786c() || layout.__ne29c9c180c6279b0b02abd6a())
    {
      slotCount = categoryCount;
    }
    else
    {
      slotCount = categoryCount - 1;
      // A single category would give zero slots and a division by zero in the slot width.
      if (slotCount == 0)
      {
        slotCount = 1;
      }
    }
    double slotWidth = (double) bounds.Width / (double) slotCount;
    ArrayList columns = new ArrayList();
    // stackedSeries holds the stacked series of this scale mode, and dataIndex is the position of
    // data among them, so previous is the series stacked directly beneath it.
    IList stackedSeries = seriesCollection.arxa(scaleMode, new TokenKind[] { kind });
    ArrayList seriesList = new ArrayList();
    int dataIndex = seriesCollection.arxa(data, scaleMode, new TokenKind[] { kind });
    ChartData previous = null;
    if (dataIndex > 0)
    {
      previous = seriesCollection.arxa(dataIndex - 1, scaleMode, new TokenKind[] { kind });
    }
    if (previous != null)
    {
      seriesList.Add(previous);
    }
    seriesList.Add(data);
    // Each pass builds one column of points, so columns[i] always belongs to seriesList[i], which
    // the missing-point lookup below relies on.
    for (int seriesNumber = 0; seriesNumber < seriesList.Count; seriesNumber++)
    {
      ChartData series = (ChartData) seriesList[seriesNumber];
      int stackPosition = seriesCollection.arxa(series, scaleMode, new TokenKind[] { kind });
      int seriesIndex = series.muz();
      ArrayList points = new ArrayList();
      SliceCollection slices = seriesCollection.arxa(seriesIndex).muo();
      for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
      {
        DataPoint2 point = slices.owb(pointIndex);
        // With slotWidth 100, point 2 lands at 201; centring adds half a slot, so 5 centred
        // categories of 80 also give 201.
        double x = (float) slotWidth * pointIndex + 1f;
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || layout.__ne29c9c180c6279b0b02abd6a())
        {
          x += (float) (slotWidth / 2d);
        }
        if (!categoryAxis.__n44cb730c420480a0477b505a())
        {
          x = bounds.X + x;
        }
        else
        {
          // Reversed category axes mirror x from the right edge.
          x = bounds.X + bounds.Width - x;
        }
        // A missing or flagged point borrows the point at the same index from the nearest earlier
        // column, or the baseline for the first series, so the outline stays continuous.
        if (point == null || point.__n5feceb66ffc86f38d952786c())
        {
          PointF anchor = new PointF((float) x, baseline);
          int lower = seriesNumber;
          while (lower > 0)
          {
            if (((ArrayList) columns[lower - 1])[pointIndex] != null)
            {
              anchor = (PointF) ((ArrayList) columns[lower - 1])[pointIndex];
              break;
            }
            lower--;
          }
          if (seriesNumber == 0)
          {
            anchor = new PointF((float) x, baseline);
          }
          InsertSorted(anchor, points);
          continue;
        }
        double pointValue = point.__n8527a891e224136950ff32ca();
        double stackedValue = pointValue;
        double total = 0d;
        // The values of all series stacked below this one are added to give the cumulative height.
        for (int below = 0; below < stackPosition; below++)
        {
          DataPoint2 belowPoint = ((ChartData) stackedSeries[below]).muo().owb(pointIndex);
          if (belowPoint != null)
          {
            stackedValue += belowPoint.__n8527a891e224136950ff32ca();
          }
        }
        // The total uses absolute values so that negative entries still count toward the column's
        // full size.
        for (int other = 0; other < stackedSeries.Count; other++)
        {
          DataPoint2 otherPoint = ((ChartData) stackedSeries[other]).muo().owb(pointIndex);
          if (otherPoint != null)
          {
            total += Math.Abs(otherPoint.__n8527a891e224136950ff32ca());
          }
        }
        float offset = 0f;
        if (total != 0d)
        {
          // For values 30 below and 10 here, stackedValue is 40 and total 40, giving 100; with a
          // span of 100 that is the full bounds height.
          offset = (float) Math.Abs(stackedValue) * 100f / (float) total / (float) (valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
        }
        // Positive cumulative values move away from the origin upward unless the value axis is
        // reversed; zero or negative values go the other way.
        if (valueAxis.__n44cb730c420480a0477b505a())
        {
          if (stackedValue > 0d)
          {
            offset = origin + offset;
          }
          else
          {
            offset = origin - offset;
          }
        }
        else
        {
          if (stackedValue > 0d)
          {
            offset = origin - offset;
          }
          else
          {
            offset = origin + offset;
          }
        }
        PointF location = new PointF((float) x, (float) offset);
        InsertSorted(location, points);
        // Only the series being laid out gets error bars; the series beneath it only supplies its
        // outline.
        if (series.Equals(data))
        {
          ChartAxis2 errorBars = data.mui();
          double plusAmount = 0d;
          double minusAmount = 0d;
          float plusHeight = 0f;
          float minusHeight = 0f;
          if (errorBars != null)
          {
            switch (errorBars.__ne7f6c011776e8db7cd330b54())
            {
              case LabelAlignment.Custom:
                // Custom lists shorter than the point index give a zero amount for that side.
                if (errorBars.__n4b227777d4dd1fc61c6f884f().Count > pointIndex)
                {
                  plusAmount = errorBars.ayjv(errorBars.__n4b227777d4dd1fc61c6f884f()[pointIndex]);
                }
                else
                {
                  plusAmount = 0d;
                }
                if (errorBars.__nef2d127de37b942baad06145().Count > pointIndex)
                {
                  minusAmount = errorBars.ayjv(errorBars.__nef2d127de37b942baad06145()[pointIndex]);
                }
                else
                {
                  minusAmount = 0d;
                }
                break;
              case LabelAlignment.Fixed:
                plusAmount = errorBars.__nd4735e3a265e16eee03f5971();
                minusAmount = plusAmount;
                break;
              case LabelAlignment.Percent:
                // Percent mode takes the configured amount as a percentage of this point's own
                // absolute value.
                plusAmount = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(pointValue) / 100d;
                minusAmount = plusAmount;
                break;
            }
            // Error amounts are rescaled to a share of the same total as the bars so that their
            // heights match the plotted position.
            minusAmount = total != 0d ? minusAmount * 100d / total : 0d;
            plusAmount = total != 0d ? plusAmount * 100d / total : 0d;
            plusHeight = (float) plusAmount / (float) (valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
            minusHeight = (float) minusAmount / (float) (valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
            errorBars.ayjv(location, plusHeight, minusHeight);
          }
        }
      }
      columns.Add(points);
    }
    // The stored columns, baseline and connect flag are passed on to DrawConnectors, which adds
    // the drawn shapes to result.
    DrawConnectors(context, seriesList, columns, baseline, connect, values, result, categoryAxis, bounds);
    return result;
  }
}

#endregion OuterClass
