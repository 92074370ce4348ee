/*
 * Lays out one line series of a stacked line chart whose category axis is horizontal, turning each
 * non-empty point into a pixel location stacked on the same-index values of the series the layout
 * engine places below it. One pass over the matching series feeds error bars, drop lines and the
 * smoothed path of the given series. Positions of the other series are kept only so a second pass
 * can draw high-low lines and up/down bars per category, followed by the markers. The returned
 * list holds one entry per placed point of the given series.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    /// <summary>
    /// A_2 is the plot rectangle, A_3 the y coordinate that drop lines run to, and A_4 the number
    /// of points read from each series. Each result entry is an object[] of series index, point
    /// index, pixel location and category axis.
    /// </summary>
    internal static ArrayList BuildLayout(
      RenderContext A_0,
      DataSeries2 A_1,
      Rectangle A_2,
      float A_3,
      int A_4)
    {
      ChartArea a = A_1.GetChartArea();
      // Only series of these two kinds are fetched from the layout engine, so stacking and the
      // per-category pass see just stacked line series on the same axis group.
      ElementKind2[] collisions = new ElementKind2[2];
      collisions[0] = ElementKind2.StackedLine;
      collisions[1] = ElementKind2.StackedLineMarkers;
      AxisKind c = A_1.GetAxisKind();
      AxisRange d;
      AxisRange e;
      // Any axis kind other than Primary takes the secondary pair of axes.
      if (c != AxisKind.Primary)
      {
          e = a.GetSecondaryCategoryAxis();
          d = a.GetSecondaryValueAxis();
      }
      else
      {
          e = a.GetPrimaryCategoryAxis();
          d = a.GetPrimaryValueAxis();
      }

      // A vertical category axis is handled wholly by CollectSegments, so none of the drawing
      // below happens in that case.
      if (e.GetOrientation() == Orientation3.Vertical)
          return CollectSegments(A_0, A_1, A_2, A_3);

      float baseline;
      // The baseline is the pixel row of value zero: Maximum over the value range times the
      // height, measured from the top, or from the bottom when reversed. With Maximum 100, Minimum
      // -50 and height 300, it lies 200 pixels from the top edge.
      if (d.IsReversed())
          baseline = A_2.Bottom - (float)d.Maximum() / (float)(d.Maximum() - d.Minimum()) * A_2.Height;
      else
          baseline = A_2.Y + (float)d.Maximum() / (float)(d.Maximum() - d.Minimum()) * A_2.Height;

      LayoutEngine i = a.GetLayoutEngine();
      // Gap width is a percentage, so 150 becomes 1.5.
      float gapRatio = A_1.GetGapWidth() / 100f;
      bool hasDropLines = A_1.HasDropLines();
      PlotArea dropLines = A_1.GetDropLines();
      PlotArea highLowLines = A_1.GetHighLowLines();
      BarShape upBars = A_1.GetUpBars();
      BarShape downBars = A_1.GetDownBars();
      ArrayList result = new ArrayList();
      int categoryCount = 0;
      int pointCount = A_4;
      // An explicit category axis maximum replaces A_4 as the slot count, truncated to int.
      if (e.HasMaximum)
          pointCount = (int)e.Maximum();
      // Points sit mid-slot when the axis is between categories or bars share the chart; otherwise
      // they sit on slot edges, so n points span n-1 slots, with at least one. Five points on a
      // 400-pixel width give 100-pixel slots on edges, or 80-pixel slots with centred points.
      if (e.IsBetweenCategories() || a.HasBarSeries())
      {
          categoryCount = pointCount;
      }
      else
      {
          categoryCount = pointCount - 1;
          if (categoryCount == 0)
              categoryCount = 1;
      }

      double categoryWidth = (double)A_2.Width / (double)categoryCount;
      ArrayList rows = new ArrayList();
      ArrayList markerPoints = new ArrayList();
      IList seriesList = i.GetSeries(c, collisions);
      for (int seriesPos = 0; seriesPos < seriesList.Count; seriesPos++)
      {
          DataSeries2 series = (DataSeries2)seriesList[seriesPos];
          int stackIndex = i.GetSeriesIndex(series, c, collisions);
          int seriesIndex = series.GetIndex();
          bool isOwn = series.Equals((object)A_1);
          // Other series are visited only to collect positions for high-low lines and up/down
          // bars, so they are skipped when the chart renders per series or the given series draws
          // neither.
          if (a.RendersPerSeries() && !isOwn)
              continue;
          if (!A_1.HasUpDownBars() && !A_1.HasHighLowLines() && !isOwn)
              continue;

          ArrayList points = new ArrayList();
          ValueList values = series.GetValues();
          for (int pointIndex = 0; pointIndex < A_4; pointIndex++)
          {
              DataPoint2 point = values.ItemAt(pointIndex);
              if (point == null || point.IsEmpty())
              {
                  // A null placeholder keeps each row indexed by point index, which the
                  // per-category pass relies on.
                  points.Add(null);
                  if (isOwn)
                      markerPoints.Add(null);
                  continue;
              }

              // The one-pixel offset is added before the half-slot shift; a reversed axis mirrors
              // the position inside the plot width.
              double pointX = (float)categoryWidth * pointIndex + 1f;
              if (e.IsBetweenCategories() || a.HasBarSeries())
                  pointX += (float)(categoryWidth / 2d);
              if (e.IsReversed())
                  pointX = A_2.X + A_2.Width - pointX;
              else
                  pointX = A_2.X + pointX;

              double value = point.Value();
              double total = value;
              // Only same-signed values from series with a lower stack index are added, so
              // positive and negative values pile up on their own sides of the baseline. With 10
              // and -5 below and 20 here, the total is 30.
              if (value >= 0d)
              {
                  for (int below = 0; below < stackIndex; below++)
                  {
                      DataPoint2 belowPoint = ((DataSeries2)seriesList[below]).GetValues().ItemAt(pointIndex);
                      if (belowPoint == null)
                          continue;
                      double belowValue = belowPoint.Value();
                      if (belowValue > 0d)
                          total += belowValue;
                  }
              }
              else
              {
                  for (int below = 0; below < stackIndex; below++)
                  {
                      DataPoint2 belowPoint = ((DataSeries2)seriesList[below]).GetValues().ItemAt(pointIndex);
                      if (belowPoint == null)
                          continue;
                      double belowValue = belowPoint.Value();
                      if (belowValue <= 0d)
                          total += belowValue;
                  }
              }

              // A total of 30 over a range of 150 on a 300-pixel plot gives 60 pixels from the
              // baseline.
              float offset = (float)Math.Abs(total) / (float)(d.Maximum() - d.Minimum()) * A_2.Height;
              PlotSeries errorBars = A_1.GetErrorBars();
              // Error bars belong only to the given series and are skipped when their value kind
              // is Horizontal.
              if (errorBars != null && errorBars.ValueKind() != ValueKind4.Horizontal && isOwn)
              {
                  PointF anchor = new PointF((float)pointX, baseline);
                  double plus = 0d;
                  double minus = 0d;
                  switch (errorBars.Kind())
                  {
                      // Custom takes per-point plus and minus amounts from two lists, with 0 where
                      // a list is too short; FixedValue uses the value of Opacity() both ways;
                      // Percentage scales that value by the point's magnitude, so 10 on a value of
                      // 20 gives 2.
                      case LabelPosition2.Custom:
                          plus = errorBars.Labels().Count > pointIndex ? errorBars.ConvertToDouble(errorBars.Labels()[pointIndex]) : 0d;
                          minus = errorBars.MinusValues().Count > pointIndex ? errorBars.ConvertToDouble(errorBars.MinusValues()[pointIndex]) : 0d;
                          break;
                      case LabelPosition2.FixedValue:
                          plus = errorBars.Opacity();
                          minus = plus;
                          break;
                      case LabelPosition2.Percentage:
                          plus = errorBars.Opacity() * Math.Abs(value) / 100d;
                          minus = plus;
                          break;
                  }
                  float plusHeight = (float)plus / (float)(d.Maximum() - d.Minimum()) * A_2.Height;
                  float minusHeight = (float)minus / (float)(d.Maximum() - d.Minimum()) * A_2.Height;
                  // The anchor moves by the same rule as pointY below, so error bars start at the
                  // stacked point.
                  if (d.IsReversed())
                  {
                      if (value < 0d)
                          anchor.Y -= offset;
                      else
                          anchor.Y += offset;
                  }
                  else
                  {
                      if (value < 0d)
                          anchor.Y += offset;
                      else
                          anchor.Y -= offset;
                  }
                  errorBars.AddPoint(anchor, plusHeight, minusHeight);
              }

              float pointY;
              if (d.IsReversed())
                  pointY = value < 0d ? baseline - offset : baseline + offset;
              else
                  pointY = value < 0d ? baseline + offset : baseline - offset;

              PointF location = new PointF((float)pointX, (float)pointY);
              points.Add(location);
              if (!isOwn)
                  continue;
              // Drop lines run vertically from the point to A_3.
              if (hasDropLines)
                  dropLines.DrawLine((float)pointX, (float)pointY, (float)pointX, A_3);
              markerPoints.Add(location);
              result.Add(new object[] { seriesIndex, pointIndex, location, e });
          }

          // The count includes null placeholders for empty points.
          if (isOwn && points.Count > 1)
              DrawSmoothedPath(A_0, A_1, points, A_2);
          rows.Add(points);
      }

      // The second pass walks each category across the collected rows in the order the layout
      // engine returned the series.
      if (!a.RendersPerSeries())
      {
          for (int pointIndex = 0; pointIndex < A_4; pointIndex++)
          {
              bool hasMax = false;
              bool hasMin = false;
              float maxY = 0f;
              float minY = 0f;
              float centerX = 0f;
              bool hasFirst = false;
              bool hasLast = false;
              float firstY = 0f;
              float lastY = 0f;
              for (int row = 0; row < rows.Count; row++)
              {
                  ArrayList rowPoints = (ArrayList)rows[row];
                  if (rowPoints.Count <= pointIndex || rowPoints[pointIndex] == null)
                      continue;
                  PointF pos = (PointF)rowPoints[pointIndex];
                  centerX = pos.X;
                  // The first position sets maxY, the second is sorted into maxY and minY, and
                  // later ones widen the range, so a high-low line needs two series with a point
                  // here. Pixel Y grows downward, so maxY is the lower one on screen.
                  if (!hasMax)
                  {
                      maxY = pos.Y;
                      hasMax = true;
                  }
                  else if (!hasMin)
                  {
                      if (maxY < pos.Y)
                      {
                          minY = maxY;
                          maxY = pos.Y;
                      }
                      else
                      {
                          minY = pos.Y;
                      }
                      hasMin = true;
                  }
                  else
                  {
                      if (maxY < pos.Y)
                          maxY = pos.Y;
                      if (minY > pos.Y)
                          minY = pos.Y;
                  }

                  // Up/down bars use only the first and last rows, and both need a point at this
                  // index; with a single row the last-row branch is never reached.
                  if (row == 0)
                  {
                      firstY = pos.Y;
                      hasFirst = true;
                  }
                  else if (row == rows.Count - 1)
                  {
                      lastY = pos.Y;
                      hasLast = true;
                  }
              }

              if (A_1.HasHighLowLines() && hasMax && hasMin)
                  highLowLines.DrawLine(centerX, maxY, centerX, minY);

              if (A_1.HasUpDownBars() && hasFirst && hasLast)
              {
                  // A 100-pixel slot with gap ratio 1.5 gives a bar 40 pixels wide.
                  int barWidth = (int)(categoryWidth / (1f + gapRatio));
                  RectangleF bounds = default(RectangleF);
                  // When the first row's point is at or above the last row's on screen, the box
                  // uses downBars; otherwise upBars.
                  if (firstY <= lastY)
                  {
                      bounds.Width = (float)barWidth;
                      bounds.Height = lastY - firstY;
                      bounds.X = centerX - bounds.Width / 2f;
                      bounds.Y = firstY;
                      LayoutLabel(A_0, downBars, bounds);
                  }
                  else
                  {
                      bounds.Width = (float)barWidth;
                      bounds.Height = firstY - lastY;
                      bounds.X = centerX - bounds.Width / 2f;
                      bounds.Y = lastY;
                      LayoutLabel(A_0, upBars, bounds);
                  }
              }
          }

          // Markers take the given series' points, null placeholders included, and are drawn only
          // when the chart does not render per series.
          ChartRenderer2.DrawSeriesMarkers(A_0, A_1, markerPoints, A_2);
      }

      return result;
    }
}
