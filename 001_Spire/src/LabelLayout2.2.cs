/*
 * Turns one bar series into pixel rectangles for a chart whose bars run horizontally: category
 * slots divide the plot height and values span the plot width. BuildSeriesLayout picks the axis
 * pair for the series' axis group and finds where value zero falls. For each point it places a bar
 * shifted along the value axis by the same-sign values of earlier same-type series, and across its
 * slot by the series' position. It records error bar vertices, clips each bar to the plot area and
 * collects the visible ones. A list carried between iterations lets DrawConnector join each drawn
 * bar to the last one drawn before it.
 */
using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// Computes the placement of bars and their labels on a bar chart.
/// </summary>
internal partial class LabelLayout2
{
    /// <summary>
    /// Builds the bar rectangles of a series.
    /// </summary>
    /// <param name="context">The render context.</param>
    /// <param name="layout">The chart layout.</param>
    /// <param name="series">The series.</param>
    /// <param name="plotArea">The plot area.</param>
    /// <param name="categoryCount">The number of categories.</param>
    /// <returns>One entry per visible bar: series index, point index, bounds and side.</returns>
    internal static ArrayList BuildSeriesLayout(RenderContext context, PrintLayout layout, ChartSeries2 series, Rectangle plotArea, int categoryCount)
    {
        // The axis group decides which pair of axes is used and which series are counted; only Bar
        // series on that group are counted.
        ArrowType2 axisGroup = series.GetAxisGroup();
        SymbolSet chartType = SymbolSet.Bar;
        EntryCollection2 entries = layout.GetPageList();

        AnimationEffect6 categoryAxis;
        AnimationEffect6 valueAxis;
        int seriesCount;
        if (axisGroup == ArrowType2.Primary)
        {
            categoryAxis = layout.GetPageOneView();
            valueAxis = layout.GetPageThreeView();
            seriesCount = entries.CountOfKindAndTag(ArrowType2.Primary, chartType);
        }
        else
        {
            categoryAxis = layout.GetPageTwoView();
            valueAxis = layout.GetPageFourView();
            seriesCount = entries.CountOfKindAndTag(ArrowType2.Secondary, chartType);
        }

        // Value zero sits at the fraction StartOffset / (StartOffset - MoveDistance) of the width,
        // measured from the left edge when the value axis loops and from the right edge otherwise.
        // Example: StartOffset -20, MoveDistance 80, X 100 and width 500 give 0.2 * 500 + 100 =
        // 200 when looping.
        float zeroPosition = 0f;
        if (valueAxis.IsLooping())
            zeroPosition = plotArea.X + (float)valueAxis.StartOffset() / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * plotArea.Width;
        else
            zeroPosition = plotArea.Right - (float)valueAxis.StartOffset() / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * plotArea.Width;

        // Date category axes are laid out by ComputeBarLayout with the same zero position, and
        // nothing below runs.
        if (categoryAxis.GetAxisKind() == AxisKind.Date)
            return ComputeBarLayout(context, layout, series, plotArea, zeroPosition);

        // Percent settings become fractions, so an overlap of 100 gives 1 and a gap width of 150
        // gives 1.5.
        float overlap = series.Overlap() / 100f;
        float gapWidth = series.GapWidth() / 100f;
        ArrayList result = new ArrayList();

        // With cross-between or a modified layout, bars sit between ticks and each category gets a
        // slot. Otherwise bars center on ticks, so n categories span n - 1 slots, and a single
        // category still takes one whole slot.
        int slotCount;
        if (categoryAxis.IsCrossBetween() || layout.IsModified())
        {
            slotCount = categoryCount;
        }
        else
        {
            slotCount = categoryCount - 1;
            if (slotCount == 0)
                slotCount = 1;
        }

        // Example: a plot height of 400 and four slots give a category height of 100 pixels.
        double categoryHeight = (double)plotArea.Height / (double)slotCount;
        IList sameTypeSeries = entries.SelectByKindAndTags(axisGroup, new SymbolSet[] { chartType });
        // The series' position among same-type series sets its offset within the slot and which
        // earlier series it stacks on; a series that is not found yields an empty layout.
        int seriesPosition = entries.IndexOfSelected(series, axisGroup, new SymbolSet[] { chartType });
        if (seriesPosition == -1)
            return new ArrayList();

        int seriesIndex = series.GetIndex();
        PointCollection points = series.GetPoints();
        // Holds the bounds and side of the last bar that gave a connector entry; it survives
        // points that add none, so series lines skip over missing or clipped points.
        ArrayList previousConnector = new ArrayList();

        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
        {
            AnimationSequence2 point = points.GetEntry(pointIndex);
            // A slot holds seriesCount bars, less the overlapped parts, plus one gap. Example:
            // category height 100, two series, overlap 0 and gap 1.5 give 100 / 3.5 ≈ 28.57, and a
            // gap of ≈ 42.86 split half before and half after. The second series is offset by ≈
            // 28.57, so its top is at 50 within the first slot.
            float barHeight = (float)categoryHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            float seriesOffset = seriesPosition * (barHeight - overlapHeight);
            float top = (float)categoryHeight * pointIndex + gapHeight / 2f + seriesOffset;
            // When bars center on ticks, half a category is taken off so the first group is
            // centered on the plot edge.
            if (!categoryAxis.IsCrossBetween() && !layout.IsModified())
                top -= (float)(categoryHeight / 2d);

            // A looping category axis counts from the top of the plot area; otherwise the offset
            // is mirrored from the bottom, so the first point is drawn lowest.
            if (categoryAxis.IsLooping())
                top = plotArea.Y + top;
            else
                top = plotArea.Y + plotArea.Height - top - barHeight;

            ArrayList connector = new ArrayList();
            // A null point adds no bar and no connector entry, but DrawConnector is still called
            // for it.
            if (point != null)
            {
                double value = point.Offset();
                // stackedValue adds the same-sign values of earlier series at this point, so the
                // bar starts where their stack ends. Positive bars stack on positive values, and
                // negative or zero bars on values at or below zero.
                double stackedValue = value;
                if (value >= 0d)
                {
                    for (int k = 0; k < seriesPosition; k++)
                    {
                        AnimationSequence2 other = ((ChartSeries2)sameTypeSeries[k]).GetPoints().GetEntry(pointIndex);
                        if (other != null)
                        {
                            double otherValue = other.Offset();
                            if (otherValue > 0d)
                                stackedValue += otherValue;
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < seriesPosition; k++)
                    {
                        AnimationSequence2 other = ((ChartSeries2)sameTypeSeries[k]).GetPoints().GetEntry(pointIndex);
                        if (other != null)
                        {
                            double otherValue = other.Offset();
                            if (otherValue <= 0d)
                                stackedValue += otherValue;
                        }
                    }
                }

                // Pixel lengths are value / range * width. Example: range 100, width 500, an
                // earlier value of 30 and this value of 20 give barWidth 100 and a stacked length
                // of 250, so the bar covers 150 to 250 pixels from zero.
                float range = (float)(valueAxis.StartOffset() - valueAxis.MoveDistance());
                float barWidth = (float)Math.Abs(value) / range * plotArea.Width;
                float barLeft = (float)Math.Abs(stackedValue) / range * plotArea.Width;
                // A zero-width bar is left out of the result and skips ApplyInsetBounds.
                bool isEmpty = false;
                if (barWidth == 0f)
                    isEmpty = true;

                ShapeNode errorBars = series.GetErrorBars();
                // Error bars are anchored at the bar's vertical center. The anchor starts at zero
                // and is moved below to the outer end of the stack.
                PointF errorPoint = new PointF(zeroPosition, top + barHeight / 2f);
                double plusValue = 0d;
                double minusValue = 0d;
                float plusLength = 0f;
                float minusLength = 0f;
                if (errorBars != null)
                {
                    // Any style other than the three below leaves both amounts at zero, but the
                    // vertex is still added.
                    switch (errorBars.GetStyleMode())
                    {
                        case LabelMode.Custom:
                            {
                                double itemValue = 0d;
                                // Custom amounts come from the primary and secondary item lists at
                                // this point's index. An index past the end gives 0, and a
                                // conversion failure is logged rather than thrown.
                                try
                                {
                                    if (errorBars.GetPrimaryItems().Count <= pointIndex)
                                        itemValue = 0d;
                                    else
                                        itemValue = Convert.ToDouble(errorBars.GetPrimaryItems()[pointIndex]);
                                }
                                catch (Exception ex)
                                {
                                    GraphicsUtils.LogException(ex);
                                }
                                plusValue = itemValue;
                                try
                                {
                                    if (errorBars.GetSecondaryItems().Count <= pointIndex)
                                        itemValue = 0d;
                                    else
                                        itemValue = Convert.ToDouble(errorBars.GetSecondaryItems()[pointIndex]);
                                }
                                catch (Exception ex)
                                {
                                    GraphicsUtils.LogException(ex);
                                }
                                minusValue = itemValue;
                                break;
                            }
                        case LabelMode.FixedValue:
                            plusValue = errorBars.GetScale();
                            minusValue = plusValue;
                            break;
                        // The percentage is taken of this point's own magnitude: a scale of 10 on
                        // a value of -40 gives 4 in each direction.
                        case LabelMode.Percentage:
                            plusValue = errorBars.GetScale() * Math.Abs(value) / 100d;
                            minusValue = plusValue;
                            break;
                    }

                    plusLength = (float)plusValue / range * plotArea.Width;
                    minusLength = (float)minusValue / range * plotArea.Width;
                    // The anchor moves by the full stacked length in the direction this value's
                    // bar grows, which flips with the value axis orientation.
                    if (valueAxis.IsLooping())
                    {
                        if (value < 0d)
                            errorPoint.X += barLeft;
                        else
                            errorPoint.X -= barLeft;
                    }
                    else
                    {
                        if (value < 0d)
                            errorPoint.X -= barLeft;
                        else
                            errorPoint.X += barLeft;
                    }

                    errorBars.AddVertex(errorPoint, plusLength, minusLength);
                }

                // barLeft changes from a stacked length into an X coordinate. On a looping value
                // axis positive bars extend left of zero and negative ones right, and the reverse
                // otherwise. Each bar spans from the end of the earlier stack to the end of the
                // new total.
                if (valueAxis.IsLooping())
                {
                    if (value >= 0d)
                        barLeft = zeroPosition - barLeft;
                    else
                        barLeft = zeroPosition + barLeft - barWidth;
                }
                else
                {
                    if (value >= 0d)
                        barLeft = zeroPosition + barLeft - barWidth;
                    else
                        barLeft = zeroPosition - barLeft;
                }

                RectangleF barBounds = new RectangleF(barLeft, top, barWidth, barHeight);
                // Horizontal clipping keeps the bar inside the plot. The right edge may overflow
                // by one pixel before it is trimmed to plotArea.Right.
                if (barBounds.X < plotArea.X)
                {
                    barBounds.Width -= plotArea.X - barBounds.X;
                    barBounds.X = plotArea.X;
                }
                if (barBounds.Right > plotArea.Right + 1)
                    barBounds.Width -= barBounds.Right - plotArea.Right;

                // Bars wholly above or below the plot area are dropped. A bar that overlaps it is
                // clipped at the top or, failing that, at the bottom.
                if (barBounds.Bottom >= plotArea.Y && barBounds.Y <= plotArea.Bottom)
                {
                    if (barBounds.Y < plotArea.Y)
                    {
                        barBounds.Height -= plotArea.Y - barBounds.Y;
                        barBounds.Y = plotArea.Y;
                    }
                    else if (barBounds.Bottom > plotArea.Bottom)
                    {
                        barBounds.Height -= barBounds.Bottom - plotArea.Bottom;
                    }

                    // A clipped bar is kept only while about a third of its height remains
                    // visible. Example: with barHeight 28.57, the clipped height must be at least
                    // 27.57 / 3 - 1 ≈ 8.19.
                    if (barBounds.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isEmpty)
                            ApplyInsetBounds(context, point, barBounds, zeroPosition, valueAxis);

                        object[] item = new object[4];
                        bool alignRight;
                        // The side flag is false when the bar's center lies left of zero, true for
                        // any other nonzero value, and it follows the value axis orientation for a
                        // zero value.
                        if (barBounds.X + barBounds.Width / 2f < zeroPosition)
                            alignRight = false;
                        else if (value != 0d)
                            alignRight = true;
                        else
                            alignRight = !valueAxis.IsLooping();

                        // Each entry is an object array of series index, point index, RectangleF
                        // bounds and side flag, read by position.
                        item[0] = seriesIndex;
                        item[1] = pointIndex;
                        item[2] = barBounds;
                        item[3] = alignRight;
                        if (!isEmpty)
                            result.Add(item);

                        // Bounds and side are recorded even for zero-width bars, so series lines
                        // still pass through them.
                        if (series.HasSeriesLines())
                        {
                            connector.Add(barBounds);
                            connector.Add(alignRight);
                        }
                    }
                }
            }

            // This runs for every point, even null or dropped ones; their empty connector leaves
            // the previous bar in place.
            DrawConnector(context, series, ref previousConnector, connector);
        }

        return result;
    }

    /// <summary>
    /// Draws the series line between the previous bar and the current one.
    /// </summary>
    /// <param name="context">The render context.</param>
    /// <param name="series">The series.</param>
    /// <param name="previous">The bounds and side of the previous bar.</param>
    /// <param name="current">The bounds and side of the current bar.</param>
    private static void DrawConnector(RenderContext context, ChartSeries2 series, ref ArrayList previous, ArrayList current)
    {
        // A line needs a bar at both ends and series lines turned on. The first drawn bar only
        // becomes the previous one.
        if (previous.Count > 0 && current.Count > 0 && series.HasSeriesLines())
        {
            RectangleF previousBounds = (RectangleF)previous[0];
            bool previousRight = (bool)previous[1];
            RectangleF currentBounds = (RectangleF)current[0];
            bool currentRight = (bool)current[1];

            PointF start;
            PointF end;
            // When the previous bar lies above the current one (smaller Y), the line runs from its
            // bottom corner to the current bar's top corner; otherwise it runs from its top to the
            // current bar's bottom. Each bar's side flag picks its right or left corner.
            if (previousBounds.Y < currentBounds.Y)
            {
                if (previousRight)
                    start = new PointF(previousBounds.Right, previousBounds.Bottom);
                else
                    start = new PointF(previousBounds.Left, previousBounds.Bottom);

                if (currentRight)
                    end = new PointF(currentBounds.Right, currentBounds.Top);
                else
                    end = new PointF(currentBounds.Left, currentBounds.Top);
            }
            else
            {
                if (previousRight)
                    start = new PointF(previousBounds.Right, previousBounds.Top);
                else
                    start = new PointF(previousBounds.Left, previousBounds.Top);

                if (currentRight)
                    end = new PointF(currentBounds.Right, currentBounds.Bottom);
                else
                    end = new PointF(currentBounds.Left, currentBounds.Bottom);
            }

            series.GetSeriesLines().AddLine(start, end);
        }

        // previous is passed by reference, so the caller's list now holds this bar. An empty
        // current keeps the older bar as the start of the next line.
        if (current.Count > 0)
            previous = current;
    }
}
