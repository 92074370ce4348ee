/*
 * Computes and draws stacked bars for one series. Values are scaled along the width of the bounds
 * and categories split its height, except when the category axis reports Direction.Horizontal,
 * where LayoutBars takes over. BuildBarLayout picks the axes and series count for the series'
 * group and finds the x of value zero. For each point it sizes a slot, stacks the point on earlier
 * series of the same group, sets and draws error bars, clips the bar and draws it. It returns
 * label entries and, through AppendSegment, joins consecutive kept bars with a line.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Resources;

internal partial struct BarChartLayout {
    internal static ArrayList BuildBarLayout(RenderContext3 context, ChartData2 chartData, ChartSeries2 series,
        Rectangle bounds, int categoryCount)
    {
        Orientation3 group = series.mcf();
        TokenKind3 kind = TokenKind3.Bar;
        SeriesCollection seriesList = chartData.afnh();
        AxisScale categoryAxis;
        AxisScale valueAxis;
        int groupSeriesCount;
        // The group picks which pair of axes is used and which group's Bar series are counted to
        // share a row.
        if (group == Orientation3.Primary)
        {
            categoryAxis = chartData.__n4a44dc15364204a80fe80e90();
            valueAxis = chartData.afnj();
            groupSeriesCount = seriesList.aqbs(Orientation3.Primary, kind);
        }
        else
        {
            categoryAxis = chartData.afnd();
            valueAxis = chartData.afnk();
            groupSeriesCount = seriesList.aqbs(Orientation3.Secondary, kind);
        }

        float zeroX;
        // zeroX is the bounds edge offset by the ratio __nb17/(__nb17 - __nf5) of the width. For
        // example, __nb17 = 10, __nf5 = -30 and width 400 give 10/40 × 400 = 100 px. That is
        // measured leftward from Right when the axis flag is false, and rightward from X when it
        // is true.
        if (!valueAxis.__n44cb730c420480a0477b505a())
        {
            zeroX = bounds.Right - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c()
                / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
        }
        else
        {
            zeroX = bounds.X + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c()
                / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
        }

        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Direction.Horizontal)
        {
            return LayoutBars(context, chartData, series, bounds, zeroX);
        }

        valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        // Overlap and gap width arrive as percentages, so 150 becomes 1.5.
        float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
        float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;
        ArrayList result = new ArrayList();

        int rowCount;
        // With one row per category, bars sit inside rows. Otherwise rows number one fewer than
        // categories, so 5 categories give 4 rows; a single category would give 0, so it is raised
        // to 1 to avoid dividing by zero.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chartData.__ne29c9c180c6279b0b02abd6a())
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

        double rowHeight = (double)bounds.Height / (double)rowCount;
        IList groupSeries = seriesList.aqbq(group, new TokenKind3[] { kind });
        int seriesIndex = seriesList.aqbq(series, group, new TokenKind3[] { kind });
        // A series not found among its group's Bar series yields an empty result, and nothing is
        // drawn.
        if (seriesIndex == -1)
        {
            return result;
        }

        int styleIndex = series.mch();
        SeriesCollection2 points = series.mbw();
        ArrayList previous = new ArrayList();
        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
        {
            DataPoint point = points.GetSeries(pointIndex);
            // The row holds n bars, each overlapped by overlap × bar, plus one gap. For example,
            // row 60, n = 2, overlap 0 and gap 1.5 give 60 / 3.5 ≈ 17.1 per bar.
            float barHeight = (float)rowHeight / (groupSeriesCount - overlap * (groupSeriesCount - 1) + gapWidth);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            float offset = seriesIndex * (barHeight - overlapHeight);
            // The half gap centres the group in its row, and offset shifts later series down. In
            // the example above, series 1 of point 0 starts at 12.9 + 17.1 = 30.
            float top = (float)rowHeight * pointIndex + gapHeight / 2f + offset;
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !chartData.__ne29c9c180c6279b0b02abd6a())
            {
                // Without row-per-category spacing, categories fall on row boundaries, so bars are
                // centred on the boundary by moving up half a row.
                top -= (float)(rowHeight / 2d);
            }
            if (categoryAxis.__n44cb730c420480a0477b505a())
            {
                top = bounds.Y + top;
            }
            else
            {
                // When the flag is false, rows are counted upward from the bottom edge.
                top = bounds.Y + bounds.Height - top - barHeight;
            }

            ArrayList current = new ArrayList();
            if (point != null)
            {
                double value = point.__n8527a891e224136950ff32ca();
                double stackedValue = value;
                // Stacking keeps signs apart. A positive value adds only the positive values of
                // earlier series at the same point, and a zero or negative value adds only their
                // non-positive values. For example, earlier 3 and -2 with this value 4 give a
                // stacked total of 7.
                if (value >= 0d)
                {
                    for (int k = 0; k < seriesIndex; k++)
                    {
                        DataPoint below = ((ChartSeries2)groupSeries[k]).mbw().GetSeries(pointIndex);
                        if (below != null)
                        {
                            double belowValue = below.__n8527a891e224136950ff32ca();
                            if (belowValue > 0d)
                            {
                                stackedValue += belowValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < seriesIndex; k++)
                    {
                        DataPoint below = ((ChartSeries2)groupSeries[k]).mbw().GetSeries(pointIndex);
                        if (below != null)
                        {
                            double belowValue = below.__n8527a891e224136950ff32ca();
                            if (belowValue <= 0d)
                            {
                                stackedValue += belowValue;
                            }
                        }
                    }
                }

                // barWidth is this point's own share, and barEnd is the far end of the whole
                // stack, both in pixels. With the stack above, the bar covers 4 units ending at 7
                // units from zero.
                float barWidth = (float)Math.Abs(value)
                    / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                float barEnd = (float)Math.Abs(stackedValue)
                    / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                bool isEmpty = barWidth == 0f;

                Accumulator errorBars = series.mbq();
                // Error bars hang from the outer end of the stack, at the vertical centre of the
                // bar.
                PointF anchor = new PointF(zeroX, top + barHeight / 2f);
                double plus = 0d;
                double minus = 0d;
                float plusLength = 0f;
                float minusLength = 0f;
                if (errorBars != null)
                {
                    switch (errorBars.__ne7f6c011776e8db7cd330b54())
                    {
                        // Custom takes per-point plus and minus entries, using 0 where a list is
                        // shorter than the point index.
                        case LabelPosition.Custom:
                            plus = errorBars.__n4b227777d4dd1fc61c6f884f().Count > pointIndex
                                ? errorBars.awme(errorBars.__n4b227777d4dd1fc61c6f884f()[pointIndex])
                                : 0d;
                            minus = errorBars.__nef2d127de37b942baad06145().Count > pointIndex
                                ? errorBars.awme(errorBars.__nef2d127de37b942baad06145()[pointIndex])
                                : 0d;
                            break;
                        case LabelPosition.Fixed:
                            plus = errorBars.__nd4735e3a265e16eee03f5971();
                            minus = plus;
                            break;
                        case LabelPosition.Percentage:
                            // Percentage is taken of the magnitude, so 10 on a value of -40 gives
                            // 4 both ways.
                            plus = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }
                    plusLength = (float)plus
                        / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                    minusLength = (float)minus
                        / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                    // The anchor moves away from zero toward the value's sign, mirrored when the
                    // axis flag is set.
                    if (valueAxis.__n44cb730c420480a0477b505a())
                    {
                        if (value > 0d)
                        {
                            anchor.X -= barEnd;
                        }
                        else
                        {
                            anchor.X += barEnd;
                        }
                    }
                    else
                    {
                        if (value > 0d)
                        {
                            anchor.X += barEnd;
                        }
                        else
                        {
                            anchor.X -= barEnd;
                        }
                    }
                    errorBars.awme(anchor, plusLength, minusLength);
                }

                float left;
                if (valueAxis.__n44cb730c420480a0477b505a())
                {
                    // The bar occupies [barEnd - barWidth, barEnd] from zero. Its left edge is
                    // that span mapped to screen direction, so 3..7 units for the example stack.
                    left = value >= 0d ? zeroX - barEnd : zeroX + barEnd - barWidth;
                }
                else
                {
                    left = value >= 0d ? zeroX + barEnd - barWidth : zeroX - barEnd;
                }

                RectangleF barRect = new RectangleF(left, top, barWidth, barHeight);
                // Clipping to the left and right edges trims the width. A bar fully outside
                // horizontally can end up with zero or negative width.
                if (barRect.X < bounds.X)
                {
                    barRect.Width -= bounds.X - barRect.X;
                    barRect.X = (float)bounds.X;
                }
                if (barRect.Right > bounds.Right + 1)
                {
                    barRect.Width -= barRect.Right - bounds.Right;
                }

                // Bars with no vertical overlap with the bounds are dropped, leaving current
                // empty.
                if (barRect.Bottom >= bounds.Y && barRect.Y <= bounds.Bottom)
                {
                    if (barRect.Y < bounds.Y)
                    {
                        barRect.Height -= bounds.Y - barRect.Y;
                        barRect.Y = (float)bounds.Y;
                    }
                    else if (barRect.Bottom > bounds.Bottom)
                    {
                        barRect.Height -= barRect.Bottom - bounds.Bottom;
                    }

                    // A clipped bar is kept only if roughly a third of its height remains. For
                    // barHeight 16, the threshold is 5, so a visible height of 4 or more passes.
                    if (barRect.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        // Zero-width bars are not drawn, but they still produce a label entry and
                        // a connector point.
                        if (!isEmpty)
                        {
                            DrawCell(context, point, barRect,
                                chartData.__n7902699be42c8a8e46fbbb45(series.__n0b918943df0962bc7a1824c0()).tqn(styleIndex),
                                zeroX, valueAxis);
                        }

                        object[] entry = new object[4];
                        bool labelOnRight;
                        // Labels go to the side away from zero. A bar whose centre lies left of
                        // zeroX labels leftward, and a zero value follows the axis flag.
                        if (barRect.X + barRect.Width / 2f < zeroX)
                        {
                            labelOnRight = false;
                        }
                        else if (value != 0d)
                        {
                            labelOnRight = true;
                        }
                        else
                        {
                            labelOnRight = !valueAxis.__n44cb730c420480a0477b505a();
                        }

                        // Entries are [style index, point index, clipped rectangle,
                        // label-on-right], the shape callers unpack.
                        entry[0] = (object)styleIndex;
                        entry[1] = (object)pointIndex;
                        entry[2] = (object)barRect;
                        entry[3] = (object)labelOnRight;
                        if (!point.__n5feceb66ffc86f38d952786c())
                        {
                            result.Add((object)entry);
                        }
                        if (series.__nc6f3ac57944a531490cd3990())
                        {
                            current.Add((object)barRect);
                            current.Add((object)labelOnRight);
                        }
                    }
                }
            }
            // AppendSegment is called for every point, including null or dropped ones. Because
            // their empty current never replaces previous, connectors bridge over such gaps.
            AppendSegment(context, series, ref previous, current);
        }
        return result;
    }

    private static void AppendSegment(RenderContext3 context,
                                      ChartSeries2 series,
                                      ref System.Collections.ArrayList previous,
                                      System.Collections.ArrayList current)
    {
        // Joining needs a previous kept bar, a current one, and the series' connector flag. Index
        // 0 holds the rectangle and index 1 the label side, as filled in BuildBarLayout.
        if (previous.Count > 0 && current.Count > 0 && series.__nc6f3ac57944a531490cd3990())
        {
            RectangleF rectangle1 = (RectangleF) previous[0];
            bool val = (bool) previous[1];
            RectangleF rectangle2 = (RectangleF) current[0];
            bool val2 = (bool) current[1];
            PointF start;
            PointF end;
            // The line runs from the facing horizontal edges: the lower edge of the upper bar to
            // the upper edge of the lower bar. The label side picks the left or right corner of
            // each bar.
            if (rectangle1.Y < rectangle2.Y)
            {
                start = val ? new PointF(rectangle1.Right, rectangle1.Bottom) : new PointF(rectangle1.Left, rectangle1.Bottom);
                end = val2 ? new PointF(rectangle2.Right, rectangle2.Top) : new PointF(rectangle2.Left, rectangle2.Top);
            }
            else
            {
                start = val ? new PointF(rectangle1.Right, rectangle1.Top) : new PointF(rectangle1.Left, rectangle1.Top);
                end = val2 ? new PointF(rectangle2.Right, rectangle2.Bottom) : new PointF(rectangle2.Left, rectangle2.Bottom);
            }
            LineDrawer.wtw(context, start, end, series.mcc());
        }
        // Since previous is passed by ref, the caller's list advances only when this point
        // produced a bar.
        if (current.Count > 0)
        {
            previous = current;
        }
    }
}
