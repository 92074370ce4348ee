/*
 * Lays out horizontal bars for one series of a grouped or stacked bar chart. Each of its data
 * points gets a rectangle inside the plot bounds. LayoutRows places the value axis, divides the
 * bounds height into category slots and splits each slot among the series of the group. It stacks
 * each value on the same-signed values of earlier series, clips the rectangle to the bounds and
 * draws it with any error bar. It collects label entries for the caller and passes each drawn cell
 * to DrawConnector, which keeps the last drawn cell in a list passed by reference between
 * iterations.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarLayout
{
    internal static ArrayList LayoutRows(RenderContext2 context, ChartModel4 chart, ChartModel3 series, Rectangle bounds, int categoryCount)
    {
        // The series' group picks the category axis, the value axis and the count of series
        // sharing the group with the same token kind.
        LegendPosition group = series.mwh();
        TokenKind kind = TokenKind.Column;
        SeriesCollection allSeries = chart.ahcs();

        ChartSeries2 categoryAxis;
        ChartSeries2 valueAxis;
        int groupCount;
        if (group == LegendPosition.OneD)
        {
            categoryAxis = chart.__n4a44dc15364204a80fe80e90();
            valueAxis = chart.ahcu();
            groupCount = allSeries.aryn(LegendPosition.OneD, kind);
        }
        else
        {
            categoryAxis = chart.ahco();
            valueAxis = chart.ahcv();
            groupCount = allSeries.aryn(LegendPosition.TwoD, kind);
        }

        float axisPosition;
        if (valueAxis.__n44cb730c420480a0477b505a())
        {
            // The zero line sits at the first axis value divided by the difference of the two axis
            // values, times the width. With values 100 and -50 and a width of 300, that is 200
            // pixels from the left edge, or 200 pixels in from the right edge in the other branch.
            axisPosition = bounds.X + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
        }
        else
        {
            axisPosition = bounds.Right - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
        }

        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition2.Horizontal)
        {
            // When the category axis reports Horizontal, the work goes to the overload that takes
            // the computed axis position, and no bars are laid out here.
            return LayoutRows(context, chart, series, bounds, axisPosition);
        }

        // Overlap and gap are percentages, so 50 becomes 0.5 of a bar height.
        float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
        float gap = series.__n4523540f1504cd17100c4835() / 100f;
        ArrayList labels = new ArrayList();

        int slots;
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
        {
            slots = categoryCount;
        }
        else
        {
            // With one slot fewer than the category count, categories sit on slot boundaries
            // rather than in slot centres. A single category would give zero slots, so it is
            // raised to 1 to keep the division below finite.
            slots = categoryCount - 1;
            if (slots == 0)
            {
                slots = 1;
            }
        }

        double slotHeight = (double)bounds.Height / (double)slots;
        IList groupSeries = allSeries.aryl(group, new TokenKind[] { kind });
        int seriesIndex = allSeries.aryl(series, group, new TokenKind[] { kind });
        // A series that cannot be found in its own group gets no bars and an empty label list.
        if (seriesIndex == -1)
        {
            return labels;
        }

        int colorIndex = series.mwj();
        DataPointCollection2 points = series.mvy();
        ArrayList previous = new ArrayList();

        for (int index = 0; index < points.Count; index++)
        {
            DataPoint3 point = points.GetAt(index);
            // The slot holds groupCount bars, less the overlapped parts, plus one gap shared half
            // above and half below. With a slot of 60, 3 series, 0 overlap and a gap of 1.0, each
            // bar is 15 high and series 2 starts 7.5 + 30 below the slot top.
            float barHeight = (float)slotHeight / (groupCount - overlap * (groupCount - 1) + gap);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gap;
            float offset = seriesIndex * (barHeight - overlapHeight);
            float top = (float)slotHeight * index + gapHeight / 2f + offset;

            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !chart.__ne29c9c180c6279b0b02abd6a())
            {
                // Boundary-aligned categories shift the bar up half a slot so it is centred on the
                // category line.
                top -= (float)(slotHeight / 2d);
            }

            if (categoryAxis.__n44cb730c420480a0477b505a())
            {
                top = bounds.Y + top;
            }
            else
            {
                // Without the category-axis flag, rows run from the bottom up, so the offset is
                // mirrored and the bar height subtracted.
                top = bounds.Y + bounds.Height - top - barHeight;
            }

            ArrayList current = new ArrayList();
            if (point != null)
            {
                double value = point.__n8527a891e224136950ff32ca();
                double stacked = value;
                // Positive values stack only on earlier positive values, and negative ones only on
                // earlier values at or below zero. Earlier series with no point at this index are
                // skipped.
                if (value >= 0d)
                {
                    for (int other = 0; other < seriesIndex; other++)
                    {
                        DataPoint3 below = ((ChartModel3)groupSeries[other]).mvy().GetAt(index);
                        if (below == null)
                        {
                            continue;
                        }
                        double belowValue = below.__n8527a891e224136950ff32ca();
                        if (belowValue > 0d)
                        {
                            stacked += belowValue;
                        }
                    }
                }
                else
                {
                    for (int other = 0; other < seriesIndex; other++)
                    {
                        DataPoint3 below = ((ChartModel3)groupSeries[other]).mvy().GetAt(index);
                        if (below == null)
                        {
                            continue;
                        }
                        double belowValue = below.__n8527a891e224136950ff32ca();
                        if (belowValue <= 0d)
                        {
                            stacked += belowValue;
                        }
                    }
                }

                float barWidth = (float)Math.Abs(value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                // barWidth is this segment's own length, and edge is the distance from the axis to
                // the outer end of the whole stack so far.
                float edge = (float)Math.Abs(stacked) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                bool skipFill = barWidth == 0f;

                BarSeries errorBar = series.mvs();
                PointF anchor = new PointF(axisPosition, top + barHeight / 2f);
                double plus = 0d;
                double minus = 0d;
                float plusLength = 0f;
                float minusLength = 0f;
                if (errorBar != null)
                {
                    switch (errorBar.__ne7f6c011776e8db7cd330b54())
                    {
                        case LabelMode.Custom:
                            // Custom amounts are read per point, and an index beyond either list
                            // gives 0 for that side.
                            plus = errorBar.__n4b227777d4dd1fc61c6f884f().Count > index ? errorBar.ayli(errorBar.__n4b227777d4dd1fc61c6f884f()[index]) : 0d;
                            minus = errorBar.__nef2d127de37b942baad06145().Count > index ? errorBar.ayli(errorBar.__nef2d127de37b942baad06145()[index]) : 0d;
                            break;
                        case LabelMode.FixedValue:
                            plus = errorBar.__nd4735e3a265e16eee03f5971();
                            minus = plus;
                            break;
                        case LabelMode.Percentage:
                            plus = errorBar.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }

                    plusLength = (float)plus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                    minusLength = (float)minus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;

                    // The anchor starts on the axis at the bar's vertical middle and moves out by
                    // edge, the direction depending on the value's sign and the value-axis flag.
                    if (valueAxis.__n44cb730c420480a0477b505a())
                    {
                        if (value < 0d)
                        {
                            anchor.X += edge;
                        }
                        else
                        {
                            anchor.X -= edge;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            anchor.X -= edge;
                        }
                        else
                        {
                            anchor.X += edge;
                        }
                    }

                    errorBar.ayli(anchor, plusLength, minusLength);
                }

                float left;
                if (valueAxis.__n44cb730c420480a0477b505a())
                {
                    // The segment spans from the stack's outer end back toward the axis by
                    // barWidth. With the axis at 200, 2 pixels per unit, value 30 and stacked 50,
                    // the first branch gives left 100 and width 60, leaving 160 to 200 for earlier
                    // series.
                    left = value >= 0d ? axisPosition - edge : axisPosition + edge - barWidth;
                }
                else
                {
                    left = value >= 0d ? axisPosition + edge - barWidth : axisPosition - edge;
                }

                RectangleF cell = new RectangleF(left, top, barWidth, barHeight);
                if (cell.X < bounds.X)
                {
                    // The left overhang is trimmed. On the right, a cell is only trimmed when it
                    // passes the edge by more than one pixel.
                    cell.Width -= bounds.X - cell.X;
                    cell.X = bounds.X;
                }
                if (cell.Right > bounds.Right + 1)
                {
                    cell.Width -= cell.Right - bounds.Right;
                }

                // Cells lying wholly above or below the bounds are dropped, and no label or
                // connector point is recorded for them.
                if (cell.Bottom >= bounds.Y && cell.Y <= bounds.Bottom)
                {
                    if (cell.Y < bounds.Y)
                    {
                        cell.Height -= bounds.Y - cell.Y;
                        cell.Y = bounds.Y;
                    }
                    else if (cell.Bottom > bounds.Bottom)
                    {
                        cell.Height -= cell.Bottom - bounds.Bottom;
                    }

                    // A clipped cell is kept only if about a third of the bar remains. For a bar
                    // 16 high the cell needs a height of at least 4.
                    if (cell.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!skipFill)
                        {
                            // Zero-width cells are not filled, but they still produce a label and
                            // a connector point.
                            DrawCell(context, point, cell, chart.__n7902699be42c8a8e46fbbb45(series.__n0b918943df0962bc7a1824c0()).uoj(colorIndex), axisPosition, valueAxis);
                        }

                        bool rightSide;
                        if (cell.X + cell.Width / 2f < axisPosition)
                        {
                            rightSide = false;
                        }
                        else if (value == 0d)
                        {
                            // A zero-length bar has no side of its own, so the side follows the
                            // value-axis flag.
                            rightSide = !valueAxis.__n44cb730c420480a0477b505a();
                        }
                        else
                        {
                            rightSide = true;
                        }

                        object[] label = new object[] { colorIndex, index, cell, rightSide };
                        // Points whose flag is set still draw but are left out of the returned
                        // label list.
                        if (!point.__n5feceb66ffc86f38d952786c())
                        {
                            labels.Add(label);
                        }

                        if (series.__nc6f3ac57944a531490cd3990())
                        {
                            current.Add(cell);
                            current.Add(rightSide);
                        }
                    }
                }
            }

            // Called for every point, even ones that produced no cell, so it can decide whether to
            // carry the previous cell forward.
            DrawConnector(context, series, ref previous, current);
        }

        return labels;
    }

    /// <summary>
    /// Connects the previous drawn cell to the current one with a line in the series' style when
    /// both exist and the series flag is on. Each list holds a cell followed by its side flag.
    /// </summary>
    private static void DrawConnector(RenderContext2 context, ChartModel3 series, ref ArrayList previous, ArrayList current)
    {
        if (previous.Count > 0 && current.Count > 0 && series.__nc6f3ac57944a531490cd3990())
        {
            RectangleF previousCell = (RectangleF)previous[0];
            bool previousRight = (bool)previous[1];
            RectangleF currentCell = (RectangleF)current[0];
            bool currentRight = (bool)current[1];

            PointF start;
            PointF end;
            // When the previous cell lies above the current one, the line runs from its bottom
            // corner to the current top corner, otherwise from top to bottom. The corner is on the
            // right or left according to each cell's side flag.
            if (previousCell.Y < currentCell.Y)
            {
                start = previousRight ? new PointF(previousCell.Right, previousCell.Bottom) : new PointF(previousCell.Left, previousCell.Bottom);
                end = currentRight ? new PointF(currentCell.Right, currentCell.Top) : new PointF(currentCell.Left, currentCell.Top);
            }
            else
            {
                start = previousRight ? new PointF(previousCell.Right, previousCell.Top) : new PointF(previousCell.Left, previousCell.Top);
                end = currentRight ? new PointF(currentCell.Right, currentCell.Bottom) : new PointF(currentCell.Left, currentCell.Bottom);
            }

            LineRenderer.DrawLine(context, start, end, series.mwe());
        }

        if (current.Count > 0)
        {
            // An empty current list leaves previous unchanged, so a skipped point does not break
            // the chain and the next drawn cell links back across the gap.
            previous = current;
        }
    }
}
