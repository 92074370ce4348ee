/*
 * Places 3-D chart elements for each data point. One routine puts bars into time-based slots on a
 * date category axis. The other puts line-style points into evenly spaced category slots and
 * passes date axes to PlaceNodes. Both switch the value axis ends and the base value to log10 for
 * logarithmic axes, turn each sample into a signed height measured from the base, and choose
 * series and category drawing order from the rotation angle and reversed axes. Each label anchor
 * is packed as an entry of series index, sample index and point, and those entries are handed to
 * DrawEntries.
 */
using System.Collections;
using System.Drawing;

internal partial struct ChartRenderer2
{
    /// <summary>
    /// Lays out bars on a date category axis: each bar's horizontal slot comes from its category's
    /// distance from the axis minimum, counted in base units, rather than from its position in the
    /// category list. Per point it positions slice labels and then draws one entry at the computed
    /// label point.
    /// </summary>
    private static void PlaceDateBars(RenderContext context, ChartModel2 model, float depth, double baseValue)
    {
        SeriesCollection seriesCollection = model.GetSeries();
        ValueRange valueAxis = model.GetValueAxis();
        ValueRange categoryAxis = model.GetCategoryAxis();
        ValueRange seriesAxis = model.GetSeriesAxis();
        float depthPercent = model.GetDepthPercent() / 100f;
        float gapDepth = model.GetGapDepth() / 100f;
        float gapWidth = model.GetGapWidth() / 100f;
        ArrayList entries = new ArrayList();
        // On a log axis the ends and the base are compared in log10 space, so the height ratio
        // below stays linear in the drawn scale.
        double axisMax = valueAxis.IsLogScale() ? MathHelper2.Log10(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        double axisMin = valueAxis.IsLogScale() ? MathHelper2.Log10(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        baseValue = valueAxis.IsLogScale() ? MathHelper2.Log10(baseValue) : baseValue;
        int maxCategory = (int)categoryAxis.GetMaximum();
        int minCategory = (int)categoryAxis.GetMinimum();
        ScaleInfo baseUnit = categoryAxis.GetBaseUnit();
        // The slot count spans the whole axis range in base units, inclusive of both ends, so
        // dates missing from the data still take up space.
        int slotCount = LabelLayout2.CountYearsBetween(baseUnit, maxCategory, minCategory, model.IsDate1904()) + 1;
        float slotWidth = model.GetPlotArea().GetWidth() / slotCount;
        // barWidth plus gap equals slotWidth; for example slotWidth 150 with a 50% gap width gives
        // barWidth 100 and gap 50.
        float barWidth = slotWidth / (1f + gapWidth);
        float gap = barWidth * gapWidth;
        // Depth is a percentage of the slot width, shrunk by the depth gap in the same way as the
        // width.
        float barDepth = slotWidth * depthPercent / (1f + gapDepth);
        IList seriesList = seriesCollection.GetSeriesList();
        ArrayList categories = ChartLayoutHelper.CollectChildLists((IList)model.GetSeries().GetCategories(), model.IsDate1904());
        int categoryCount = categories.Count;
        int rotation = model.GetRotation();

        // Rotations from 0 to 89 and from 180 to 269 draw series-major, with series outermost. The
        // other two quadrants draw category-major. A rotation outside 0 to 359 matches neither
        // branch and nothing is placed.
        if ((rotation >= 0 && rotation < 90) || (rotation >= 180 && rotation < 270))
        {
            for (int i = 0; i < seriesList.Count; i++)
            {
                // With no flips, series are visited from last to first. A rotation of 180 or more
                // undoes that, and a reversed series axis flips the order once more, so each flip
                // toggles the order.
                int seriesPos = seriesList.Count - 1 - i;
                if (rotation >= 180)
                {
                    seriesPos = seriesList.Count - 1 - seriesPos;
                }
                if (seriesAxis.IsReversed())
                {
                    seriesPos = seriesList.Count - 1 - seriesPos;
                }
                DataSeries series = (DataSeries)seriesList[seriesPos];
                int seriesIndex = series.GetIndex();
                SampleCollection samples = series.GetSamples();
                for (int j = 0; j < categoryCount; j++)
                {
                    int categoryPos = j;
                    if (rotation >= 180)
                    {
                        // From 180 degrees on, categories are visited right to left.
                        categoryPos = categoryCount - 1 - categoryPos;
                    }
                    // Categories are stored as values whose text parses to an integer. They are
                    // passed through TruncateToPeriod with the base unit so that they align with
                    // the slot grid.
                    int category = int.Parse(categories[categoryPos].ToString());
                    category = LabelLayout2.TruncateToPeriod(baseUnit, category, model.IsDate1904());
                    int slotOffset = LabelLayout2.CountYearsBetween(baseUnit, category, (int)categoryAxis.GetMinimum(), model.IsDate1904());
                    float offsetWidth = (float)(slotWidth * slotOffset);
                    // Adding half the gap centres the bar in its slot, e.g. slot offset 2,
                    // slotWidth 150 and gap 50 put the left edge 325 past the plot's left edge.
                    float left = model.GetPlotArea().GetLeft() + offsetWidth + gap / 2f;
                    int sampleIndex = categoryPos;
                    // On a reversed category axis the sample is read from the mirrored index. The
                    // slot position still comes from the category value at categoryPos.
                    if (categoryAxis.IsReversed())
                    {
                        sampleIndex = categoryCount - 1 - categoryPos;
                    }
                    DataPoint3 point = samples.GetSample(sampleIndex);
                    // Null or empty samples produce no bar, no labels and no entry.
                    if (point == null || point.IsEmpty())
                    {
                        continue;
                    }
                    double value = valueAxis.ScaleValue(point.GetValue());
                    // For example base 0, value 50, axis 0 to 100 and plot height 200 give height
                    // -100. Values below the base give positive heights. A reversed value axis
                    // flips the sign.
                    float height = (float)(baseValue - value) / (float)(axisMax - axisMin) * model.GetPlotArea().GetHeight();
                    if (valueAxis.IsReversed())
                    {
                        height = -height;
                    }
                    // The series number is passed one-based, together with the total series count,
                    // so the helpers can place this bar among the series in depth.
                    PlaceSliceLabels(context, point, model, depth, height, left, barWidth, barDepth, seriesIndex + 1, seriesList.Count);
                    PointF labelPoint = ComputeLabelPoint(model, depth, height, left, barWidth, barDepth, seriesIndex + 1, seriesList.Count);
                    // The list holds a single entry, so DrawEntries runs once per bar as soon as
                    // that bar is placed.
                    entries.Clear();
                    entries.Add(new object[]
                    {
                        seriesIndex,
                        sampleIndex,
                        labelPoint
                    });
                    DrawEntries(context, model, entries);
                }
            }
        }
        else if ((rotation >= 90 && rotation < 180) || (rotation >= 270 && rotation < 360))
        {
            // In these quadrants the outer loop runs over categories, and all series are drawn at
            // one date before the next date starts. From 270 degrees on, the category order is
            // right to left.
            for (int j = 0; j < categoryCount; j++)
            {
                int categoryPos = j;
                if (rotation >= 270)
                {
                    categoryPos = categoryCount - 1 - categoryPos;
                }
                int category = int.Parse(categories[categoryPos].ToString());
                category = LabelLayout2.TruncateToPeriod(baseUnit, category, model.IsDate1904());
                int slotOffset = LabelLayout2.CountYearsBetween(baseUnit, category, (int)categoryAxis.GetMinimum(), model.IsDate1904());
                float offsetWidth = (float)(slotWidth * slotOffset);
                float left = model.GetPlotArea().GetLeft() + offsetWidth + gap / 2f;
                for (int i = 0; i < seriesList.Count; i++)
                {
                    int seriesPos = i;
                    // Series start from the first one here, the reverse of the series-major
                    // branch. A rotation of 270 or more flips the order, and a reversed series
                    // axis flips it again.
                    if (rotation >= 270)
                    {
                        seriesPos = seriesList.Count - 1 - seriesPos;
                    }
                    if (seriesAxis.IsReversed())
                    {
                        seriesPos = seriesList.Count - 1 - seriesPos;
                    }
                    DataSeries series = (DataSeries)seriesList[seriesPos];
                    int seriesIndex = series.GetIndex();
                    SampleCollection samples = series.GetSamples();
                    int sampleIndex = categoryPos;
                    if (categoryAxis.IsReversed())
                    {
                        sampleIndex = categoryCount - 1 - categoryPos;
                    }
                    DataPoint3 point = samples.GetSample(sampleIndex);
                    if (point == null || point.IsEmpty())
                    {
                        continue;
                    }
                    double value = valueAxis.ScaleValue(point.GetValue());
                    float height = (float)(baseValue - value) / (float)(axisMax - axisMin) * model.GetPlotArea().GetHeight();
                    if (valueAxis.IsReversed())
                    {
                        height = -height;
                    }
                    PlaceSliceLabels(context, point, model, depth, height, left, barWidth, barDepth, seriesIndex + 1, seriesList.Count);
                    PointF labelPoint = ComputeLabelPoint(model, depth, height, left, barWidth, barDepth, seriesIndex + 1, seriesList.Count);
                    entries.Clear();
                    entries.Add(new object[]
                    {
                        seriesIndex,
                        sampleIndex,
                        labelPoint
                    });
                    DrawEntries(context, model, entries);
                }
            }
        }
    }

    /// <summary>
    /// Places the points of line-style series across categoryCount evenly spaced slots. For each
    /// series it renders the run of segments and then draws that series' label entries. Date
    /// category axes are handed to PlaceNodes instead.
    /// </summary>
    internal static void PlaceSubtree(RenderContext context, ChartModel2 model, float depth, double baseValue, int categoryCount)
    {
        SeriesCollection seriesCollection = model.GetSeries();
        ValueRange valueAxis = model.GetValueAxis();
        ValueRange categoryAxis = model.GetCategoryAxis();
        // For a date axis, nothing below runs.
        if (categoryAxis.GetKind() == ScaleKind2.Date)
        {
            PlaceNodes(context, model, depth, baseValue);
            return;
        }
        float depthPercent = model.GetDepthPercent() / 100f;
        float gapDepth = model.GetGapDepth() / 100f;
        ArrayList entries = new ArrayList();

        double axisMax;
        if (valueAxis.IsLogScale())
        {
            axisMax = MathHelper2.Log10(valueAxis.GetMaximum());
        }
        else
        {
            axisMax = valueAxis.GetMaximum();
        }
        double axisMin;
        if (valueAxis.IsLogScale())
        {
            axisMin = MathHelper2.Log10(valueAxis.GetMinimum());
        }
        else
        {
            axisMin = valueAxis.GetMinimum();
        }
        if (valueAxis.IsLogScale())
        {
            baseValue = MathHelper2.Log10(baseValue);
        }

        // When the category axis is empty or the value axis crosses between categories, each
        // category gets its own slot and points sit at slot centres. Otherwise points sit on slot
        // edges, so n categories span n-1 slots.
        bool centered = categoryAxis.IsEmpty() || model.IsCrossBetween();
        int slotCount;
        if (centered)
        {
            slotCount = categoryCount;
        }
        else
        {
            // For example a plot 300 wide with 4 categories gives slotWidth 75 when centred, with
            // points at 37.5, 112.5 and so on. Otherwise slotWidth is 100, with points at 0, 100,
            // 200 and 300. A single category is clamped to one slot.
            slotCount = categoryCount - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }
        float slotWidth = model.GetPlotArea().GetWidth() / slotCount;
        // Depth comes from the slot width and the depth percentage, reduced by the depth gap. No
        // gap width is applied because these points have no bar width.
        float barDepth = slotWidth * depthPercent / (1f + gapDepth);
        ArrayList segments = new ArrayList();
        IList seriesList = seriesCollection.GetSeriesList();
        ValueRange seriesAxis = model.GetSeriesAxis();
        int rotation = model.GetRotation();

        if ((rotation >= 0 && rotation < 90) || (rotation >= 180 && rotation < 270))
        {
            for (int i = 0; i < seriesList.Count; i++)
            {
                // Same series ordering as the date bars: last to first, toggled at 180 degrees and
                // toggled again by a reversed series axis.
                int seriesPos = seriesList.Count - 1 - i;
                if (rotation >= 180)
                {
                    seriesPos = seriesList.Count - 1 - seriesPos;
                }
                if (seriesAxis.IsReversed())
                {
                    seriesPos = seriesList.Count - 1 - seriesPos;
                }
                DataSeries series = (DataSeries)seriesList[seriesPos];
                int seriesIndex = series.GetIndex();
                SampleCollection samples = series.GetSamples();
                for (int j = 0; j < categoryCount; j++)
                {
                    int categoryPos = j;
                    if (rotation >= 180)
                    {
                        categoryPos = categoryCount - 1 - categoryPos;
                    }
                    // Slot positions are based on list order, unlike the date bars, which are
                    // placed by category value.
                    float left = slotWidth * categoryPos;
                    left = model.GetPlotArea().GetLeft() + left;
                    if (centered)
                    {
                        left += slotWidth / 2f;
                    }
                    int sampleIndex = categoryPos;
                    if (categoryAxis.IsReversed())
                    {
                        sampleIndex = categoryCount - 1 - categoryPos;
                    }
                    DataPoint3 point = samples.GetSample(sampleIndex);
                    if (point == null || point.IsEmpty())
                    {
                        // A null stands in for the missing point, so the segment list keeps its
                        // positions in step with the categories when it is rendered.
                        segments.Add(null);
                        continue;
                    }
                    double value = valueAxis.ScaleValue(point.GetValue());
                    float height = (float)(baseValue - value) / (float)(axisMax - axisMin) * model.GetPlotArea().GetHeight();
                    if (valueAxis.IsReversed())
                    {
                        height = -height;
                    }
                    // Each segment pairs the sample with the corner points from
                    // CalculateLabelPoints. The series number is one-based, together with the
                    // series count.
                    object[] segment = new object[]
                    {
                        point,
                        CalculateLabelPoints(context, model, depth, height, left, barDepth, seriesIndex + 1, seriesList.Count)
                    };
                    segments.Add(segment);
                    // Rotations below 90 or from 270 on anchor the label at corner 0. Rotations
                    // from 90 to 269 use corner 1.
                    int corner = (rotation < 90 || rotation >= 270) ? 0 : 1;
                    entries.Add(new object[]
                    {
                        seriesIndex,
                        sampleIndex,
                        ((PointF[])segment[1])[corner]
                    });
                }
                // One series is finished at a time. Its segments are rendered first and its
                // entries drawn afterwards, then both lists are cleared so the next series starts
                // empty.
                RenderSegmentList(context, model, (IList)segments);
                segments.Clear();
                DrawEntries(context, model, entries);
                entries.Clear();
            }
        }
        else if ((rotation >= 90 && rotation < 180) || (rotation >= 270 && rotation < 360))
        {
            for (int i = 0; i < seriesList.Count; i++)
            {
                // In this branch series start from the first one. A rotation of 270 or more
                // reverses the order and a reversed series axis flips it again. The loop stays
                // series-major, unlike the category-major date bars.
                int seriesPos = i;
                if (rotation >= 270)
                {
                    seriesPos = seriesList.Count - 1 - seriesPos;
                }
                if (seriesAxis.IsReversed())
                {
                    seriesPos = seriesList.Count - 1 - seriesPos;
                }
                DataSeries series = (DataSeries)seriesList[seriesPos];
                int seriesIndex = series.GetIndex();
                SampleCollection samples = series.GetSamples();
                for (int j = 0; j < categoryCount; j++)
                {
                    int categoryPos = j;
                    // From 270 degrees on, categories are visited right to left, in step with the
                    // series flip above.
                    if (rotation >= 270)
                    {
                        categoryPos = categoryCount - 1 - categoryPos;
                    }
                    float left = slotWidth * categoryPos;
                    left = model.GetPlotArea().GetLeft() + left;
                    if (centered)
                    {
                        left += slotWidth / 2f;
                    }
                    int sampleIndex = categoryPos;
                    if (categoryAxis.IsReversed())
                    {
                        sampleIndex = categoryCount - 1 - categoryPos;
                    }
                    DataPoint3 point = samples.GetSample(sampleIndex);
                    if (point == null || point.IsEmpty())
                    {
                        segments.Add(null);
                        continue;
                    }
                    double value = valueAxis.ScaleValue(point.GetValue());
                    float height = (float)(baseValue - value) / (float)(axisMax - axisMin) * model.GetPlotArea().GetHeight();
                    if (valueAxis.IsReversed())
                    {
                        height = -height;
                    }
                    object[] segment = new object[]
                    {
                        point,
                        CalculateLabelPoints(context, model, depth, height, left, barDepth, seriesIndex + 1, seriesList.Count)
                    };
                    segments.Add(segment);
                    int corner = (rotation < 90 || rotation >= 270) ? 0 : 1;
                    entries.Add(new object[]
                    {
                        seriesIndex,
                        sampleIndex,
                        ((PointF[])segment[1])[corner]
                    });
                }
                RenderSegmentList(context, model, (IList)segments);
                segments.Clear();
                DrawEntries(context, model, entries);
                entries.Clear();
            }
        }
    }
}
