/*
 * Lays out and draws the horizontal bars of one series in a 100% stacked bar chart. The method
 * picks the primary or secondary axes and divides the plot height into date-based category slots.
 * For each data point it finds the bar's row from its slot and series position, and its horizontal
 * extent from its share of that category's absolute total. It then draws error bars and the bar
 * frame, clipped to the plot area. It returns label placement records and passes series-line
 * rectangles on to DrawBarConnector.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct BarChartLayout
{
  /// <summary>
  /// Returns one object[4] per drawn, non-blank point: series index, point index, clipped
  /// RectangleF, and whether the label goes right of the bar. originX is the pixel x of the value
  /// axis origin.
  /// </summary>
  private static ArrayList LayoutBarSeries(RenderContext3 context, ChartModel2 chart, ChartSeries2 series, Rectangle plotArea, float originX)
  {
    AxisGroup axisGroup = series.GetAxisGroup();
    // The chart type is fixed, so series counts, lookups and stacking only consider 100% stacked
    // bar series on the same axis group.
    ChartType_Chart chartType = ChartType_Chart.Bar100PercentStacked;
    ChartBuilder seriesCollection = chart.GetSeriesCollection();
    ValueAxis categoryAxis;
    ValueAxis valueAxis;
    int seriesCount;
    ArrayList categories;
    // Any axis group other than primary is treated as secondary.
    if (axisGroup != AxisGroup.primaryAxis) {
      categoryAxis = chart.SecondaryCategoryAxis();
      valueAxis = chart.SecondaryValueAxis();
      seriesCount = seriesCollection.CountSeries(AxisGroup.secondaryAxis, chartType);
      categories = ChartLayoutHelper.BuildNestedList((IList)chart.GetSeriesCollection().SecondaryCategories(), chart.Is1904DateSystem());
    } else {
      categoryAxis = chart.PrimaryCategoryAxis();
      valueAxis = chart.PrimaryValueAxis();
      seriesCount = seriesCollection.CountSeries(AxisGroup.primaryAxis, chartType);
      categories = ChartLayoutHelper.BuildNestedList((IList)chart.GetSeriesCollection().PrimaryCategories(), chart.Is1904DateSystem());
    }

    double valueMin = valueAxis.MinValue;
    double valueMax = valueAxis.MaxValue;
    float overlap = series.Overlap() / 100f;
    float gapWidth = series.GapWidth() / 100f;
    ArrayList result = new ArrayList();
    int categoryCount = categories.Count;
    PairedIndex baseUnit = categoryAxis.BaseUnit();
    int categoryMin = (int)categoryAxis.MinValue;
    int categoryMax = (int)categoryAxis.MaxValue;
    int slotCount = 0;
    // Slots count base-unit steps between axis min and max; between tick marks adds one. For min 1
    // and max 5 in days, that gives 5 slots, or 4 on tick marks, with 0 raised to 1 to avoid
    // dividing by zero.
    if (categoryAxis.IsBetweenTickMarks() || chart.IsBetweenTickMarks()) {
      slotCount = ChartLabelLayout3.CalculateDateDifference(baseUnit, categoryMax, categoryMin, chart.Is1904DateSystem()) + 1;
    } else {
      slotCount = ChartLabelLayout3.CalculateDateDifference(baseUnit, categoryMax, categoryMin, chart.Is1904DateSystem());
      if (slotCount == 0) {
        slotCount = 1;
      }
    }

    double slotHeight = (double)plotArea.Height / (double)slotCount;
    double average = 0d;
    int averagedCount = 0;
    for (int i = 0; i < categoryCount; i++) {
      DataPoint2 point = series.DataPoints().GetPoint(i);
      if (point != null && !point.IsBlank()) {
        average += point.Value();
        averagedCount++;
      }
    }
    // The sum and the count both skip blank and missing points.
    if (averagedCount > 0) {
      average /= averagedCount;
    }

    ArrayList connectorBars = new ArrayList();
    for (int index = 0; index < categoryCount; index++) {
      DataPoint2 dataPoint = series.DataPoints().GetPoint(index);
      // With slotHeight 60, overlap 100% and gap 150%, the divisor is 1 + 1.5, so barHeight is 24
      // and gapHeight is 36. Full overlap makes every series share one row.
      float barHeight = (float)(slotHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
      float overlapHeight = barHeight * overlap;
      float gapHeight = barHeight * gapWidth;
      // Categories must print as integers (date serials), since int.Parse throws otherwise; the
      // value is truncated to the base unit before its slot is found.
      int category = int.Parse(categories[index].ToString());
      category = ChartLabelLayout3.TruncateDateToUnit(baseUnit, category, chart.Is1904DateSystem());
      int slot = ChartLabelLayout3.CalculateDateDifference(baseUnit, category, categoryMin, chart.Is1904DateSystem());
      float slotOffset = (float)(slotHeight * slot);
      // On tick marks the bar centres on the tick, so the slot start moves back half a slot.
      if (!categoryAxis.IsBetweenTickMarks() && !chart.IsBetweenTickMarks()) {
        slotOffset -= (float)(slotHeight / 2d);
      }

      float top = 0f;
      // A reversed category axis stacks slots downward from the plot top; otherwise they rise from
      // the bottom. Half the gap sits on each side of the bar.
      if (categoryAxis.IsReversed()) {
        top = (float)(plotArea.Y + slotOffset + gapHeight / 2f);
      } else {
        top = plotArea.Y + plotArea.Height - barHeight - slotOffset - gapHeight / 2f;
      }

      IList seriesOnAxis = seriesCollection.GetSeries(axisGroup, new ChartType_Chart[] { chartType });
      int position = seriesCollection.IndexOfSeries(series, axisGroup, new ChartType_Chart[] { chartType });
      // A series not found among the 100% stacked series on its axis ends the layout, returning
      // only the bars gathered so far.
      if (position == -1) {
        return result;
      }
      int seriesIndex = series.SeriesIndex();
      // Each later series shifts by the non-overlapped part of a bar height, which is zero at full
      // overlap.
      if (categoryAxis.IsReversed()) {
        top += position * (barHeight - overlapHeight);
      } else {
        top -= position * (barHeight - overlapHeight);
      }

      ArrayList barRects = new ArrayList();
      if (dataPoint != null) {
        double value = dataPoint.Value();
        double stacked = value;
        double total = 0d;
        // Positive values stack on earlier series' positive values and negative values on earlier
        // non-positive ones. Stacked is therefore the bar's far end measured from the origin.
        if (value >= 0d) {
          for (int j = 0; j < position; j++) {
            DataPoint2 previous = ((ChartSeries2)seriesOnAxis[j]).DataPoints().GetPoint(index);
            if (previous != null) {
              double previousValue = previous.Value();
              if (previousValue > 0d) {
                stacked += previousValue;
              }
            }
          }
        } else {
          for (int j = 0; j < position; j++) {
            DataPoint2 previous = ((ChartSeries2)seriesOnAxis[j]).DataPoints().GetPoint(index);
            if (previous != null) {
              double previousValue = previous.Value();
              if (previousValue <= 0d) {
                stacked += previousValue;
              }
            }
          }
        }

        // The total uses absolute values of every series at this category, so negatives take their
        // share too. Null points are skipped.
        for (int j = 0; j < seriesOnAxis.Count; j++) {
          DataPoint2 other = ((ChartSeries2)seriesOnAxis[j]).DataPoints().GetPoint(index);
          if (other != null) {
            double otherValue = other.Value();
            total += Math.Abs(otherValue);
          }
        }

        float barWidth = 0f;
        float barLeft = 0f;
        if (total != 0d) {
          // Values 30, 50 and 20 give a total of 100. On a 0–100 axis 400 px wide, the second
          // series (50) gets barWidth 200 and a far end of (30+50)/100·400 = 320.
          barWidth = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.MaxValue - valueAxis.MinValue) * plotArea.Width;
          barLeft = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.MaxValue - valueAxis.MinValue) * plotArea.Width;
        }
        // A zero-width bar, including one whose total is zero, gets no frame, but its label record
        // is still kept.
        bool isEmptyBar = barWidth == 0f;

        DataLabel2 errorBars = series.ErrorBars();
        PointF anchor = new PointF(originX, top + barHeight / 2f);
        float plusLength = 0f;
        float minusLength = 0f;
        if (errorBars != null) {
          double length;
          float meanY = 0f;
          // Tick spacing is measured on the plot height; it is only used for standard-error
          // lengths.
          double tickInterval = valueAxis.Ticks.Count > 1 ? (double)plotArea.Height / (valueAxis.Ticks.Count - 1) : 0d;
          switch (errorBars.ValueType()) {
            case TabStop.Custom:
              double customValue = 0d;
              try {
                // A missing custom entry counts as 0. If the conversion throws, customValue keeps
                // its earlier value: 0 for plus, the plus value for minus.
                if (errorBars.PlusValues().Count <= index) {
                  customValue = 0d;
                } else {
                  customValue = Convert.ToDouble(errorBars.PlusValues()[index]);
                }
              } catch (Exception ex) {
                ErrorLogger.Log(ex);
              }
              // Error lengths turn data units into pixels as plot width over the value-axis span.
              length = plotArea.Width / (valueMax - valueMin) * customValue;
              // float.TryParse sets plusLength to 0 if the text does not parse.
              float.TryParse(length.ToString(), out plusLength);
              try {
                if (errorBars.MinusValues().Count <= index) {
                  customValue = 0d;
                } else {
                  customValue = Convert.ToDouble(errorBars.MinusValues()[index]);
                }
              } catch (Exception ex) {
                ErrorLogger.Log(ex);
              }
              length = plotArea.Width / (valueMax - valueMin) * customValue;
              float.TryParse(length.ToString(), out minusLength);
              break;
            case TabStop.FixedValue:
              length = plotArea.Width / (valueMax - valueMin) * errorBars.Amount();
              float.TryParse(length.ToString(), out plusLength);
              minusLength = plusLength;
              break;
            case TabStop.Percentage:
              length = plotArea.Width / (valueMax - valueMin) * (dataPoint.Value() * (errorBars.Amount() / 100d));
              float.TryParse(length.ToString(), out plusLength);
              minusLength = plusLength;
              break;
            case TabStop.StandardDeviation:
              // Standard deviation uses the series average from the first loop times the amount.
              // It is drawn at meanY rather than at the bar's vertical centre.
              length = plotArea.Width / (valueMax - valueMin) * (average * errorBars.Amount());
              float.TryParse(length.ToString(), out plusLength);
              minusLength = plusLength;
              meanY = (float)(average / (valueMax - valueMin) * plotArea.Height) - plotArea.Y / categoryCount;
              break;
            case TabStop.StandardError:
              // Standard error ignores the data and uses 1.2 tick intervals when the plot is wide
              // or square, and 0.8 when it is tall.
              if (plotArea.Height <= plotArea.Width) {
                plusLength = (float)(tickInterval * 1.2);
              } else {
                plusLength = (float)(tickInterval * 0.8);
              }
              minusLength = plusLength;
              break;
          }

          // The error-bar anchor moves from the origin to the bar's far end, leftward for negative
          // values, and mirrored when the value axis is reversed.
          if (valueAxis.IsReversed()) {
            if (!(value < 0d)) {
              anchor.X -= barLeft;
            } else {
              anchor.X += barLeft;
            }
          } else {
            if (!(value < 0d)) {
              anchor.X += barLeft;
            } else {
              anchor.X -= barLeft;
            }
          }
          if (errorBars.ValueType() == TabStop.StandardDeviation) {
            errorBars.Draw(new PointF(anchor.X, meanY), plusLength, minusLength);
          }
        }
        if (errorBars != null && errorBars.ValueType() != TabStop.StandardDeviation) {
          errorBars.Draw(anchor, plusLength, minusLength);
        }

        // Converts the far-end distance into the bar's left edge. In the example above, originX +
        // 320 − 200 puts the bar at originX + 120, right where the first series' 30% bar ends.
        if (valueAxis.IsReversed()) {
          if (value >= 0d) {
            barLeft = originX - barLeft;
          } else {
            barLeft = originX + barLeft - barWidth;
          }
        } else {
          if (value >= 0d) {
            barLeft = originX + barLeft - barWidth;
          } else {
            barLeft = originX - barLeft;
          }
        }

        RectangleF bar = new RectangleF(barLeft, top, barWidth, barHeight);
        // Bars are cut to the plot top. At the bottom they are only cut when they overrun by more
        // than one pixel.
        if (bar.Y < plotArea.Y) {
          bar.Height -= plotArea.Y - bar.Y;
          bar.Y = (float)plotArea.Y;
        }
        if (bar.Bottom > plotArea.Bottom + 1) {
          bar.Height -= bar.Bottom - plotArea.Bottom;
        }
        // Horizontal clipping happens only when the bar overlaps the plot's x range, and only one
        // side is cut. Bars fully outside are dropped.
        if (bar.Right >= plotArea.X && bar.Left <= plotArea.Right) {
          if (bar.X < plotArea.X) {
            bar.Width -= plotArea.X - bar.X;
            bar.X = (float)plotArea.X;
          } else if (bar.Right > plotArea.Right) {
            bar.Width -= bar.Right - plotArea.Right;
          }
          // A bar is kept only if roughly a third of its height stays visible. For barHeight 24,
          // the clipped height must be at least about 6.67.
          if (bar.Height + 1f >= (barHeight - 1f) / 3f) {
            if (!isEmptyBar) {
              DrawBarFrame(context, dataPoint, bar, chart.GetColorScheme(series.StyleIndex()).GetColor(seriesIndex), originX, valueAxis);
            }
            object[] barInfo = new object[4];
            bool labelOnRight;
            // Labels go left when the bar's centre is left of the origin. Zero values follow the
            // value-axis direction.
            if (bar.X + bar.Width / 2f < originX) {
              labelOnRight = false;
            } else if (value == 0d) {
              labelOnRight = !valueAxis.IsReversed();
            } else {
              labelOnRight = true;
            }
            barInfo[0] = seriesIndex;
            barInfo[1] = index;
            barInfo[2] = bar;
            barInfo[3] = labelOnRight;
            if (!dataPoint.IsBlank()) {
              result.Add(barInfo);
            }
            // Series-line data is stored as rectangle and label-side pairs in that order.
            if (series.HasSeriesLines()) {
              barRects.Add(bar);
              barRects.Add(labelOnRight);
            }
          }
        }
      }
      // Runs for every category, even with an empty barRects. connectorBars carries state between
      // categories by reference.
      DrawBarConnector(context, series, ref connectorBars, barRects);
    }
    return result;
  }
}
