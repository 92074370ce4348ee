internal partial class LabelLayout2
{
    /// <summary>
    /// Lays out percent-stacked horizontal bars for one series. Each category is parsed as an
    /// integer, normalized to the start of its period and mapped to a slot by its period distance
    /// from the axis minimum. The bar's length is its share of the absolute total across the
    /// stacked series at that category. Returns an entry of [series index, category index,
    /// rectangle, alignRight] for each non-empty bar.
    /// </summary>
    private static System.Collections.ArrayList LayoutPercentRows(RenderContext context, PrintLayout layout, ChartSeries2 series, System.Drawing.Rectangle bounds, float axisPosition)
    {
        AnimationEffect6 valueAxis;
        AnimationEffect6 categoryAxis;
        int seriesCount;
        System.Collections.ArrayList categories;
        var axisGroup = series.GetAxisGroup();
        var chartType = SymbolSet.Bar;
        var entries = layout.GetPageList();

        // Any axis group other than Primary uses the second and fourth views and the secondary
        // item list; Primary uses the first and third views and the primary items.
        if (axisGroup != ArrowType2.Primary)
        {
            categoryAxis = layout.GetPageTwoView();
            valueAxis = layout.GetPageFourView();
            seriesCount = entries.CountOfKindAndTag(ArrowType2.Secondary, chartType);
            categories = LabelFormatter.BuildCategoryValues(layout.GetPageList().SecondaryItems(), layout.IsModifiedFlag());
        }
        else
        {
            categoryAxis = layout.GetPageOneView();
            valueAxis = layout.GetPageThreeView();
            seriesCount = entries.CountOfKindAndTag(ArrowType2.Primary, chartType);
            categories = LabelFormatter.BuildCategoryValues(layout.GetPageList().PrimaryItems(), layout.IsModifiedFlag());
        }

        // Overlap and gap width are stored as percentages and become fractions here; for example,
        // an overlap of 0 and a gap of 150 give 0 and 1.5.
        var overlap = series.GetOverlap() / 100f;
        var gap = series.GetGapWidth() / 100f;
        var result = new System.Collections.ArrayList();
        var categoryCount = categories.Count;
        var periodMode = categoryAxis.Easing();
        var minimum = (int)categoryAxis.MoveDistance();
        var maximum = (int)categoryAxis.StartOffset();
        int slotCount;

        // In this branch the slot count includes both ends, so a period difference of 4 yields 5
        // slots. In the other branch the count equals the difference and is raised to at least 1,
        // so slotHeight never divides by zero.
        if (categoryAxis.IsCrossBetween() || layout.IsModified())
        {
            slotCount = AutoFitLayout.DiffInPeriodUnits(periodMode, maximum, minimum, layout.IsModifiedFlag()) + 1;
        }
        else
        {
            slotCount = AutoFitLayout.DiffInPeriodUnits(periodMode, maximum, minimum, layout.IsModifiedFlag());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotHeight = (double)bounds.Height / (double)slotCount;
        var connectors = new System.Collections.ArrayList();

        for (var index = 0; index < categoryCount; index++)
        {
            var point = series.GetDataPoints().GetEntry(index);
            // Thickness shares the slot among the series, minus their overlap, plus the gap; for
            // example, a 100-pixel slot with 2 series, overlap 0 and gap 1.5 gives 100 / 3.5 ≈
            // 28.57.
            var thickness = (float)(slotHeight / (seriesCount - overlap * (seriesCount - 1) + gap));
            float overlapSize = 0;
            float gapSize = 0;
            overlapSize = thickness * overlap;
            gapSize = thickness * gap;
            // Normalizing to the period start makes the difference from the minimum a whole number
            // of period units, so offset is an exact multiple of slotHeight.
            var category = int.Parse(categories[index].ToString());
            category = AutoFitLayout.NormalizeToPeriodStart(periodMode, category, layout.IsModifiedFlag());
            var periods = AutoFitLayout.DiffInPeriodUnits(periodMode, category, minimum, layout.IsModifiedFlag());
            var offset = (float)(slotHeight * periods);

            // Without cross-between the bars centre on the tick, so the offset is pulled back by
            // half a slot.
            if (!categoryAxis.IsCrossBetween() && !layout.IsModified())
            {
                offset -= (float)(slotHeight / 2d);
            }

            float top;
            // A looping category axis measures down from the top of bounds; otherwise the offset
            // is measured up from the bottom, and thickness is subtracted so top stays the bar's
            // upper edge.
            if (categoryAxis.IsLooping())
            {
                top = (float)(bounds.Y + offset + gapSize / 2f);
            }
            else
            {
                top = bounds.Y + bounds.Height - thickness - offset - gapSize / 2f;
            }

            System.Collections.IList stacked = entries.SelectByKindAndTags(axisGroup, new[] { chartType });
            // The series' position among the selected stacked series sets its shift within the
            // slot and which earlier series feed its base. If the series is missing, the whole
            // call returns an empty list and drops any entries already built.
            var position = entries.IndexOfSelected(series, axisGroup, new[] { chartType });
            if (position == -1)
            {
                return new System.Collections.ArrayList();
            }

            var seriesIndex = series.GetIndex();
            if (categoryAxis.IsLooping())
            {
                top += position * (thickness - overlapSize);
            }
            else
            {
                top -= position * (thickness - overlapSize);
            }

            var lines = new System.Collections.ArrayList();

            if (point != null)
            {
                var value = point.Offset();
                var baseValue = value;
                var total = 0d;

                // baseValue adds earlier series' values of the same sign: positives for a
                // non-negative value, and zero or negatives for a negative one. For example, with
                // earlier values 3 and -2 and a value of 5, baseValue is 8.
                if (value >= 0d)
                {
                    for (var other = 0; other < position; other++)
                    {
                        var otherPoint = ((ChartSeries2)stacked[other]).GetDataPoints().GetEntry(index);
                        if (otherPoint != null)
                        {
                            var otherValue = otherPoint.Offset();
                            if (otherValue > 0d)
                            {
                                baseValue += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (var other = 0; other < position; other++)
                    {
                        var otherPoint = ((ChartSeries2)stacked[other]).GetDataPoints().GetEntry(index);
                        if (otherPoint != null)
                        {
                            var otherValue = otherPoint.Offset();
                            if (otherValue <= 0d)
                            {
                                baseValue += otherValue;
                            }
                        }
                    }
                }

                // The total of absolute values over all stacked series, this one included, is the
                // 100% reference.
                for (var other = 0; other < stacked.Count; other++)
                {
                    var otherPoint = ((ChartSeries2)stacked[other]).GetDataPoints().GetEntry(index);
                    if (otherPoint != null)
                    {
                        var otherValue = otherPoint.Offset();
                        total += System.Math.Abs(otherValue);
                    }
                }

                // A zero total skips the category entirely, including the DrawConnector call at
                // the end of the loop.
                if (total == 0d)
                {
                    continue;
                }

                // Both widths turn a share of the total into a percent, then into pixels over the
                // value-axis span StartOffset minus MoveDistance. For example, a value of 5, total
                // 20, span 100 and width 400 give 25% and then 100 pixels.
                var width = (float)System.Math.Abs(value) * 100f / (float)total / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * bounds.Width;
                var start = (float)System.Math.Abs(baseValue) * 100f / (float)total / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * bounds.Width;
                // Zero-width bars are still clipped and may still record series-line data, but
                // they get no inset and no result entry.
                var isEmpty = width == 0f;

                var errorBars = series.GetErrorBars();
                var errorPoint = new System.Drawing.PointF(axisPosition, top + thickness / 2f);
                double plus = 0d;
                double minus = 0d;
                float plusLength = 0f;
                float minusLength = 0f;

                if (errorBars != null)
                {
                    switch (errorBars.GetStyleMode())
                    {
                        // Custom amounts come per category: plus from the primary items and minus
                        // from the secondary items. An index past the end yields 0, and a
                        // conversion exception is logged and leaves amount unchanged.
                        case LabelMode.Custom:
                        {
                            var amount = 0d;
                            try
                            {
                                amount = errorBars.GetPrimaryItems().Count <= index ? 0d : System.Convert.ToDouble(errorBars.GetPrimaryItems()[index]);
                            }
                            catch (System.Exception ex)
                            {
                                GraphicsUtils.LogException(ex);
                            }
                            plus = amount;
                            try
                            {
                                amount = errorBars.GetSecondaryItems().Count <= index ? 0d : System.Convert.ToDouble(errorBars.GetSecondaryItems()[index]);
                            }
                            catch (System.Exception ex)
                            {
                                GraphicsUtils.LogException(ex);
                            }
                            minus = amount;
                            break;
                        }
                        case LabelMode.FixedValue:
                            plus = errorBars.GetScale();
                            minus = plus;
                            break;
                        case LabelMode.Percentage:
                            // Percentage error is the scale as a percent of |value|; a scale of 10
                            // on a value of 5 gives 0.5.
                            plus = errorBars.GetScale() * System.Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }

                    // Error amounts are rescaled like the bar itself, first to a percent of the
                    // total and then to pixels, so they match the percent scale.
                    minus = total != 0d ? minus * 100d / total : 0d;
                    plus = total != 0d ? plus * 100d / total : 0d;
                    plusLength = (float)plus / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * bounds.Width;
                    minusLength = (float)minus / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * bounds.Width;

                    // The error point moves from the axis to the bar's outer end (start pixels),
                    // and the direction flips with the value's sign and with a looping value axis.
                    if (valueAxis.IsLooping())
                    {
                        if (value < 0d)
                        {
                            errorPoint.X += start;
                        }
                        else
                        {
                            errorPoint.X -= start;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            errorPoint.X -= start;
                        }
                        else
                        {
                            errorPoint.X += start;
                        }
                    }

                    errorBars.AddVertex(errorPoint, plusLength, minusLength);
                }

                // start becomes the rectangle's left X here. In the earlier example, baseValue 8
                // gives start 160 and width 100, so a positive bar on a non-looping axis spans
                // axisPosition+60 to axisPosition+160.
                if (valueAxis.IsLooping())
                {
                    if (value >= 0d)
                    {
                        start = axisPosition - start;
                    }
                    else
                    {
                        start = axisPosition + start - width;
                    }
                }
                else
                {
                    if (value >= 0d)
                    {
                        start = axisPosition + start - width;
                    }
                    else
                    {
                        start = axisPosition - start;
                    }
                }

                var rect = new System.Drawing.RectangleF(start, top, width, thickness);

                // The rectangle is clipped vertically to bounds; the bottom is trimmed only when
                // it overshoots by more than one pixel.
                if (rect.Y < bounds.Y)
                {
                    rect.Height -= bounds.Y - rect.Y;
                    rect.Y = bounds.Y;
                }

                if (rect.Bottom > bounds.Bottom + 1)
                {
                    rect.Height -= rect.Bottom - bounds.Bottom;
                }

                // A bar lying fully outside bounds horizontally produces nothing; one that
                // overlaps is trimmed on whichever side sticks out.
                if (rect.Right >= bounds.X && rect.Left <= bounds.Right)
                {
                    if (rect.X < bounds.X)
                    {
                        rect.Width -= bounds.X - rect.X;
                        rect.X = bounds.X;
                    }
                    else if (rect.Right > bounds.Right)
                    {
                        rect.Width -= rect.Right - bounds.Right;
                    }

                    // The clipped bar is kept only if enough height remains: with thickness 28 the
                    // test is height + 1 ≥ 9.
                    if (rect.Height + 1f >= (thickness - 1f) / 3f)
                    {
                        if (!isEmpty)
                        {
                            ApplyInsetBounds(context, point, rect, axisPosition, valueAxis);
                        }

                        var entry = new object[4];
                        bool alignRight;
                        // A bar whose centre lies left of the axis aligns left. A non-zero bar on
                        // the right aligns right. A zero bar decides by whether the value axis
                        // loops.
                        if (rect.X + rect.Width / 2f < axisPosition)
                        {
                            alignRight = false;
                        }
                        else if (value != 0d)
                        {
                            alignRight = true;
                        }
                        else
                        {
                            alignRight = !valueAxis.IsLooping();
                        }

                        entry[0] = seriesIndex;
                        entry[1] = index;
                        entry[2] = rect;
                        entry[3] = alignRight;

                        if (!isEmpty)
                        {
                            result.Add(entry);
                        }

                        // Series lines take rect and alignRight as consecutive pairs; connectors
                        // is passed by ref so DrawConnector can carry state from one category to
                        // the next.
                        if (series.HasSeriesLines())
                        {
                            lines.Add(rect);
                            lines.Add(alignRight);
                        }
                    }
                }
            }

            DrawConnector(context, series, ref connectors, lines);
        }

        return result;
    }

    /// <summary>
    /// Lays out clustered bars for every series in each category on the primary axes, or hands the
    /// work to PlaceAllCells for a date category axis. Each series is offset by its position times
    /// the thickness inside the category slot. Label anchors are gathered for all points and drawn
    /// once at the end.
    /// </summary>
    internal static void LayoutBarSegments(RenderContext context, PrintLayout layout, float axisPosition, double crossValue, int categoryCount)
    {
        var entries = layout.GetPageList();
        var seriesCount = entries.Count;
        var valueAxis = layout.GetPageThreeView();
        var categoryAxis = layout.GetPageOneView();

        if (categoryAxis.GetAxisKind() == AxisKind.Date)
        {
            PlaceAllCells(context, layout, axisPosition, crossValue);
            return;
        }

        var labels = new System.Collections.ArrayList();
        float slotHeight, thickness, depth, spacing;
        slotHeight = layout.GetPageOneHost().GetPlotHeight() / categoryCount;
        thickness = layout.GetPageOneHost().GetBarThickness(true, categoryCount, seriesCount);
        depth = layout.GetPageOneHost().GetBarDepth();
        // The spacing is a percentage of the bar thickness, split equally on each side of the
        // group.
        spacing = thickness * layout.PageSpacingValue() / 100f;

        for (var category = 0; category < categoryCount; category++)
        {
            int seriesIndex;
            // A looping category axis reverses the series order, and below it also reverses the
            // point index, so categories are read from the last point backwards.
            var ordered = entries.SortedCopy();
            if (categoryAxis.IsLooping())
            {
                ordered.Reverse();
            }

            for (var position = 0; position < ordered.Count; position++)
            {
                var series = (ChartSeries2)ordered[position];
                seriesIndex = series.GetIndex();
                float seriesOffset;
                seriesOffset = position * thickness;
                float top;
                // For example, a slot height of 50, category 2, spacing 10, position 1 and
                // thickness 15 give 120, which is then measured up from the plot bottom.
                top = slotHeight * category + spacing / 2f + seriesOffset;
                top = layout.GetPageOneHost().GetPlotBottom() - top;
                var points = series.GetDataPoints();
                var pointIndex = category;
                if (categoryAxis.IsLooping())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }

                var point = points.GetEntry(pointIndex);
                // Missing or hidden points get neither a segment nor a label.
                if (point == null || point.IsHidden())
                {
                    continue;
                }

                double value = valueAxis.TransformValue(point.Offset());
                // The length is the transformed value's distance from crossValue in axis units,
                // scaled to the plot width. For example, a value of 30, cross 0, span 100 and
                // width 400 give 120 pixels, which is negated for a looping value axis.
                var length = (float)(value - crossValue) / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * layout.GetPageOneHost().GetPlotWidth();
                if (valueAxis.IsLooping())
                {
                    length = -length;
                }

                // The segment and its label anchor come from the same geometry, and each anchor is
                // stored with its series and point index for DrawLabels.
                LayoutSegmentNode(context, point, layout, top, thickness, depth, axisPosition, length, double.NaN);
                var anchor = ComputeLabelPoint(layout, top, thickness, depth, axisPosition, length);
                labels.Add(new object[] { seriesIndex, pointIndex, anchor });
            }
        }

        DrawLabels(context, layout, labels);
    }
}
