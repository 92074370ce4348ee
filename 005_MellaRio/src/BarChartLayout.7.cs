/*
 * Positions the points of line and area series on a date category axis and draws the decorations
 * that hang off those points. A single method turns each category date into an x pixel, using
 * whole base-unit intervals from the axis minimum. It stacks each value on the same-signed values
 * of series ahead of it to get a y pixel. As it goes it records error bars, drop lines and markers
 * for the given series. A second pass then compares the series' rows of points at each category to
 * draw high-low lines and up/down bars.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    /// <summary>
    /// Lays out the points of stacked columns on a date axis and draws their
    /// error bars, drop lines, high-low lines and up/down bars.
    /// </summary>
    private static ArrayList CollectSegments(RenderContext context, DataSeries2 series, Rectangle plotBounds, float axisY)
    {
        ChartArea chartArea = series.GetChartArea();
        // Only line and area series are fetched and stacked here, so these two kinds decide both
        // the series list and each series' stack position.
        ElementKind2[] seriesTypes = new ElementKind2[2];
        seriesTypes[0] = ElementKind2.Line;
        seriesTypes[1] = ElementKind2.Area;
        AxisKind axisKind = series.GetAxisKind();
        LayoutEngine engine = chartArea.GetLayoutEngine();
        // GapWidth is a percentage, for example 150 becomes 1.5, and it later narrows the up/down
        // bars.
        float gapRatio = series.GapWidth() / 100f;

        AxisRange categoryAxis;
        AxisRange valueAxis;
        ArrayList categories;
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = chartArea.PrimaryCategoryAxis();
            valueAxis = chartArea.PrimaryValueAxis();
            categories = ListBuilder.ToSerialDays(chartArea.GetLayoutEngine().PrimaryCategories(), chartArea.IsDate1904());
        }
        else
        {
            categoryAxis = chartArea.SecondaryCategoryAxis();
            valueAxis = chartArea.SecondaryValueAxis();
            categories = ListBuilder.ToSerialDays(chartArea.GetLayoutEngine().SecondaryCategories(), chartArea.IsDate1904());
        }

        // The baseline is the pixel row for the value zero, found from the share of the value
        // range above zero. For example Max=100, Min=-50, Height=300 and Y=0 give 100/150*300 =
        // 200 on a normal axis.
        float baseline = 0f;
        if (valueAxis.IsReversed())
        {
            baseline = plotBounds.Bottom - (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * plotBounds.Height;
        }
        else
        {
            baseline = plotBounds.Y + (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * plotBounds.Height;
        }

        bool hasDropLines = series.HasDropLines();
        PlotArea dropLines = series.DropLines();
        PlotArea highLowLines = series.HighLowLines();
        BarShape upBars = series.UpBars();
        BarShape downBars = series.DownBars();
        int pointCount = categories.Count;
        AxisScale baseUnit = categoryAxis.BaseUnit();
        int axisMin = (int)categoryAxis.Minimum();
        int axisMax = (int)categoryAxis.Maximum();
        int intervalCount = 0;
        // Between-categories axes and charts with columns need one extra interval, so that points
        // can sit in the middle of a slot. Otherwise the count is kept at least 1 so the division
        // below never divides by zero. For example, with a day unit from day 10 to day 14 the
        // count is 4+1=5.
        if (categoryAxis.IsBetweenCategories() || chartArea.HasColumnSeries())
        {
            intervalCount = GridRenderer.DateDifference(baseUnit, axisMax, axisMin, chartArea.IsDate1904()) + 1;
        }
        else
        {
            intervalCount = GridRenderer.DateDifference(baseUnit, axisMax, axisMin, chartArea.IsDate1904());
            if (intervalCount == 0)
            {
                intervalCount = 1;
            }
        }

        // Each interval of the base unit gets an equal share of the plot width.
        double unitWidth = (double)plotBounds.Width / (double)intervalCount;
        float barWidth = 0f;
        ArrayList result = new ArrayList();
        ArrayList seriesRows = new ArrayList();
        ArrayList markerPoints = new ArrayList();
        IList seriesList = engine.GetSeries(axisKind, seriesTypes);

        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            DataSeries2 current = (DataSeries2)seriesList[seriesIndex];
            // With a single series only the given series is laid out. Other series are also laid
            // out only when high-low lines or up/down bars need their points for comparison.
            if (chartArea.HasSingleSeries() && !current.Equals(series))
            {
                continue;
            }
            if (!series.HasUpDownBars() && !series.HasHighLowLines() && !current.Equals(series))
            {
                continue;
            }

            int stackIndex = engine.IndexOf(current, axisKind, seriesTypes);
            int currentIndex = current.Index();
            ArrayList row = new ArrayList();

            // Each row keeps one slot per category, with null for missing points, so the second
            // pass can line rows up by point index.
            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                DataPoint2 dataPoint = current.Points().ItemAt(pointIndex);
                if (dataPoint == null || dataPoint.IsEmpty())
                {
                    row.Add(null);
                    if (current.Equals(series))
                    {
                        markerPoints.Add(null);
                    }
                    continue;
                }

                // Categories hold serial day numbers, which are parsed back into integers.
                int category = int.Parse(categories[pointIndex].ToString());
                // The date is snapped to the start of its base-unit interval so that it falls on a
                // whole slot.
                category = GridRenderer.StartOfInterval(baseUnit, category, chartArea.IsDate1904());
                int offset = GridRenderer.DateDifference(baseUnit, category, axisMin, chartArea.IsDate1904());
                float left = (float)(unitWidth * offset);
                // The bar width is the pixel span of one major unit starting at this category. The
                // value kept after the loop comes from the last non-empty point processed, and
                // only the up/down bars read it.
                barWidth = (float)(unitWidth * GridRenderer.DateDifference(baseUnit, GridRenderer.AddDateInterval(categoryAxis.BaseUnit(), categoryAxis.MajorUnitScale(), (int)categoryAxis.MajorUnit(), category, chartArea.IsDate1904()), category, chartArea.IsDate1904()));
                if (categoryAxis.IsBetweenCategories() || chartArea.HasColumnSeries())
                {
                    // The half-unit shift centres the point in its slot instead of placing it on
                    // the slot's left edge.
                    left += (float)(unitWidth / 2d);
                }

                float x = 0f;
                if (categoryAxis.IsReversed())
                {
                    x = plotBounds.X + plotBounds.Width - left;
                }
                else
                {
                    x = plotBounds.X + left;
                }

                double value = dataPoint.Value();
                double total = value;
                // Positive values stack on the positive values of series ahead of this one, and
                // negative values stack on the non-positive ones, so the two sides grow apart from
                // zero. Null points below are skipped.
                if (value >= 0d)
                {
                    for (int i = 0; i < stackIndex; i++)
                    {
                        DataPoint2 below = ((DataSeries2)seriesList[i]).Points().ItemAt(pointIndex);
                        if (below == null)
                        {
                            continue;
                        }
                        double belowValue = below.Value();
                        if (belowValue > 0d)
                        {
                            total += belowValue;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < stackIndex; i++)
                    {
                        DataPoint2 below = ((DataSeries2)seriesList[i]).Points().ItemAt(pointIndex);
                        if (below == null)
                        {
                            continue;
                        }
                        double belowValue = below.Value();
                        if (belowValue <= 0d)
                        {
                            total += belowValue;
                        }
                    }
                }

                // The pixel height is the stacked total's share of the value range. For example a
                // total of 30 with a range of 150 and Height 300 gives 60.
                float height = (float)Math.Abs(total) / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * plotBounds.Height;
                PlotSeries errorBars = series.ErrorBars();
                // Error bars belong only to the given series, and they are skipped when their
                // marker shape is None.
                if (errorBars != null && errorBars.MarkerShape() != ValueKind4.None && current.Equals(series))
                {
                    PointF anchor = new PointF(x, baseline);
                    double minusValue = 0d;
                    double plusValue = 0d;
                    float minusHeight = 0f;
                    float plusHeight = 0f;
                    switch (errorBars.Kind())
                    {
                        // Custom minus and plus amounts are read per point. An index past the end
                        // of either list gives 0 for that side.
                        case LabelPosition2.Custom:
                            if (errorBars.Labels().Count > pointIndex)
                            {
                                minusValue = errorBars.ConvertToDouble(errorBars.Labels()[pointIndex]);
                            }
                            else
                            {
                                minusValue = 0d;
                            }
                            if (errorBars.PlusValues().Count > pointIndex)
                            {
                                plusValue = errorBars.ConvertToDouble(errorBars.PlusValues()[pointIndex]);
                            }
                            else
                            {
                                plusValue = 0d;
                            }
                            break;
                        case LabelPosition2.FixedValue:
                            minusValue = errorBars.Opacity();
                            plusValue = minusValue;
                            break;
                        // A percentage is taken of this point's own value, not of the stacked
                        // total. For example 10 on a value of -40 gives 4 on each side.
                        case LabelPosition2.Percentage:
                            minusValue = errorBars.Opacity() * Math.Abs(value) / 100d;
                            plusValue = minusValue;
                            break;
                    }

                    // The error amounts become pixel lengths on the same scale as the bar height.
                    // Error bar kinds not handled above stay at zero length.
                    minusHeight = (float)minusValue / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * plotBounds.Height;
                    plusHeight = (float)plusValue / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * plotBounds.Height;
                    // The anchor moves from the baseline to the stacked top. On a normal axis
                    // positive values move up, which is smaller y, and reversing the axis flips
                    // the direction.
                    if (valueAxis.IsReversed())
                    {
                        if (value < 0d)
                        {
                            anchor.Y -= height;
                        }
                        else
                        {
                            anchor.Y += height;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            anchor.Y += height;
                        }
                        else
                        {
                            anchor.Y -= height;
                        }
                    }
                    errorBars.AddPoint(anchor, minusHeight, plusHeight);
                }

                float top;
                if (valueAxis.IsReversed())
                {
                    top = value < 0d ? baseline - height : baseline + height;
                }
                else
                {
                    top = value < 0d ? baseline + height : baseline - height;
                }

                PointF point = new PointF(x, top);
                // On a reversed category axis each later point is inserted in sorted x order
                // instead of appended to the row.
                if (row.Count != 0 && categoryAxis.IsReversed())
                {
                    InsertPointSorted(point, row, categoryAxis.IsReversed());
                }
                else
                {
                    row.Add(point);
                }

                // Other series contribute only their row. Drop lines, markers and result entries
                // are recorded only for the given series.
                if (!current.Equals(series))
                {
                    continue;
                }
                if (hasDropLines)
                {
                    // The drop line runs straight down from the point to the supplied axisY.
                    dropLines.AddLine(x, top, x, axisY);
                }
                markerPoints.Add(point);
                // Each entry holds the series index, the point index, the pixel point and the
                // category axis.
                object[] entry = new object[4];
                entry[0] = currentIndex;
                entry[1] = pointIndex;
                entry[2] = point;
                entry[3] = categoryAxis;
                result.Add(entry);
            }

            if (current.Equals(series))
            {
                // Only the given series has its path drawn, and it uses the row just built.
                DrawSmoothedPath(context, current, row, plotBounds);
            }
            seriesRows.Add(row);
        }

        if (!chartArea.HasSingleSeries())
        {
            // At each category the rows are scanned for the lowest point on screen (largest y) and
            // the highest (smallest y). The first non-null point seeds the bottom. The second
            // decides which of the two is the top. Later points only widen the range.
            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                bool hasBottom = false;
                bool hasTop = false;
                float bottom = 0f;
                float top = 0f;
                float x = 0f;
                bool hasFirst = false;
                bool hasLast = false;
                float first = 0f;
                float last = 0f;

                for (int rowIndex = 0; rowIndex < seriesRows.Count; rowIndex++)
                {
                    ArrayList row = (ArrayList)seriesRows[rowIndex];
                    if (row.Count <= pointIndex || row[pointIndex] == null)
                    {
                        continue;
                    }

                    PointF point = (PointF)row[pointIndex];
                    x = point.X;
                    if (!hasBottom)
                    {
                        bottom = point.Y;
                        hasBottom = true;
                    }
                    else if (hasTop)
                    {
                        if (bottom < point.Y)
                        {
                            bottom = point.Y;
                        }
                        if (top > point.Y)
                        {
                            top = point.Y;
                        }
                    }
                    else
                    {
                        if (bottom < point.Y)
                        {
                            top = bottom;
                            bottom = point.Y;
                        }
                        else
                        {
                            top = point.Y;
                        }
                        hasTop = true;
                    }

                    // The first value comes from row 0 and the last from the final row. With only
                    // one row the else-if never fires, so no up/down bar is drawn. A null in
                    // either row also leaves its flag unset.
                    if (rowIndex == 0)
                    {
                        first = point.Y;
                        hasFirst = true;
                    }
                    else if (rowIndex == seriesRows.Count - 1)
                    {
                        last = point.Y;
                        hasLast = true;
                    }
                }

                // The x used here is taken from the last non-null point seen at this category.
                if (series.HasHighLowLines() && hasBottom && hasTop)
                {
                    highLowLines.AddLine(x, bottom, x, top);
                }

                if (series.HasUpDownBars() && hasFirst && hasLast)
                {
                    // The bar is narrowed by the gap ratio and truncated to whole pixels. For
                    // example a bar width of 40 with a gap of 150% gives 40/2.5 = 16.
                    int width = (int)(barWidth / (1f + gapRatio));
                    RectangleF bounds = default(RectangleF);
                    // On screen a first y that is smaller than or equal to the last y means the
                    // first series plotted higher. That case uses the down bar style, and
                    // otherwise the up bar style is used. In both cases the rectangle spans
                    // between the two y values and is centred on x.
                    if (first <= last)
                    {
                        bounds.Width = (float)width;
                        bounds.Height = last - first;
                        bounds.X = x - bounds.Width / 2f;
                        bounds.Y = first;
                        LayoutLabel(context, downBars, bounds);
                    }
                    else
                    {
                        bounds.Width = (float)width;
                        bounds.Height = first - last;
                        bounds.X = x - bounds.Width / 2f;
                        bounds.Y = last;
                        LayoutLabel(context, upBars, bounds);
                    }
                }
            }

            // Markers are drawn at the given series' points, with nulls kept in place for empty
            // points. This happens only inside the multi-series branch.
            ChartRenderer2.DrawMarkers(context, series, markerPoints, plotBounds);
        }

        // Each element is the four-item entry built for a non-empty point of the given series.
        return result;
    }
}
