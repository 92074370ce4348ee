/*
 * Adjusts axis ranges and placement for chart layout, as one part of the partial
 * ArrangeLayoutHelper class. BuildLayoutRows walks every point of every series and sizes each
 * enabled error bar. For stacked charts it first moves the point to its cumulative or percent
 * position. It then adds major ticks to the axis's shared tick list and moves the axis minimum or
 * maximum. SetFlagsRecursive and ResetTreeStates run ApplyNodeState and ResetNodeState over the
 * same four axes of a LayoutContext. BuildChildEntries adds one row per series to the context
 * owner's row collection.
 */
using System;
using System.Collections;

internal partial class ArrangeLayoutHelper
{
    private static void BuildLayoutRows(AxisRange axis, SeriesCollection seriesCollection)
    {
        // Ticks are added to this list in place, so the axis's own list grows, and each minimum or
        // maximum update reads back from it.
        ArrayList tickValues = axis.TickValues;
        // Vertical or Both alignment means the axis measures point values and uses each series'
        // value error bar; any other mode uses the category error bar and category values.
        bool valueAxis = axis.GetAlignmentMode() == AlignmentMode3.Vertical || axis.GetAlignmentMode() == AlignmentMode3.Both;
        IList seriesList = seriesCollection.GetItems();
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            ChartData series = (ChartData)seriesList[seriesIndex];
            TokenKind kind = series.GetKind();
            ChartAxis2 errorBar = valueAxis ? series.GetValueErrorBar() : series.GetCategoryErrorBar();
            // Series with no error bar in this direction, or whose bar shows neither side, leave
            // the axis unchanged.
            if (errorBar == null || errorBar.GetState() == CursorState.None)
            {
                continue;
            }
            for (int pointIndex = 0; pointIndex < series.GetPoints().Count; pointIndex++)
            {
                DataPoint2 point = series.GetPoints().Get(pointIndex);
                double value = valueAxis ? point.GetValue() : point.GetCategoryValue();
                double minus = 0d;
                double plus = 0d;
                // Custom reads per-point minus and plus lists, falling back to 0 when a list has
                // no entry at this index. FixedValue uses one amount on both sides. Percentage
                // scales the amount by the point's magnitude, e.g. amount 10 on value -40 gives 4
                // on each side. Any other alignment leaves both at 0.
                switch (errorBar.GetLabelAlignment())
                {
                    case LabelAlignment.Custom:
                        minus = errorBar.GetMinusValues().Count > pointIndex ? errorBar.ToDouble(errorBar.GetMinusValues()[pointIndex]) : 0d;
                        plus = errorBar.GetPlusValues().Count > pointIndex ? errorBar.ToDouble(errorBar.GetPlusValues()[pointIndex]) : 0d;
                        break;
                    case LabelAlignment.FixedValue:
                        minus = errorBar.GetAmount();
                        plus = minus;
                        break;
                    case LabelAlignment.Percentage:
                        minus = errorBar.GetAmount() * Math.Abs(value) / 100d;
                        plus = errorBar.GetAmount() * Math.Abs(value) / 100d;
                        break;
                }

                // A stacked bar ends on top of the earlier series, so only earlier values of
                // matching sign are added: positive with positive, zero or negative with zero or
                // negative. E.g. earlier values 5 and -3 with this value 2 give 7.
                if (valueAxis && (kind == TokenKind.StackedBar || kind == TokenKind.StackedColumn))
                {
                    double total = value;
                    for (int i = 0; i < seriesIndex; i++)
                    {
                        // Series with no point at this index are skipped.
                        DataPoint2 previous = ((ChartData)seriesList[i]).GetPoints().Get(pointIndex);
                        if (previous != null)
                        {
                            double previousValue = previous.GetValue();
                            if (previousValue > 0d && value > 0d)
                            {
                                total += previousValue;
                            }
                            if (previousValue <= 0d && value <= 0d)
                            {
                                total += previousValue;
                            }
                        }
                    }
                    value = total;
                }
                else if (valueAxis && (kind == TokenKind.PercentStackedBar || kind == TokenKind.PercentStackedColumn))
                {
                    // Percent stacking builds the same matching-sign running sum, then divides it
                    // by the total magnitude of this point index across all series. E.g. values
                    // 30, -10 and 60, with this series third, give sum 90 and total 100, so the
                    // value becomes 90.
                    double sum = value;
                    double absoluteTotal = 0d;
                    for (int i = 0; i < seriesIndex; i++)
                    {
                        DataPoint2 previous = ((ChartData)seriesList[i]).GetPoints().Get(pointIndex);
                        if (previous != null)
                        {
                            double previousValue = previous.GetValue();
                            if (previousValue > 0d && value > 0d)
                            {
                                sum += previousValue;
                            }
                            if (previousValue <= 0d && value <= 0d)
                            {
                                sum += previousValue;
                            }
                        }
                    }
                    for (int i = 0; i < seriesList.Count; i++)
                    {
                        DataPoint2 other = ((ChartData)seriesList[i]).GetPoints().Get(pointIndex);
                        if (other != null)
                        {
                            double otherValue = other.GetValue();
                            absoluteTotal += Math.Abs(otherValue);
                        }
                    }
                    value = sum * 100d / absoluteTotal;
                    // The error amounts are moved onto the same percent scale, and a zero total
                    // turns them into 0.
                    plus = absoluteTotal != 0d ? plus * 100d / absoluteTotal : 0d;
                    minus = absoluteTotal != 0d ? minus * 100d / absoluteTotal : 0d;
                }

                // When the top of a positive plus bar reaches at least the current minimum, ticks
                // run from one major unit above the minimum to one unit past that top. Each is
                // inserted at the front, so tickValues[0] ends as the last and largest tick, which
                // becomes the new minimum. E.g. minimum 0, unit 10, value 25, plus 5: ticks 10,
                // 20, 30 and 40 are inserted and the minimum becomes 40.
                if (plus > 0d && plus + value >= axis.GetMinimum()
                    && (errorBar.GetState() == CursorState.Both || errorBar.GetState() == CursorState.Plus))
                {
                    double tick = axis.GetMinimum() + axis.GetMajorUnit();
                    while (tick <= plus + value + axis.GetMajorUnit())
                    {
                        tickValues.Insert(0, tick);
                        tick += axis.GetMajorUnit();
                    }
                    axis.SetMinimum((double)tickValues[0]);
                }
                // The same upward extension for a negative minus amount, whose far end is value
                // plus its magnitude; it only runs when the minus side is shown.
                if (minus < 0d && -minus + value >= axis.GetMinimum()
                    && (errorBar.GetState() == CursorState.Both || errorBar.GetState() == CursorState.Minus))
                {
                    double tick = axis.GetMinimum() + axis.GetMajorUnit();
                    while (tick <= -minus + value + axis.GetMajorUnit())
                    {
                        tickValues.Insert(0, tick);
                        tick += axis.GetMajorUnit();
                    }
                    axis.SetMinimum((double)tickValues[0]);
                }
                // Mirror case for the bottom of a positive minus bar: ticks count down from one
                // unit below the maximum to one unit beyond value minus minus. They are appended,
                // so the last and smallest becomes the new maximum. E.g. maximum 100, unit 10,
                // value 30, minus 5: ticks 90 down to 20 are added and the maximum becomes 20.
                if (minus > 0d && value - minus <= axis.GetMaximum()
                    && (errorBar.GetState() == CursorState.Both || errorBar.GetState() == CursorState.Minus))
                {
                    double tick = axis.GetMaximum() - axis.GetMajorUnit();
                    while (tick >= value - minus - axis.GetMajorUnit())
                    {
                        tickValues.Add(tick);
                        tick -= axis.GetMajorUnit();
                    }
                    axis.SetMaximum((double)tickValues[tickValues.Count - 1]);
                }
                // The same downward extension for a negative plus amount; it only runs when the
                // plus side is shown.
                if (plus < 0d && value + plus <= axis.GetMaximum()
                    && (errorBar.GetState() == CursorState.Both || errorBar.GetState() == CursorState.Plus))
                {
                    double tick = axis.GetMaximum() - axis.GetMajorUnit();
                    while (tick >= value + plus - axis.GetMajorUnit())
                    {
                        tickValues.Add(tick);
                        tick -= axis.GetMajorUnit();
                    }
                    axis.SetMaximum((double)tickValues[tickValues.Count - 1]);
                }
            }
        }
    }

    /// <summary>
    /// Primary and secondary axes take firstOpposite, and both cross axes take secondOpposite.
    /// </summary>
    private static void SetFlagsRecursive(LayoutContext context, bool firstOpposite, bool secondOpposite)
    {
        ApplyNodeState(context.GetPrimaryAxis(), firstOpposite);
        ApplyNodeState(context.GetPrimaryCrossAxis(), secondOpposite);
        ApplyNodeState(context.GetSecondaryAxis(), firstOpposite);
        ApplyNodeState(context.GetSecondaryCrossAxis(), secondOpposite);
    }

    internal static void ApplyNodeState(AxisRange axis, bool opposite)
    {
        // The side is chosen from the axis this one crosses; with no cross axis, the position
        // stays as it is.
        AxisRange mainSource = Arithmetic.GetCrossAxis(axis);
        if (mainSource == null)
        {
            return;
        }
        // The cross axis counts as sideways when it is vertical and not swapped, or not vertical
        // and swapped.
        bool sideways = mainSource.GetAlignment() == Alignment2.Vertical ? !mainSource.IsSwapped() : mainSource.IsSwapped();
        // Sideways puts this axis Left or Right, otherwise Top or Bottom. Opposite picks Right or
        // Bottom, and a reversed axis swaps the pair.
        if (sideways)
        {
            if (opposite)
            {
                axis.SetPosition(axis.IsReversed() ? AxisKind2.Left : AxisKind2.Right);
            }
            else
            {
                axis.SetPosition(axis.IsReversed() ? AxisKind2.Right : AxisKind2.Left);
            }
        }
        else
        {
            if (opposite)
            {
                axis.SetPosition(axis.IsReversed() ? AxisKind2.Top : AxisKind2.Bottom);
            }
            else
            {
                axis.SetPosition(axis.IsReversed() ? AxisKind2.Bottom : AxisKind2.Top);
            }
        }
        // Only an axis with rotation 0 gets the further quarter turn below: Bottom to Right, Right
        // to Bottom, Top to Left and Left to Top. E.g. a sideways, opposite, not reversed axis
        // first gets Right and ends at Bottom.
        if (axis.GetRotation() != 0)
        {
            return;
        }
        switch (axis.GetPosition())
        {
            case AxisKind2.Bottom:
                axis.SetPosition(AxisKind2.Right);
                break;
            case AxisKind2.Top:
                axis.SetPosition(AxisKind2.Left);
                break;
            case AxisKind2.Left:
                axis.SetPosition(AxisKind2.Top);
                break;
            case AxisKind2.Right:
                axis.SetPosition(AxisKind2.Bottom);
                break;
        }
    }

    /// <summary>
    /// Runs ResetNodeState on the same four axes that SetFlagsRecursive positions.
    /// </summary>
    private static void ResetTreeStates(LayoutContext context)
    {
        ResetNodeState(context.GetPrimaryAxis());
        ResetNodeState(context.GetPrimaryCrossAxis());
        ResetNodeState(context.GetSecondaryAxis());
        ResetNodeState(context.GetSecondaryCrossAxis());
    }

    private static void ResetNodeState(AxisRange axis)
    {
        // Top and Left map to Solid when IsOpposite is set and Dash otherwise, while Bottom and
        // Right map to DashDot or Dot. Each check reads the position again after any earlier
        // SetPosition call.
        if (axis.GetPosition() == AxisKind2.Top)
        {
            axis.SetPosition(axis.IsOpposite ? BorderLineStyle2.Solid : BorderLineStyle2.Dash);
        }
        if (axis.GetPosition() == AxisKind2.Left)
        {
            axis.SetPosition(axis.IsOpposite ? BorderLineStyle2.Solid : BorderLineStyle2.Dash);
        }
        if (axis.GetPosition() == AxisKind2.Bottom)
        {
            axis.SetPosition(axis.IsOpposite ? BorderLineStyle2.DashDot : BorderLineStyle2.Dot);
        }
        if (axis.GetPosition() == AxisKind2.Right)
        {
            axis.SetPosition(axis.IsOpposite ? BorderLineStyle2.DashDot : BorderLineStyle2.Dot);
        }
    }

    internal static void BuildChildEntries(LayoutContext context)
    {
        // Rows follow series order, each built with its series index. Its entries go in as the
        // name, the Series marker, then the series object, and an empty series list adds no rows.
        ArrayList source = context.GetSeries().GetItems();
        RowCollection collection = context.GetOwner().GetRows();
        int index = 0;
        while (index < source.Count)
        {
            ChartData series = (ChartData)source[index];
            Row2 item = new Row2(context, context.GetSource(), index);
            item.Add(series.GetName());
            item.Add(EntryMarker.Series);
            item.Add(series);
            collection.Add(item);
            index++;
        }
    }
}
