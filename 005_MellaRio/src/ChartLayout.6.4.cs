internal partial struct ChartLayout {
    /// <summary>
    /// Lays out this series' horizontal bars as percent-of-total stacks, one per category, and
    /// paints each bar that has a length. Returns object[4] rows {series index, category index,
    /// clipped RectangleF, extendsForward}. Categories are spread down bounds.Height and values
    /// across bounds.Width measured from origin. PaintItem and TraceClipEdges are called as side
    /// effects along the way.
    /// </summary>
    private static System.Collections.ArrayList BuildLabelRows(RenderContext2 context, SeriesSource source, ChartSeries series, System.Drawing.Rectangle bounds, float origin) {
        AxisKind2 axisKind = series.GetAxisKind();
        TokenKind barKind = TokenKind.Bar;
        SeriesCollection seriesCollection = source.GetSeriesCollection();
        ChartAxis categoryAxis;
        ChartAxis valueAxis;
        int groupSeriesCount;
        System.Collections.ArrayList categories;
        // None2 selects the primary axes and categories. Any other kind selects the secondary
        // ones, and the group is counted with AxisKind2.Secondary.
        if (axisKind == AxisKind2.None2) {
            categoryAxis = source.GetPrimaryCategoryAxis();
            valueAxis = source.GetPrimaryValueAxis();
            groupSeriesCount = seriesCollection.CountByAxis(AxisKind2.None2, barKind);
            categories = AxisLayoutEngine.FlattenNodes((System.Collections.IList)source.GetSeriesCollection().GetPrimaryCategories(), source.Uses1904Dates());
        }
        else {
            categoryAxis = source.GetSecondaryCategoryAxis();
            valueAxis = source.GetSecondaryValueAxis();
            groupSeriesCount = seriesCollection.CountByAxis(AxisKind2.Secondary, barKind);
            categories = AxisLayoutEngine.FlattenNodes((System.Collections.IList)source.GetSeriesCollection().GetSecondaryCategories(), source.Uses1904Dates());
        }

        valueAxis.GetMinimum();
        valueAxis.GetMaximum();
        // Overlap and gap width arrive as percentages and become fractions. For example, 100
        // becomes 1.0 and 150 becomes 1.5.
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        System.Collections.ArrayList rows = new System.Collections.ArrayList();
        int categoryCount = categories.Count;
        LegendPosition unit = categoryAxis.GetPosition();
        int categoryMin = (int)categoryAxis.GetMinimum();
        int categoryMax = (int)categoryAxis.GetMaximum();
        int slotCount = 0;
        // Cross-between and date axes get one slot more than CountUnits returns. Otherwise the
        // count is forced to at least 1 so that slotHeight below never divides by zero.
        if (categoryAxis.IsCrossBetween() || source.IsDateCategory()) {
            slotCount = ValueFormatter.CountUnits(unit, categoryMax, categoryMin, source.Uses1904Dates()) + 1;
        }
        else {
            slotCount = ValueFormatter.CountUnits(unit, categoryMax, categoryMin, source.Uses1904Dates());
            if (slotCount == 0) {
                slotCount = 1;
            }
        }

        double slotHeight = (double)bounds.Height / (double)slotCount;
        System.Collections.ArrayList clipEdges = new System.Collections.ArrayList();
        for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++) {
            ChartElement2 point = series.GetPoints().GetPoint(categoryIndex);
            // A slot holds groupSeriesCount bars that overlap by the overlap fraction, plus one
            // gap of gapWidth bar heights. For example, slotHeight 60, 3 series, overlap 0 and gap
            // 1.5 give 60/4.5 ≈ 13.33. With overlap 1 the divisor is 3-2+1.5 = 2.5, giving 24.
            float barHeight = (float)(slotHeight / (groupSeriesCount - overlap * (groupSeriesCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            // Each category label must print as an integer, or int.Parse throws FormatException.
            // It is aligned to the axis unit and turned into a slot number counted from
            // categoryMin.
            int categoryValue = int.Parse(categories[categoryIndex].ToString());
            categoryValue = ValueFormatter.AlignToUnit(unit, categoryValue, source.Uses1904Dates());
            int slot = ValueFormatter.CountUnits(unit, categoryValue, categoryMin, source.Uses1904Dates());
            float slotOffset = (float)(slotHeight * slot);
            // When the axis is neither cross-between nor a date axis, the slot is pulled back by
            // half its height.
            if (!categoryAxis.IsCrossBetween() && !source.IsDateCategory()) {
                slotOffset -= (float)(slotHeight / 2d);
            }

            float top = 0f;
            // A reversed category axis stacks slots downward from bounds.Y. Otherwise they rise
            // from the bottom edge, so top subtracts the bar height as well as the offset and half
            // the gap.
            if (categoryAxis.IsReversed()) {
                top = (float)(bounds.Y + slotOffset + gapHeight / 2f);
            }
            else {
                top = bounds.Y + bounds.Height - barHeight - slotOffset - gapHeight / 2f;
            }

            System.Collections.IList groupSeries = seriesCollection.FilterByAxis(axisKind, new TokenKind[] { barKind });
            int seriesPosition = seriesCollection.IndexOf(series, axisKind, new TokenKind[] { barKind });
            // If this series is not found in its group, the rows built so far are returned at
            // once. The remaining categories and edge tracing are then skipped.
            if (seriesPosition == -1) {
                return rows;
            }

            int seriesIndex = series.GetIndex();
            if (categoryAxis.IsReversed()) {
                // Each earlier series in the group shifts this bar by one bar height less the
                // overlap. At 100% overlap every series shares the same row, which gives the
                // stacked look.
                top += seriesPosition * (barHeight - overlapHeight);
            }
            else {
                top -= seriesPosition * (barHeight - overlapHeight);
            }

            System.Collections.ArrayList edgeRects = new System.Collections.ArrayList();
            if (point != null) {
                double value = point.GetValue();
                double offsetValue = value;
                double total = 0d;
                // Positive values stack on top of earlier positive values only. Negative values
                // stack on earlier values that are zero or below. offsetValue ends as the far end
                // of this segment.
                if (value >= 0d) {
                    for (int i = 0; i < seriesPosition; i++) {
                        ChartElement2 previous = ((ChartSeries)groupSeries[i]).GetPoints().GetPoint(categoryIndex);
                        if (previous != null) {
                            double previousValue = previous.GetValue();
                            if (previousValue > 0d) {
                                offsetValue += previousValue;
                            }
                        }
                    }
                }
                else {
                    for (int i = 0; i < seriesPosition; i++) {
                        ChartElement2 previous = ((ChartSeries)groupSeries[i]).GetPoints().GetPoint(categoryIndex);
                        if (previous != null) {
                            double previousValue = previous.GetValue();
                            if (previousValue <= 0d) {
                                offsetValue += previousValue;
                            }
                        }
                    }
                }

                // Sums the absolute values of every group member in this category. The percentages
                // below are shares of this sum.
                for (int i = 0; i < groupSeries.Count; i++) {
                    ChartElement2 member = ((ChartSeries)groupSeries[i]).GetPoints().GetPoint(categoryIndex);
                    if (member != null) {
                        double memberValue = member.GetValue();
                        total += System.Math.Abs(memberValue);
                    }
                }

                float barLength = 0f;
                float barStart = 0f;
                // A zero total leaves barLength and barStart at 0, so the bar is treated as empty.
                if (total != 0d) {
                    // Converts the share of total into pixels: percent / axis range * width. For
                    // example, value 30 of total 120 is 25%; on a 0..100 axis with width 400 that
                    // is 100 px. With earlier values summing to 50, offsetValue is 80, which gives
                    // barStart ≈ 266.67 px.
                    barLength = (float)System.Math.Abs(value) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
                    barStart = (float)System.Math.Abs(offsetValue) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
                }

                bool isEmptyBar = false;
                if (barLength == 0f) {
                    isEmptyBar = true;
                }

                ErrorBars errorBars = series.GetErrorBars();
                System.Drawing.PointF anchor = new System.Drawing.PointF(origin, top + barHeight / 2f);
                double plusAmount = 0d;
                double minusAmount = 0d;
                float plusLength = 0f;
                float minusLength = 0f;
                if (errorBars != null) {
                    // Custom takes per-category plus and minus values and uses 0 where a list is
                    // too short. FixedValue uses one amount for both sides. Percentage takes that
                    // percent of |value|. Any other type leaves both amounts at 0.
                    switch (errorBars.GetAmountType()) {
                        case ErrorAmountType.Custom:
                            if (errorBars.GetPlusValues().Count > categoryIndex) {
                                plusAmount = errorBars.ToDouble(errorBars.GetPlusValues()[categoryIndex]);
                            }
                            else {
                                plusAmount = 0d;
                            }

                            if (errorBars.GetMinusValues().Count > categoryIndex) {
                                minusAmount = errorBars.ToDouble(errorBars.GetMinusValues()[categoryIndex]);
                            }
                            else {
                                minusAmount = 0d;
                            }

                            break;
                        case ErrorAmountType.FixedValue:
                            plusAmount = errorBars.GetAmount();
                            minusAmount = plusAmount;
                            break;
                        case ErrorAmountType.Percentage:
                            plusAmount = errorBars.GetAmount() * System.Math.Abs(value) / 100d;
                            minusAmount = plusAmount;
                            break;
                    }

                    // Error amounts are rescaled to percent of the category total, the same way as
                    // bar lengths, then to pixels across the axis range.
                    minusAmount = total != 0d ? minusAmount * 100d / total : 0d;
                    plusAmount = total != 0d ? plusAmount * 100d / total : 0d;
                    plusLength = (float)plusAmount / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
                    minusLength = (float)minusAmount / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
                    // Moves the error bar anchor from origin to the far end of the stacked
                    // segment. The direction depends on the value's sign and on whether the value
                    // axis is reversed.
                    if (valueAxis.IsReversed()) {
                        if (value < 0d) {
                            anchor.X += barStart;
                        }
                        else {
                            anchor.X -= barStart;
                        }
                    }
                    else {
                        if (value < 0d) {
                            anchor.X -= barStart;
                        }
                        else {
                            anchor.X += barStart;
                        }
                    }

                    errorBars.SetGeometry(anchor, plusLength, minusLength);
                }

                // Turns barStart from a distance along the stack into the rectangle's left x. For
                // example, origin 50, end 266.67 and length 100 on a forward axis with a positive
                // value give x = 216.67, so the bar spans to 316.67.
                if (valueAxis.IsReversed()) {
                    if (value >= 0d) {
                        barStart = origin - barStart;
                    }
                    else {
                        barStart = origin + barStart - barLength;
                    }
                }
                else {
                    if (value >= 0d) {
                        barStart = origin + barStart - barLength;
                    }
                    else {
                        barStart = origin - barStart;
                    }
                }

                System.Drawing.RectangleF rect = new System.Drawing.RectangleF(barStart, top, barLength, barHeight);
                // Clips the rectangle vertically to bounds. The bottom edge tolerates one pixel of
                // overhang before trimming.
                if (rect.Y < bounds.Y) {
                    rect.Height -= bounds.Y - rect.Y;
                    rect.Y = (float)bounds.Y;
                }

                if (rect.Bottom > bounds.Bottom + 1) {
                    rect.Height -= rect.Bottom - bounds.Bottom;
                }

                // Bars lying wholly outside bounds horizontally produce no row and no edge entry.
                // Otherwise only one side is trimmed: the left if it overhangs, else the right.
                if (rect.Right >= bounds.X && rect.Left <= bounds.Right) {
                    if (rect.X < bounds.X) {
                        rect.Width -= bounds.X - rect.X;
                        rect.X = (float)bounds.X;
                    }
                    else if (rect.Right > bounds.Right) {
                        rect.Width -= rect.Right - bounds.Right;
                    }

                    // Bars clipped to less than about a third of their height are dropped. For
                    // example, barHeight 13 gives a threshold of 4, so the clipped height must be
                    // at least 3.
                    if (rect.Height + 1f >= (barHeight - 1f) / 3f) {
                        // Empty bars are not painted but can still yield a row. The fill colour is
                        // taken from the source's colour set at the series index.
                        if (!isEmptyBar) {
                            PaintItem(context, point, rect, source.GetColorSet(series.GetOverlap()).GetColor(seriesIndex), origin, valueAxis);
                        }

                        object[] row = new object[4];
                        bool extendsForward;
                        // A bar whose centre lies left of origin extends backward. A zero value
                        // follows the axis direction. Every other bar extends forward.
                        if (rect.X + rect.Width / 2f < origin) {
                            extendsForward = false;
                        }
                        else if (value == 0d) {
                            extendsForward = !valueAxis.IsReversed();
                        }
                        else {
                            extendsForward = true;
                        }

                        row[0] = seriesIndex;
                        row[1] = categoryIndex;
                        row[2] = rect;
                        row[3] = extendsForward;
                        // Blank points get no row, but their rectangle can still be passed to edge
                        // tracing below.
                        if (!point.IsBlank()) {
                            rows.Add(row);
                        }

                        // edgeRects holds alternating RectangleF and bool entries, one pair per
                        // traced bar.
                        if (series.IsEdgeTraced()) {
                            edgeRects.Add(rect);
                            edgeRects.Add(extendsForward);
                        }
                    }
                }
            }

            // Runs once per category, even when the point is null and edgeRects is empty.
            // clipEdges is shared across all categories by reference.
            TraceClipEdges(context, series, ref clipEdges, edgeRects);
        }

        return rows;
    }

    /// <summary>
    /// Computes and draws a data label for each category and each series in display order, then
    /// hands the collected label points to DrawLabels. When the category axis storage mode is
    /// Hidden, PlaceGroupLabels does the whole job instead.
    /// </summary>
    internal static void CollectStackedBars(RenderContext2 context, SeriesSource source, float origin, double crossValue, int categoryCount) {
        SeriesCollection seriesCollection = source.GetSeriesCollection();
        int seriesCount = seriesCollection.Count;
        ChartAxis valueAxis = source.GetPrimaryValueAxis();
        ChartAxis categoryAxis = source.GetPrimaryCategoryAxis();
        if (categoryAxis.GetStorageMode() == StorageMode.Hidden) {
            PlaceGroupLabels(context, source, origin, crossValue);
            return;
        }

        System.Collections.ArrayList labels = new System.Collections.ArrayList();
        // Each category gets an equal share of the plot's category span. The gap is a percentage
        // of one bar's thickness.
        float categorySpan = source.GetPlotArea().GetCategorySpan() / categoryCount;
        float barThickness = source.GetPlotArea().GetBarThickness(true, categoryCount, seriesCount);
        float barOffset = source.GetPlotArea().GetBarOffset();
        float gap = barThickness * source.GetGapPercent() / 100f;
        for (int category = 0; category < categoryCount; category++) {
            System.Collections.ArrayList orderedSeries = seriesCollection.GetOrderedSeries();
            for (int position = 0; position < orderedSeries.Count; position++) {
                ChartSeries series = (ChartSeries)orderedSeries[position];
                int seriesIndex = series.GetIndex();
                float seriesOffset = position * barThickness;
                // Measures from the category start plus half the gap plus one thickness per
                // earlier series. The result is then mirrored against the plot extent, so category
                // 0 sits at the far end.
                float location = categorySpan * category + gap / 2f + seriesOffset;
                location = source.GetPlotArea().GetExtent() - location;
                PointCollection points = series.GetPoints();
                int pointIndex = category;
                // A reversed category axis reads points back to front. For example, with 5
                // categories, category 0 uses point 4.
                if (categoryAxis.IsReversed()) {
                    pointIndex = categoryCount - 1 - pointIndex;
                }

                ChartElement2 point = points.GetPoint(pointIndex);
                // Skips missing points, blank points and points where GetTopBorderExplicit is
                // true. Their slots still stay reserved by position.
                if (point == null || point.IsBlank() || point.GetTopBorderExplicit()) {
                    continue;
                }

                double scaled = valueAxis.ScaleValue(point.GetValue());
                // The label offset is the scaled value minus the cross value, as a fraction of the
                // axis range, times the value span. For example, scaled 75, cross 0, range 100 and
                // span 400 give 300. A reversed value axis negates it.
                float length = (float)(scaled - crossValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * source.GetPlotArea().GetValueSpan();
                if (valueAxis.IsReversed()) {
                    length = -length;
                }

                // Each label is drawn at once, and its anchor point is also stored as {series
                // index, point index, PointF} for the final DrawLabels pass.
                DrawSeriesLabel(context, point, source, location, barThickness, barOffset, origin, length, double.NaN);
                System.Drawing.PointF labelPoint = LabelPoint(source, location, barThickness, barOffset, origin, length);
                object[] label = new object[3];
                label[0] = seriesIndex;
                label[1] = pointIndex;
                label[2] = labelPoint;
                labels.Add(label);
            }
        }

        DrawLabels(context, source, labels);
    }

    /// <summary>
    /// Works like CollectStackedBars, except that each category is placed by its numeric label's
    /// unit slot between the axis minimum and maximum rather than by its index. Gaps in the
    /// category values therefore leave empty slots.
    /// </summary>
    private static void PlaceGroupLabels(RenderContext2 context, SeriesSource source, float origin, double crossValue) {
        SeriesCollection seriesCollection = source.GetSeriesCollection();
        PlotArea plotArea = source.GetPlotArea();
        int seriesCount = seriesCollection.Count;
        ChartAxis valueAxis = source.GetPrimaryValueAxis();
        ChartAxis categoryAxis = source.GetPrimaryCategoryAxis();
        System.Collections.ArrayList labels = new System.Collections.ArrayList();
        int categoryMax = (int)categoryAxis.GetMaximum();
        int categoryMin = (int)categoryAxis.GetMinimum();
        LegendPosition unit = categoryAxis.GetPosition();
        // The slot count here always includes the extra +1, whatever the axis settings. The
        // category span and bar thickness are derived from it.
        int slotCount = ValueFormatter.CountUnits(unit, categoryMax, categoryMin, source.Uses1904Dates()) + 1;
        float categorySpan = plotArea.GetCategorySpan() / slotCount;
        float barThickness = source.GetPlotArea().GetBarThickness(true, slotCount, seriesCount);
        float barOffset = source.GetPlotArea().GetBarOffset();
        float gap = barThickness * source.GetGapPercent() / 100f;
        System.Collections.ArrayList categories = AxisLayoutEngine.FlattenNodes((System.Collections.IList)source.GetSeriesCollection().GetPrimaryCategories(), source.Uses1904Dates());
        int categoryCount = categories.Count;
        for (int category = 0; category < categoryCount; category++) {
            // Labels must parse as integers, or int.Parse throws FormatException. Each is aligned
            // to the axis unit before its slot is counted.
            int categoryValue = int.Parse(categories[category].ToString());
            categoryValue = ValueFormatter.AlignToUnit(unit, categoryValue, source.Uses1904Dates());
            int slot = ValueFormatter.CountUnits(unit, categoryValue, (int)categoryAxis.GetMinimum(), source.Uses1904Dates());
            float slotOffset = (float)(categorySpan * slot);
            float location = slotOffset + gap / 2f;
            // Starts one bar thickness too far because the series loop subtracts barThickness
            // before each series. The first series therefore lands at extent - slotOffset - gap/2.
            location = source.GetPlotArea().GetExtent() - location + barThickness;
            System.Collections.IList orderedSeries = seriesCollection.GetOrderedSeries();
            for (int position = 0; position < orderedSeries.Count; position++) {
                ChartSeries series = (ChartSeries)orderedSeries[position];
                int seriesIndex = series.GetIndex();
                // Decrements before the skip test below, so a skipped point still takes up its bar
                // position and later series do not shift.
                location -= barThickness;
                PointCollection points = series.GetPoints();
                int pointIndex = category;
                if (categoryAxis.IsReversed()) {
                    pointIndex = categoryCount - 1 - pointIndex;
                }

                ChartElement2 point = points.GetPoint(pointIndex);
                if (point == null || point.IsBlank() || point.GetTopBorderExplicit()) {
                    continue;
                }

                double scaled = valueAxis.ScaleValue(point.GetValue());
                float length = (float)(scaled - crossValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * source.GetPlotArea().GetValueSpan();
                if (valueAxis.IsReversed()) {
                    length = -length;
                }

                DrawSeriesLabel(context, point, source, location, barThickness, barOffset, origin, length, double.NaN);
                System.Drawing.PointF labelPoint = LabelPoint(source, location, barThickness, barOffset, origin, length);
                object[] label = new object[3];
                label[0] = seriesIndex;
                label[1] = pointIndex;
                label[2] = labelPoint;
                labels.Add(label);
            }
        }

        DrawLabels(context, source, labels);
    }
}
