/*
 * Lays out horizontal bars for one series of a bar chart, then places their data labels.
 * LayoutBars splits the plot height into category bands and sizes each bar from the series count,
 * overlap and gap settings. It measures each bar's length from the cross value across the
 * value-axis range, clips the bar to the plot area and records one four-element row per kept
 * point. DrawSeries takes a list of those rows and hands each one to DrawLabel, which positions
 * the label inside or beside its bar. LayoutBars must build the rows first, because DrawSeries
 * casts every element back to that exact shape.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartRenderer
{
    /// <summary>
    /// Returns an ArrayList of object[4] rows holding series order, point index, bar rectangle and
    /// whether the bar extends right of the origin. Points that are null, flagged, fully outside
    /// the plot or clipped too thin get no row. A series not found among the bar series yields an
    /// empty list.
    /// </summary>
    internal static ArrayList LayoutBars(ShapeContext context, ChartModel chart, ChartElement series, Rectangle plotArea, float origin, double crossValue, int categoryCount)
    {
        AxisKind axisKind = series.aeke();
        CellType chartType = CellType.Bar;
        AxisCollection axes = chart.aioo();
        AxisScale categoryAxis;
        AxisScale valueAxis;
        int seriesCount;
        // Primary series use the primary category and value axes and count only primary bar
        // series; every other series uses the secondary ones.
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = chart.aioj();
            valueAxis = chart.aioq();
            seriesCount = axes.nbz(AxisKind.Primary, CellType.Bar);
        }
        else
        {
            categoryAxis = chart.aiok();
            valueAxis = chart.aior();
            seriesCount = axes.nbz(AxisKind.Secondary, CellType.Bar);
        }

        // Time-based category axes are handled entirely by LayoutRows, so none of the band
        // arithmetic below applies to them.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Alignment3.Time)
        {
            return LayoutRows(context, chart, series, plotArea, origin, crossValue);
        }

        // When the value axis flag is set, the maximum, minimum and cross value all pass through
        // apab, so the length formula below works in one consistent space.
        double axisMax = valueAxis.__n3fdba35f04dc8c462986c992()
            ? valueAxis.apab(valueAxis.__nb17ef6d19c7a5b1ee83b907c())
            : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        double axisMin = valueAxis.__n3fdba35f04dc8c462986c992()
            ? valueAxis.apab(valueAxis.__nf5ca38f748a1d6eaf726b8a4())
            : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        if (valueAxis.__n3fdba35f04dc8c462986c992())
        {
            crossValue = valueAxis.apab(crossValue);
        }

        float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
        float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;
        ArrayList result = new ArrayList();
        int bandCount;
        // Without either flag, bars are centred on category lines, so n categories span n-1 bands.
        // A single category is kept at one band to avoid dividing by zero. For example, height 300
        // with 4 categories gives 3 bands of 100.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
        {
            bandCount = categoryCount;
        }
        else
        {
            bandCount = categoryCount - 1;
            if (bandCount == 0)
            {
                bandCount = 1;
            }
        }

        double bandSize = (double)plotArea.Height / (double)bandCount;
        int seriesIndex = axes.nbx(series, axisKind, new CellType[] { chartType });
        if (seriesIndex == -1)
        {
            return new ArrayList();
        }

        int seriesOrder = series.aekh();
        BarGroup points = series.aejt();
        for (int index = 0; index < points.Count; index++)
        {
            DataPoint point = points.fzi(index);
            // Each band holds seriesCount bars, minus the overlapped share, plus one gap. For
            // example, band 100, 2 series, overlap 0 and gap 150 give about 28.57 per bar, a gap
            // of about 42.86, and an offset of 28.57 for the second series.
            float barHeight = (float)bandSize / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
            float overlapSize = barHeight * overlap;
            float gapSize = barHeight * gapWidth;
            float offset = seriesIndex * (barHeight - overlapSize);
            float barTop = (float)bandSize * index + gapSize / 2f + offset;
            // In the centred layout, half a band is subtracted so the bar group straddles its
            // category line.
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !chart.__n624b60c58c9d8bfb6ff1886c())
            {
                barTop -= (float)(bandSize / 2d);
            }

            // With the category axis flag the offset runs down from the top of the plot. Otherwise
            // it is mirrored from the bottom, and barHeight is subtracted so the value is still
            // the rectangle's top edge.
            if (categoryAxis.__n2c624232cdd221771294dfbb())
            {
                barTop = plotArea.Y + barTop;
            }
            else
            {
                barTop = plotArea.Y + plotArea.Height - barTop - barHeight;
            }

            // A skipped point still keeps its slot, because each position depends only on the
            // index.
            if (point == null || point.__n5feceb66ffc86f38d952786c())
            {
                continue;
            }

            double pointValue = point.__n8527a891e224136950ff32ca();
            // The length is measured from the cross value and scaled by the axis range. A
            // positive result extends to the left of the origin unless the value axis flag flips
            // it.
            float barLength = (float)(crossValue - pointValue) / (float)(axisMax - axisMin) * plotArea.Width;
            // A bar of zero length skips ApplyCellPadding further down.
            bool zeroLength = false;
            if (barLength == 0f)
            {
                zeroLength = true;
            }

            SeriesRenderer errorBars = series.aejn();
            PointF errorOrigin = new PointF(origin, barTop + barHeight / 2f);
            double plusValue = 0d;
            double minusValue = 0d;
            float plusLength = 0f;
            float minusLength = 0f;
            // Custom error values are read per point by index, with 0 when the list is shorter.
            // Fixed uses one amount in both directions. Percentage takes that amount as a percent
            // of the absolute value, so 10 on a value of -40 gives 4 each way. The lengths use the
            // bar's scale, and the error origin moves to the bar's far end.
            if (errorBars != null)
            {
                switch (errorBars.__ne7f6c011776e8db7cd330b54())
                {
                    case BarStyle.Custom:
                        plusValue = errorBars.__n4b227777d4dd1fc61c6f884f().Count > index
                            ? errorBars.vva(errorBars.__n4b227777d4dd1fc61c6f884f()[index])
                            : 0d;
                        minusValue = errorBars.__nef2d127de37b942baad06145().Count > index
                            ? errorBars.vva(errorBars.__nef2d127de37b942baad06145()[index])
                            : 0d;
                        break;
                    case BarStyle.Fixed:
                        plusValue = errorBars.__nd4735e3a265e16eee03f5971();
                        minusValue = plusValue;
                        break;
                    case BarStyle.Percentage:
                        plusValue = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(pointValue) / 100d;
                        minusValue = plusValue;
                        break;
                }

                plusLength = (float)plusValue / (float)(axisMax - axisMin) * plotArea.Width;
                minusLength = (float)minusValue / (float)(axisMax - axisMin) * plotArea.Width;
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    errorOrigin.X += barLength;
                }
                else
                {
                    errorOrigin.X -= barLength;
                }

                errorBars.vva(errorOrigin, plusLength, minusLength);
            }

            // Normalises the bar to a positive length with barLeft on its left edge. For example,
            // cross 0, value 5, range 10 and width 200 give barLength -100. Without the value axis
            // flag the bar starts at the origin and runs 100 to the right; with the flag it runs
            // 100 to the left.
            float barLeft = origin;
            if (!valueAxis.__n2c624232cdd221771294dfbb())
            {
                if (barLength < 0f)
                {
                    barLength = -barLength;
                }
                else
                {
                    barLeft -= barLength;
                }
            }
            else if (barLength < 0f)
            {
                barLength = -barLength;
                barLeft -= barLength;
            }

            // The width gets one extra unit before any clipping.
            RectangleF bar = new RectangleF(barLeft, barTop, barLength + 1f, barHeight);
            if (bar.X < plotArea.X)
            {
                bar.Width -= plotArea.X - bar.X;
                bar.X = plotArea.X;
            }

            // An overhang of up to one unit past the right edge is tolerated. Beyond that, the bar
            // is trimmed back to exactly plotArea.Right.
            if (bar.Right > plotArea.Right + 1)
            {
                bar.Width -= bar.Right - plotArea.Right;
            }

            if (bar.Bottom < plotArea.Y || bar.Y > plotArea.Bottom)
            {
                continue;
            }

            if (bar.Y < plotArea.Y)
            {
                bar.Height -= plotArea.Y - bar.Y;
                bar.Y = plotArea.Y;
            }
            else if (bar.Bottom > plotArea.Bottom)
            {
                bar.Height -= bar.Bottom - plotArea.Bottom;
            }

            // Bars clipped to less than about a third of their height are dropped. With barHeight
            // 28.57, a bar left shorter than about 8.19 after clipping gets no row.
            if (bar.Height + 1f < (barHeight - 1f) / 3f)
            {
                continue;
            }

            if (!zeroLength)
            {
                ApplyCellPadding(context, point, bar, origin, valueAxis);
            }

            object[] row = new object[4];
            bool extendsRight;
            // The direction is read from the clipped rectangle: a bar starting left of the origin
            // counts as leftward. A zero value at the origin falls back to the opposite of the
            // value axis flag.
            if (bar.X < origin)
            {
                extendsRight = false;
            }
            else if (pointValue != 0d)
            {
                extendsRight = true;
            }
            else
            {
                extendsRight = !valueAxis.__n2c624232cdd221771294dfbb();
            }

            row[0] = seriesOrder;
            row[1] = index;
            row[2] = bar;
            row[3] = extendsRight;
            result.Add(row);
        }

        return result;
    }

    /// <summary>
    /// Passes the clipped bar rectangle to the point's aoxe and aoxf parts and to
    /// ArcPointCalculator.amrx. Because bounds is a struct copy, shrinking it by half of aoxf's
    /// value affects only the aelg call, not the earlier calls or the caller's rectangle.
    /// </summary>
    private static void ApplyCellPadding(ShapeContext context, DataPoint point, RectangleF bounds, float origin, AxisScale axis)
    {
        if (point.aoxe().__n4b227777d4dd1fc61c6f884f() != 0 || point.aoxf().aelh())
        {
            point.__n5feceb66ffc86f38d952786c(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height));
        }

        ArcPointCalculator.amrx(point);
        if (point.aoxe().__n4b227777d4dd1fc61c6f884f() != 0)
        {
            point.aoxe().__n5feceb66ffc86f38d952786c(bounds);
        }

        bounds.Width -= point.aoxf().__n6b86b273ff34fce19d6b804e() / 2f;
        bounds.Height -= point.aoxf().__n6b86b273ff34fce19d6b804e() / 2f;
        point.aoxf().aelg(bounds);
    }

    internal static void DrawSeries(ShapeContext context, ChartModel chart, Rectangle plotArea, ArrayList rows)
    {
        // When CurrencyFormatter.acia returns true for the plot area, no labels are placed.
        if (CurrencyFormatter.acia(plotArea))
        {
            return;
        }

        AxisCollection axes = chart.aioo();
        for (int index = 0; index < rows.Count; index++)
        {
            object[] row = (object[])rows[index];
            int seriesOrder = (int)row[0];
            int pointIndex = (int)row[1];
            RectangleF bar = (RectangleF)row[2];
            bool extendsRight = (bool)row[3];
            ChartElement series = axes.nbz(seriesOrder);
            // Each label is measured against the category axis that matches its series' primary or
            // secondary assignment.
            AxisScale axis = series.aeke() == AxisKind.Primary ? chart.aioj() : chart.aiok();
            DrawLabel(context, axis, axes, seriesOrder, pointIndex, bar, extendsRight, plotArea.Width);
        }
    }

    private static void DrawLabel(ShapeContext context, AxisScale axis, AxisCollection axes, int seriesOrder, int pointIndex, RectangleF bar, bool extendsRight, int plotWidth)
    {
        axes.nbz(seriesOrder);
        ElementLayout layout = axes.nbz(seriesOrder).aejt().fzi(pointIndex).aoxg();
        SizeF size = LabelMetrics.vuo(context, axis, axes, seriesOrder, pointIndex, plotWidth);
        float x = 0f;
        // The label is centred vertically on the bar, whatever its horizontal position.
        float y = bar.Y + (bar.Height - size.Height) / 2f;
        Alignment2 position = layout.__n7902699be42c8a8e46fbbb45();
        // An Automatic position is resolved through LabelMetrics.vuo from a series-level value.
        if (position == Alignment2.Automatic)
        {
            position = LabelMetrics.vuo(axes.nbz(seriesOrder).__n8527a891e224136950ff32ca());
        }

        // Center centres the label on the bar. InsideBase puts it at the origin end, InsideEnd at
        // the far end, and any other position just outside the far end. Each case is mirrored for
        // bars that extend left.
        switch (position)
        {
            case Alignment2.Center:
                x = bar.X + bar.Width / 2f - size.Width / 2f;
                break;
            case Alignment2.InsideBase:
                if (extendsRight)
                {
                    x = bar.X + 5;
                }
                else
                {
                    x = bar.X + bar.Width - size.Width;
                }
                break;
            case Alignment2.InsideEnd:
                if (extendsRight)
                {
                    x = bar.X + bar.Width - size.Width - 1;
                }
                else
                {
                    x = bar.X + 6;
                }
                break;
            default:
                if (extendsRight)
                {
                    x = bar.X + bar.Width + 5;
                }
                else
                {
                    x = bar.X - size.Width;
                }
                break;
        }

        // Stops the label, plus the LabelMetrics.vun margin, from crossing the bar's base side.
        // For a rightward bar, x is raised to at least bar.X + vun; for a leftward bar, x is
        // lowered until its right edge plus vun meets bar.Right. For example, a Center label 40
        // wide on a rightward bar at X 50 with width 10 starts at 35 and moves to 50 + vun.
        if (extendsRight)
        {
            if (x - LabelMetrics.vun < bar.X)
            {
                x += bar.X - (x - LabelMetrics.vun);
            }
        }
        else if (x + LabelMetrics.vun + size.Width > bar.Right)
        {
            x -= x + LabelMetrics.vun + size.Width - bar.Right;
        }

        // The label rectangle is stored in layout.aset(), with the position converted by achz and
        // the size by achx. The direction, gas and a final vuo call follow, and that last call
        // reads fzu back from the same object.
        layout.aset().fzv = new Rectangle(CurrencyFormatter.achz(x), CurrencyFormatter.achz(y), CurrencyFormatter.achx(size.Width), CurrencyFormatter.achx(size.Height));
        layout.aset().gam(extendsRight);
        layout.aset().gas();
        LabelMetrics.vuo(context, axis, axes, seriesOrder, pointIndex, layout.aset().fzu);
    }
}
