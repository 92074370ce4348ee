/*
 * Computes the screen rectangle of each point in one column series drawn as a 100%-stacked column,
 * where a bar's height is its share of the absolute total of every stacked series in that
 * category. The method picks axes and a series count from the series' primary or secondary kind,
 * then finds the value-axis baseline and the width of each category slot. For each category it
 * places the bar by period offset and series index and stacks it on earlier series' values of the
 * same sign. It also records error-bar vertices, clips the bar to the plot area and passes visible
 * bars to FitShapeBounds and ClipSegment.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct RadialLayout
{
    /// <summary>
    /// Returns an ArrayList of object[5] entries {row index, category index, RectangleF bounds,
    /// category axis, isAbove flag}, one per bar that stays wide enough after clipping. Returns
    /// early with whatever has been collected if the series is not found among the selected column
    /// series.
    /// </summary>
    private static System.Collections.ArrayList LayoutColumns(RenderContext renderContext, ChartSeries2 chartSeries, System.Drawing.Rectangle plotArea)
    {
        PrintLayout layout = chartSeries.oei();
        ArrowType2 axisKind = chartSeries.oey();
        SymbolSet symbolTag = SymbolSet.Column;
        EntryCollection2 entries = layout.GetPageList();
        // Overlap and gap width arrive as percentages and become fractions, e.g. 100 becomes 1.0
        // and 150 becomes 1.5.
        float overlap = chartSeries.__n4ec9599fc203d176a301536c() / 100F;
        float gapWidth = chartSeries.__n4523540f1504cd17100c4835() / 100F;
        AnimationEffect6 categoryAxis;
        AnimationEffect6 valueAxis;
        int seriesCount;
        System.Collections.ArrayList categories;
        // The primary kind uses the first and third views as category and value axes; any other
        // kind uses the second and fourth. The series count covers only column-tagged series on
        // the same kind.
        if (axisKind == ArrowType2.Primary)
        {
            categoryAxis = layout.GetPageOneView();
            valueAxis = layout.GetPageThreeView();
            seriesCount = entries.CountOfKindAndTag(ArrowType2.Primary, symbolTag);
            categories = LabelFormatter.pyb(layout.GetPageList().PrimaryItems(), layout.IsModifiedFlag());
        }
        else
        {
            categoryAxis = layout.GetPageTwoView();
            valueAxis = layout.GetPageFourView();
            seriesCount = entries.CountOfKindAndTag(ArrowType2.Secondary, symbolTag);
            categories = LabelFormatter.pyb(layout.GetPageList().SecondaryItems(), layout.IsModifiedFlag());
        }

        float baseline;
        // StartOffset acts as the axis maximum and MoveDistance as its minimum, so the baseline
        // sits at max/(max-min) of the height. For max 100, min -100 and height 200 it lies 100 px
        // from the bottom edge (IsLooping) or from the top edge (otherwise).
        if (valueAxis.IsLooping())
        {
            baseline = plotArea.Bottom - (float)valueAxis.StartOffset() / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * plotArea.Height;
        }
        else
        {
            baseline = plotArea.Y + (float)valueAxis.StartOffset() / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * plotArea.Height;
        }

        System.Collections.ArrayList result = new System.Collections.ArrayList();
        int categoryCount = categories.Count;
        CropMode periodMode = categoryAxis.Easing();
        int axisMin = (int)categoryAxis.MoveDistance();
        int axisMax = (int)categoryAxis.StartOffset();
        int periodCount;
        // The +1 counts both end periods when the flag or IsModified is set. In the other mode the
        // raw difference is kept but forced to at least 1, so the later division never divides by
        // zero.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || layout.IsModified())
        {
            periodCount = AutoFitLayout.DiffInPeriodUnits(periodMode, axisMax, axisMin, layout.IsModifiedFlag()) + 1;
        }
        else
        {
            periodCount = AutoFitLayout.DiffInPeriodUnits(periodMode, axisMax, axisMin, layout.IsModifiedFlag());
            if (periodCount == 0)
            {
                periodCount = 1;
            }
        }

        // Width of one category slot; a 400 px plot with 4 periods gives 100 px.
        double categoryWidth = (double)plotArea.Width / (double)periodCount;
        System.Collections.ArrayList segments = new System.Collections.ArrayList();
        for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
        {
            AnimationSequence2 point = chartSeries.oeq().fie(categoryIndex);
            // Bar width leaves room for every series, less their overlaps, plus one gap. With a
            // 100 px slot, overlap 1.0 and gap 1.5, the result is 100/(n-(n-1)+1.5) = 40 px, so
            // the gap is 60 px and each series shifts by 0 px.
            float barWidth = (float)(categoryWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
            float overlapWidth = barWidth * overlap;
            float gapSize = barWidth * gapWidth;
            // Category labels must parse as integers; they are snapped to the start of their
            // period before measuring the offset from the axis minimum.
            int categoryValue = int.Parse(categories[categoryIndex].ToString());
            categoryValue = AutoFitLayout.NormalizeToPeriodStart(periodMode, categoryValue, layout.IsModifiedFlag());
            int periodOffset = AutoFitLayout.DiffInPeriodUnits(periodMode, categoryValue, axisMin, layout.IsModifiedFlag());
            float categoryOffset = (float)(categoryWidth * periodOffset);
            // Outside between-period mode the slot is centred on its tick, so it moves back by
            // half a slot.
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !layout.IsModified())
            {
                categoryOffset -= (float)(categoryWidth / 2d);
            }

            float barLeft;
            // With IsLooping the category axis runs right to left, so the bar is measured from the
            // right edge and later series move left.
            if (categoryAxis.IsLooping())
            {
                barLeft = plotArea.X + plotArea.Width - categoryOffset - gapSize / 2F - barWidth - 1F;
            }
            else
            {
                barLeft = plotArea.X + categoryOffset + gapSize / 2F + 1F;
            }

            System.Collections.IList stackSeries = entries.SelectByKindAndTags(axisKind, new SymbolSet[] { symbolTag });
            int seriesIndex = entries.IndexOfSelected(chartSeries, axisKind, new SymbolSet[] { symbolTag });
            // A series missing from the selection ends the whole method, not just this category.
            if (seriesIndex == -1)
            {
                return result;
            }

            int rowIndex = chartSeries.ofb();
            if (categoryAxis.IsLooping())
            {
                barLeft -= seriesIndex * (barWidth - overlapWidth);
            }
            else
            {
                barLeft += seriesIndex * (barWidth - overlapWidth);
            }

            System.Collections.ArrayList clipRects = new System.Collections.ArrayList();
            if (point != null)
            {
                double value = point.Offset();
                double stackedValue = value;
                double total = 0d;
                // A positive value stacks only on earlier series' positive values, and a zero or
                // negative value only on their non-positive values. Both stacks therefore grow
                // away from the baseline. stackedValue ends as the far end of this bar.
                if (value >= 0d)
                {
                    for (int index = 0; index < seriesIndex; index++)
                    {
                        AnimationSequence2 other = ((ChartSeries2)stackSeries[index]).oeq().fie(categoryIndex);
                        if (other != null)
                        {
                            double otherValue = other.Offset();
                            if (otherValue > 0d)
                            {
                                stackedValue += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int index = 0; index < seriesIndex; index++)
                    {
                        AnimationSequence2 other = ((ChartSeries2)stackSeries[index]).oeq().fie(categoryIndex);
                        if (other != null)
                        {
                            double otherValue = other.Offset();
                            if (otherValue <= 0d)
                            {
                                stackedValue += otherValue;
                            }
                        }
                    }
                }

                // The total uses absolute values of every stacked series, including later ones, so
                // shares in a category sum to 100 percent.
                for (int index = 0; index < stackSeries.Count; index++)
                {
                    AnimationSequence2 other = ((ChartSeries2)stackSeries[index]).oeq().fie(categoryIndex);
                    if (other != null)
                    {
                        double otherValue = other.Offset();
                        total += Math.Abs(otherValue);
                    }
                }

                // An all-zero category is skipped entirely, including the ClipSegment call at the
                // end of the loop body.
                if (total == 0d)
                {
                    continue;
                }

                // Height is the percentage share scaled over the value-axis range. Values 30 and
                // 70 with an axis from 0 to 100 and a 200 px height give the second bar 140 px,
                // and its stacked end (barTop) sits 200 px from the baseline.
                float barHeight = (float)Math.Abs(value) * 100F / (float)total / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * plotArea.Height;
                float barTop = (float)Math.Abs(stackedValue) * 100F / (float)total / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * plotArea.Height;
                bool isEmpty = false;
                if (barHeight == 0F)
                {
                    isEmpty = true;
                }

                ShapeNode errorBars = chartSeries.oek();
                System.Drawing.PointF anchor = new System.Drawing.PointF(barLeft + barWidth / 2F, baseline);
                double plusValue = 0d;
                double minusValue = 0d;
                float plusHeight = 0F;
                float minusHeight = 0F;
                if (errorBars != null)
                {
                    // Custom reads the plus and minus amounts at this category from two lists,
                    // using 0 past their ends. A failed conversion is logged and leaves itemValue
                    // as it was. Fixed uses the scale directly; Percentage takes that scale in
                    // percent of |value|.
                    switch (errorBars.GetStyleMode())
                    {
                        case LabelMode.Custom:
                            double itemValue = 0d;
                            try
                            {
                                itemValue = errorBars.GetPrimaryItems().Count <= categoryIndex
                                    ? 0d
                                    : Convert.ToDouble(errorBars.GetPrimaryItems()[categoryIndex]);
                            }
                            catch (Exception exception)
                            {
                                GraphicsUtils.LogException(exception);
                            }

                            plusValue = itemValue;
                            try
                            {
                                itemValue = errorBars.__nef2d127de37b942baad06145().Count <= categoryIndex
                                    ? 0d
                                    : Convert.ToDouble(errorBars.__nef2d127de37b942baad06145()[categoryIndex]);
                            }
                            catch (Exception exception)
                            {
                                GraphicsUtils.LogException(exception);
                            }

                            minusValue = itemValue;
                            break;
                        case LabelMode.Fixed:
                            plusValue = errorBars.GetScale();
                            minusValue = plusValue;
                            break;
                        case LabelMode.Percentage:
                            plusValue = errorBars.GetScale() * Math.Abs(value) / 100d;
                            minusValue = plusValue;
                            break;
                    }

                    // Error amounts are turned into percent of the category total and then into
                    // pixels with the same scale as the bars.
                    minusValue = total != 0d ? minusValue * 100d / total : 0d;
                    plusValue = total != 0d ? plusValue * 100d / total : 0d;
                    plusHeight = (float)plusValue / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * plotArea.Height;
                    minusHeight = (float)minusValue / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * plotArea.Height;
                    // The error-bar anchor moves from the baseline to the bar's stacked end,
                    // toward the direction the bar grows on this axis orientation.
                    if (valueAxis.IsLooping())
                    {
                        if (value < 0d)
                        {
                            anchor.Y -= barTop;
                        }
                        else
                        {
                            anchor.Y += barTop;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            anchor.Y += barTop;
                        }
                        else
                        {
                            anchor.Y -= barTop;
                        }
                    }

                    errorBars.AddVertex(anchor, plusHeight, minusHeight);
                }

                // barTop turns from a distance into an absolute Y. Without IsLooping, a positive
                // bar spans from baseline-barTop down to the baseline side; a negative bar ends
                // barTop below the baseline and starts barHeight above that.
                if (valueAxis.IsLooping())
                {
                    if (value < 0d)
                    {
                        barTop = baseline - barTop;
                    }
                    else
                    {
                        barTop = baseline + barTop - barHeight;
                    }
                }
                else
                {
                    if (value < 0d)
                    {
                        barTop = baseline + barTop - barHeight;
                    }
                    else
                    {
                        barTop = baseline - barTop;
                    }
                }

                // When the point's effects flag is set the bar loses one pixel; the rectangle
                // below then adds one pixel of height back.
                if (point.Effects().wnh())
                {
                    barHeight--;
                }

                System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(barLeft, barTop, barWidth, barHeight + 1F);
                // The top is clipped to the plot area. The bottom is only trimmed once it
                // overshoots by more than a pixel, and then it is trimmed to the exact bottom
                // edge.
                if (bounds.Y < plotArea.Y)
                {
                    bounds.Height -= plotArea.Y - bounds.Y;
                    bounds.Y = (float)plotArea.Y;
                }

                if (bounds.Bottom > plotArea.Bottom + 1)
                {
                    bounds.Height -= bounds.Bottom - plotArea.Bottom;
                }

                // Bars lying wholly left or right of the plot area are dropped; partly visible
                // ones are trimmed on the side that overflows.
                if (bounds.Right >= plotArea.X && bounds.Left <= plotArea.Right)
                {
                    if (bounds.X < plotArea.X)
                    {
                        bounds.Width -= plotArea.X - bounds.X;
                        bounds.X = (float)plotArea.X;
                    }
                    else if (bounds.Right > plotArea.Right)
                    {
                        bounds.Width -= bounds.Right - plotArea.Right;
                    }

                    // A bar is kept only if at least about a third of its width is visible, e.g.
                    // with a 40 px bar, clipped width plus 1 must reach 13.
                    if (bounds.Width + 1F >= (barWidth - 1F) / 3F)
                    {
                        if (!isEmpty)
                        {
                            FitShapeBounds(renderContext, point, bounds, baseline, valueAxis, plotArea);
                        }

                        object[] entry = new object[5];
                        bool isAbove;
                        // A bar whose centre is above the baseline counts as above. A zero-valued
                        // bar falls back to the axis orientation.
                        if (bounds.Y + bounds.Height / 2F < baseline)
                        {
                            isAbove = true;
                        }
                        else if (value != 0d)
                        {
                            isAbove = false;
                        }
                        else
                        {
                            isAbove = !valueAxis.IsLooping();
                        }

                        entry[0] = rowIndex;
                        entry[1] = categoryIndex;
                        entry[2] = bounds;
                        entry[3] = categoryAxis;
                        entry[4] = isAbove;
                        // Points with this flag set still feed clipRects but are left out of the
                        // returned list.
                        if (!point.__n5feceb66ffc86f38d952786c())
                        {
                            result.Add(entry);
                        }

                        // clipRects holds alternating bounds and isAbove pairs, which ClipSegment
                        // receives for this category.
                        if (chartSeries.__neb1e33e8a81b697b75855af6())
                        {
                            clipRects.Add(bounds);
                            clipRects.Add(isAbove);
                        }
                    }
                }
            }

            // Called for every category that reaches this point, even when clipRects is empty
            // because the point is null. segments is shared across categories by reference.
            ClipSegment(renderContext, chartSeries, ref segments, clipRects);
        }

        return result;
    }
}
