/*
 * Builds the on-screen rectangles of one bar series in a horizontal 100%-stacked layout, clipped
 * to the plot bounds. It picks the primary or secondary axes from the series' axis group and finds
 * the pixel origin of the value axis. Date category axes are handed to
 * CollectVisibleBoxesFromOrigin. Otherwise each point's value is turned into a share of that
 * category's absolute total and placed after the earlier series' shares. Error-bar vertices are
 * also recorded. Each kept box goes into the returned list, and label boxes are passed to
 * DrawConnector per point, which shares one connector list across the whole series.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class LabelLayout2
{
    internal static ArrayList CollectVisibleBoxes(RenderContext context, PrintLayout layout, ChartSeries2 series, Rectangle bounds, int categoryCount)
    {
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

        // Pixel positions below are derived as value / valueSpan * bounds.Width, so the value axis
        // is mapped linearly onto the plot width.
        float valueSpan = (float)(valueAxis.StartOffset() - valueAxis.MoveDistance());
        float origin;
        if (!valueAxis.IsLooping())
        {
            origin = bounds.Right - (float)valueAxis.StartOffset() / valueSpan * bounds.Width;
        }
        else
        {
            origin = bounds.X + (float)valueAxis.StartOffset() / valueSpan * bounds.Width;
        }

        if (categoryAxis.GetAxisKind() == AxisKind.Date)
        {
            return CollectVisibleBoxesFromOrigin(context, layout, series, bounds, origin);
        }

        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        ArrayList boxes = new ArrayList();

        int slotCount;
        // When neither test holds, categories sit on slot edges, so n categories give n-1 slots,
        // and never fewer than one.
        if (categoryAxis.IsCrossBetween() || layout.IsModified())
        {
            slotCount = categoryCount;
        }
        else
        {
            slotCount = categoryCount - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotHeight = (double)bounds.Height / (double)slotCount;
        IList selected = entries.SelectByKindAndTags(axisGroup, new SymbolSet[] { chartType });
        // A series that is not among the selected bar series of its axis group has no stacking
        // position, so it gets no boxes.
        int seriesPosition = entries.IndexOfSelected(series, axisGroup, new SymbolSet[] { chartType });
        if (seriesPosition == -1)
        {
            return new ArrayList();
        }

        int seriesIndex = series.GetIndex();
        PointCollection points = series.GetDataPoints();
        ArrayList connectors = new ArrayList();

        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
        {
            AnimationSequence2 point = points.GetEntry(pointIndex);
            // The slot holds seriesCount bars, less the shared overlaps, plus one gap. For
            // example, slotHeight 60, two series, overlap 0 and gap 100% give 60 / (2 - 0 + 1) =
            // 20, with a 10px half-gap before the first bar.
            float barHeight = (float)slotHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            float shift = seriesPosition * (barHeight - overlapHeight);
            float top = (float)slotHeight * pointIndex + gapHeight / 2f + shift;
            if (!categoryAxis.IsCrossBetween() && !layout.IsModified())
            {
                // Categories are on slot edges here, so the bar moves up half a slot to centre on
                // its tick.
                top -= (float)(slotHeight / 2d);
            }

            if (categoryAxis.IsLooping())
            {
                top = bounds.Y + top;
            }
            else
            {
                // Without IsLooping, rows are counted upward from the bottom edge, and the bar's
                // own height is subtracted so that top is still its upper edge.
                top = bounds.Y + bounds.Height - top - barHeight;
            }

            ArrayList labelBoxes = new ArrayList();
            if (point != null)
            {
                double value = point.Offset();
                double stacked = value;
                double total = 0d;

                // Positive values stack only on the earlier positive values, and negative or zero
                // values only on the earlier non-positive ones. stacked therefore ends at the far
                // edge of this bar's segment.
                if (value >= 0d)
                {
                    for (int other = 0; other < seriesPosition; other++)
                    {
                        AnimationSequence2 otherPoint = ((ChartSeries2)selected[other]).GetDataPoints().GetEntry(pointIndex);
                        if (otherPoint == null)
                        {
                            continue;
                        }
                        double otherValue = otherPoint.Offset();
                        if (otherValue > 0d)
                        {
                            stacked += otherValue;
                        }
                    }
                }
                else
                {
                    for (int other = 0; other < seriesPosition; other++)
                    {
                        AnimationSequence2 otherPoint = ((ChartSeries2)selected[other]).GetDataPoints().GetEntry(pointIndex);
                        if (otherPoint == null)
                        {
                            continue;
                        }
                        double otherValue = otherPoint.Offset();
                        if (otherValue <= 0d)
                        {
                            stacked += otherValue;
                        }
                    }
                }

                // The total is taken over every selected series, not just the earlier ones, so the
                // shares at one category add up to 100.
                for (int other = 0; other < selected.Count; other++)
                {
                    AnimationSequence2 otherPoint = ((ChartSeries2)selected[other]).GetDataPoints().GetEntry(pointIndex);
                    if (otherPoint != null)
                    {
                        total += Math.Abs(otherPoint.Offset());
                    }
                }

                // An all-zero category cannot be scaled. This iteration is skipped, including the
                // DrawConnector call at its end.
                if (total == 0d)
                {
                    continue;
                }

                // The value is first made a percentage of the total, then mapped to pixels. For
                // example, value 30 of total 120 is 25; with a span of 100 and a width of 400 that
                // gives 100px.
                float barWidth = (float)Math.Abs(value) * 100f / (float)total / valueSpan * bounds.Width;
                float stackWidth = (float)Math.Abs(stacked) * 100f / (float)total / valueSpan * bounds.Width;
                bool isEmpty = barWidth == 0f;

                ShapeNode errorBars = series.GetErrorBars();
                PointF anchor = new PointF(origin, top + barHeight / 2f);
                double plus = 0d;
                double minus = 0d;
                float plusWidth = 0f;
                float minusWidth = 0f;
                if (errorBars != null)
                {
                    // Custom takes per-point plus and minus amounts from the primary and secondary
                    // lists. FixedValue uses the scale both ways, and Percentage uses scale% of
                    // |value|. A failed read is logged rather than aborting the series.
                    switch (errorBars.GetStyleMode())
                    {
                        case LabelMode.Custom:
                            {
                                double custom = 0d;
                                try
                                {
                                    custom = errorBars.GetPrimaryItems().Count <= pointIndex
                                        ? 0d
                                        : Convert.ToDouble(errorBars.GetPrimaryItems()[pointIndex]);
                                }
                                catch (Exception ex)
                                {
                                    GraphicsUtils.LogException(ex);
                                }
                                plus = custom;
                                try
                                {
                                    custom = errorBars.GetSecondaryItems().Count > pointIndex
                                        ? Convert.ToDouble(errorBars.GetSecondaryItems()[pointIndex])
                                        : 0d;
                                }
                                catch (Exception ex)
                                {
                                    GraphicsUtils.LogException(ex);
                                }
                                minus = custom;
                                break;
                            }
                        case LabelMode.FixedValue:
                            plus = errorBars.GetScale();
                            minus = plus;
                            break;
                        case LabelMode.Percentage:
                            plus = errorBars.GetScale() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }

                    // Error amounts are rescaled by the same total as the bar so that they match
                    // its percentage width.
                    minus = total != 0d ? minus * 100d / total : 0d;
                    plus = total != 0d ? plus * 100d / total : 0d;
                    plusWidth = (float)plus / valueSpan * bounds.Width;
                    minusWidth = (float)minus / valueSpan * bounds.Width;

                    // The error-bar anchor sits at the stacked end of the bar. Its direction
                    // depends on both the sign of the value and IsLooping.
                    if (valueAxis.IsLooping())
                    {
                        anchor.X += value <= 0d ? stackWidth : -stackWidth;
                    }
                    else
                    {
                        anchor.X += value <= 0d ? -stackWidth : stackWidth;
                    }

                    errorBars.AddVertex(anchor, plusWidth, minusWidth);
                }

                float left;
                // The bar spans from the end of the previous segments out to origin ± stackWidth.
                // Positive bars grow away from the origin on the side chosen by IsLooping, and
                // negative bars grow on the opposite side.
                if (valueAxis.IsLooping())
                {
                    left = value >= 0d ? origin - stackWidth : origin + stackWidth - barWidth;
                }
                else
                {
                    left = value >= 0d ? origin + stackWidth - barWidth : origin - stackWidth;
                }

                RectangleF box = new RectangleF(left, top, barWidth, barHeight);
                if (box.X < bounds.X)
                {
                    box.Width -= bounds.X - box.X;
                    box.X = bounds.X;
                }
                // The right edge is trimmed only when it overshoots by more than one pixel.
                if (box.Right > bounds.Right + 1)
                {
                    box.Width -= box.Right - bounds.Right;
                }

                // Boxes lying wholly above or below the plot area are dropped. Partly visible ones
                // are trimmed to the bounds.
                if (box.Bottom >= bounds.Y && box.Y <= bounds.Bottom)
                {
                    if (box.Y < bounds.Y)
                    {
                        box.Height -= bounds.Y - box.Y;
                        box.Y = bounds.Y;
                    }
                    else if (box.Bottom > bounds.Bottom)
                    {
                        box.Height -= box.Bottom - bounds.Bottom;
                    }

                    // A trimmed bar is kept only if about a third of it is still visible. For
                    // example, barHeight 22 gives a threshold of 7, so a clipped height of 6
                    // passes (6 + 1 >= 7).
                    if (box.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isEmpty)
                        {
                            ApplyInsetBounds(context, point, box, origin, valueAxis);
                        }

                        object[] entry = new object[4];
                        bool isRight;
                        // isRight tells which side of the origin the bar lies on. A zero-value bar
                        // has no extent, so its side follows IsLooping.
                        if (box.X + box.Width / 2f < origin)
                        {
                            isRight = false;
                        }
                        else if (value != 0d)
                        {
                            isRight = true;
                        }
                        else
                        {
                            isRight = !valueAxis.IsLooping();
                        }

                        // Each entry holds the series index, the point index, the clipped
                        // rectangle and the isRight flag, in that order.
                        entry[0] = seriesIndex;
                        entry[1] = pointIndex;
                        entry[2] = box;
                        entry[3] = isRight;
                        // Zero-width bars are left out of the returned boxes. They can still
                        // supply a label box below.
                        if (!isEmpty)
                        {
                            boxes.Add(entry);
                        }

                        if (series.HasLabels())
                        {
                            // labelBoxes holds alternating rectangle and isRight items for
                            // DrawConnector.
                            labelBoxes.Add(box);
                            labelBoxes.Add(isRight);
                        }
                    }
                }
            }

            // connectors is passed by reference so that it builds up across all points of the
            // series.
            DrawConnector(context, series, ref connectors, labelBoxes);
        }

        return boxes;
    }
}
