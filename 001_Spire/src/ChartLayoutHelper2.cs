/*
 * Lays out the bars of one horizontal bar series and then places their data labels. LayoutLabels
 * turns each non-empty point that survives clipping into a bar rectangle, positions any error bars
 * at the bar's end, sets the point's fill and border bounds, and returns a list of four-element
 * object arrays. DrawLabelBatch takes such a list, looks each series up again through the chart
 * builder, and passes every entry to PlaceLabel, which measures, positions and renders the label
 * and may draw a leader line. The two steps share only that list, so LayoutLabels must run first.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayoutHelper2
{
  internal static ArrayList LayoutLabels(
    RenderContext3 context,
    ChartModel model,
    ChartSeries2 series,
    Rectangle plotArea,
    float originX,
    double crossValue,
    int categoryCount)
  {
    AxisGroup axisGroup = series.GetAxisGroup();
    ChartType_Chart chartType = ChartType_Chart.Bar;
    ChartBuilder builder = model.GetChartBuilder();
    AxisScale2 categoryAxis;
    AxisScale2 valueAxis;
    int seriesCount;
    if (axisGroup == AxisGroup.Primary)
    {
      categoryAxis = model.GetPrimaryCategoryAxis();
      valueAxis = model.GetPrimaryValueAxis();
      seriesCount = builder.CountSeries(AxisGroup.Primary, ChartType_Chart.Bar);
    }
    else
    {
      categoryAxis = model.GetSecondaryCategoryAxis();
      valueAxis = model.GetSecondaryValueAxis();
      seriesCount = builder.CountSeries(AxisGroup.Secondary, ChartType_Chart.Bar);
    }
    // With the category axis labels at the High position, the result comes from LayoutSeriesRows
    // instead and nothing below runs.
    if (categoryAxis.GetLabelPosition() == LabelPosition.High)
      return LayoutSeriesRows(context, model, series, plotArea, originX, crossValue);

    // On a logarithmic axis the maximum, minimum and cross value are all moved onto the log scale
    // before the span is taken.
    double maximum = valueAxis.IsLogarithmic() ? valueAxis.ToLogValue(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
    double minimum = valueAxis.IsLogarithmic() ? valueAxis.ToLogValue(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
    if (valueAxis.IsLogarithmic())
      crossValue = valueAxis.ToLogValue(crossValue);
    // Percentages become fractions, so an overlap of 50 gives 0.5 and a gap width of 150 gives
    // 1.5.
    float overlap = series.GetOverlap() / 100f;
    float gapWidth = series.GetGapWidth() / 100f;
    ArrayList result = new ArrayList();

    int divisions;
    // Categories placed between tick marks get one slot each; otherwise they sit on the ticks,
    // giving one slot fewer, and the minimum of 1 stops a single category from dividing by zero.
    // For example, 4 categories on ticks in a 300-pixel plot give 3 slots of 100 pixels.
    if (categoryAxis.IsCrossBetween() || model.HasCenteredCategories())
    {
      divisions = categoryCount;
    }
    else
    {
      divisions = categoryCount - 1;
      if (divisions == 0)
        divisions = 1;
    }

    double categoryHeight = (double) plotArea.Height / (double) divisions;
    // This is the series' position among the Bar series of its axis group, which orders the bars
    // inside a slot; a series not found there yields an empty list.
    int seriesIndex = builder.IndexOf(series, axisGroup, new ChartType_Chart[] { chartType });
    if (seriesIndex == -1)
      return new ArrayList();

    int index = series.GetIndex();
    DataPointCollection2 points = series.GetPoints();
    // The mean sums only non-empty points but divides by the full point count, so empty points
    // pull it toward zero.
    double mean = 0.0;
    for (int i = 0; i < points.Count; i++)
    {
      DataPoint item = points.GetPoint(i);
      if (item != null && !item.IsEmpty())
        mean += item.GetValue();
    }
    mean /= points.Count;

    for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
    {
      DataPoint point = points.GetPoint(pointIndex);
      // Each slot holds every series' bar, less the shared overlap, plus one gap. For example, a
      // 100-pixel slot with 2 series, no overlap and a gap of 1.5 gives 100 / 3.5, about 28.6
      // pixels per bar.
      float barHeight = (float) categoryHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
      float overlapOffset = barHeight * overlap;
      float gapOffset = barHeight * gapWidth;
      // With an overlap of 1 this offset is zero, so every series draws over the same band.
      float seriesOffset = seriesIndex * (barHeight - overlapOffset);
      float top = (float) categoryHeight * pointIndex + gapOffset / 2f + seriesOffset;
      // Categories sitting on tick marks are shifted up by half a slot so that each bar is centred
      // on its tick.
      if (!categoryAxis.IsCrossBetween() && !model.HasCenteredCategories())
        top -= (float) (categoryHeight / 2.0);
      // A reversed category axis counts downward from the plot top; otherwise the offset is
      // flipped so the first category sits at the bottom, and the bar height is subtracted so that
      // top is the bar's upper edge.
      if (categoryAxis.IsReversed())
        top = plotArea.Y + top;
      else
        top = plotArea.Y + plotArea.Height - top - barHeight;

      if (point == null || point.IsEmpty())
        continue;

      double value = point.GetValue();
      // The distance from the cross value is scaled by the axis span, on the same scale as the
      // cross value. It is negative when the value lies past the cross value.
      float length = (float) (crossValue - value) / (float) (maximum - minimum) * plotArea.Width;
      // This is taken before the sign of length is normalised below, and it decides whether the
      // fill and border bounds are set.
      bool isZeroLength = length == 0f;

      SeriesFormat errorBars = series.GetErrorBars();
      PointF anchor = new PointF(originX, top + barHeight / 2f);
      float plusLength = 0f;
      float minusLength = 0f;
      if (errorBars != null)
      {
        // Error lengths are pixel distances of tickInterval per major unit; with fewer than two
        // tick labels the interval is 0, so every error length is 0. For example, an interval of
        // 50 pixels, a major unit of 10 and a value of 5 give 25 pixels.
        double tickInterval = valueAxis.TickLabels.Count > 1 ? (double)plotArea.Height / (valueAxis.TickLabels.Count - 1) : 0.0;
        switch (errorBars.GetErrorType())
        {
          case TabStop.Custom:
          {
            double customValue = 0.0;
            try
            {
              // An index past the end of the list gives 0; if the conversion throws, the exception
              // is logged and customValue keeps its earlier value.
              customValue = errorBars.GetPlusValues().Count > pointIndex ? Convert.ToDouble(errorBars.GetPlusValues()[pointIndex]) : 0.0;
            }
            catch (Exception ex)
            {
              ErrorLogger.Log(ex);
            }
            double plus = tickInterval * (customValue / valueAxis.GetMajorUnit());
            // The length passes through text into a float; if parsing fails, TryParse leaves it at
            // 0.
            float.TryParse(plus.ToString(), out plusLength);
            try
            {
              customValue = errorBars.GetMinusValues().Count <= pointIndex ? 0.0 : Convert.ToDouble(errorBars.GetMinusValues()[pointIndex]);
            }
            catch (Exception ex)
            {
              ErrorLogger.Log(ex);
            }
            double minus = tickInterval * (customValue / valueAxis.GetMajorUnit());
            float.TryParse(minus.ToString(), out minusLength);
            break;
          }
          case TabStop.FixedValue:
          {
            double fixedLength = tickInterval * (errorBars.GetValue() / valueAxis.GetMajorUnit());
            float.TryParse(fixedLength.ToString(), out plusLength);
            minusLength = plusLength;
            break;
          }
          case TabStop.Percentage:
          {
            double percentLength = tickInterval * (point.GetValue() / valueAxis.GetMajorUnit() * (errorBars.GetValue() / 100.0));
            float.TryParse(percentLength.ToString(), out plusLength);
            minusLength = plusLength;
            break;
          }
          // The standard deviation case places its error bar here, at a Y taken from the mean, so
          // the shared placement below skips it.
          case TabStop.StandardDeviation:
          {
            double deviationLength = tickInterval * mean * errorBars.GetValue();
            float.TryParse(deviationLength.ToString(), out plusLength);
            minusLength = plusLength;
            float meanY = (float) (mean / (maximum - minimum) * plotArea.Height) - plotArea.Y / categoryCount;
            if (valueAxis.IsReversed())
              anchor.X += length;
            else
              anchor.X -= length;
            errorBars.Place(new PointF(anchor.X, meanY), plusLength, minusLength);
            break;
          }
          case TabStop.StandardError:
          {
            // Standard error uses a fixed 1.2 tick intervals in a wide or square plot and 0.8 in a
            // tall one, whatever the data.
            if (plotArea.Height <= plotArea.Width)
              plusLength = (float) (tickInterval * 1.2);
            else
              plusLength = (float) (tickInterval * 0.8);
            minusLength = plusLength;
            break;
          }
        }

        if (errorBars.GetErrorType() != TabStop.StandardDeviation)
        {
          // The anchor moves from the origin to the bar's far end. For example, with a cross value
          // of 0, a value of 50, a span of 100 and a width of 400, length is -200, so on a normal
          // axis anchor.X ends up at originX + 200.
          if (valueAxis.IsReversed())
            anchor.X += length;
          else
            anchor.X -= length;
          errorBars.Place(anchor, plusLength, minusLength);
        }
      }

      float left = originX;
      // The sign of length and the axis direction together choose which side of the origin the bar
      // grows on; length is then made positive and left becomes the bar's left edge.
      if (valueAxis.IsReversed())
      {
        if (length < 0f)
        {
          length = -length;
          left -= length;
        }
      }
      else if (length < 0f)
      {
        length = -length;
      }
      else
      {
        left -= length;
      }

      RectangleF bounds = new RectangleF(left, top, length + 1f, barHeight);
      // Horizontal clipping trims the left side to the plot; the right side is trimmed only when
      // it passes more than one pixel beyond the plot edge.
      if (bounds.X < plotArea.X)
      {
        bounds.Width -= plotArea.X - bounds.X;
        bounds.X = plotArea.X;
      }
      if (bounds.Right > plotArea.Right + 1)
        bounds.Width -= bounds.Right - plotArea.Right;
      // A bar lying wholly above or below the plot area adds no entry.
      if (bounds.Bottom < plotArea.Y || bounds.Y > plotArea.Bottom)
        continue;
      if (bounds.Y < plotArea.Y)
      {
        bounds.Height -= plotArea.Y - bounds.Y;
        bounds.Y = plotArea.Y;
      }
      else if (bounds.Bottom > plotArea.Bottom)
      {
        bounds.Height -= bounds.Bottom - plotArea.Bottom;
      }
      // Bars clipped to under about a third of their height are dropped. For example, with a
      // 28-pixel bar the threshold is 9, so a visible height of 7 (7 + 1 = 8) is dropped.
      if (bounds.Height + 1f < (barHeight - 1f) / 3f)
        continue;

      if (!isZeroLength)
        AdjustLabelBounds(context, point, bounds, originX, valueAxis);

      // The entry holds the series' own index from GetIndex (not its position among the Bar
      // series), the point index, the clipped bounds, and whether the bar grows rightward from the
      // origin; DrawLabelBatch casts these back in that order.
      object[] entry = new object[4];
      bool startsAtOrigin;
      if (bounds.X < originX)
        startsAtOrigin = false;
      else if (value != 0.0)
        startsAtOrigin = true;
      else
        startsAtOrigin = !valueAxis.IsReversed();
      entry[0] = index;
      entry[1] = pointIndex;
      entry[2] = bounds;
      entry[3] = startsAtOrigin;
      result.Add(entry);
    }
    return result;
  }

  private static void AdjustLabelBounds(
    RenderContext3 context,
    DataPoint point,
    RectangleF bounds,
    float originX,
    AxisScale2 axis)
  {
    ChartLayout2.ApplyBackgroundFill(point);
    // The fill gets the full rectangle; the border rectangle is shrunk by half the border width.
    // RectangleF is a struct, so the shrinking stays in this local copy and the caller's bounds
    // are unchanged.
    if (point.GetFill().GetFillType() != 0)
      point.GetFill().SetBounds(bounds);
    bounds.Width -= point.GetBorder().GetWidth() / 2f;
    bounds.Height -= point.GetBorder().GetWidth() / 2f;
    point.GetBorder().SetBounds(bounds);
  }

  internal static void DrawLabelBatch(
    RenderContext3 context,
    ChartModel model,
    Rectangle plotArea,
    ArrayList entries)
  {
    // Nothing is drawn when MathHelper3.IsEmpty reports the plot area.
    if (MathHelper3.IsEmpty(plotArea))
      return;
    ChartBuilder builder = model.GetChartBuilder();
    for (int i = 0; i < entries.Count; i++)
    {
      object[] entry = (object[]) entries[i];
      int seriesIndex = (int) entry[0];
      int pointIndex = (int) entry[1];
      RectangleF bounds = (RectangleF) entry[2];
      bool startsAtOrigin = (bool) entry[3];
      ChartSeries2 series = builder.GetSeries(seriesIndex);
      // The axis is chosen for each entry, because a single list may mix series from both axis
      // groups.
      AxisScale2 categoryAxis = series.GetAxisGroup() != AxisGroup.Primary
        ? model.GetSecondaryCategoryAxis()
        : model.GetPrimaryCategoryAxis();
      PlaceLabel(context, categoryAxis, builder, seriesIndex, pointIndex, bounds, startsAtOrigin, plotArea.Width);
    }
  }

  private static void PlaceLabel(
    RenderContext3 context,
    AxisScale2 axis,
    ChartBuilder builder,
    int seriesIndex,
    int pointIndex,
    RectangleF barBounds,
    bool startsAtOrigin,
    int maxWidth)
  {
    ChartSeries2 series = builder.GetSeries(seriesIndex);
    DataLabel label = builder.GetSeries(seriesIndex).GetPoints().GetPoint(pointIndex).GetDataLabel();
    // The label is measured with the plot width as its limit.
    SizeF size = TextLayoutHelper.MeasureCell(context, axis, builder, seriesIndex, pointIndex, maxWidth);
    float x = 0f;
    float y = barBounds.Y + (barBounds.Height - size.Height) / 2f;

    // Center centres the label on the bar; InsideBase and InsideEnd keep it inside the bar at the
    // origin end or the far end; any other position puts it outside the far end, 5 pixels away
    // when the bar grows rightward.
    switch (label.GetPosition())
    {
      case LabelPosition2.Center:
        x = barBounds.X + barBounds.Width / 2f - size.Width / 2f;
        break;
      case LabelPosition2.InsideBase:
        if (startsAtOrigin)
          x = barBounds.X + 5;
        else
          x = barBounds.X + barBounds.Width - size.Width;
        break;
      case LabelPosition2.InsideEnd:
        if (startsAtOrigin)
          x = barBounds.X + barBounds.Width - size.Width - 1;
        else
          x = barBounds.X + 6;
        break;
      default:
        if (startsAtOrigin)
          x = barBounds.X + barBounds.Width + 5;
        else
          x = barBounds.X - size.Width;
        break;
    }

    // The label is then pushed back so that, offset by TextLayoutHelper.FormatVersion, it does not
    // pass the bar's left edge (rightward bars) or its right edge (leftward bars).
    if (startsAtOrigin)
    {
      if (x - TextLayoutHelper.FormatVersion < barBounds.X)
        x += barBounds.X - (x - TextLayoutHelper.FormatVersion);
    }
    else if (x + TextLayoutHelper.FormatVersion + size.Width > barBounds.Right)
    {
      x -= x + TextLayoutHelper.FormatVersion + size.Width - barBounds.Right;
    }

    label.GetLayout().RequestedBounds = new Rectangle(
      MathHelper3.Round((double) x),
      MathHelper3.Round((double) y),
      MathHelper3.Ceiling(size.Width),
      MathHelper3.Ceiling(size.Height));
    // Rendering uses the Bounds that UpdateBounds produces, not the requested rectangle.
    label.GetLayout().UpdateBounds();
    TextLayoutHelper.RenderCell(context, axis, builder, seriesIndex, pointIndex, label.GetLayout().Bounds);

    Rectangle barRect = new Rectangle((int) barBounds.X, (int) barBounds.Y, (int) barBounds.Width, (int) barBounds.Height);
    PointF leaderTarget = new PointF(barBounds.X + barBounds.Width, barBounds.Y + barBounds.Height / 2f);
    bool overlapsBar = label.GetLayout().Bounds.IntersectsWith(barRect);
    // A leader line to the middle of the bar's right edge is drawn only when the label does not
    // overlap the truncated bar rectangle, the series shows leader lines, and the label lacks a
    // custom X or a custom Y.
    if (!overlapsBar
        && series.ShowsLeaderLines()
        && (!label.GetLayout().HasCustomX() || !label.GetLayout().HasCustomY()))
    {
      AxisLabelLayout.DrawLeaderLine(context, (AxisOwner) series.GetLeaderLines(), label.GetLayout().Bounds, leaderTarget, 8f);
    }
  }
}
