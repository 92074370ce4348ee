/*
 * Lays out one line-type series on a category axis whose values are handled as date serials. Each
 * non-empty point gets a pixel position from its category's offset from the axis minimum and its
 * value's share of the value range, with error bars and drop lines drawn along the way before the
 * connecting path is rendered. On multi-series charts with high-low lines or up/down bars, the
 * positions of every line series in the same axis group are collected per category and combined
 * into vertical lines and bars. InsertSorted keeps each path's point list ordered by X, and the
 * caller receives one entry per drawn point of the requested series.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout {
    /// <summary>
    /// Returns an ArrayList of object[4] entries (series index, point index, location, category
    /// axis) for the points of the requested series; baseY is the pixel row of originValue.
    /// </summary>
    private static ArrayList BuildBars(RenderContext2 context, DataSeries series, Rectangle bounds, float baseY, double originValue) {
        ChartModel chart = series.GetChart();
        // Only Line and LineMarkers series are gathered when points of the whole group are needed.
        TokenKind[] lineKinds = new TokenKind[2];
        lineKinds[0] = TokenKind.Line;
        lineKinds[1] = TokenKind.LineMarkers;
        LegendPosition axisGroup = series.GetAxisGroup();
        SeriesCollection2 allSeries = chart.GetSeries();
        // Gap width is a percentage, so 150 becomes 1.5 and later shrinks up/down bars to barWidth
        // / 2.5.
        float gapRatio = series.GetGapWidth() / 100f;

        AxisScale categoryAxis;
        AxisScale valueAxis;
        ArrayList categories;
        if (axisGroup == LegendPosition.Primary) {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
            categories = AxisLabelLayout.CollectDescendants(chart.GetSeries().GetPrimaryCategories(), chart.IsDate1904());
        } else {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
            categories = AxisLabelLayout.CollectDescendants(chart.GetSeries().GetSecondaryCategories(), chart.IsDate1904());
        }

        // On a log axis, the bounds and the origin are mapped through ToScaleValue so they share
        // one space when step is computed.
        double max = valueAxis.IsLogScale() ? valueAxis.ToScaleValue(valueAxis.GetMax()) : valueAxis.GetMax();
        double min = valueAxis.IsLogScale() ? valueAxis.ToScaleValue(valueAxis.GetMin()) : valueAxis.GetMin();
        originValue = valueAxis.IsLogScale() ? valueAxis.ToScaleValue(originValue) : originValue;

        bool hasDropLines = series.HasDropLines();
        ArrowLineStyle dropLines = series.GetDropLines();
        ArrowLineStyle highLowLines = series.GetHighLowLines();
        Segment upBars = series.GetUpBars();
        Segment downBars = series.GetDownBars();
        int categoryCount = categories.Count;
        AxisScale2 baseUnit = categoryAxis.GetBaseUnit();
        int minCategory = (int)categoryAxis.GetMin();
        int maxCategory = (int)categoryAxis.GetMax();

        int slotCount;
        // Between-category axes get one extra slot so each category can sit centred in its own
        // slot; for example, a DateDifference of 10 gives 11 slots here and 10 otherwise. A
        // difference of 0 is raised to 1 so slotWidth never divides by zero.
        if (categoryAxis.IsBetweenCategories() || chart.HasBetweenCategoryAxis()) {
            slotCount = LabelLayout2.DateDifference(baseUnit, maxCategory, minCategory, chart.IsDate1904()) + 1;
        } else {
            slotCount = LabelLayout2.DateDifference(baseUnit, maxCategory, minCategory, chart.IsDate1904());
            if (slotCount == 0) {
                slotCount = 1;
            }
        }

        // For example, a bounds width of 400 over 10 slots gives a slotWidth of 40 pixels.
        double slotWidth = (double)bounds.Width / (double)slotCount;
        float barWidth = 0f;
        ArrayList result = new ArrayList();
        ArrayList pointLists = new ArrayList();
        ArrayList seriesPoints = new ArrayList();
        IList groupSeries = new ArrayList();
        // With high-low lines or up/down bars on a multi-series chart, every line series in the
        // axis group is walked; otherwise only this series is.
        if (!chart.IsSingleSeries() && (series.HasHighLowLines() || series.HasUpDownBars())) {
            groupSeries = allSeries.GetSeriesInGroup(axisGroup, lineKinds);
        } else {
            groupSeries.Add(series);
        }

        for (int seriesIndex = 0; seriesIndex < groupSeries.Count; seriesIndex++) {
            DataSeries current = (DataSeries)groupSeries[seriesIndex];
            allSeries.GetSeriesInGroup(current, axisGroup, lineKinds);
            int currentIndex = current.GetIndex();
            if (chart.IsSingleSeries() && !current.Equals(series)) {
                continue;
            }
            if (!series.HasUpDownBars() && !series.HasHighLowLines() && !current.Equals(series)) {
                continue;
            }

            ArrayList points = new ArrayList();
            ArrayList alignedPoints = new ArrayList();
            for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++) {
                DataPoint2 point = current.GetPoints().GetPoint(pointIndex);
                // Empty points still add null entries, which keeps alignedPoints and seriesPoints
                // indexed by category, so the per-category pass below can line up series by index.
                if (point == null || point.IsEmpty()) {
                    points.Add(null);
                    alignedPoints.Add(null);
                    if (current.Equals(series)) {
                        seriesPoints.Add(null);
                    }
                    continue;
                }

                // The category label is parsed as an integer and snapped to the start of its
                // base-unit period before its distance from the axis minimum is measured.
                int category = int.Parse(categories[pointIndex].ToString());
                category = LabelLayout2.ResolveDatePeriodStart(baseUnit, category, chart.IsDate1904());
                int offset = LabelLayout2.DateDifference(baseUnit, category, minCategory, chart.IsDate1904());
                // For example, an offset of 3 at a slot width of 40 places the point 120 pixels
                // in.
                float position = (float)(slotWidth * offset);
                // Bar width spans the base units from this category to one major unit later; only
                // the value set by the last non-empty point survives to size the up/down bars.
                barWidth = (float)(slotWidth * LabelLayout2.DateDifference(baseUnit, LabelLayout2.AddDateInterval(categoryAxis.GetBaseUnit(), categoryAxis.GetMajorUnitScale(), (int)categoryAxis.GetMajorUnit(), category, chart.IsDate1904()), category, chart.IsDate1904()));
                if (categoryAxis.IsBetweenCategories() || chart.HasBetweenCategoryAxis()) {
                    position += (float)(slotWidth / 2d);
                }

                float x;
                // A reversed category axis measures the position back from the right edge.
                if (categoryAxis.IsReversed()) {
                    x = bounds.X + bounds.Width - position;
                } else {
                    x = bounds.X + position;
                }

                float y = baseY;
                float value = (float)point.GetValue();
                // For example, a value of 30 with origin 0, range 0 to 100 and height 200 gives a
                // step of 60, placing y 60 pixels above baseY unless the value axis is reversed.
                float step = (float)(value - originValue) / (float)(max - min) * bounds.Height;
                SeriesErrorBars errorBars = series.GetErrorBars();
                // Error bars are drawn only for the requested series and only when a direction is
                // set.
                if (errorBars != null && current.Equals(series) && errorBars.GetDirection() != FlagKind.None) {
                    PointF anchor = new PointF(x, baseY);
                    double plus = 0d;
                    double minus = 0d;
                    switch (errorBars.GetMode()) {
                    case LabelMode.Custom:
                        // In custom mode, a missing plus or minus entry for this point counts as
                        // 0.
                        plus = errorBars.GetPlusValues().Count > pointIndex ? errorBars.ToDouble(errorBars.GetPlusValues()[pointIndex]) : 0d;
                        minus = errorBars.GetMinusValues().Count > pointIndex ? errorBars.ToDouble(errorBars.GetMinusValues()[pointIndex]) : 0d;
                        break;
                    case LabelMode.Fixed:
                        plus = errorBars.GetAmount();
                        minus = plus;
                        break;
                    case LabelMode.Percentage:
                        // In percentage mode, the size follows the magnitude of the value: an
                        // amount of 10 on a value of -50 gives 5 each way.
                        plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
                        minus = plus;
                        break;
                    }
                    // Error amounts use the same pixels-per-unit scale as step.
                    float plusHeight = (float)plus / (float)(max - min) * bounds.Height;
                    float minusHeight = (float)minus / (float)(max - min) * bounds.Height;
                    if (valueAxis.IsReversed()) {
                        anchor.Y += step;
                    } else {
                        anchor.Y -= step;
                    }
                    errorBars.Draw(anchor, plusHeight, minusHeight);
                }

                if (valueAxis.IsReversed()) {
                    y += step;
                } else {
                    y -= step;
                }

                PointF location = new PointF(x, y);
                // alignedPoints keeps category order for the group pass, while points is kept in
                // ascending X order for drawing the path.
                alignedPoints.Add(location);
                if (points.Count != 0) {
                    InsertSorted(location, points, categoryAxis.IsReversed());
                } else {
                    points.Add(location);
                }

                // Points of other series only feed the high-low and up/down calculations.
                if (!current.Equals(series)) {
                    continue;
                }
                if (hasDropLines) {
                    dropLines.DrawLine(x, y, x, baseY);
                }
                seriesPoints.Add(location);
                object[] entry = new object[4];
                entry[0] = currentIndex;
                entry[1] = pointIndex;
                entry[2] = location;
                entry[3] = categoryAxis;
                result.Add(entry);
            }

            // A path needs at least two points, and only the requested series draws its line here.
            if (current.Equals(series) && points.Count > 1) {
                RenderPath(context, series, points, bounds);
            }
            // pointLists receives one list per series that passed the skip checks, in group order,
            // so its first and last lists are the first and last series.
            pointLists.Add(alignedPoints);
        }

        // Each category is combined across all gathered series.
        if (!chart.IsSingleSeries() && (series.HasHighLowLines() || series.HasUpDownBars())) {
            for (int index = 0; index < categoryCount; index++) {
                bool hasLow = false;
                bool hasHigh = false;
                float lowY = 0f;
                float highY = 0f;
                float x = 0f;
                bool hasFirst = false;
                bool hasLast = false;
                float firstY = 0f;
                float lastY = 0f;
                for (int listIndex = 0; listIndex < pointLists.Count; listIndex++) {
                    ArrayList points = (ArrayList)pointLists[listIndex];
                    if (points.Count <= index || points[index] == null) {
                        continue;
                    }
                    PointF point = (PointF)points[index];
                    x = point.X;
                    // Y grows downward, so lowY tracks the largest Y (lowest on screen) and highY
                    // the smallest; for example, Y values 120 and then 80 give lowY 120 and highY
                    // 80.
                    if (!hasLow) {
                        lowY = point.Y;
                        hasLow = true;
                    } else if (!hasHigh) {
                        if (lowY < point.Y) {
                            highY = lowY;
                            lowY = point.Y;
                        } else {
                            highY = point.Y;
                        }
                        hasHigh = true;
                    } else {
                        if (lowY < point.Y) {
                            lowY = point.Y;
                        }
                        if (highY > point.Y) {
                            highY = point.Y;
                        }
                    }

                    // Only the first list and the last list feed the up/down bar; with a single
                    // list, only hasFirst is set and no bar is drawn.
                    if (listIndex == 0) {
                        firstY = point.Y;
                        hasFirst = true;
                    } else if (listIndex == pointLists.Count - 1) {
                        lastY = point.Y;
                        hasLast = true;
                    }
                }

                // A high-low line needs at least two series with a point at this category.
                if (series.HasHighLowLines() && hasLow && hasHigh) {
                    highLowLines.DrawLine(x, lowY, x, highY);
                }

                if (series.HasUpDownBars() && hasFirst && hasLast) {
                    // For example, a bar width of 40 with a gap ratio of 1.5 gives bars 16 pixels
                    // wide, centred on x.
                    int barSize = (int)(barWidth / (1f + gapRatio));
                    RectangleF bar = default(RectangleF);
                    // If the first series sits above or level with the last on screen, the bar
                    // uses the down-bar style; otherwise it uses the up-bar style. Either way the
                    // rectangle spans between the two Y values.
                    if (firstY <= lastY) {
                        bar.Width = (float)barSize;
                        bar.Height = lastY - firstY;
                        bar.X = x - bar.Width / 2f;
                        bar.Y = firstY;
                        ClipLabelRect(context, downBars, bar);
                    } else {
                        bar.Width = (float)barSize;
                        bar.Height = firstY - lastY;
                        bar.X = x - bar.Width / 2f;
                        bar.Y = lastY;
                        ClipLabelRect(context, upBars, bar);
                    }
                }
            }
        }

        // Multi-series charts pass the requested series' category-aligned points, nulls included,
        // to ClipPoints.
        if (!chart.IsSingleSeries()) {
            PointLayoutBuilder.ClipPoints(context, series, (IList)seriesPoints, bounds);
        }
        return result;
    }

    /// <summary>
    /// Keeps points in ascending X order for both axis directions and skips null entries while
    /// scanning. A reversed axis scans forward and inserts before the first point whose X is not
    /// less than the new X. Otherwise the scan runs backward and inserts after the last point whose
    /// X is not greater. If the list holds only nulls, the point is appended in the reversed case
    /// and put at the front otherwise.
    /// </summary>
    private static void InsertSorted(PointF point, ArrayList points, bool reversed) {
        bool inserted = false;
        if (reversed) {
            for (int index = 0; index <= points.Count - 1; index++) {
                if (points[index] == null) {
                    continue;
                }
                PointF current = (PointF)points[index];
                if (point.X <= current.X) {
                    points.Insert(index, point);
                    inserted = true;
                    break;
                }
            }
            if (!inserted) {
                points.Add(point);
            }
        } else {
            for (int index = points.Count - 1; index >= 0; index--) {
                if (points[index] == null) {
                    continue;
                }
                PointF current = (PointF)points[index];
                if (point.X >= current.X) {
                    if (index != points.Count - 1) {
                        points.Insert(index + 1, point);
                    } else {
                        points.Add(point);
                    }
                    inserted = true;
                    break;
                }
            }
            if (!inserted) {
                points.Insert(0, point);
            }
        }
    }
}
