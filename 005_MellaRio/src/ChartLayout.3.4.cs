/*
 * Computes the rectangles for one series of horizontal stacked bars inside a plot area, and
 * optionally draws error bars and series lines for it. BuildLayoutItems picks the primary or
 * secondary axis pair and converts value-axis units to pixels. It sizes each bar from the group's
 * series count, overlap and gap settings. It stacks the value on the same-signed values of earlier
 * bar series in the group, clips the result to the plot area and paints it. TraceClipEdges is
 * called once per point with a list that it carries across iterations, so series lines join
 * consecutive visible bars.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout
{
    /// <summary>
    /// Returns one object[4] per drawn, non-blank point: color index, point index, clipped
    /// RectangleF, and whether the bar's outer end is on the right. Returns an empty list when the
    /// series is not found among the group's bar series. Returns ArrangeRows's result instead when
    /// the category axis is hidden.
    /// </summary>
    internal static ArrayList BuildLayoutItems(RenderContext2 context, SeriesSource source, ChartSeries series, Rectangle plotArea, int categoryCount)
    {
        AxisKind2 axisGroup = series.GetAxisGroup();
        TokenKind chartKind = TokenKind.Bar;
        ChartSeriesList seriesList = source.GetSeriesList();

        ChartAxis categoryAxis;
        ChartAxis valueAxis;
        int groupSize;
        // None2 selects the primary axes; any other group uses the secondary axes and counts only
        // Secondary bar series.
        if (axisGroup == AxisKind2.None2)
        {
            categoryAxis = source.GetCategoryAxis();
            valueAxis = source.GetValueAxis();
            groupSize = seriesList.CountSeries(AxisKind2.None2, chartKind);
        }
        else
        {
            categoryAxis = source.GetSecondaryCategoryAxis();
            valueAxis = source.GetSecondaryValueAxis();
            groupSize = seriesList.CountSeries(AxisKind2.Secondary, chartKind);
        }

        // Pixel widths below are value / span * plotArea.Width.
        float span = (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum());

        float zeroX;
        // zeroX is the pixel position of value zero. For example, with min -50, max 150 (span 200)
        // and width 400, the non-reversed case gives Right - 300, which is X + 100.
        if (!valueAxis.IsReversed())
        {
            zeroX = plotArea.Right - (float)valueAxis.GetMaximum() / span * plotArea.Width;
        }
        else
        {
            zeroX = plotArea.X + (float)valueAxis.GetMaximum() / span * plotArea.Width;
        }

        if (categoryAxis.GetVisibility() == StorageMode.Hidden)
        {
            return ArrangeRows(context, source, series, plotArea, zeroX);
        }

        // Overlap and gap width are percentages, so 50 becomes 0.5.
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        ArrayList items = new ArrayList();

        int rowCount;
        // Without cross-between, categories sit on tick marks, so n categories span n-1 rows. The
        // count is clamped to 1 so a single category does not divide by zero.
        if (categoryAxis.IsCrossBetween() || source.IsCrossBetween())
        {
            rowCount = categoryCount;
        }
        else
        {
            rowCount = categoryCount - 1;
            if (rowCount == 0)
            {
                rowCount = 1;
            }
        }

        double rowHeight = (double)plotArea.Height / (double)rowCount;
        IList group = seriesList.FindSeries(axisGroup, new TokenKind[] { chartKind });
        // position is this series' slot within its category row and also the cut-off for which
        // earlier series it stacks on.
        int position = seriesList.IndexOfSeries(series, axisGroup, new TokenKind[] { chartKind });
        if (position == -1)
        {
            return items;
        }

        int colorIndex = series.GetIndex();
        ChartPointList points = series.GetPoints();
        ArrayList previousLine = new ArrayList();

        for (int index = 0; index < points.Count; index++)
        {
            ChartElement2 point = points.GetPoint(index);
            // The row holds groupSize bars, each shifted in by the overlap, plus one gap. For
            // example, rowHeight 60, groupSize 3, overlap 0 and gapWidth 1.5 give 60 / 4.5 =
            // 13.33, with a gap of 20 split 10 above and 10 below.
            float barHeight = (float)rowHeight / (groupSize - overlap * (groupSize - 1) + gapWidth);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            float offset = position * (barHeight - overlapHeight);
            float top = (float)rowHeight * index + gapHeight / 2f + offset;

            // Moves the bar up half a row so it is centred on the tick instead of between ticks.
            if (!categoryAxis.IsCrossBetween() && !source.IsCrossBetween())
            {
                top -= (float)(rowHeight / 2d);
            }

            if (categoryAxis.IsReversed())
            {
                top = plotArea.Y + top;
            }
            else
            {
                // With a non-reversed category axis, top is measured up from the bottom edge, so
                // category 0 is drawn lowest.
                top = plotArea.Y + plotArea.Height - top - barHeight;
            }

            ArrayList currentLine = new ArrayList();
            if (point != null)
            {
                double value = point.GetValue();
                double total = value;

                // Positive bars stack only on earlier positive values, and negative bars only on
                // earlier non-positive values, so the two directions build separate stacks from
                // zero.
                if (value >= 0d)
                {
                    for (int other = 0; other < position; other++)
                    {
                        ChartElement2 otherPoint = ((ChartSeries)group[other]).GetPoints().GetPoint(index);
                        if (otherPoint != null)
                        {
                            double otherValue = otherPoint.GetValue();
                            if (otherValue > 0d)
                            {
                                total += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int other = 0; other < position; other++)
                    {
                        ChartElement2 otherPoint = ((ChartSeries)group[other]).GetPoints().GetPoint(index);
                        if (otherPoint != null)
                        {
                            double otherValue = otherPoint.GetValue();
                            if (otherValue <= 0d)
                            {
                                total += otherValue;
                            }
                        }
                    }
                }

                // barWidth is this segment alone; stackWidth reaches from zero to the far end of
                // the stack. For example, an earlier value of 20 and this value of 30, with span
                // 200 and width 400, give 60 and 100.
                float barWidth = (float)Math.Abs(value) / span * plotArea.Width;
                float stackWidth = (float)Math.Abs(total) / span * plotArea.Width;
                bool isEmpty = barWidth == 0f;

                ErrorBars errorBars = series.GetErrorBars();
                if (errorBars != null)
                {
                    // The anchor starts at zero on the bar's vertical centre and is moved below to
                    // the stack's outer end.
                    PointF anchor = new PointF(zeroX, top + barHeight / 2f);
                    double plus = 0d;
                    double minus = 0d;

                    switch (errorBars.GetKind())
                    {
                        case ErrorBarKind.Custom:
                            // Custom values missing for this index count as 0.
                            plus = errorBars.GetPlusValues().Count > index ? errorBars.ToDouble(errorBars.GetPlusValues()[index]) : 0d;
                            minus = errorBars.GetMinusValues().Count > index ? errorBars.ToDouble(errorBars.GetMinusValues()[index]) : 0d;
                            break;
                        case ErrorBarKind.Fixed:
                            plus = errorBars.GetAmount();
                            minus = plus;
                            break;
                        case ErrorBarKind.Percentage:
                            // The percentage is taken from this segment's own value, not from the
                            // stack total.
                            plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }

                    float plusWidth = (float)plus / span * plotArea.Width;
                    float minusWidth = (float)minus / span * plotArea.Width;

                    if (valueAxis.IsReversed())
                    {
                        if (value < 0d)
                        {
                            anchor.X += stackWidth;
                        }
                        else
                        {
                            anchor.X -= stackWidth;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            anchor.X -= stackWidth;
                        }
                        else
                        {
                            anchor.X += stackWidth;
                        }
                    }

                    errorBars.Place(anchor, plusWidth, minusWidth);
                }

                float left;
                if (valueAxis.IsReversed())
                {
                    // The bar ends at the stack's outer end. In the non-reversed example above,
                    // left is zeroX + 100 - 60 = zeroX + 40.
                    left = value >= 0d ? zeroX - stackWidth : zeroX + stackWidth - barWidth;
                }
                else
                {
                    left = value >= 0d ? zeroX + stackWidth - barWidth : zeroX - stackWidth;
                }

                RectangleF bounds = new RectangleF(left, top, barWidth, barHeight);
                if (bounds.X < plotArea.X)
                {
                    bounds.Width -= plotArea.X - bounds.X;
                    bounds.X = plotArea.X;
                }
                // One pixel of overshoot on the right is tolerated; anything beyond that is
                // trimmed back to Right.
                if (bounds.Right > plotArea.Right + 1)
                {
                    bounds.Width -= bounds.Right - plotArea.Right;
                }

                // Bars lying wholly above or below the plot area are skipped. Otherwise only one
                // vertical edge is trimmed.
                if (bounds.Bottom >= plotArea.Y && bounds.Y <= plotArea.Bottom)
                {
                    if (bounds.Y < plotArea.Y)
                    {
                        bounds.Height -= plotArea.Y - bounds.Y;
                        bounds.Y = plotArea.Y;
                    }
                    else if (bounds.Bottom > plotArea.Bottom)
                    {
                        bounds.Height -= bounds.Bottom - plotArea.Bottom;
                    }

                    // A bar clipped to less than about a third of its height is dropped entirely:
                    // it is not painted, recorded or joined by series lines.
                    if (bounds.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        // Zero-width bars are not painted but still produce an item and a
                        // series-line end.
                        if (!isEmpty)
                        {
                            PaintItem(context, point, bounds, source.GetColorScheme(series.GetOverlap()).GetColor(colorIndex), zeroX, valueAxis);
                        }

                        bool endsRight;
                        // The outer end is on the side of zeroX where the bar's centre lies. A
                        // zero value falls back to the axis direction.
                        if (bounds.X + bounds.Width / 2f < zeroX)
                        {
                            endsRight = false;
                        }
                        else if (value != 0d)
                        {
                            endsRight = true;
                        }
                        else
                        {
                            endsRight = !valueAxis.IsReversed();
                        }

                        object[] item = new object[4];
                        item[0] = colorIndex;
                        item[1] = index;
                        item[2] = bounds;
                        item[3] = endsRight;
                        if (!point.IsBlank())
                        {
                            items.Add(item);
                        }

                        if (series.HasSeriesLines())
                        {
                            currentLine.Add(bounds);
                            currentLine.Add(endsRight);
                        }
                    }
                }
            }

            // This runs for every point. An empty currentLine (null or dropped point) leaves
            // previousLine unchanged, so the next drawn bar is joined to the last one drawn.
            TraceClipEdges(context, series, ref previousLine, currentLine);
        }

        return items;
    }

    /// <summary>
    /// Draws a series line between the outer corners of two consecutive bars. current must hold
    /// [RectangleF, bool], as built by BuildLayoutItems. previous is replaced by current only when
    /// current is non-empty.
    /// </summary>
    private static void TraceClipEdges(RenderContext2 context, ChartSeries series, ref ArrayList previous, ArrayList current)
    {
        if (previous.Count > 0 && current.Count > 0 && series.HasSeriesLines())
        {
            RectangleF previousBounds = (RectangleF)previous[0];
            bool previousEndsRight = (bool)previous[1];
            RectangleF currentBounds = (RectangleF)current[0];
            bool currentEndsRight = (bool)current[1];

            PointF start;
            PointF end;
            // When the previous bar is higher on screen, the line runs from its bottom corner to
            // the current bar's top corner; otherwise it runs from top to bottom. In both cases it
            // uses each bar's outer end side.
            if (previousBounds.Y < currentBounds.Y)
            {
                start = previousEndsRight
                    ? new PointF(previousBounds.Right, previousBounds.Bottom)
                    : new PointF(previousBounds.Left, previousBounds.Bottom);
                end = currentEndsRight
                    ? new PointF(currentBounds.Right, currentBounds.Top)
                    : new PointF(currentBounds.Left, currentBounds.Top);
            }
            else
            {
                start = previousEndsRight
                    ? new PointF(previousBounds.Right, previousBounds.Top)
                    : new PointF(previousBounds.Left, previousBounds.Top);
                end = currentEndsRight
                    ? new PointF(currentBounds.Right, currentBounds.Bottom)
                    : new PointF(currentBounds.Left, currentBounds.Bottom);
            }

            LineDrawer.DrawLine(context, start, end, series.GetSeriesLineFormat());
        }

        if (current.Count > 0)
        {
            previous = current;
        }
    }
}
