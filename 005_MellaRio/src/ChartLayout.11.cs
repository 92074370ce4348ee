internal partial struct ChartLayout {
  /// <summary>
  /// Lays out and draws one series of a percent-stacked bar group and returns an ArrayList of
  /// object[5] entries: series number, point index, unclipped rectangle, category axis and a flag
  /// that is true when the bar's middle lies above the baseline.
  /// </summary>
  internal static System.Collections.ArrayList LayoutBars(
    RenderContext2 context,
    DataSeries series,
    System.Drawing.Rectangle bounds,
    int categoryCount
  ) {
    ChartModel chart = series.GetChart();
    LegendPosition position = series.GetPosition();
    // Counting, finding and indexing group members all use this one kind, so only percent-stacked
    // series share a category slot.
    TokenKind kind = TokenKind.StackedPercent;
    SeriesCollection2 seriesCollection = chart.GetSeries();
    AxisScale header;
    AxisScale header2;
    int count;
    if (position == LegendPosition.Primary) {
      header = chart.GetPrimaryCategoryAxis();
      header2 = chart.GetPrimaryValueAxis();
      count = seriesCollection.CountByKind(LegendPosition.Primary, kind);
    } else {
      header = chart.GetSecondaryCategoryAxis();
      header2 = chart.GetSecondaryValueAxis();
      count = seriesCollection.CountByKind(LegendPosition.Secondary, kind);
    }

    // A category axis whose position is Date is handed to the three-argument overload instead.
    if (header.GetPosition() == LabelPosition2.Date) {
      return LayoutBars(context, series, bounds);
    }

    float valueSpan = (float)(header2.GetMaximum() - header2.GetMinimum());
    float baseline = 0f;
    if (header2.IsReversed()) {
      // The baseline is the pixel row of value zero: with min -50, max 50, Y 0 and height 200 it
      // is 0 + 50/100*200 = 100.
      baseline = bounds.Bottom - (float)header2.GetMaximum() / valueSpan * bounds.Height;
    } else {
      baseline = bounds.Y + (float)header2.GetMaximum() / valueSpan * bounds.Height;
    }

    // Overlap and gap width are stored as percents, so 100 becomes 1.0.
    float overlap = series.GetOverlap() / 100f;
    float gapWidth = series.GetGapWidth() / 100f;
    System.Collections.ArrayList result = new System.Collections.ArrayList();
    int slots = 0;
    int categories = categoryCount;
    if (header.HasMax) {
      categories = (int)header.GetMaximum();
    }

    if (header.IsBetweenTicks() || chart.IsBarChart()) {
      slots = categories;
    } else {
      slots = categories - 1;
      if (slots == 0) {
        slots = 1;
      }
    }

    double slotWidth = (double)bounds.Width / (double)slots;
    System.Collections.IList groupSeries = seriesCollection.FindSeries(position, new TokenKind[] { kind });
    int seriesIndex = seriesCollection.IndexOf(series, position, new TokenKind[] { kind });
    // A series that is not in its own group yields an empty list.
    if (seriesIndex == -1) {
      return result;
    }

    int seriesNumber = series.GetIndex();
    DataPointCollection points = series.GetPoints();
    // Holds the last drawn bar's rectangle and flag for series lines; ClipBarsToBounds replaces it
    // across iterations.
    System.Collections.ArrayList previous = new System.Collections.ArrayList();
    for (int pointIndex = 0; pointIndex < points.Count; pointIndex++) {
      DataPoint2 point = points.GetPoint(pointIndex);
      // With slotWidth 100, count 2, overlap 1.0 and gap 1.5, barWidth = 100/(2 - 1 + 1.5) = 40,
      // gapSpace = 60 and offset = 0, so every series in the group shares left = 100*pointIndex +
      // 30.
      float barWidth = (float)slotWidth / (count - overlap * (count - 1) + gapWidth);
      float overlapWidth = barWidth * overlap;
      float gapSpace = barWidth * gapWidth;
      float offset = seriesIndex * (barWidth - overlapWidth);
      float left = (float)slotWidth * pointIndex + gapSpace / 2f + offset;
      if (!header.IsBetweenTicks() && !chart.IsBarChart()) {
        left -= (float)(slotWidth / 2d);
      }

      // A reversed category axis mirrors the bar inside the bounds.
      if (header.IsReversed()) {
        left = bounds.X + bounds.Width - left - barWidth;
      } else {
        left = bounds.X + left;
      }

      System.Collections.ArrayList current = new System.Collections.ArrayList();
      if (point != null) {
        double value = point.GetValue();
        double stacked = value;
        double total = 0d;
        // Positive values stack on earlier positive values and negative ones on earlier
        // non-positive values, so stacked is this bar's far end measured from zero.
        if (value >= 0d) {
          for (int i = 0; i < seriesIndex; i++) {
            DataPoint2 other = ((DataSeries)groupSeries[i]).GetPoints().GetPoint(pointIndex);
            if (other != null) {
              double otherValue = other.GetValue();
              if (otherValue > 0d) {
                stacked += otherValue;
              }
            }
          }
        } else {
          for (int i = 0; i < seriesIndex; i++) {
            DataPoint2 other = ((DataSeries)groupSeries[i]).GetPoints().GetPoint(pointIndex);
            if (other != null) {
              double otherValue = other.GetValue();
              if (otherValue <= 0d) {
                stacked += otherValue;
              }
            }
          }
        }

        // The total is the sum of absolute values of all group series at this category, this one
        // included.
        for (int i = 0; i < groupSeries.Count; i++) {
          DataPoint2 other = ((DataSeries)groupSeries[i]).GetPoints().GetPoint(pointIndex);
          if (other != null) {
            total += System.Math.Abs(other.GetValue());
          }
        }

        // Skipping here also skips ClipBarsToBounds, so previous is kept for the next point.
        if (total == 0d) {
          continue;
        }

        // Value 30 of total 120 is 25 percent; with span 100 and height 200 that is 50 pixels. The
        // top is the far end's distance from the baseline on the same scale.
        float height = (float)System.Math.Abs(value) * 100f / (float)total / valueSpan * bounds.Height;
        float top = (float)System.Math.Abs(stacked) * 100f / (float)total / valueSpan * bounds.Height;
        // Zero-height bars are not drawn but still produce a result entry.
        bool empty = false;
        if (height == 0f) {
          empty = true;
        }

        SeriesErrorBars errorBars = series.GetErrorBars();
        // Error bars start at the bar's horizontal centre on the baseline and are moved by top to
        // the bar's far end; missing Custom entries count as 0, and Percentage is taken of
        // |value|.
        if (errorBars != null && errorBars.GetFlag() != FlagKind.None) {
          System.Drawing.PointF anchor = new System.Drawing.PointF(left + barWidth / 2f, baseline);
          double plus = 0d;
          double minus = 0d;
          float plusLength = 0f;
          float minusLength = 0f;
          switch (errorBars.GetMode()) {
            case LabelMode.Custom:
              plus = errorBars.GetPlusValues().Count > pointIndex ? errorBars.ToValue(errorBars.GetPlusValues()[pointIndex]) : 0d;
              minus = errorBars.GetMinusValues().Count > pointIndex ? errorBars.ToValue(errorBars.GetMinusValues()[pointIndex]) : 0d;
              break;
            case LabelMode.Fixed:
              plus = errorBars.GetAmount();
              minus = plus;
              break;
            case LabelMode.Percentage:
              plus = errorBars.GetAmount() * System.Math.Abs(value) / 100d;
              minus = plus;
              break;
          }

          // Error amounts are turned into percent of the total, like the bar height, before
          // scaling to pixels.
          minus = total != 0d ? minus * 100d / total : 0d;
          plus = total != 0d ? plus * 100d / total : 0d;
          plusLength = (float)plus / valueSpan * bounds.Height;
          minusLength = (float)minus / valueSpan * bounds.Height;
          if (header2.IsReversed()) {
            if (value < 0d) {
              anchor.Y -= top;
            } else {
              anchor.Y += top;
            }
          } else {
            if (value < 0d) {
              anchor.Y += top;
            } else {
              anchor.Y -= top;
            }
          }

          errorBars.Draw(anchor, plusLength, minusLength);
        }

        // Converts the distance into a screen Y: without reversal a negative bar with distance 50
        // and height 20 starts at baseline + 30.
        if (header2.IsReversed()) {
          if (value < 0d) {
            top = baseline - top;
          } else {
            top = baseline + top - height;
          }
        } else {
          if (value < 0d) {
            top = baseline + top - height;
          } else {
            top = baseline - top;
          }
        }

        if (point.GetFormat().HasBorder()) {
          height--;
        }

        System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(left, top, barWidth, height + 1f);
        // The unclipped copy goes into the result, and the clipped rectangleF is used for drawing
        // and series lines.
        System.Drawing.RectangleF rectangle = new System.Drawing.RectangleF(rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
        if (rectangleF.Y < bounds.Y) {
          rectangleF.Height -= bounds.Y - rectangleF.Y;
          rectangleF.Y = bounds.Y;
        }

        // The bottom is trimmed only when it extends more than one pixel past the bounds.
        if (rectangleF.Bottom > bounds.Bottom + 1) {
          rectangleF.Height -= rectangleF.Bottom - bounds.Bottom;
        }

        // Bars lying wholly outside horizontally are neither drawn nor reported.
        if (rectangleF.Right >= bounds.X && rectangleF.Left <= bounds.Right) {
          if (rectangleF.X < bounds.X) {
            rectangleF.Width -= bounds.X - rectangleF.X;
            rectangleF.X = bounds.X;
          } else if (rectangleF.Right > bounds.Right) {
            rectangleF.Width -= rectangleF.Right - bounds.Right;
          }

          // A clipped bar is kept only if width + 1 is at least (barWidth - 1)/3, so with barWidth
          // 40 at least 12 pixels must remain.
          if (rectangleF.Width + 1f >= (barWidth - 1f) / 3f) {
            if (!empty) {
              DrawBar(context, point, rectangleF, baseline, header2, bounds);
            }

            object[] array = new object[5];
            bool flag2;
            // Smaller Y means above the baseline; a zero value lying below it counts as above only
            // when the value axis is not reversed.
            if (rectangleF.Y + rectangleF.Height / 2f < baseline) {
              flag2 = true;
            } else if (value != 0d) {
              flag2 = false;
            } else {
              flag2 = !header2.IsReversed();
            }

            array[0] = seriesNumber;
            array[1] = pointIndex;
            array[2] = rectangle;
            array[3] = header;
            array[4] = flag2;
            // Blank points are still drawn but are left out of the result.
            if (!point.IsBlank()) {
              result.Add(array);
            }

            if (series.HasSeriesLines()) {
              current.Add(rectangleF);
              current.Add(flag2);
            }
          }
        }
      }

      ClipBarsToBounds(context, series, ref previous, current);
    }

    return result;
  }

  /// <summary>
  /// Joins the previous and current bars with a series-line segment, then makes current the new
  /// previous; both lists hold a rectangle followed by its above-baseline flag.
  /// </summary>
  private static void ClipBarsToBounds(RenderContext2 context, DataSeries series, ref System.Collections.ArrayList previous, System.Collections.ArrayList current) {
    System.Drawing.RectangleF rectangleF = default;
    bool flag = default;
    System.Drawing.RectangleF rectangleF2 = default;
    bool flag2 = default;
    System.Drawing.PointF point = default;
    System.Drawing.PointF point2 = default;
    if (previous.Count > 0 && current.Count > 0 && series.HasSeriesLines()) {
      rectangleF = (System.Drawing.RectangleF)previous[0];
      flag = (bool)previous[1];
      rectangleF2 = (System.Drawing.RectangleF)current[0];
      flag2 = (bool)current[1];
      // When the previous bar is to the left, the segment runs from its right edge to the current
      // bar's left edge, otherwise from its left edge to the current bar's right edge. Each end is
      // at the top when its flag is true and at the bottom otherwise.
      if (rectangleF.X < rectangleF2.X) {
        point = new System.Drawing.PointF(rectangleF.Right, rectangleF.Bottom);
        if (flag) {
          point = new System.Drawing.PointF(rectangleF.Right, rectangleF.Top);
        }

        point2 = new System.Drawing.PointF(rectangleF2.Left, rectangleF2.Bottom);
        if (flag2) {
          point2 = new System.Drawing.PointF(rectangleF2.Left, rectangleF2.Top);
        }
      } else {
        point = new System.Drawing.PointF(rectangleF.Left, rectangleF.Bottom);
        if (flag) {
          point = new System.Drawing.PointF(rectangleF.Left, rectangleF.Top);
        }

        point2 = new System.Drawing.PointF(rectangleF2.Right, rectangleF2.Bottom);
        if (flag2) {
          point2 = new System.Drawing.PointF(rectangleF2.Right, rectangleF2.Top);
        }
      }

      series.GetSeriesLines().AddLine(point, point2);
    }

    // An empty current leaves previous in place, so the next drawn bar connects back across points
    // that drew nothing.
    if (current.Count > 0) {
      previous = current;
    }
  }
}
