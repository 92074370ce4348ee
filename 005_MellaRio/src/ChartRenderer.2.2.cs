/*
 * Lays out horizontal bars for one chart series inside a plot rectangle and returns the rectangles
 * that should be drawn. It also draws error bars and lines between neighbouring bars along the
 * way. ComputeBarLayout picks the primary or secondary axis pair and finds the zero position on
 * the value axis. It then splits the height into category slots and walks the series' points,
 * offsetting each bar by the same-sign values of earlier series on the same axis. After each point
 * it calls DrawConnector, which carries the last drawn bar forward by ref so each new bar can be
 * linked to it.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartRenderer
{
    /// <summary>
    /// Returns object[4] entries of series id, point index, clipped rectangle and a side flag;
    /// zero-width bars and bars clipped out of bounds get no entry. The list is empty when the
    /// series is not among the axis group's bar series.
    /// </summary>
    internal static ArrayList ComputeBarLayout(ShapeContext context, ChartModel chart, ChartElement series, Rectangle bounds, int pointCount)
    {
        AxisKind axisKind = series.aeke();
        CellType cellType = CellType.Bar;
        AxisCollection axes = chart.aioo();

        AxisScale categoryAxis;
        AxisScale valueAxis;
        int seriesCount;
        // Every axis, the series count and the series position below come from the same axis kind,
        // so bars only share slots with series on that axis.
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = chart.aioj();
            valueAxis = chart.aioq();
            seriesCount = axes.nbz(AxisKind.Primary, cellType);
        }
        else
        {
            categoryAxis = chart.aiok();
            valueAxis = chart.aior();
            seriesCount = axes.nbz(AxisKind.Secondary, cellType);
        }

        float zeroX;
        // The zero line sits at the fraction first/(first − second) of the width, taken from the
        // left edge or from the right edge depending on the value axis flag. For example, values
        // 50 and −50 give 0.5, the middle of the plot.
        if (valueAxis.__n2c624232cdd221771294dfbb())
        {
            zeroX = bounds.X + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
        }
        else
        {
            zeroX = bounds.Right - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
        }

        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Alignment3.Far)
        {
            return LayoutSeries(context, chart, series, bounds, zeroX);
        }

        // Both settings are stored as percentages; for example, 150 becomes 1.5 bar heights of
        // gap.
        float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
        float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;
        ArrayList result = new ArrayList();

        int slotCount;
        // Unless one of these flags is set, points sit on slot boundaries, so 5 points need 4
        // slots. A single point still gets 1 slot, which keeps the division below from being by
        // zero.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
        {
            slotCount = pointCount;
        }
        else
        {
            slotCount = pointCount - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotHeight = (double)bounds.Height / (double)slotCount;
        IList seriesList = axes.nbx(axisKind, new CellType[] { cellType });
        int seriesIndex = axes.nbx(series, axisKind, new CellType[] { cellType });
        if (seriesIndex == -1)
        {
            return new ArrayList();
        }

        int seriesId = series.aekh();
        BarGroup points = series.aejt();
        // Holds the rectangle and side of the last bar that produced a connector, and is updated
        // through DrawConnector.
        ArrayList previousConnector = new ArrayList();
        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
        {
            DataPoint point = points.fzi(pointIndex);
            // Each slot holds seriesCount bars, minus the shared overlaps, plus one gap. For
            // example, a slot of 60 with 3 series, overlap 0 and gap 1.5 gives 60 / 4.5 ≈ 13.3 per
            // bar, a gap of 20 split across both ends, and an offset of 13.3 per series index.
            float barHeight = (float)slotHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
            float overlapSize = barHeight * overlap;
            float gapSize = barHeight * gapWidth;
            float offset = seriesIndex * (barHeight - overlapSize);
            float top = (float)slotHeight * pointIndex + gapSize / 2f + offset;
            // The bar is pulled up by half a slot so it is centred on the boundary where its point
            // sits.
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !chart.__n624b60c58c9d8bfb6ff1886c())
            {
                top -= (float)(slotHeight / 2d);
            }

            if (categoryAxis.__n2c624232cdd221771294dfbb())
            {
                top = bounds.Y + top;
            }
            else
            {
                // When measured from the bottom, barHeight is also subtracted so top is still the
                // bar's upper edge.
                top = bounds.Y + bounds.Height - top - barHeight;
            }

            ArrayList connector = new ArrayList();
            if (point != null)
            {
                double value = point.__n8527a891e224136950ff32ca();
                double stackedValue = value;
                // Only earlier series in the list add to the offset, and only when their sign
                // matches; zero counts with the positives. For example, value 3 with earlier
                // values 2 and −1 gives a stacked value of 5.
                if (value >= 0d)
                {
                    for (int index = 0; index < seriesIndex; index++)
                    {
                        DataPoint other = ((ChartElement)seriesList[index]).aejt().fzi(pointIndex);
                        if (other != null)
                        {
                            double otherValue = other.__n8527a891e224136950ff32ca();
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
                        DataPoint other = ((ChartElement)seriesList[index]).aejt().fzi(pointIndex);
                        if (other != null)
                        {
                            double otherValue = other.__n8527a891e224136950ff32ca();
                            if (otherValue <= 0d)
                            {
                                stackedValue += otherValue;
                            }
                        }
                    }
                }

                // The bar's own length and the length to the outer end of the stack use the same
                // pixels-per-unit scale as zeroX.
                float barWidth = (float)Math.Abs(value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                float stackWidth = (float)Math.Abs(stackedValue) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                bool isEmpty = false;
                // A zero-width bar still takes part in the connector chain, but it gets no padding
                // and no result entry.
                if (barWidth == 0f)
                {
                    isEmpty = true;
                }

                SeriesRenderer errorBars = series.aejn();
                PointF anchor = new PointF(zeroX, top + barHeight / 2f);
                double plusAmount = 0d;
                double minusAmount = 0d;
                if (errorBars != null)
                {
                    // Custom amounts come from per-point lists and fall back to 0 past the list
                    // end. Fixed amounts use one value for both sides. Percentage amounts scale
                    // |value|, so 10 on a value of 40 gives ±4.
                    switch (errorBars.__ne7f6c011776e8db7cd330b54())
                    {
                        case BarStyle.Custom:
                            plusAmount = errorBars.__n4b227777d4dd1fc61c6f884f().Count > pointIndex
                                ? errorBars.vva(errorBars.__n4b227777d4dd1fc61c6f884f()[pointIndex])
                                : 0d;
                            minusAmount = errorBars.__nef2d127de37b942baad06145().Count > pointIndex
                                ? errorBars.vva(errorBars.__nef2d127de37b942baad06145()[pointIndex])
                                : 0d;
                            break;
                        case BarStyle.Fixed:
                            plusAmount = errorBars.__nd4735e3a265e16eee03f5971();
                            minusAmount = plusAmount;
                            break;
                        case BarStyle.Percentage:
                            plusAmount = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
                            minusAmount = plusAmount;
                            break;
                    }

                    float plusWidth = (float)plusAmount / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                    float minusWidth = (float)minusAmount / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                    // Moves the error bar anchor from zero to the outer end of the stack; which
                    // way it moves depends on the sign of the value and the axis direction.
                    if (valueAxis.__n2c624232cdd221771294dfbb())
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

                    errorBars.vva(anchor, plusWidth, minusWidth);
                }

                float left;
                // The bar covers the outer segment of its stack. For example, with zeroX 100,
                // stack 30 and bar 10, a positive value gives 70..80 when the flag is set and
                // 120..130 when it is not.
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    left = value >= 0d ? zeroX - stackWidth : zeroX + stackWidth - barWidth;
                }
                else
                {
                    left = value >= 0d ? zeroX + stackWidth - barWidth : zeroX - stackWidth;
                }

                RectangleF barRect = new RectangleF(left, top, barWidth, barHeight);
                // The left overflow is cut off exactly; the right is only trimmed when it exceeds
                // the bounds by more than one pixel, and then back to bounds.Right.
                if (barRect.X < bounds.X)
                {
                    barRect.Width -= bounds.X - barRect.X;
                    barRect.X = bounds.X;
                }

                if (barRect.Right > bounds.Right + 1)
                {
                    barRect.Width -= barRect.Right - bounds.Right;
                }

                // A bar entirely above or below the plot adds neither an entry nor a connector.
                if (barRect.Bottom >= bounds.Y && barRect.Y <= bounds.Bottom)
                {
                    if (barRect.Y < bounds.Y)
                    {
                        barRect.Height -= bounds.Y - barRect.Y;
                        barRect.Y = bounds.Y;
                    }
                    else if (barRect.Bottom > bounds.Bottom)
                    {
                        barRect.Height -= barRect.Bottom - bounds.Bottom;
                    }

                    // Clipped bars shorter than about a third of their full height are dropped;
                    // for example, with barHeight 13 the clipped height must reach 3.
                    if (barRect.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isEmpty)
                        {
                            ApplyCellPadding(context, point, barRect, zeroX, valueAxis);
                        }

                        object[] entry = new object[4];
                        bool alignRight;
                        // The flag records which end of the bar faces away from zero. A zero value
                        // has no direction, so the axis orientation decides it.
                        if (barRect.X + barRect.Width / 2f < zeroX)
                        {
                            alignRight = false;
                        }
                        else if (value != 0d)
                        {
                            alignRight = true;
                        }
                        else
                        {
                            alignRight = !valueAxis.__n2c624232cdd221771294dfbb();
                        }

                        entry[0] = seriesId;
                        entry[1] = pointIndex;
                        entry[2] = barRect;
                        entry[3] = alignRight;
                        if (!isEmpty)
                        {
                            result.Add(entry);
                        }

                        if (series.__nc6f3ac57944a531490cd3990())
                        {
                            connector.Add(barRect);
                            connector.Add(alignRight);
                        }
                    }
                }
            }

            // Runs for every point, including missing ones, which pass an empty connector.
            DrawConnector(context, series, ref previousConnector, connector);
        }

        return result;
    }

    /// <summary>
    /// Draws a line from the last connected bar to the current one, then makes the current bar the
    /// one to link from next.
    /// </summary>
    private static void DrawConnector(ShapeContext context, ChartElement series, ref ArrayList previous, ArrayList current)
    {
        if (previous.Count > 0 && current.Count > 0 && series.__nc6f3ac57944a531490cd3990())
        {
            RectangleF previousRect = (RectangleF)previous[0];
            bool previousRight = (bool)previous[1];
            RectangleF currentRect = (RectangleF)current[0];
            bool currentRight = (bool)current[1];
            PointF from;
            PointF to;
            // The line joins the facing horizontal edges: the previous bottom to the current top
            // when the previous bar is higher, and the reverse otherwise. The corner on each edge
            // follows that bar's side flag.
            if (previousRect.Y < currentRect.Y)
            {
                from = previousRight
                    ? new PointF(previousRect.Right, previousRect.Bottom)
                    : new PointF(previousRect.Left, previousRect.Bottom);
                to = currentRight
                    ? new PointF(currentRect.Right, currentRect.Top)
                    : new PointF(currentRect.Left, currentRect.Top);
            }
            else
            {
                from = previousRight
                    ? new PointF(previousRect.Right, previousRect.Top)
                    : new PointF(previousRect.Left, previousRect.Top);
                to = currentRight
                    ? new PointF(currentRect.Right, currentRect.Bottom)
                    : new PointF(currentRect.Left, currentRect.Bottom);
            }

            series.aekb().aelg(from, to);
        }

        // An empty current list keeps the older bar, so the next drawn bar links across missing or
        // dropped points.
        if (current.Count > 0)
        {
            previous = current;
        }
    }
}
