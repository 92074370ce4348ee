/*
 * Lays out one series of a percent-stacked column chart as pixel rectangles, one result entry per
 * shown point. Each bar's height is its share of the absolute sum of all series at that category.
 * Its far end is the running sum of earlier series with the same sign, measured from the value
 * axis baseline. Along the way it adds error bars to the series, calls DrawLeaderFrame for
 * non-empty bars and passes label rectangles to ResolveEdges, which shares one edge list across
 * all points. When the category axis sits on the left, the work goes to ArrangeLabels instead.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class LabelLayout
{
  /// <summary>
  /// Each result entry is an object[5] holding the series number, the point index, the clipped
  /// RectangleF, the category axis and a bool for whether the bar lies above the baseline. The
  /// result is empty when the scaler does not list the series.
  /// </summary>
  internal static ArrayList LayoutBars(RenderContext5 context, DataSeries series, Rectangle bounds, int categoryCount)
  {
    ChartData chartData = series.GetChartData();
    SeriesKind seriesKind = series.GetSeriesKind();
    AxisKind axisKind = AxisKind.PercentStacked;
    AxisScaler scaler = chartData.GetAxisScaler();
    AxisRange categoryAxis;
    AxisRange valueAxis;
    int seriesCount;
    // Series of kind Unspecified1 use the primary axes, and any other kind uses the secondary
    // axes.
    if (seriesKind == SeriesKind.Unspecified1)
    {
      categoryAxis = chartData.GetPrimaryCategoryAxis();
      valueAxis = chartData.GetPrimaryValueAxis();
      seriesCount = scaler.CountSeries(SeriesKind.Unspecified1, axisKind);
    }
    else
    {
      categoryAxis = chartData.GetSecondaryCategoryAxis();
      valueAxis = chartData.GetSecondaryValueAxis();
      seriesCount = scaler.CountSeries(SeriesKind.Unspecified2, axisKind);
    }
    if (categoryAxis.GetPosition() == AxisPosition.Left)
      return ArrangeLabels(context, series, bounds);

    float baseline = 0f;
    // The baseline is the y of value zero. With axis 0..100 and height 200 unreversed, it is
    // bounds.Y + 100/100*200, the bottom edge.
    if (valueAxis.IsReversed())
      baseline = bounds.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
    else
      baseline = bounds.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;

    float overlap = series.GetOverlap() / 100f;
    float gapWidth = series.GetGapWidth() / 100f;
    ArrayList result = new ArrayList();
    int slotCount;
    // Without cross-between, categories sit on slot edges, so n categories span n-1 slots. One
    // category still gets one slot so the division below cannot be by zero.
    if (categoryAxis.IsCrossBetween() || chartData.HasCrossBetween())
    {
      slotCount = categoryCount;
    }
    else
    {
      slotCount = categoryCount - 1;
      if (slotCount == 0)
        slotCount = 1;
    }

    double categoryWidth = (double)bounds.Width / (double)slotCount;
    IList seriesList = scaler.GetSeries(seriesKind, new AxisKind[] { axisKind });
    int seriesIndex = scaler.IndexOf(series, seriesKind, new AxisKind[] { axisKind });
    if (seriesIndex == -1)
      return result;

    int seriesNumber = series.GetIndex();
    BeamGroup points = series.GetPoints();
    ArrayList edges = new ArrayList();
    for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
    {
      DataPoint2 point = points.GetPoint(pointIndex);
      // With categoryWidth 100, three series, overlap 0 and gap 150%, barWidth is 100/(3+1.5) =
      // 22.22. The gap is 33.33, half of it before the group, and series 1 is offset by 22.22.
      float barWidth = (float)categoryWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
      float overlapWidth = barWidth * overlap;
      float gapSpace = barWidth * gapWidth;
      float offset = seriesIndex * (barWidth - overlapWidth);
      float left = (float)categoryWidth * pointIndex + gapSpace / 2f + offset;
      // Slot edges mark category positions here, so bars shift half a slot to centre on them.
      if (!categoryAxis.IsCrossBetween() && !chartData.HasCrossBetween())
        left -= (float)(categoryWidth / 2d);
      if (categoryAxis.IsReversed())
        left = bounds.X + bounds.Width - left - barWidth;
      else
        left = bounds.X + left;

      ArrayList labelRects = new ArrayList();
      double value = point.GetValue();
      double stackTotal = value;
      double total = 0d;
      // Positive or zero values stack only on earlier positive values, and negative values stack
      // only on earlier non-positive ones. stackTotal therefore marks the far end of this bar in
      // its own direction.
      if (value >= 0d)
      {
        for (int i = 0; i < seriesIndex; i++)
        {
          DataPoint2 other = ((DataSeries)seriesList[i]).GetPoints().GetPoint(pointIndex);
          if (other != null)
          {
            double otherValue = other.GetValue();
            if (otherValue > 0d)
              stackTotal += otherValue;
          }
        }
      }
      else
      {
        for (int i = 0; i < seriesIndex; i++)
        {
          DataPoint2 other = ((DataSeries)seriesList[i]).GetPoints().GetPoint(pointIndex);
          if (other != null)
          {
            double otherValue = other.GetValue();
            if (otherValue <= 0d)
              stackTotal += otherValue;
          }
        }
      }
      // Any total of zero skips the point entirely, including the ResolveEdges call.
      for (int i = 0; i < seriesList.Count; i++)
      {
        DataPoint2 other = ((DataSeries)seriesList[i]).GetPoints().GetPoint(pointIndex);
        if (other != null)
          total += Math.Abs(other.GetValue());
      }
      if (total == 0d)
        continue;

      // Values 30 and 70 on axis 0..100 and height 200 give series 1 barHeight 70*100/100/100*200
      // = 140. Its stack end is 100, so barTop is 200.
      float barHeight = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
      float barTop = (float)Math.Abs(stackTotal) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
      bool isEmpty = false;
      if (barHeight == 0f)
        isEmpty = true;

      ValueSeries errorBars = series.GetErrorBars();
      PointF errorOrigin = new PointF(left + barWidth / 2f, baseline);
      if (errorBars != null)
      {
        double plusAmount = 0d;
        double minusAmount = 0d;
        // A value type not listed here leaves both amounts at zero. A failed conversion keeps the
        // previous value of amount.
        switch (errorBars.GetValueType())
        {
          case Layout.Option0:
            double amount = 0d;
            try
            {
              amount = errorBars.GetPlusValues().Count <= pointIndex ? 0d : Convert.ToDouble(errorBars.GetPlusValues()[pointIndex]);
            }
            catch (Exception ex)
            {
              ErrorLogger.Log(ex);
            }
            plusAmount = amount;
            try
            {
              amount = errorBars.GetMinusValues().Count <= pointIndex ? 0d : Convert.ToDouble(errorBars.GetMinusValues()[pointIndex]);
            }
            catch (Exception ex)
            {
              ErrorLogger.Log(ex);
            }
            minusAmount = amount;
            break;
          case Layout.Option1:
            plusAmount = errorBars.GetValue();
            minusAmount = plusAmount;
            break;
          case Layout.Option2:
            plusAmount = errorBars.GetValue() * Math.Abs(value) / 100d;
            minusAmount = plusAmount;
            break;
        }
        // Amounts are rescaled to percent of the category total, matching the bar heights, before
        // being turned into pixels.
        minusAmount = total != 0d ? minusAmount * 100d / total : 0d;
        plusAmount = total != 0d ? plusAmount * 100d / total : 0d;
        float plusLength = (float)plusAmount / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        float minusLength = (float)minusAmount / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        // The error bar starts at the stack end in the bar's direction, not at the baseline.
        if (valueAxis.IsReversed())
        {
          if (value < 0d)
            errorOrigin.Y -= barTop;
          else
            errorOrigin.Y += barTop;
        }
        else
        {
          if (value < 0d)
            errorOrigin.Y += barTop;
          else
            errorOrigin.Y -= barTop;
        }
        errorBars.AddBar(errorOrigin, plusLength, minusLength);
      }

      // barTop becomes the y of the rectangle's upper edge. In the example it is baseline - 200,
      // and the 140-pixel bar hangs down from there.
      if (valueAxis.IsReversed())
      {
        if (value < 0d)
          barTop = baseline - barTop;
        else
          barTop = baseline + barTop - barHeight;
      }
      else
      {
        if (value < 0d)
          barTop = baseline + barTop - barHeight;
        else
          barTop = baseline - barTop;
      }
      // A visible outline takes one pixel from the bar, and the rectangle adds one back below.
      if (point.GetLine().IsVisible())
        barHeight--;

      RectangleF rect = new RectangleF(left, barTop, barWidth, barHeight + 1f);
      // The rectangle is clipped to the top and bottom of bounds, with a one-pixel tolerance at
      // the bottom.
      if (rect.Y < bounds.Y)
      {
        rect.Height -= bounds.Y - rect.Y;
        rect.Y = bounds.Y;
      }
      if (rect.Bottom > bounds.Bottom + 1)
        rect.Height -= rect.Bottom - bounds.Bottom;
      // Horizontal clipping is applied only when the bar overlaps bounds at all. Bars fully
      // outside add nothing.
      if (rect.Right >= bounds.X && rect.Left <= bounds.Right)
      {
        if (rect.X < bounds.X)
        {
          rect.Width -= bounds.X - rect.X;
          rect.X = bounds.X;
        }
        else if (rect.Right > bounds.Right)
        {
          rect.Width -= rect.Right - bounds.Right;
        }
        // Slivers are dropped. For barWidth 22.22 the limit is 7.07, so the clipped width must be
        // at least 6.07.
        if (rect.Width + 1f >= (barWidth - 1f) / 3f)
        {
          if (!isEmpty)
            DrawLeaderFrame(context, point, rect, chartData.GetPalette(series.GetOverlap()).GetColor(seriesNumber), baseline, valueAxis);
          object[] entry = new object[5];
          bool isAbove;
          // A zero-value bar counts as above unless the value axis is reversed.
          if (rect.Y + rect.Height / 2f < baseline)
            isAbove = true;
          else if (value == 0d)
            isAbove = !valueAxis.IsReversed();
          else
            isAbove = false;
          entry[0] = seriesNumber;
          entry[1] = pointIndex;
          entry[2] = rect;
          entry[3] = categoryAxis;
          entry[4] = isAbove;
          // Hidden points stay out of the result but can still supply label rectangles.
          if (!point.IsHidden())
            result.Add(entry);
          if (series.ShowsDataLabels())
          {
            labelRects.Add(rect);
            labelRects.Add(isAbove);
          }
        }
      }
      // ResolveEdges runs once per point, even with an empty list, and updates the shared edges
      // list by reference.
      ResolveEdges(context, series, ref edges, labelRects);
    }
    return result;
  }
}
