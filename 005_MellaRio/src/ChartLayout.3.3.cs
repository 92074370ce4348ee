/*
 * Works out horizontal bar rectangles for one series of a bar group and returns them. Each value
 * is stacked on the same-sign values of the series before it in the group. Each result entry holds
 * the series number, point index, rectangle and a side flag. Along the way it passes each kept,
 * non-empty bar to DrawBarLabel and computes error-bar anchors and lengths. After every point it
 * calls DrawSegment, which carries state between points only through the previous list passed by
 * reference. A vertical category axis is handed to the other overload instead.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout
{
    internal static ArrayList BuildBarLayout(RenderContext context, ChartArea chartArea, CellFormat3 series, Rectangle bounds, int categoryCount)
    {
        Orientation2 axisGroup = series.afwg();
        CellKind4 kind = CellKind4.Bar;
        Calendar groups = chartArea.akbe();
        _ = groups.Count;

        CellContext2 categoryAxis;
        CellContext2 valueAxis;
        int seriesCount;
        // The axis group decides which pair of axes is read and which group count becomes
        // seriesCount.
        if (axisGroup == Orientation2.Primary)
        {
            categoryAxis = chartArea.akaz();
            valueAxis = chartArea.akbg();
            seriesCount = groups.omn(Orientation2.Primary, kind);
        }
        else
        {
            categoryAxis = chartArea.akba();
            valueAxis = chartArea.akbh();
            seriesCount = groups.omn(Orientation2.Secondary, kind);
        }

        // With A from __nb17ef6d19c7a5b1ee83b907c and B from __nf5ca38f748a1d6eaf726b8a4, origin
        // lies A/(A-B) of the width in from one side. For example, A=10, B=-10, X=0, Width=200
        // gives 100. The flag picks the side: true measures from the left edge, false from the
        // right edge.
        float origin = 0f;
        if (valueAxis.__n2c624232cdd221771294dfbb())
        {
            origin = bounds.X + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
        }
        else
        {
            origin = bounds.Right - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
        }

        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Orientation3.Vertical)
        {
            // Returns the result of the overload that takes the computed origin as a float;
            // nothing below runs in that case.
            return BuildBarLayout(context, chartArea, series, bounds, origin);
        }

        valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        float overlapRatio = series.__n4ec9599fc203d176a301536c() / 100f;
        float gapRatio = series.__n4523540f1504cd17100c4835() / 100f;
        ArrayList result = new ArrayList();

        // When neither flag holds, categories sit on row edges instead of inside rows. So n
        // categories need n-1 rows, with a minimum of 1. For example, 3 categories and height 100
        // give rowHeight 50, and the groups are centered at 0, 50 and 100 by the half-row shift
        // further down.
        int rowCount;
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chartArea.__ne29c9c180c6279b0b02abd6a())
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
        IList seriesList = groups.oml(axisGroup, new CellKind4[] { kind });
        // A series not found in the group yields an empty list before any point is laid out.
        int seriesIndex = groups.oml(series, axisGroup, new CellKind4[] { kind });
        if (seriesIndex == -1)
        {
            return new ArrayList();
        }

        int seriesNumber = series.afwj();
        ItemGroup points = series.afvv();
        // Holds the bar and side flag of the last kept bar; DrawSegment replaces it only when a
        // new one exists.
        ArrayList previous = new ArrayList();
        for (int index = 0; index < points.Count; index++)
        {
            DataPoint point = points.hhe(index);
            // The row holds seriesCount bars, less the overlapped shares, plus one gap. For
            // example, rowHeight 60, 2 series, overlap 0 and gap 100% give 60/3=20. That makes the
            // gap 20, series 1 offset by 20, and top = 60*index + 10 + 20.
            float barHeight = (float)rowHeight / (seriesCount - overlapRatio * (seriesCount - 1) + gapRatio);
            float overlapHeight = barHeight * overlapRatio;
            float gapHeight = barHeight * gapRatio;
            float offset = seriesIndex * (barHeight - overlapHeight);
            float top = (float)rowHeight * index + gapHeight / 2f + offset;
            // Shifts the group up by half a row, so that category i centers on i*rowHeight.
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !chartArea.__ne29c9c180c6279b0b02abd6a())
            {
                top -= (float)(rowHeight / 2d);
            }
            // When the flag is false, rows run upward from the bottom edge, so the bar's own
            // height is also subtracted.
            if (categoryAxis.__n2c624232cdd221771294dfbb())
            {
                top = bounds.Y + top;
            }
            else
            {
                top = bounds.Y + bounds.Height - top - barHeight;
            }

            // Stays empty for a null point or a dropped bar, so DrawSegment then keeps the earlier
            // bar.
            ArrayList current = new ArrayList();
            if (point != null)
            {
                double value = point.__n8527a891e224136950ff32ca();
                double stacked = value;
                // Only earlier series in the group count, and only values of the same sign:
                // positives stack on positives, while negatives and zeros stack on non-positives.
                // For example, earlier values 3 and -2 with value 4 give 7; with value -1 they
                // give -3.
                if (value >= 0d)
                {
                    for (int other = 0; other < seriesIndex; other++)
                    {
                        DataPoint otherPoint = ((CellFormat3)seriesList[other]).afvv().hhe(index);
                        if (otherPoint != null)
                        {
                            double otherValue = otherPoint.__n8527a891e224136950ff32ca();
                            if (otherValue > 0d)
                            {
                                stacked += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int other = 0; other < seriesIndex; other++)
                    {
                        DataPoint otherPoint = ((CellFormat3)seriesList[other]).afvv().hhe(index);
                        if (otherPoint != null)
                        {
                            double otherValue = otherPoint.__n8527a891e224136950ff32ca();
                            if (otherValue <= 0d)
                            {
                                stacked += otherValue;
                            }
                        }
                    }
                }

                // Both width and position use the same pixels-per-unit scale, Width/(A-B).
                // Position is the distance from origin to the far end of the stacked run, so the
                // bar spans from position-width to position.
                float width = (float)Math.Abs(value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                float position = (float)Math.Abs(stacked) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                bool isEmpty = width == 0f;

                DataSeries2 errorBars = series.afvp();
                PointF anchor = new PointF(origin, top + barHeight / 2f);
                double plus = 0d;
                double minus = 0d;
                float plusLength = 0f;
                float minusLength = 0f;
                if (errorBars != null)
                {
                    // Custom reads per-point entries from two lists, and indexes beyond a list's
                    // end count as 0. Fixed uses one value for both directions. Percentage takes
                    // that value as a percent of |value|.
                    switch (errorBars.__ne7f6c011776e8db7cd330b54())
                    {
                        case LabelAlignment.Custom:
                            if (errorBars.__n4b227777d4dd1fc61c6f884f().Count > index)
                            {
                                plus = errorBars.xgk(errorBars.__n4b227777d4dd1fc61c6f884f()[index]);
                            }
                            else
                            {
                                plus = 0d;
                            }
                            if (errorBars.__nef2d127de37b942baad06145().Count > index)
                            {
                                minus = errorBars.xgk(errorBars.__nef2d127de37b942baad06145()[index]);
                            }
                            else
                            {
                                minus = 0d;
                            }
                            break;
                        case LabelAlignment.Fixed:
                            plus = errorBars.__nd4735e3a265e16eee03f5971();
                            minus = plus;
                            break;
                        case LabelAlignment.Percentage:
                            plus = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }

                    plusLength = (float)plus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                    minusLength = (float)minus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                    // Moves the anchor from origin to the far end of the stack, in the same
                    // direction the bar grows below.
                    if (valueAxis.__n2c624232cdd221771294dfbb())
                    {
                        if (value < 0d)
                        {
                            anchor.X += position;
                        }
                        else
                        {
                            anchor.X -= position;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            anchor.X -= position;
                        }
                        else
                        {
                            anchor.X += position;
                        }
                    }
                    errorBars.xgk(anchor, plusLength, minusLength);
                }

                // Places the bar so its far edge is the stack end. For example, with the flag
                // false, origin 100, position 70 and width 40, positive values give left 130 and
                // negative values give left 30.
                float left;
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    if (value >= 0d)
                    {
                        left = origin - position;
                    }
                    else
                    {
                        left = origin + position - width;
                    }
                }
                else
                {
                    if (value >= 0d)
                    {
                        left = origin + position - width;
                    }
                    else
                    {
                        left = origin - position;
                    }
                }

                RectangleF bar = new RectangleF(left, top, width, barHeight);
                // Clips horizontally to bounds. The right-side test allows 1 pixel of slack, but
                // the trim still goes to the exact right edge.
                if (bar.X < bounds.X)
                {
                    bar.Width -= bounds.X - bar.X;
                    bar.X = (float)bounds.X;
                }
                if (bar.Right > bounds.Right + 1)
                {
                    bar.Width -= bar.Right - bounds.Right;
                }

                // Bars lying fully above or below bounds are skipped. Otherwise only one vertical
                // side is clipped, top first.
                if (bar.Bottom >= bounds.Y && bar.Y <= bounds.Bottom)
                {
                    if (bar.Y < bounds.Y)
                    {
                        bar.Height -= bounds.Y - bar.Y;
                        bar.Y = (float)bounds.Y;
                    }
                    else if (bar.Bottom > bounds.Bottom)
                    {
                        bar.Height -= bar.Bottom - bounds.Bottom;
                    }

                    // A bar clipped to under about a third of its height is dropped. For example,
                    // barHeight 20 needs a clipped height of at least 5.33.
                    if (bar.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isEmpty)
                        {
                            DrawBarLabel(context, point, bar, origin, valueAxis);
                        }

                        object[] entry = new object[4];
                        bool labelOnRight;
                        // A bar whose center lies left of origin gets false. A zero value takes
                        // the flag's negation, because such a bar has no direction of its own.
                        if (bar.X + bar.Width / 2f < origin)
                        {
                            labelOnRight = false;
                        }
                        else if (value != 0d)
                        {
                            labelOnRight = true;
                        }
                        else
                        {
                            labelOnRight = !valueAxis.__n2c624232cdd221771294dfbb();
                        }

                        entry[0] = seriesNumber;
                        entry[1] = index;
                        entry[2] = bar;
                        entry[3] = labelOnRight;
                        // Zero-width bars are left out of the result, but they still count as the
                        // previous bar for DrawSegment.
                        if (!isEmpty)
                        {
                            result.Add(entry);
                        }
                        if (series.__nc6f3ac57944a531490cd3990())
                        {
                            current.Add(bar);
                            current.Add(labelOnRight);
                        }
                    }
                }
            }

            // Runs for every point, even null ones, so the previous list moves on only through
            // kept bars.
            DrawSegment(context, series, ref previous, current);
        }
        return result;
    }

    private static void DrawSegment(RenderContext context, CellFormat3 series, ref ArrayList previous, ArrayList current)
    {
        // Does nothing unless both lists hold a bar and the series flag still holds.
        if (previous.Count > 0 && current.Count > 0 && series.__nc6f3ac57944a531490cd3990())
        {
            RectangleF previousBar = (RectangleF)previous[0];
            bool previousRight = (bool)previous[1];
            RectangleF currentBar = (RectangleF)current[0];
            bool currentRight = (bool)current[1];
            PointF start;
            PointF end;
            // If the previous bar is higher, the points go from its bottom to the current bar's
            // top; otherwise from its top to the current bar's bottom. Each side's stored flag
            // picks right or left corners.
            if (previousBar.Y < currentBar.Y)
            {
                if (previousRight)
                {
                    start = new PointF(previousBar.Right, previousBar.Bottom);
                }
                else
                {
                    start = new PointF(previousBar.Left, previousBar.Bottom);
                }
                if (currentRight)
                {
                    end = new PointF(currentBar.Right, currentBar.Top);
                }
                else
                {
                    end = new PointF(currentBar.Left, currentBar.Top);
                }
            }
            else
            {
                if (previousRight)
                {
                    start = new PointF(previousBar.Right, previousBar.Top);
                }
                else
                {
                    start = new PointF(previousBar.Left, previousBar.Top);
                }
                if (currentRight)
                {
                    end = new PointF(currentBar.Right, currentBar.Bottom);
                }
                else
                {
                    end = new PointF(currentBar.Left, currentBar.Bottom);
                }
            }
            series.afwd().afxi(start, end);
        }

        // An empty current list leaves previous unchanged, so a later bar connects to the last
        // kept one across gaps.
        if (current.Count > 0)
        {
            previous = current;
        }
    }
}
