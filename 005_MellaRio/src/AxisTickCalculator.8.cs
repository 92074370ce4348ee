/*
 * Widens axis ranges so error bars fit, chooses a label alignment and rotation for each chart
 * axis, and fills the legend with one entry per series. ComputeSeriesLayout edits the axis's own
 * TickValues list in place, putting higher ticks at the front and lower ticks at the end, and
 * moves the axis maximum and minimum to match. PropagateFlagsToChildren runs SetItemMode over the
 * primary and secondary category and value axes, and ApplyModeToChildren runs NormalizeItemMode
 * over the same four. NormalizeItemMode reads the alignment that SetItemMode writes, so its
 * rotation reflects SetItemMode's choice only once SetItemMode has run for that axis.
 */
using System;
using System.Collections;

internal partial class AxisTickCalculator
{
    /// <summary>
    /// Grows the axis's maximum and minimum, and its tick list, until every included error bar end
    /// of every series fits. The checks run per point, so a later point is tested against the range
    /// that earlier points already widened.
    /// </summary>
    private static void ComputeSeriesLayout(ChartSeries2 axis, SeriesCollection seriesCollection)
    {
        // This is the axis's own list, not a copy, so each insert and add below changes the axis's
        // ticks.
        ArrayList ticks = axis.TickValues;
        bool isVertical = false;
        // Left or Right placement makes the axis vertical. A vertical axis reads Y error bars and
        // point values and applies stacking. Any other placement reads X error bars and X values,
        // with no stacking.
        if (axis.GetPlacement() == AnchorMode2.Left || axis.GetPlacement() == AnchorMode2.Right)
        {
            isVertical = true;
        }

        IList seriesList = seriesCollection.GetItems();
        int seriesIndex = 0;
        while (seriesIndex < seriesList.Count)
        {
            ChartModel3 series = (ChartModel3)seriesList[seriesIndex];
            TokenKind kind = series.GetKind();
            BarSeries errorBars;
            if (isVertical)
            {
                errorBars = series.GetYErrorBars();
            }
            else
            {
                errorBars = series.GetXErrorBars();
            }

            // A series with no error bars on this direction, or with Include set to None, leaves
            // the axis as it is.
            if (errorBars != null && errorBars.GetInclude() != FlagKind.None)
            {
                int pointIndex = 0;
                while (pointIndex < series.GetPoints().Count)
                {
                    DataPoint3 point = series.GetPoints().GetPoint(pointIndex);
                    double value;
                    if (isVertical)
                    {
                        value = point.GetValue();
                    }
                    else
                    {
                        value = point.GetXValue();
                    }

                    double minusAmount = 0.0;
                    double plusAmount = 0.0;
                    LabelMode valueType = errorBars.GetValueType();
                    // A value type not listed here leaves both amounts at 0, so that point never
                    // extends the axis.
                    switch (valueType)
                    {
                        case LabelMode.Custom:
                            // A Custom list shorter than the point count gives 0 for the points it
                            // lacks, and so no extension on that side.
                            if (errorBars.GetMinusValues().Count > pointIndex)
                            {
                                minusAmount = errorBars.ToDouble(errorBars.GetMinusValues()[pointIndex]);
                            }
                            else
                            {
                                minusAmount = 0.0;
                            }

                            if (errorBars.GetPlusValues().Count > pointIndex)
                            {
                                plusAmount = errorBars.ToDouble(errorBars.GetPlusValues()[pointIndex]);
                            }
                            else
                            {
                                plusAmount = 0.0;
                            }
                            break;
                        case LabelMode.Fixed:
                            minusAmount = errorBars.GetAmount();
                            plusAmount = minusAmount;
                            break;
                        case LabelMode.Percentage:
                            // Both sides get the same share of the magnitude. For example, an
                            // amount of 10 and a value of -40 give 4 below and 4 above.
                            minusAmount = errorBars.GetAmount() * Math.Abs(value) / 100.0;
                            plusAmount = errorBars.GetAmount() * Math.Abs(value) / 100.0;
                            break;
                    }

                    if (isVertical)
                    {
                        // The error bar sits at the top of the stack, so earlier series add in
                        // only when their value has the same sign, with zero counted on the
                        // negative side. For example, with values 3, -2 and 5 in series 0, 1 and
                        // 2, series 2 stacks to 5 + 3 = 8.
                        if (kind == TokenKind.StackedBar || kind == TokenKind.StackedColumn)
                        {
                            double stackedValue = value;
                            int otherIndex = 0;
                            while (otherIndex < seriesIndex)
                            {
                                DataPoint3 otherPoint = ((ChartModel3)seriesList[otherIndex]).GetPoints().GetPoint(pointIndex);
                                // A null point in an earlier series adds nothing to the stack.
                                if (otherPoint != null)
                                {
                                    double otherValue = otherPoint.GetValue();
                                    if (otherValue > 0.0 && value > 0.0)
                                    {
                                        stackedValue += otherValue;
                                    }

                                    if (otherValue <= 0.0 && value <= 0.0)
                                    {
                                        stackedValue += otherValue;
                                    }
                                }

                                otherIndex++;
                            }

                            value = stackedValue;
                        }
                        else if (kind == TokenKind.StackedBar100 || kind == TokenKind.StackedColumn100)
                        {
                            double stackedValue = value;
                            double total = 0.0;
                            int otherIndex = 0;
                            while (otherIndex < seriesIndex)
                            {
                                DataPoint3 otherPoint = ((ChartModel3)seriesList[otherIndex]).GetPoints().GetPoint(pointIndex);
                                if (otherPoint != null)
                                {
                                    double otherValue = otherPoint.GetValue();
                                    if (otherValue > 0.0 && value > 0.0)
                                    {
                                        stackedValue += otherValue;
                                    }

                                    if (otherValue <= 0.0 && value <= 0.0)
                                    {
                                        stackedValue += otherValue;
                                    }
                                }

                                otherIndex++;
                            }

                            int totalIndex = 0;
                            // The total runs over every series, including this one and later ones,
                            // and uses magnitudes. With values 3, -2 and 5 it is 10, so series 2's
                            // stacked 8 becomes 80 percent.
                            while (totalIndex < seriesList.Count)
                            {
                                DataPoint3 totalPoint = ((ChartModel3)seriesList[totalIndex]).GetPoints().GetPoint(pointIndex);
                                if (totalPoint != null)
                                {
                                    double totalValue = totalPoint.GetValue();
                                    total += Math.Abs(totalValue);
                                }

                                totalIndex++;
                            }

                            value = stackedValue * 100.0 / total;
                            // The error amounts are turned into the same percentage scale as the
                            // value. A zero total sets them to 0, so they cannot extend the axis.
                            plusAmount = total != 0.0 ? plusAmount * 100.0 / total : 0.0;
                            minusAmount = total != 0.0 ? minusAmount * 100.0 / total : 0.0;
                        }
                    }

                    // Adds whole major units above the old maximum until one passes the bar's end.
                    // For example, with max 10, unit 2, value 9 and plus 4 (end 13), ticks 12 and
                    // 14 are inserted, 16 stops the loop, and the max becomes 14.
                    if (plusAmount > 0.0 && plusAmount + value >= axis.GetMaximum()
                        && (errorBars.GetInclude() == FlagKind.Both || errorBars.GetInclude() == FlagKind.Plus))
                    {
                        double tick = axis.GetMaximum() + axis.GetMajorUnit();
                        while (tick <= plusAmount + value + axis.GetMajorUnit())
                        {
                            ticks.Insert(0, tick);
                            tick += axis.GetMajorUnit();
                        }

                        // Index 0 holds the highest tick, because each new tick was inserted at
                        // the front.
                        axis.SetMaximum((double)ticks[0]);
                    }

                    // A negative minus amount puts the lower error bar above the value, so it is
                    // checked against the maximum instead.
                    if (minusAmount < 0.0 && -minusAmount + value >= axis.GetMaximum()
                        && (errorBars.GetInclude() == FlagKind.Both || errorBars.GetInclude() == FlagKind.Minus))
                    {
                        double tick = axis.GetMaximum() + axis.GetMajorUnit();
                        while (tick <= -minusAmount + value + axis.GetMajorUnit())
                        {
                            ticks.Insert(0, tick);
                            tick += axis.GetMajorUnit();
                        }

                        axis.SetMaximum((double)ticks[0]);
                    }

                    // Mirrors the maximum case downward. For example, with min 0, unit 5, value 2
                    // and minus 4 (end -2), tick -5 is appended, -10 stops the loop, and the min
                    // becomes -5.
                    if (minusAmount > 0.0 && value - minusAmount <= axis.GetMinimum()
                        && (errorBars.GetInclude() == FlagKind.Both || errorBars.GetInclude() == FlagKind.Minus))
                    {
                        double tick = axis.GetMinimum() - axis.GetMajorUnit();
                        while (tick >= value - minusAmount - axis.GetMajorUnit())
                        {
                            ticks.Add(tick);
                            tick -= axis.GetMajorUnit();
                        }

                        // The last element is the lowest tick, because lower ticks are appended at
                        // the end.
                        axis.SetMinimum((double)ticks[ticks.Count - 1]);
                    }

                    // A negative plus amount puts the upper error bar below the value, so it is
                    // checked against the minimum.
                    if (plusAmount < 0.0 && value + plusAmount <= axis.GetMinimum()
                        && (errorBars.GetInclude() == FlagKind.Both || errorBars.GetInclude() == FlagKind.Plus))
                    {
                        double tick = axis.GetMinimum() - axis.GetMajorUnit();
                        while (tick >= value + plusAmount - axis.GetMajorUnit())
                        {
                            ticks.Add(tick);
                            tick -= axis.GetMajorUnit();
                        }

                        axis.SetMinimum((double)ticks[ticks.Count - 1]);
                    }

                    pointIndex++;
                }
            }

            seriesIndex++;
        }
    }

    /// <summary>
    /// Category axes get categoryFlag and value axes get valueFlag, for the primary and secondary
    /// pairs alike.
    /// </summary>
    private static void PropagateFlagsToChildren(ChartModel4 model, bool categoryFlag, bool valueFlag)
    {
        ChartSeries2 primaryCategoryAxis = model.GetPrimaryCategoryAxis();
        AxisTickCalculator.SetItemMode(primaryCategoryAxis, categoryFlag);
        ChartSeries2 primaryValueAxis = model.GetPrimaryValueAxis();
        AxisTickCalculator.SetItemMode(primaryValueAxis, valueFlag);
        ChartSeries2 secondaryCategoryAxis = model.GetSecondaryCategoryAxis();
        AxisTickCalculator.SetItemMode(secondaryCategoryAxis, categoryFlag);
        ChartSeries2 secondaryValueAxis = model.GetSecondaryValueAxis();
        AxisTickCalculator.SetItemMode(secondaryValueAxis, valueFlag);
    }

    /// <summary>
    /// Sets the axis alignment from the anchor and the reversal of the element that
    /// SelectSourceElement returns, then from isHorizontal and from whether the axis has tick
    /// labels. It then swaps to the opposite direction when labels are placed opposite.
    /// </summary>
    internal static void SetItemMode(ChartSeries2 axis, bool isHorizontal)
    {
        ChartSeries2 source = ChartRenderer4.SelectSourceElement(axis);
        if (source == null)
        {
            // With no source element, the alignment is left unchanged and the Opposite swap is
            // skipped as well.
            return;
        }

        bool anchored = AnchorMode.Maximum == source.GetAnchor();
        bool reversed = source.IsReversed();
        // Anchoring at the maximum and being reversed cancel each other out. Exactly one of them
        // picks BottomToTop or RightToLeft; neither or both picks TopToBottom or LeftToRight. Tick
        // labels swap which of the pair is chosen.
        if (anchored != reversed)
        {
            if (isHorizontal)
            {
                if (axis.HasTickLabels())
                {
                    axis.SetAlignment(AlignmentKind5.BottomToTop);
                }
                else
                {
                    axis.SetAlignment(AlignmentKind5.RightToLeft);
                }
            }
            else
            {
                if (axis.HasTickLabels())
                {
                    axis.SetAlignment(AlignmentKind5.RightToLeft);
                }
                else
                {
                    axis.SetAlignment(AlignmentKind5.BottomToTop);
                }
            }
        }
        else
        {
            if (isHorizontal)
            {
                if (axis.HasTickLabels())
                {
                    axis.SetAlignment(AlignmentKind5.TopToBottom);
                }
                else
                {
                    axis.SetAlignment(AlignmentKind5.LeftToRight);
                }
            }
            else
            {
                if (axis.HasTickLabels())
                {
                    axis.SetAlignment(AlignmentKind5.LeftToRight);
                }
                else
                {
                    axis.SetAlignment(AlignmentKind5.TopToBottom);
                }
            }
        }

        // Every branch above sets an alignment, so this swap always acts on the value just chosen.
        // For example, BottomToTop becomes TopToBottom.
        if (axis.GetLabelPosition() == TickLabelPosition.Opposite)
        {
            switch (axis.GetAlignment())
            {
                case AlignmentKind5.LeftToRight:
                    axis.SetAlignment(AlignmentKind5.RightToLeft);
                    break;
                case AlignmentKind5.TopToBottom:
                    axis.SetAlignment(AlignmentKind5.BottomToTop);
                    break;
                case AlignmentKind5.BottomToTop:
                    axis.SetAlignment(AlignmentKind5.TopToBottom);
                    break;
                case AlignmentKind5.RightToLeft:
                    axis.SetAlignment(AlignmentKind5.LeftToRight);
                    break;
            }
        }
    }

    /// <summary>
    /// Runs after alignments exist, since the rotation chosen for each of the four axes depends on
    /// its current alignment.
    /// </summary>
    private static void ApplyModeToChildren(ChartModel4 model)
    {
        ChartSeries2 primaryCategoryAxis = model.GetPrimaryCategoryAxis();
        AxisTickCalculator.NormalizeItemMode(primaryCategoryAxis);
        ChartSeries2 primaryValueAxis = model.GetPrimaryValueAxis();
        AxisTickCalculator.NormalizeItemMode(primaryValueAxis);
        ChartSeries2 secondaryCategoryAxis = model.GetSecondaryCategoryAxis();
        AxisTickCalculator.NormalizeItemMode(secondaryCategoryAxis);
        ChartSeries2 secondaryValueAxis = model.GetSecondaryValueAxis();
        AxisTickCalculator.NormalizeItemMode(secondaryValueAxis);
    }

    /// <summary>
    /// The two vertical directions share one rule (Normal when flipped, otherwise BottomUp), and
    /// the two horizontal directions share another (LeftDown when flipped, otherwise RightUp). An
    /// alignment outside these four leaves the rotation unchanged.
    /// </summary>
    private static void NormalizeItemMode(ChartSeries2 axis)
    {
        if (AlignmentKind5.TopToBottom == axis.GetAlignment())
        {
            if (axis.IsFlipped)
            {
                axis.SetRotation(RotationAngle.Normal);
            }
            else
            {
                axis.SetRotation(RotationAngle.BottomUp);
            }
        }

        if (AlignmentKind5.BottomToTop == axis.GetAlignment())
        {
            if (axis.IsFlipped)
            {
                axis.SetRotation(RotationAngle.Normal);
            }
            else
            {
                axis.SetRotation(RotationAngle.BottomUp);
            }
        }

        if (AlignmentKind5.LeftToRight == axis.GetAlignment())
        {
            if (axis.IsFlipped)
            {
                axis.SetRotation(RotationAngle.LeftDown);
            }
            else
            {
                axis.SetRotation(RotationAngle.RightUp);
            }
        }

        if (AlignmentKind5.RightToLeft == axis.GetAlignment())
        {
            if (axis.IsFlipped)
            {
                axis.SetRotation(RotationAngle.LeftDown);
            }
            else
            {
                axis.SetRotation(RotationAngle.RightUp);
            }
        }
    }

    internal static void BuildEntries(ChartModel4 model)
    {
        // Entries follow the order of the series collection.
        ArrayList seriesList = model.GetSeriesCollection().GetItems();
        ItemList3 entries = model.GetLegend().GetEntries();
        int index = 0;
        ChartModel3 series = null;
        LayoutItem entry = null;
        index = 0;
        while (index < seriesList.Count)
        {
            series = (ChartModel3)seriesList[index];
            // The index passed is the series' position in the collection, so entry i matches
            // series i.
            entry = new LayoutItem(model, model.GetTextFormat(), index);
            entry.SetName(series.GetName());
            entry.SetMode(ImportMode.Series);
            entry.SetSeries(series);
            // Existing legend entries are not removed, so each call appends another full set of
            // entries.
            entries.Add(entry);
            index++;
        }
    }
}
