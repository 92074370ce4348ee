internal partial struct ChartLayout
{

    /// <summary>
    /// Lays out one stacked-line series together with the sibling series it stacks with. Each point
    /// is placed on top of the same-signed values of series earlier in the stack, and only the
    /// target series' path is drawn. Drop lines, error bars, high-low lines and first-to-last bars
    /// follow when enabled. Returns one entry per visible point of the target series.
    /// </summary>
    private static System.Collections.ArrayList LayoutSeries( RenderContext2 context, DataSeries series, System.Drawing.Rectangle bounds, float dropLineY )
    {
        ChartModel chart = series.agxe();
        // These two kinds filter the siblings returned by own(), so only series of the two stacked
        // line kinds take part in stacking.
        TokenKind[] kinds = new TokenKind[2];
        kinds[0] = TokenKind.LineStacked;
        kinds[1] = TokenKind.LineMarkersStacked;
        LegendPosition position = series.agxv();
        SeriesCollection2 allSeries = chart.alfb();
        _ = allSeries.Count;
        // The setting is a percentage turned into a fraction, e.g. 150 becomes 1.5, and later
        // shrinks the bar width as barWidth / (1 + 1.5).
        float gapRatio = series.__n4523540f1504cd17100c4835() / 100f;

        AxisScale categoryAxis;
        AxisScale valueAxis;
        System.Collections.ArrayList categories;
        // The series' position picks which axis pair and which category source are used, so
        // primary and secondary groups stack independently.
        if (position != LegendPosition.Secondary)
        {
            categoryAxis = chart.alex();
            valueAxis = chart.alfe();
            categories = AxisLabelLayout.CollectDescendants(chart.alfb().owo(), chart.__n7a61b53701befdae0eeeffae());
        }
        else
        {
            categoryAxis = chart.__n3fdba35f04dc8c462986c992();
            valueAxis = chart.alfd();
            categories = AxisLabelLayout.CollectDescendants(chart.alfb().owm(), chart.__n7a61b53701befdae0eeeffae());
        }

        float baseY;
        // baseY is the pixel row of value zero. With an upper bound of 100, a lower bound of -50,
        // Y 100 and Height 300, the ratio 100/150*300 gives 200, so baseY is 300 in the else
        // branch (measured down from the top) or 200 when the flag is set (measured up from Bottom
        // 400).
        if (valueAxis.__n73475cb40a568e8da8a045ce())
        {
            baseY = bounds.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
        }
        else
        {
            baseY = bounds.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
        }

        valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        bool hasDropLines = series.__n9400f1b21cb527d7fa3d3eab();
        ArrowLineStyle dropLineStyle = series.__nef2d127de37b942baad06145();
        ArrowLineStyle highLowStyle = series.agxp();
        Segment secondBar = series.__n4b227777d4dd1fc61c6f884f();
        Segment firstBar = series.agxr();
        int categoryCount = categories.Count;
        AxisScale2 dateScale = categoryAxis.__nd4735e3a265e16eee03f5971();
        int minIndex = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int maxIndex = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();

        int slotCount;
        // With either flag set, categories sit in the middle of slots and need one extra slot: a
        // difference of 4 gives 5 slots, and on a 500 px width slotWidth is 100. Otherwise points
        // sit on slot edges, and a zero difference becomes 1 so slotWidth never divides by zero.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
        {
            slotCount = LabelLayout2.DateDifference(dateScale, maxIndex, minIndex, chart.__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            slotCount = LabelLayout2.DateDifference(dateScale, maxIndex, minIndex, chart.__n7a61b53701befdae0eeeffae());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotWidth = (double)bounds.Width / (double)slotCount;
        float barWidth = 0f;
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        // Holds one point list per processed series, in stack order, for the per-category high-low
        // and bar pass after the loop.
        System.Collections.ArrayList pointRows = new System.Collections.ArrayList();
        // Points of the target series only, with nulls kept for gaps, handed to ClipPoints at the
        // end.
        System.Collections.ArrayList ownPoints = new System.Collections.ArrayList();
        // The order of this list is the stacking order; a series' index in it decides which values
        // lie beneath it.
        System.Collections.IList stackedSeries = allSeries.own(position, kinds);

        for (int seriesIndex = 0; seriesIndex < stackedSeries.Count; seriesIndex++)
        {
            DataSeries current = (DataSeries)stackedSeries[seriesIndex];
            // When this chart flag is set, only the target series is processed, and the
            // per-category pass below is skipped as well.
            if (chart.alfv() && !current.Equals((object)series))
            {
                continue;
            }
            // Sibling series are only needed to feed the high-low line and the first-to-last bar,
            // so they are skipped when the target series enables neither.
            if (!series.__n6f4b6612125fb3a0daecd279() && !series.__nf5ca38f748a1d6eaf726b8a4() && !current.Equals((object)series))
            {
                continue;
            }

            // Every series before this index in stackedSeries adds its same-signed value beneath
            // the current one.
            int stackIndex = allSeries.own(current, position, kinds);
            int seriesKey = current.agxx();
            System.Collections.ArrayList points = new System.Collections.ArrayList();

            for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
            {
                DataPoint2 dataPoint = current.agxm().hju(pointIndex);
                // Missing or flagged points become null placeholders, so each row's entries stay
                // aligned with category indices for the later pass.
                if (dataPoint == null || dataPoint.__n5feceb66ffc86f38d952786c())
                {
                    points.Add((object)null);
                    if (current.Equals((object)series))
                    {
                        ownPoints.Add((object)null);
                    }
                    continue;
                }

                // The category label must parse as an int; a non-numeric label throws
                // FormatException here.
                int category = int.Parse(categories[pointIndex].ToString());
                category = LabelLayout2.ResolveDatePeriodStart(dateScale, category, chart.__n7a61b53701befdae0eeeffae());
                int categoryOffset = LabelLayout2.DateDifference(dateScale, category, minIndex, chart.__n7a61b53701befdae0eeeffae());
                // Example: slotWidth 100 and a category two periods after the axis start gives an
                // offset of 200, or 250 after the half-slot shift below.
                float offset = (float)(slotWidth * categoryOffset);
                // The pixel width of one axis interval starting at this category. It is
                // overwritten on every visible point, so the last one processed sizes the bars
                // after the loop.
                barWidth = (float)(slotWidth * LabelLayout2.DateDifference(dateScale, LabelLayout2.AddDateInterval(categoryAxis.__nd4735e3a265e16eee03f5971(), categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), category, chart.__n7a61b53701befdae0eeeffae()), category, chart.__n7a61b53701befdae0eeeffae()));
                if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
                {
                    offset += (float)(slotWidth / 2d);
                }

                float x;
                // When this flag is set, x is measured leftward from the right edge instead of
                // rightward from the left edge.
                if (categoryAxis.__n73475cb40a568e8da8a045ce())
                {
                    x = bounds.X + bounds.Width - offset;
                }
                else
                {
                    x = bounds.X + offset;
                }

                double value = dataPoint.__n8527a891e224136950ff32ca();
                double total = value;
                // Positive values stack only on positive values below them, and negative values
                // only on non-positive ones. With lower values 30 and -10, a value of 20 totals 50
                // and a value of -5 totals -15. Only null lower points are skipped.
                if (value >= 0d)
                {
                    for (int lowerIndex = 0; lowerIndex < stackIndex; lowerIndex++)
                    {
                        DataPoint2 lowerPoint = ((DataSeries)stackedSeries[lowerIndex]).agxm().hju(pointIndex);
                        if (lowerPoint == null)
                        {
                            continue;
                        }
                        double lowerValue = lowerPoint.__n8527a891e224136950ff32ca();
                        if (lowerValue > 0d)
                        {
                            total += lowerValue;
                        }
                    }
                }
                else
                {
                    for (int otherIndex = 0; otherIndex < stackIndex; otherIndex++)
                    {
                        DataPoint2 otherPoint = ((DataSeries)stackedSeries[otherIndex]).agxm().hju(pointIndex);
                        if (otherPoint == null)
                        {
                            continue;
                        }
                        double otherValue = otherPoint.__n8527a891e224136950ff32ca();
                        if (otherValue <= 0d)
                        {
                            total += otherValue;
                        }
                    }
                }

                // y is the pixel distance from the zero line as a magnitude only; the sign is
                // applied further down. A total of 50 over a span of 150 and a height of 300 gives
                // 100 px.
                float y = (float)System.Math.Abs(total) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                SeriesErrorBars errorBars = series.agxg();

                // Error bars are drawn only for the target series and only when not hidden. They
                // are anchored at the stacked position, not at the raw value.
                if (errorBars != null && errorBars.__n4e07408562bedb8b60ce05c1() != FlagKind.Hidden && current.Equals((object)series))
                {
                    System.Drawing.PointF anchor = new System.Drawing.PointF(x, baseY);
                    double minusAmount = 0d;
                    double plusAmount = 0d;
                    switch (errorBars.__ne7f6c011776e8db7cd330b54())
                    {
                        case LabelMode.Custom:
                            // Custom amounts come per point; when a list is shorter than the point
                            // index, that side is 0.
                            minusAmount = errorBars.__n4b227777d4dd1fc61c6f884f().Count > pointIndex ? errorBars.yct(errorBars.__n4b227777d4dd1fc61c6f884f()[pointIndex]) : 0d;
                            plusAmount = errorBars.__nef2d127de37b942baad06145().Count > pointIndex ? errorBars.yct(errorBars.__nef2d127de37b942baad06145()[pointIndex]) : 0d;
                            break;
                        case LabelMode.FixedValue:
                            minusAmount = errorBars.__nd4735e3a265e16eee03f5971();
                            plusAmount = minusAmount;
                            break;
                        case LabelMode.Percentage:
                            // The percentage applies to the point's own, unstacked value: 10
                            // percent of -20 gives 2 on each side.
                            minusAmount = errorBars.__nd4735e3a265e16eee03f5971() * System.Math.Abs(value) / 100d;
                            plusAmount = minusAmount;
                            break;
                    }

                    // Amounts are scaled to pixels with the same span and height used for y.
                    float minusHeight = (float)minusAmount / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                    float plusHeight = (float)plusAmount / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;

                    // The anchor moves away from baseY in the same direction the point itself
                    // moves below, so the bars centre on the plotted point.
                    if (valueAxis.__n73475cb40a568e8da8a045ce())
                    {
                        if (value < 0d)
                        {
                            anchor.Y -= y;
                        }
                        else
                        {
                            anchor.Y += y;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            anchor.Y += y;
                        }
                        else
                        {
                            anchor.Y -= y;
                        }
                    }

                    errorBars.yct(anchor, minusHeight, plusHeight);
                }

                // Screen Y grows downward, so without the flag a positive value is drawn above the
                // zero line (baseY - y) and a negative one below it.
                if (valueAxis.__n73475cb40a568e8da8a045ce())
                {
                    y = value < 0d ? baseY - y : baseY + y;
                }
                else
                {
                    y = value < 0d ? baseY + y : baseY - y;
                }

                System.Drawing.PointF point = new System.Drawing.PointF(x, y);
                // The first point is added directly; later ones go through InsertSorted with the
                // category-axis flag.
                if (points.Count != 0)
                {
                    InsertSorted(point, points, categoryAxis.__n73475cb40a568e8da8a045ce());
                }
                else
                {
                    points.Add((object)point);
                }

                // Drop lines, ownPoints and result entries concern the target series only;
                // siblings just contribute their rows.
                if (!current.Equals((object)series))
                {
                    continue;
                }

                if (hasDropLines)
                {
                    // The drop line runs vertically from the point to the caller-supplied
                    // dropLineY.
                    dropLineStyle.__n5feceb66ffc86f38d952786c(x, y, x, dropLineY);
                }

                ownPoints.Add((object)point);
                // Entry layout: series key, point index, screen point and the category axis used
                // to place it.
                object[] entry = new object[4];
                entry[0] = (object)seriesKey;
                entry[1] = (object)pointIndex;
                entry[2] = (object)point;
                entry[3] = categoryAxis;
                result.Add((object)entry);
            }

            if (current.Equals((object)series))
            {
                // Only the target series' path is rendered; sibling rows serve only as input to
                // the per-category extremes.
                RenderPath(context, current, points, bounds);
            }
            pointRows.Add((object)points);
        }

        // For each category, the extreme Y values across all rows drive the high-low line, and the
        // first and last rows drive the bar.
        if (!chart.alfv())
        {
            for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
            {
                bool hasMax = false;
                bool hasMin = false;
                float maxY = 0f;
                float minY = 0f;
                float barX = 0f;
                bool hasFirst = false;
                bool hasLast = false;
                float firstY = 0f;
                float lastY = 0f;

                for (int rowIndex = 0; rowIndex < pointRows.Count; rowIndex++)
                {
                    System.Collections.ArrayList row = (System.Collections.ArrayList)pointRows[rowIndex];
                    if (row.Count <= categoryIndex || row[categoryIndex] == null)
                    {
                        continue;
                    }

                    System.Drawing.PointF rowPoint = (System.Drawing.PointF)row[categoryIndex];
                    barX = rowPoint.X;

                    // The first non-null point seeds maxY and the second fixes minY in order, so
                    // hasMin needs at least two non-null points in this category. After that both
                    // bounds only widen.
                    if (!hasMax)
                    {
                        maxY = rowPoint.Y;
                        hasMax = true;
                    }
                    else if (!hasMin)
                    {
                        if (maxY < rowPoint.Y)
                        {
                            minY = maxY;
                            maxY = rowPoint.Y;
                        }
                        else
                        {
                            minY = rowPoint.Y;
                        }
                        hasMin = true;
                    }
                    else
                    {
                        if (maxY < rowPoint.Y)
                        {
                            maxY = rowPoint.Y;
                        }
                        if (minY > rowPoint.Y)
                        {
                            minY = rowPoint.Y;
                        }
                    }

                    // firstY comes only from row 0 and lastY only from the final row. If either
                    // has a null here, or there is just one row (the else-if never sets hasLast),
                    // no bar is drawn.
                    if (rowIndex == 0)
                    {
                        firstY = rowPoint.Y;
                        hasFirst = true;
                    }
                    else if (rowIndex == pointRows.Count - 1)
                    {
                        lastY = rowPoint.Y;
                        hasLast = true;
                    }
                }

                if (series.__nf5ca38f748a1d6eaf726b8a4() && hasMax && hasMin)
                {
                    // Drawn vertically between the extreme pixel rows at the X of the last
                    // non-null row seen.
                    highLowStyle.__n5feceb66ffc86f38d952786c(barX, maxY, barX, minY);
                }

                if (series.__n6f4b6612125fb3a0daecd279() && hasFirst && hasLast)
                {
                    // With barWidth 100 and gapRatio 1.5 the thickness is 40 px; the int cast
                    // truncates fractions.
                    int barThickness = (int)(barWidth / (1f + gapRatio));
                    System.Drawing.RectangleF barRect = default(System.Drawing.RectangleF);
                    // A smaller firstY means the first row's point is higher on screen; that case
                    // uses firstBar, the opposite uses secondBar. Either way the rectangle spans
                    // the two Y values, centred on barX.
                    if (firstY <= lastY)
                    {
                        barRect.Width = (float)barThickness;
                        barRect.Height = lastY - firstY;
                        barRect.X = barX - barRect.Width / 2f;
                        barRect.Y = firstY;
                        ClipLabelRect(context, firstBar, barRect);
                    }
                    else
                    {
                        barRect.Width = (float)barThickness;
                        barRect.Height = firstY - lastY;
                        barRect.X = barX - barRect.Width / 2f;
                        barRect.Y = lastY;
                        ClipLabelRect(context, secondBar, barRect);
                    }
                }
            }

            // Runs with the target series' points, nulls included, only when the chart flag that
            // limited processing to the target series is off.
            PointLayoutBuilder.ClipPoints(context, series, (System.Collections.IList)ownPoints, bounds);
        }

        // Holds only points of the target series that were neither missing nor flagged.
        return result;
    }

}
