/*
 * Computes bar rectangles for one stacked-bar series drawn horizontally against a date-valued
 * category axis, draws each visible bar's border, and returns label descriptors. Dated categories
 * are bucketed into periods of equal height. Within a period, the series gets a band whose
 * position comes from its index among same-kind StackedBar series. Its horizontal extent starts
 * where the same-sign values of the earlier series in that group end. Error bars, if set, are
 * anchored at each bar's stacked end, and one connector list is carried across all categories into
 * DrawConnectors.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarLayout
{
    /// <summary>
    /// Returns an ArrayList of object[4] entries (series position, category index, clipped
    /// RectangleF, right-align flag), where origin is the X pixel that bars grow from. If the
    /// series is not found in its own group, whatever has been collected so far is returned,
    /// possibly nothing.
    /// </summary>
    private static ArrayList LayoutSeries(RenderContext context, ChartModel2 chart, ChartSeries2 series, Rectangle bounds, float origin)
    {
        ArrowType2 kind = series.Mode();
        SymbolSet template = SymbolSet.StackedBar;
        NodeList nodes = chart.msc();

        AxisRange categoryAxis;
        AxisRange valueAxis;
        int categoryCount;
        ArrayList categories;
        // Primary and secondary series each use their own pair of axes, group count and category
        // source, so stacking only combines series of the same kind.
        if (kind == ArrowType2.Primary)
        {
            categoryAxis = chart.mrw();
            valueAxis = chart.mse();
            categoryCount = nodes.CountByKindAndTemplate(ArrowType2.Primary, template);
            categories = ListHelper.usd(chart.msc().GetNodes(), chart.__n9f14025af0065b30e47e23eb());
        }
        else
        {
            categoryAxis = chart.mrx();
            valueAxis = chart.__n4a44dc15364204a80fe80e90();
            categoryCount = nodes.CountByKindAndTemplate(ArrowType2.Secondary, template);
            categories = ListHelper.usd(chart.msc().GetLinks(), chart.__n9f14025af0065b30e47e23eb());
        }

        // Both settings are percentages turned into fractions of one bar height: gapRatio lets
        // neighbouring bands overlap, and overlapRatio adds spare space to each period.
        float gapRatio = series.Rotation() / 100f;
        float overlapRatio = series.Duration() / 100f;
        ArrayList result = new ArrayList();
        int categoryTotal = categories.Count;
        CropMode baseUnit = categoryAxis.__n624b60c58c9d8bfb6ff1886c();
        int minDate = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int maxDate = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();

        int periodCount;
        // When either flag is set, both end periods count, so a span of 4 gives 5 slots. Otherwise
        // the span itself is used, bars are later shifted half a slot back, and a zero span is
        // forced to 1 so the division below cannot be by zero.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
        {
            periodCount = LayoutEngine.GetDateDifference(baseUnit, maxDate, minDate, chart.__n9f14025af0065b30e47e23eb()) + 1;
        }
        else
        {
            periodCount = LayoutEngine.GetDateDifference(baseUnit, maxDate, minDate, chart.__n9f14025af0065b30e47e23eb());
            if (periodCount == 0)
            {
                periodCount = 1;
            }
        }

        // Height of one period slot in pixels; each category's offset is a whole multiple of it.
        double periodHeight = (double)bounds.Height / periodCount;
        // Kept outside the loop so DrawConnectors sees the same list for every category.
        ArrayList connectors = new ArrayList();
        for (int index = 0; index < categoryTotal; index++)
        {
            DataPoint point = series.Values2().hvu(index);
            // Splits the slot so that categoryCount bands, each overlapping the next by gap, plus
            // the overlap space fill it exactly. Example: periodHeight 100, 3 series, gapRatio 0.5
            // and overlapRatio 1 give 100 / (3 - 1 + 1) = 33.3, gap 16.7 and overlap 33.3.
            float barHeight = (float)(periodHeight / (categoryCount - gapRatio * (categoryCount - 1) + overlapRatio));
            float gap = barHeight * gapRatio;
            float overlap = barHeight * overlapRatio;
            // The category text is parsed as an integer date (a non-numeric entry throws a
            // FormatException), then snapped to its period start so dates in one period share a
            // slot.
            int date = int.Parse(categories[index].ToString());
            date = LayoutEngine.GetPeriodStart(baseUnit, date, chart.__n9f14025af0065b30e47e23eb());
            int periodIndex = LayoutEngine.GetDateDifference(baseUnit, date, minDate, chart.__n9f14025af0065b30e47e23eb());
            // Example: period index 2 with periodHeight 50 puts the slot 100 pixels from the
            // starting edge.
            float offset = (float)(periodHeight * periodIndex);
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !chart.__n624b60c58c9d8bfb6ff1886c())
            {
                offset -= (float)(periodHeight / 2d);
            }

            float top;
            // With this category axis flag set, slots run downward from the top edge; otherwise
            // they run upward from the bottom, which is why the bar's own height is subtracted.
            // Half the overlap space goes before the first band.
            if (categoryAxis.__n2c624232cdd221771294dfbb())
            {
                top = (float)(bounds.Y + offset + overlap / 2f);
            }
            else
            {
                top = bounds.Y + bounds.Height - barHeight - offset - overlap / 2f;
            }

            // The group is looked up again for each category but is the same each time;
            // seriesIndex picks the band and also limits which series are stacked beneath.
            IList seriesList = nodes.GetNodesByKindAndTemplates(kind, new SymbolSet[] { template });
            int seriesIndex = nodes.IndexOfNodeByKindAndTemplates(series, kind, new SymbolSet[] { template });
            if (seriesIndex == -1)
            {
                return result;
            }

            int seriesPosition = series.IndexInParent();
            // Each later series in the group moves one band step, barHeight minus gap, further
            // along the slot direction.
            if (categoryAxis.__n2c624232cdd221771294dfbb())
            {
                top += seriesIndex * (barHeight - gap);
            }
            else
            {
                top -= seriesIndex * (barHeight - gap);
            }

            ArrayList labelBounds = new ArrayList();
            // A missing data point gets no bar and no label, but connectors are still drawn for
            // this category.
            if (point != null)
            {
                double value = point.__n3fdba35f04dc8c462986c992();
                double total = value;
                // total becomes the stacked end. A zero or positive value adds only the positive
                // values of earlier series; a negative value adds only their zero or negative
                // ones. Example: earlier values 5, -3 and 2 with value 4 give a total of 11.
                if (value >= 0d)
                {
                    for (int i = 0; i < seriesIndex; i++)
                    {
                        DataPoint below = ((ChartSeries2)seriesList[i]).Values2().hvu(index);
                        if (below != null)
                        {
                            double belowValue = below.__n3fdba35f04dc8c462986c992();
                            if (belowValue > 0d)
                            {
                                total += belowValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < seriesIndex; i++)
                    {
                        DataPoint below = ((ChartSeries2)seriesList[i]).Values2().hvu(index);
                        if (below != null)
                        {
                            double belowValue = below.__n3fdba35f04dc8c462986c992();
                            if (belowValue <= 0d)
                            {
                                total += belowValue;
                            }
                        }
                    }
                }

                // Both lengths are scaled to pixels by the value axis span: width is the bar's own
                // length, and left is the distance from origin to the stacked end. Example: span
                // 100, plot width 400, value 4 and total 11 give width 16 and left 44.
                float width = (float)Math.Abs(value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                float left = (float)Math.Abs(total) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                bool isEmpty = width == 0f;

                ValueSeries errorBars = series.Path();
                if (errorBars != null)
                {
                    PointF barEnd = new PointF(origin, top + barHeight / 2f);
                    double plusError = 0d;
                    double minusError = 0d;
                    switch (errorBars.__ne7f6c011776e8db7cd330b54())
                    {
                        // Custom errors are read per category from two lists, plus first and then
                        // minus. An index past a list's end yields 0, and a conversion failure is
                        // logged instead of thrown.
                        case LabelMode.Custom:
                        {
                            double customError = 0d;
                            try
                            {
                                customError = errorBars.__n4b227777d4dd1fc61c6f884f().Count <= index
                                    ? 0d
                                    : Convert.ToDouble(errorBars.__n4b227777d4dd1fc61c6f884f()[index]);
                            }
                            catch (Exception ex)
                            {
                                GraphicsUtils.LogException(ex);
                            }
                            plusError = customError;
                            try
                            {
                                customError = errorBars.__nef2d127de37b942baad06145().Count <= index
                                    ? 0d
                                    : Convert.ToDouble(errorBars.__nef2d127de37b942baad06145()[index]);
                            }
                            catch (Exception ex)
                            {
                                GraphicsUtils.LogException(ex);
                            }
                            minusError = customError;
                            break;
                        }
                        case LabelMode.FixedValue:
                            plusError = errorBars.__nd4735e3a265e16eee03f5971();
                            minusError = plusError;
                            break;
                        // Example: a setting of 10 on a value of -40 gives an error of 4 on each
                        // side.
                        case LabelMode.Percentage:
                            plusError = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
                            minusError = plusError;
                            break;
                    }

                    float plusLength = (float)plusError / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                    float minusLength = (float)minusError / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                    // The anchor moves from origin to the stacked end. It moves rightward when the
                    // value is non-negative and the flag is clear, or negative and the flag is
                    // set, and leftward otherwise.
                    if (valueAxis.__n2c624232cdd221771294dfbb())
                    {
                        if (value < 0d)
                        {
                            barEnd.X += left;
                        }
                        else
                        {
                            barEnd.X -= left;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            barEnd.X -= left;
                        }
                        else
                        {
                            barEnd.X += left;
                        }
                    }
                    errorBars.oht(barEnd, plusLength, minusLength);
                }

                // left becomes the bar's left edge: a bar growing rightward starts at the stacked
                // end minus its own width. Example: origin 50, left 44 and width 16, with a
                // positive value and the flag clear, span x 78 to 94.
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    if (value >= 0d)
                    {
                        left = origin - left;
                    }
                    else
                    {
                        left = origin + left - width;
                    }
                }
                else
                {
                    if (value >= 0d)
                    {
                        left = origin + left - width;
                    }
                    else
                    {
                        left = origin - left;
                    }
                }

                RectangleF barBounds = new RectangleF(left, top, width, barHeight);
                // The top is clipped to the plot area, but the bottom only when it overshoots by
                // more than 1 pixel.
                if (barBounds.Y < bounds.Y)
                {
                    barBounds.Height -= bounds.Y - barBounds.Y;
                    barBounds.Y = bounds.Y;
                }
                if (barBounds.Bottom > bounds.Bottom + 1)
                {
                    barBounds.Height -= barBounds.Bottom - bounds.Bottom;
                }

                // Bars lying wholly outside horizontally are skipped; otherwise at most one side
                // is clipped, and the left side is checked first.
                if (barBounds.Right >= bounds.X && barBounds.Left <= bounds.Right)
                {
                    if (barBounds.X < bounds.X)
                    {
                        barBounds.Width -= bounds.X - barBounds.X;
                        barBounds.X = bounds.X;
                    }
                    else if (barBounds.Right > bounds.Right)
                    {
                        barBounds.Width -= barBounds.Right - bounds.Right;
                    }

                    // Bars clipped to under about a third of their height are neither drawn nor
                    // labelled. Example: barHeight 31 needs a remaining height of at least 9.
                    if (barBounds.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isEmpty)
                        {
                            // A zero-width bar gets a label entry but no border.
                            DrawCellBorder(context, point, barBounds, chart.__nef2d127de37b942baad06145(series.Marked()).utb(seriesPosition), origin, valueAxis);
                        }

                        object[] label = new object[4];
                        bool alignRight;
                        // Bars centred left of origin get left-aligned labels; for a zero value on
                        // the other side, the value axis flag decides.
                        if (barBounds.X + barBounds.Width / 2f < origin)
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

                        label[0] = seriesPosition;
                        label[1] = index;
                        label[2] = barBounds;
                        label[3] = alignRight;
                        // Points with this flag set keep their border but add no label entry.
                        if (!point.__n5feceb66ffc86f38d952786c())
                        {
                            result.Add(label);
                        }
                        // Bounds and alignment are appended as pairs for DrawConnectors.
                        if (series.AutoPlay())
                        {
                            labelBounds.Add(barBounds);
                            labelBounds.Add(alignRight);
                        }
                    }
                }
            }

            // Runs once per category, even when no bar was made, always with the shared connector
            // list passed by reference.
            DrawConnectors(context, series, ref connectors, labelBounds);
        }

        return result;
    }
}
