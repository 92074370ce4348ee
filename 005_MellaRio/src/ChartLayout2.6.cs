/*
 * Lays out and draws bars and data labels for a three-dimensional bar-style chart. PlaceLabels, or
 * PlaceLabelsByCategory for the category mode it hands off, walks the series in an order set by
 * the chart rotation and any reversed axes. For each point it finds a position along the category
 * axis and an offset from the base value on the value axis, gets the bar's corner points from
 * CalculateBarEnds, and keeps one corner as the label anchor. After each series, the bar list goes
 * to DrawSeriesChain and the label list to ApplyLabelBounds; both lists are cleared, so each call
 * sees one series only. GetRotatedCorner projects a flat quadrilateral by rotation and elevation
 * and returns one corner, which ComputeLabelAnchor and ComputeLeaderAnchor use. UpdateLabelScale
 * works out stacking fractions before drawing a single point.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout2
{
    /// <summary>
    /// Rotation values outside 0–359 match neither branch below, so nothing is drawn or labelled
    /// for them.
    /// </summary>
    internal static void PlaceLabels(IGraphicsCanvas canvas, ChartModel chart, float depth, double baseValue, int categoryCount)
    {
        SeriesCollection2 seriesCollection = chart.method_7();
        int seriesCount = seriesCollection.Count;
        Axis valueAxis = chart.method_9();
        Axis categoryAxis = chart.method_1();
        // The SelectionMode2.Value2 category mode goes to PlaceLabelsByCategory, which positions
        // points by steps from the axis minimum instead of by index.
        if (categoryAxis.GetCategoryMode() == SelectionMode2.Value2)
        {
            ChartLayout2.PlaceLabelsByCategory(canvas, chart, depth, baseValue);
            return;
        }
        // Both settings are percentages. For example, depth 100 and gap 150 give depthRatio 1 and
        // gapRatio 1.5.
        float depthRatio = (float)chart.GetDepthPercent() / 100f;
        float gapRatio = (float)chart.GetGapDepth() / 100f;
        ArrayList labelEntries = new ArrayList();
        // On a logarithmic axis the maximum, minimum and base are all moved into Log10Value space,
        // so the offset arithmetic below stays linear in one space.
        double maximum = valueAxis.IsLogarithmic() ? ChartHelpers.Log10Value(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        double minimum = valueAxis.IsLogarithmic() ? ChartHelpers.Log10Value(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        baseValue = valueAxis.IsLogarithmic() ? ChartHelpers.Log10Value(baseValue) : baseValue;
        int divisions = 0;
        // When the axis crosses between categories or the chart pads them, each category gets a
        // full slot and the bar sits at the slot's middle. Otherwise the categories mark the slot
        // edges, so there is one slot fewer.
        bool betweenCategories = categoryAxis.CrossesBetweenCategories() || chart.HasCategoryPadding();
        bool offsetByHalf = betweenCategories;
        if (betweenCategories)
        {
            divisions = categoryCount;
        }
        else
        {
            // With a single category, categoryCount - 1 is 0. It is raised to 1 so the width
            // division below cannot divide by zero.
            divisions = categoryCount - 1;
            if (divisions == 0)
            {
                divisions = 1;
            }
        }
        // Example: a width of 400 with 4 categories gives 100 per slot when between categories,
        // and 133.3 per slot otherwise.
        float categoryWidth = chart.method_13().method_7() / (float)divisions;
        // Continuing the example: 100 * 1 / (1 + 1.5) = 40, so the gap depth shrinks the bar
        // inside its slot.
        float barWidth = categoryWidth * depthRatio / (1f + gapRatio);
        ArrayList barEntries = new ArrayList();
        IList seriesList = seriesCollection.method_21();
        // The rotations in [0,90) and [180,270) take series from back to front one way, and the
        // other two quadrants take them the other way. The two loops differ only in the order of
        // their indexes.
        if ((chart.GetRotation() >= 0 && chart.GetRotation() < 90) || (chart.GetRotation() >= 180 && chart.GetRotation() < 270))
        {
            for (int i = 0; i < seriesList.Count; i++)
            {
                // For n = 3 series, rotations in [0,90) visit indexes 2,1,0. In [180,270) the
                // second flip restores 0,1,2, and a reversed series axis flips the order once
                // more.
                int seriesIndex = seriesList.Count - 1 - i;
                if (chart.GetRotation() >= 180 && chart.GetRotation() < 270)
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }
                // method_11 is the axis used here for series order. Reversing it mirrors the index
                // again, so every flip combines with the rotation flip.
                if (chart.method_11().IsReversed())
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }
                ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
                int groupIndex = series.GetGroupIndex();
                PointCollection points = series.GetPoints();
                for (int j = 0; j < categoryCount; j++)
                {
                    int category = j;
                    // In [180,270) the categories are also walked from last to first, so i = 0
                    // maps to category categoryCount - 1.
                    if (chart.GetRotation() >= 180 && chart.GetRotation() < 270)
                    {
                        category = categoryCount - 1 - category;
                    }
                    // The position is the slot index times the slot width, plus the value from
                    // method_13().method_3(), plus half a slot when bars are centred. Example:
                    // category 2, width 100, start 20, centred gives 270.
                    float position = categoryWidth * (float)category;
                    position += chart.method_13().method_3();
                    if (offsetByHalf)
                    {
                        position += categoryWidth / 2f;
                    }
                    // The drawing slot and the data index are separate. A reversed category axis
                    // reads point categoryCount - 1 - category but still draws it in slot
                    // category.
                    int pointIndex = category;
                    if (categoryAxis.IsReversed())
                    {
                        pointIndex = categoryCount - 1 - category;
                    }
                    DataPoint2 point = points.method_1(pointIndex);
                    // In this branch, a point that is null or for which imethod_2 returns true
                    // adds a null entry, so barEntries keeps one slot per category.
                    if (point != null && !point.imethod_2())
                    {
                        double value = valueAxis.method_22(point.GetValue());
                        // The offset is the base minus the value, taken as a fraction of the value
                        // range and scaled by method_13().method_11(). Example: base 0, value 25,
                        // range 0–100, scale 200 gives -50. Values above the base give negative
                        // offsets until a reversed axis negates them.
                        float offset = (float)(baseValue - value) / (float)(maximum - minimum) * chart.method_13().method_11();
                        if (valueAxis.IsReversed())
                        {
                            offset = -offset;
                        }
                        // Each bar entry is a two-item array: the DataPoint2 and the PointF[]
                        // corners that CalculateBarEnds returns. DrawSeriesChain receives these
                        // arrays.
                        object[] bar = new object[2];
                        bar[0] = point;
                        bar[1] = ChartLayout2.CalculateBarEnds(canvas, chart, depth, offset, position, barWidth, groupIndex + 1, seriesList.Count);
                        barEntries.Add(bar);
                        int cornerIndex;
                        // For rotations in [90,270) the label anchor is corner 1 of the bar's
                        // corner array; otherwise it is corner 0.
                        if (chart.GetRotation() >= 90 && chart.GetRotation() < 270)
                        {
                            cornerIndex = 1;
                        }
                        else
                        {
                            cornerIndex = 0;
                        }
                        // Label entries hold {group index, point index, anchor}. ApplyLabelBounds
                        // reads them back in that order and casts them, so the element types must
                        // stay int, int, PointF.
                        labelEntries.Add(new object[]
                        {
                            groupIndex,
                            pointIndex,
                            ((PointF[])bar[1])[cornerIndex]
                        });
                    }
                    else
                    {
                        // This null keeps barEntries aligned with the categories for
                        // DrawSeriesChain.
                        barEntries.Add(null);
                    }
                }
                // The series is drawn and labelled before the next one starts. Clearing both lists
                // here keeps entries from one series out of the next.
                ChartLayout2.DrawSeriesChain(canvas, chart, barEntries);
                barEntries.Clear();
                ChartLayout2.ApplyLabelBounds(canvas, chart, labelEntries);
                labelEntries.Clear();
            }
            return;
        }
        // This branch mirrors the one above with the opposite series order: [90,180) visits
        // 0..n-1, and [270,360) visits n-1..0 and also reverses the categories.
        if ((chart.GetRotation() >= 90 && chart.GetRotation() < 180) || (chart.GetRotation() >= 270 && chart.GetRotation() < 360))
        {
            for (int i = 0; i < seriesList.Count; i++)
            {
                int seriesIndex = i;
                if (chart.GetRotation() >= 270 && chart.GetRotation() < 360)
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }
                if (chart.method_11().IsReversed())
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }
                ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
                int groupIndex = series.GetGroupIndex();
                PointCollection points = series.GetPoints();
                for (int j = 0; j < categoryCount; j++)
                {
                    int category = j;
                    if (chart.GetRotation() >= 270 && chart.GetRotation() < 360)
                    {
                        category = categoryCount - 1 - category;
                    }
                    float position = categoryWidth * (float)category;
                    position += chart.method_13().method_3();
                    if (offsetByHalf)
                    {
                        position += categoryWidth / 2f;
                    }
                    int pointIndex = category;
                    if (categoryAxis.IsReversed())
                    {
                        pointIndex = categoryCount - 1 - category;
                    }
                    DataPoint2 point = points.method_1(pointIndex);
                    if (point != null && !point.imethod_2())
                    {
                        double value = valueAxis.method_22(point.GetValue());
                        float offset = (float)(baseValue - value) / (float)(maximum - minimum) * chart.method_13().method_11();
                        if (valueAxis.IsReversed())
                        {
                            offset = -offset;
                        }
                        object[] bar = new object[2];
                        bar[0] = point;
                        bar[1] = ChartLayout2.CalculateBarEnds(canvas, chart, depth, offset, position, barWidth, groupIndex + 1, seriesList.Count);
                        barEntries.Add(bar);
                        int cornerIndex;
                        if (chart.GetRotation() >= 90 && chart.GetRotation() < 270)
                        {
                            cornerIndex = 1;
                        }
                        else
                        {
                            cornerIndex = 0;
                        }
                        labelEntries.Add(new object[]
                        {
                            groupIndex,
                            pointIndex,
                            ((PointF[])bar[1])[cornerIndex]
                        });
                    }
                }
                ChartLayout2.DrawSeriesChain(canvas, chart, barEntries);
                barEntries.Clear();
                ChartLayout2.ApplyLabelBounds(canvas, chart, labelEntries);
                labelEntries.Clear();
            }
        }
    }

    /// <summary>
    /// Same flow as PlaceLabels, but the category axis is treated as integer values with a base
    /// unit and date system. A slot comes from how many base-unit steps a category lies from the
    /// axis minimum, not from its index.
    /// </summary>
    private static void PlaceLabelsByCategory(IGraphicsCanvas canvas, ChartModel chart, float depth, double baseValue)
    {
        SeriesCollection2 seriesCollection = chart.method_7();
        int seriesCount = seriesCollection.Count;
        Axis valueAxis = chart.method_9();
        Axis categoryAxis = chart.method_1();
        Axis seriesAxis = chart.method_11();
        float depthRatio = (float)chart.GetDepthPercent() / 100f;
        float gapRatio = (float)chart.GetGapDepth() / 100f;
        ArrayList labelEntries = new ArrayList();
        double valueMax = valueAxis.IsLogarithmic() ? ChartHelpers.Log10Value(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        double valueMin = valueAxis.IsLogarithmic() ? ChartHelpers.Log10Value(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        baseValue = valueAxis.IsLogarithmic() ? ChartHelpers.Log10Value(baseValue) : baseValue;
        // The category axis minimum and maximum are cut to int, so any fractional part is dropped
        // before the step counts are computed.
        RankTier baseUnit = categoryAxis.GetBaseUnit();
        int minimum = (int)categoryAxis.GetMinimum();
        int maximum = (int)categoryAxis.GetMaximum();
        int divisions = 0;
        bool betweenCategories = categoryAxis.CrossesBetweenCategories() || chart.HasCategoryPadding();
        bool offsetByHalf = betweenCategories;
        // The slot count is the smethod_30 result for maximum against minimum, plus one when
        // between categories. As in PlaceLabels, a zero count without padding is raised to 1 to
        // avoid dividing by zero.
        if (betweenCategories)
        {
            divisions = AxisCalculator.smethod_30(baseUnit, maximum, minimum, chart.GetDateSystem()) + 1;
        }
        else
        {
            divisions = AxisCalculator.smethod_30(baseUnit, maximum, minimum, chart.GetDateSystem());
            if (divisions == 0)
            {
                divisions = 1;
            }
        }
        float categoryWidth = chart.method_13().method_7() / (float)divisions;
        float barWidth = categoryWidth * depthRatio / (1f + gapRatio);
        ArrayList barEntries = new ArrayList();
        IList seriesList = seriesCollection.method_21();
        // The category values come from smethod_77 over the series collection's method_0 and the
        // date system. The loops run over this list, not over a count passed in.
        ArrayList categories = ChartUtils.smethod_77(chart.method_7().method_0(), chart.GetDateSystem());
        int categoryCount = categories.Count;
        if ((chart.GetRotation() >= 0 && chart.GetRotation() < 90) || (chart.GetRotation() >= 180 && chart.GetRotation() < 270))
        {
            for (int i = 0; i < seriesList.Count; i++)
            {
                int seriesIndex = seriesList.Count - 1 - i;
                if (chart.GetRotation() >= 180 && chart.GetRotation() < 270)
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }
                if (seriesAxis.IsReversed())
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }
                ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
                int groupIndex = series.GetGroupIndex();
                PointCollection points = series.GetPoints();
                for (int j = 0; j < categoryCount; j++)
                {
                    int category = j;
                    if (chart.GetRotation() >= 180 && chart.GetRotation() < 270)
                    {
                        category = categoryCount - 1 - category;
                    }
                    // Each category is read through its string form with int.Parse, which throws
                    // FormatException for text that is not an integer.
                    int categoryValue = int.Parse(categories[category].ToString());
                    categoryValue = AxisCalculator.smethod_33(baseUnit, categoryValue, chart.GetDateSystem());
                    // The slot index is the smethod_30 count between the adjusted category value
                    // and the axis minimum. Example: a count of 3 with width 50 puts the bar 150
                    // past method_13().method_3(), plus 25 when centred.
                    int step = AxisCalculator.smethod_30(baseUnit, categoryValue, (int)categoryAxis.GetMinimum(), chart.GetDateSystem());
                    float stepOffset = categoryWidth * (float)step;
                    float position = chart.method_13().method_3() + stepOffset;
                    if (offsetByHalf)
                    {
                        position += categoryWidth / 2f;
                    }
                    int pointIndex = category;
                    if (categoryAxis.IsReversed())
                    {
                        pointIndex = categoryCount - 1 - category;
                    }
                    DataPoint2 point = points.method_1(pointIndex);
                    if (point != null && !point.imethod_2())
                    {
                        double value = valueAxis.method_22(point.GetValue());
                        float offset = (float)(baseValue - value) / (float)(valueMax - valueMin) * chart.method_13().method_11();
                        if (valueAxis.IsReversed())
                        {
                            offset = -offset;
                        }
                        object[] bar = new object[2];
                        bar[0] = point;
                        bar[1] = ChartLayout2.CalculateBarEnds(canvas, chart, depth, offset, position, barWidth, groupIndex + 1, seriesList.Count);
                        barEntries.Add(bar);
                        int cornerIndex;
                        if (chart.GetRotation() >= 90 && chart.GetRotation() < 270)
                        {
                            cornerIndex = 1;
                        }
                        else
                        {
                            cornerIndex = 0;
                        }
                        labelEntries.Add(new object[]
                        {
                            groupIndex,
                            pointIndex,
                            ((PointF[])bar[1])[cornerIndex]
                        });
                    }
                    else
                    {
                        barEntries.Add(null);
                    }
                }
                ChartLayout2.DrawSeriesChain(canvas, chart, barEntries);
                barEntries.Clear();
                ChartLayout2.ApplyLabelBounds(canvas, chart, labelEntries);
                labelEntries.Clear();
            }
            return;
        }
        if ((chart.GetRotation() >= 90 && chart.GetRotation() < 180) || (chart.GetRotation() >= 270 && chart.GetRotation() < 360))
        {
            for (int i = 0; i < seriesList.Count; i++)
            {
                int seriesIndex = i;
                if (chart.GetRotation() >= 270 && chart.GetRotation() < 360)
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }
                if (seriesAxis.IsReversed())
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }
                ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
                int groupIndex = series.GetGroupIndex();
                PointCollection points = series.GetPoints();
                for (int j = 0; j < categoryCount; j++)
                {
                    int category = j;
                    if (chart.GetRotation() >= 270 && chart.GetRotation() < 360)
                    {
                        category = categoryCount - 1 - category;
                    }
                    int categoryValue = int.Parse(categories[category].ToString());
                    categoryValue = AxisCalculator.smethod_33(baseUnit, categoryValue, chart.GetDateSystem());
                    int step = AxisCalculator.smethod_30(baseUnit, categoryValue, (int)categoryAxis.GetMinimum(), chart.GetDateSystem());
                    float stepOffset = categoryWidth * (float)step;
                    float position = chart.method_13().method_3() + stepOffset;
                    if (offsetByHalf)
                    {
                        position += categoryWidth / 2f;
                    }
                    int pointIndex = category;
                    if (categoryAxis.IsReversed())
                    {
                        pointIndex = categoryCount - 1 - category;
                    }
                    DataPoint2 point = points.method_1(pointIndex);
                    if (point != null && !point.imethod_2())
                    {
                        double value = valueAxis.method_22(point.GetValue());
                        float offset = (float)(baseValue - value) / (float)(valueMax - valueMin) * chart.method_13().method_11();
                        if (valueAxis.IsReversed())
                        {
                            offset = -offset;
                        }
                        object[] bar = new object[2];
                        bar[0] = point;
                        bar[1] = ChartLayout2.CalculateBarEnds(canvas, chart, depth, offset, position, barWidth, groupIndex + 1, seriesList.Count);
                        barEntries.Add(bar);
                        int cornerIndex;
                        if (chart.GetRotation() >= 90 && chart.GetRotation() < 270)
                        {
                            cornerIndex = 1;
                        }
                        else
                        {
                            cornerIndex = 0;
                        }
                        labelEntries.Add(new object[]
                        {
                            groupIndex,
                            pointIndex,
                            ((PointF[])bar[1])[cornerIndex]
                        });
                    }
                }
                ChartLayout2.DrawSeriesChain(canvas, chart, barEntries);
                barEntries.Clear();
                ChartLayout2.ApplyLabelBounds(canvas, chart, labelEntries);
                labelEntries.Clear();
            }
        }
    }

    /// <summary>
    /// Inserts an entry into a list ordered by a rounded key. The order is descending when
    /// elevation is zero or more and ascending when it is negative. Ties are placed before or after
    /// the matching entry by the sign of value and whether the axis is reversed.
    /// </summary>
    private static void InsertSortedLabel(double value, object[] entry, ArrayList entries, Axis axis)
    {
        ChartModel chart = axis.method_6();
        // The key is the sum of entry[2] and entry[3] with 0.5 added, cut to int. Example: 12.3 +
        // 4.4 + 0.5 = 17.2 gives 17. Both elements must be boxed floats, or the unboxing casts
        // throw InvalidCastException.
        int key = (int)((float)entry[2] + (float)entry[3] + 0.5);
        // An empty list just takes the entry; there is nothing to compare against.
        if (entries.Count == 0)
        {
            entries.Add(entry);
            return;
        }
        int index = 0;
        while (index < entries.Count)
        {
            object[] current = (object[])entries[index];
            int currentKey = (int)((float)current[2] + (float)current[3] + 0.5);
            // Non-negative elevation: a larger key is inserted before the first smaller one.
            // Example: keys [30,20] with a new key 25 become [30,25,20].
            if (chart.GetElevation() >= 0)
            {
                if (key <= currentKey)
                {
                    // Equal keys with an unreversed axis: a negative value goes before the match,
                    // and zero or positive goes after. A reversed axis puts positive values first
                    // instead.
                    if (key == currentKey)
                    {
                        if (axis.IsReversed())
                        {
                            if (value > 0.0)
                            {
                                entries.Insert(index, entry);
                                return;
                            }
                            entries.Insert(index + 1, entry);
                            return;
                        }
                        else
                        {
                            if (value < 0.0)
                            {
                                entries.Insert(index, entry);
                                return;
                            }
                            entries.Insert(index + 1, entry);
                            return;
                        }
                    }
                    else
                    {
                        // A key smaller than the current one moves on to the next entry, unless
                        // the current entry is the last, in which case the new entry is appended.
                        if (index == entries.Count - 1)
                        {
                            entries.Add(entry);
                            return;
                        }
                    }
                }
                else
                {
                    entries.Insert(index, entry);
                    return;
                }
            }
            else
            {
                // Negative elevation reverses every comparison: the list grows in ascending key
                // order, and the tie rule flips which sign goes first.
                if (key >= currentKey)
                {
                    if (key == currentKey)
                    {
                        if (axis.IsReversed())
                        {
                            if (value < 0.0)
                            {
                                entries.Insert(index, entry);
                                return;
                            }
                            entries.Insert(index + 1, entry);
                            return;
                        }
                        else
                        {
                            if (value > 0.0)
                            {
                                entries.Insert(index, entry);
                                return;
                            }
                            entries.Insert(index + 1, entry);
                            return;
                        }
                    }
                    else
                    {
                        if (index == entries.Count - 1)
                        {
                            entries.Add(entry);
                            return;
                        }
                    }
                }
                else
                {
                    entries.Insert(index, entry);
                    return;
                }
            }
            index++;
        }
    }

    /// <summary>
    /// Finds the point for a leader line for a bar at position with the given width. The bar is
    /// reduced to a point by a shift that depends on the rotation octant, and GetRotatedCorner then
    /// projects that point's distance from the centre.
    /// </summary>
    private static PointF ComputeLeaderAnchor(ChartModel chart, float position, float width, float top, float height)
    {
        // The octant is rotation / 45, so 0–44 is 0 and 315–359 is 7. Octant 8 starts at 360, and
        // any larger octant leaves shift at 0.
        int octant = chart.GetRotation() / 45;
        float shift = 0f;
        switch (octant)
        {
            case 1:
                shift = width;
                height /= 2f;
                break;
            case 2:
                shift = width;
                height /= 2f;
                break;
            case 3:
                shift = width / 2f;
                break;
            case 4:
                shift = width / 2f;
                break;
            case 5:
                shift = 0f;
                height /= 2f;
                break;
            case 6:
                shift = 0f;
                height /= 2f;
                break;
            case 7:
                shift = width / 2f;
                break;
            case 0:
            case 8:
                shift = width / 2f;
                break;
        }
        // The centre from method_13().method_13() decides the side. A point left of it, or on it,
        // uses corner 0 with a span of twice its distance, and a point right of it uses corner 1.
        // Example: centre 300, position 250, width 40 in octant 0 gives 270, a span of 60 and
        // corner 0.
        float center = chart.method_13().method_13();
        position += shift;
        // Twice the distance is passed because GetRotatedCorner centres its quadrilateral, so the
        // chosen corner falls at the shifted position's distance from the middle.
        if (position <= center)
        {
            float span = 2f * (center - position);
            return ChartLayout2.GetRotatedCorner(chart, top + height, span, 0f, 0);
        }
        float span2 = 2f * (position - center);
        return ChartLayout2.GetRotatedCorner(chart, top + height, span2, 0f, 1);
    }

    /// <summary>
    /// Finds a label anchor halfway up a bar, in the same way as ComputeLeaderAnchor. Octants 1, 2,
    /// 5 and 6 also drop the depth, and octants 3 and 4 switch to the far corners.
    /// </summary>
    internal static PointF ComputeLabelAnchor(ChartModel chart, float position, float width, float depth, float top, float height)
    {
        int octant = chart.GetRotation() / 45;
        float shift = 0f;
        // side selects the corner pair: 0 uses corners 0/1, and a nonzero side uses 3/2. It is 1
        // in octant 3 and 2 in octant 4, which have the same effect here.
        int side = 0;
        switch (octant)
        {
            case 1:
            case 2:
                shift = width;
                depth = 0f;
                break;
            case 3:
                shift = width / 2f;
                side = 1;
                break;
            case 4:
                shift = width / 2f;
                side = 2;
                break;
            case 5:
            case 6:
                shift = 0f;
                depth = 0f;
                break;
            case 7:
            case 0:
            case 8:
                shift = width / 2f;
                break;
        }
        float center = chart.method_13().method_13();
        position += shift;
        if (position <= center)
        {
            float span = 2f * (center - position);
            // Left of centre takes corner 0, or corner 3 on the far side. Right of centre below
            // takes corner 1, or corner 2.
            int corner = ((side == 0) ? 0 : 3);
            return ChartLayout2.GetRotatedCorner(chart, top + height / 2f, span, depth, corner);
        }
        float span2 = 2f * (position - center);
        int corner2 = ((side == 0) ? 1 : 2);
        return ChartLayout2.GetRotatedCorner(chart, top + height / 2f, span2, depth, corner2);
    }

    /// <summary>
    /// For each {series, point, anchor} entry, sizes the point's label and centres its rectangle on
    /// the anchor. It then calls method_10 on the label context and hands rectangle_0 to
    /// LabelLayout.smethod_1.
    /// </summary>
    internal static void ApplyLabelBounds(IGraphicsCanvas canvas, ChartModel chart, ArrayList entries)
    {
        SeriesCollection2 seriesCollection = chart.method_7();
        for (int i = 0; i < entries.Count; i++)
        {
            object[] entry = (object[])entries[i];
            int seriesIndex = (int)entry[0];
            int pointIndex = (int)entry[1];
            PointF anchor = (PointF)entry[2];
            // entry[0] is looked up with method_9 of the series collection, and entry[1] with
            // method_1 of that series' points. A lookup that returns null throws here.
            LabelBox label = seriesCollection.method_9(seriesIndex).GetPoints().method_1(pointIndex).method_7();
            // The label size is measured against the width from method_13().method_7(), cut to
            // int.
            SizeF size = LabelLayout.smethod_0(canvas, chart.method_1(), seriesCollection, seriesIndex, pointIndex, (int)chart.method_13().method_7());
            // Centring example: an anchor at (200,100) with a 50×20 label gives left 175 and top
            // 90. The position is rounded with RoundHalfUp and the size with RoundUp.
            float left = anchor.X - size.Width / 2f;
            float top = anchor.Y - size.Height / 2f;
            // rectangle_1 is assigned before method_10 runs, and smethod_1 receives rectangle_0
            // read after that call, so these three steps must stay in this order.
            label.GetContext().rectangle_1 = new Rectangle(ChartHelpers.RoundHalfUp(left), ChartHelpers.RoundHalfUp(top), ChartHelpers.RoundUp(size.Width), ChartHelpers.RoundUp(size.Height));
            label.GetContext().method_10();
            LabelLayout.smethod_1(canvas, chart.method_1(), seriesCollection, seriesIndex, pointIndex, label.GetContext().rectangle_0);
        }
    }

    /// <summary>
    /// Works out start and end scale fractions for one point from its series format and stacking
    /// group, then draws it with DrawMultiSeriesBars or BuildSurfacePoints. previousScale carries
    /// the last start fraction between calls, so zero-valued points reuse it.
    /// </summary>
    private static void UpdateLabelScale(IGraphicsCanvas canvas, DataPoint2 point, ChartModel chart, float x, float y, float width, float height, float depth, double accumulated, ref double previousScale)
    {
        ChartSeries2 series = point.method_1().method_0();
        double startScale = 1.0;
        double endScale = 1.0;
        // Value0 draws unscaled and returns at once without updating previousScale. The default
        // case returns without drawing anything.
        switch (series.GetFormat())
        {
            // Scales of 1 and 1 mean the whole bar is drawn.
            case ExportFormat.Value0:
                ChartLayout2.DrawMultiSeriesBars(canvas, point, chart, x, y, width, height, depth, (float)startScale, (float)endScale);
                return;
            case ExportFormat.Value1:
                {
                    if (series.IsPrimaryGroupType() || series.IsSecondaryGroupType())
                    {
                        double positiveSum;
                        double negativeSum;
                        ChartLayout2.SumValuesBySign(series.GetGroup(), point.method_12(), out positiveSum, out negativeSum);
                        // A zero value takes previousScale for both ends, so it lines up with the
                        // point before it in the stack.
                        if (point.GetValue() == 0.0)
                        {
                            startScale = previousScale;
                            endScale = previousScale;
                        }
                        else
                        {
                            // The fractions are measured against the group's positive total for
                            // positive values, or its negative total otherwise. Example: total
                            // 100, accumulated 60, value 20 gives start (100-60)/100 = 0.4 and end
                            // (100-40)/100 = 0.6. A zero total gives 1.0, which avoids division by
                            // zero.
                            if (point.GetValue() > 0.0)
                            {
                                startScale = ((positiveSum == 0.0) ? 1.0 : ((positiveSum - accumulated) / positiveSum));
                                endScale = ((positiveSum == 0.0) ? 1.0 : ((positiveSum - (accumulated - point.GetValue())) / positiveSum));
                            }
                            else
                            {
                                startScale = ((negativeSum == 0.0) ? 1.0 : ((negativeSum - accumulated) / negativeSum));
                                endScale = ((negativeSum == 0.0) ? 1.0 : ((negativeSum - (accumulated - point.GetValue())) / negativeSum));
                            }
                        }
                    }
                    else
                    {
                        // Outside the primary and secondary group types the start is 0 and the end
                        // stays 1, so the full span is drawn.
                        startScale = 0.0;
                    }
                    // The start fraction is saved before drawing, so the next zero-valued point
                    // reuses it.
                    previousScale = startScale;
                    ChartLayout2.DrawMultiSeriesBars(canvas, point, chart, x, y, width, height, depth, (float)startScale, (float)endScale);
                    return;
                }
            // Value2 and Value5 take the primary group's totals from GetMaxPositiveNegativeSums
            // instead of SumValuesBySign. Series in neither group start at GetRelativeBarFactor,
            // narrowed through float.
            case ExportFormat.Value2:
                {
                    if (series.IsPrimaryGroupType())
                    {
                        double positiveSum;
                        ChartLayout2.GetMaxPositiveNegativeSums(series.GetGroup(), point.method_12(), out positiveSum, out double negativeSum);
                        if (point.GetValue() == 0.0)
                        {
                            startScale = previousScale;
                            endScale = previousScale;
                        }
                        else
                        {
                            if (point.GetValue() > 0.0)
                            {
                                startScale = ((positiveSum == 0.0) ? 1.0 : ((positiveSum - accumulated) / positiveSum));
                                endScale = ((positiveSum == 0.0) ? 1.0 : ((positiveSum - (accumulated - point.GetValue())) / positiveSum));
                            }
                            else
                            {
                                startScale = ((negativeSum == 0.0) ? 1.0 : ((negativeSum - accumulated) / negativeSum));
                                endScale = ((negativeSum == 0.0) ? 1.0 : ((negativeSum - (accumulated - point.GetValue())) / negativeSum));
                            }
                        }
                    }
                    else
                    {
                        if (series.IsSecondaryGroupType())
                        {
                            double positiveSum;
                            ChartLayout2.SumValuesBySign(series.GetGroup(), point.method_12(), out positiveSum, out double negativeSum);
                            if (point.GetValue() == 0.0)
                            {
                                startScale = previousScale;
                                endScale = previousScale;
                            }
                            else
                            {
                                if (point.GetValue() > 0.0)
                                {
                                    startScale = ((positiveSum == 0.0) ? 1.0 : ((positiveSum - accumulated) / positiveSum));
                                    endScale = ((positiveSum == 0.0) ? 1.0 : ((positiveSum - (accumulated - point.GetValue())) / positiveSum));
                                }
                                else
                                {
                                    startScale = ((negativeSum == 0.0) ? 1.0 : ((negativeSum - accumulated) / negativeSum));
                                    endScale = ((negativeSum == 0.0) ? 1.0 : ((negativeSum - (accumulated - point.GetValue())) / negativeSum));
                                }
                            }
                        }
                        else
                        {
                            startScale = (double)((float)ChartLayout2.GetRelativeBarFactor(point));
                            endScale = 1.0;
                        }
                    }
                    // Value2 leaves the switch instead of returning, so the shared lines at the
                    // end save previousScale and call DrawMultiSeriesBars.
                    break;
                }
            // Value3 resets previousScale to 1 and builds surface points with both scales at 1.
            case ExportFormat.Value3:
                previousScale = startScale;
                ChartLayout2.BuildSurfacePoints(canvas, point, chart, x, y, width, height, depth, (float)startScale, (float)endScale);
                return;
            case ExportFormat.Value4:
                {
                    if (series.IsPrimaryGroupType() || series.IsSecondaryGroupType())
                    {
                        double positiveSum;
                        double negativeSum;
                        ChartLayout2.SumValuesBySign(series.GetGroup(), point.method_12(), out positiveSum, out negativeSum);
                        if (point.GetValue() == 0.0)
                        {
                            startScale = previousScale;
                            endScale = previousScale;
                        }
                        else
                        {
                            if (point.GetValue() > 0.0)
                            {
                                startScale = ((positiveSum == 0.0) ? 1.0 : ((positiveSum - accumulated) / positiveSum));
                                endScale = ((positiveSum == 0.0) ? 1.0 : ((positiveSum - (accumulated - point.GetValue())) / positiveSum));
                            }
                            else
                            {
                                startScale = ((negativeSum == 0.0) ? 1.0 : ((negativeSum - accumulated) / negativeSum));
                                endScale = ((negativeSum == 0.0) ? 1.0 : ((negativeSum - (accumulated - point.GetValue())) / negativeSum));
                            }
                        }
                    }
                    else
                    {
                        // Value4 uses the same scale rules as Value1 but passes the result to
                        // BuildSurfacePoints.
                        startScale = 0.0;
                    }
                    previousScale = startScale;
                    ChartLayout2.BuildSurfacePoints(canvas, point, chart, x, y, width, height, depth, (float)startScale, (float)endScale);
                    return;
                }
            case ExportFormat.Value5:
                {
                    if (series.IsPrimaryGroupType())
                    {
                        double positiveSum;
                        ChartLayout2.GetMaxPositiveNegativeSums(series.GetGroup(), point.method_12(), out positiveSum, out double negativeSum);
                        if (point.GetValue() == 0.0)
                        {
                            startScale = previousScale;
                            endScale = previousScale;
                        }
                        else
                        {
                            if (point.GetValue() > 0.0)
                            {
                                startScale = ((positiveSum == 0.0) ? 1.0 : ((positiveSum - accumulated) / positiveSum));
                                endScale = ((positiveSum == 0.0) ? 1.0 : ((positiveSum - (accumulated - point.GetValue())) / positiveSum));
                            }
                            else
                            {
                                startScale = ((negativeSum == 0.0) ? 1.0 : ((negativeSum - accumulated) / negativeSum));
                                endScale = ((negativeSum == 0.0) ? 1.0 : ((negativeSum - (accumulated - point.GetValue())) / negativeSum));
                            }
                        }
                    }
                    else
                    {
                        if (series.IsSecondaryGroupType())
                        {
                            double positiveSum;
                            ChartLayout2.SumValuesBySign(series.GetGroup(), point.method_12(), out positiveSum, out double negativeSum);
                            if (point.GetValue() == 0.0)
                            {
                                startScale = previousScale;
                                endScale = previousScale;
                            }
                            else
                            {
                                if (point.GetValue() > 0.0)
                                {
                                    startScale = ((positiveSum == 0.0) ? 1.0 : ((positiveSum - accumulated) / positiveSum));
                                    endScale = ((positiveSum == 0.0) ? 1.0 : ((positiveSum - (accumulated - point.GetValue())) / positiveSum));
                                }
                                else
                                {
                                    startScale = ((negativeSum == 0.0) ? 1.0 : ((negativeSum - accumulated) / negativeSum));
                                    endScale = ((negativeSum == 0.0) ? 1.0 : ((negativeSum - (accumulated - point.GetValue())) / negativeSum));
                                }
                            }
                        }
                        else
                        {
                            startScale = (double)((float)ChartLayout2.GetRelativeBarFactor(point));
                            endScale = 1.0;
                        }
                    }
                    previousScale = startScale;
                    ChartLayout2.BuildSurfacePoints(canvas, point, chart, x, y, width, height, depth, (float)startScale, (float)endScale);
                    return;
                }
            default:
                return;
        }
        // Only Value2 reaches this point.
        previousScale = startScale;
        ChartLayout2.DrawMultiSeriesBars(canvas, point, chart, x, y, width, height, depth, (float)startScale, (float)endScale);
    }

    /// <summary>
    /// Builds a quadrilateral at height y that is centred on method_13().method_3() + method_7() /
    /// 2. Its sides are length and depth, slanted by the rotation and raised by the elevation, and
    /// the method returns the corner selected by corner, which must be 0–3.
    /// </summary>
    internal static PointF GetRotatedCorner(ChartModel chart, float y, float length, float depth, int corner)
    {
        PointF center = new PointF(chart.method_13().method_3() + chart.method_13().method_7() / 2f, y);
        // The tilt is the rotation folded into 0–45 within its quadrant. Example: 120 gives 30,
        // and 160 gives 70, which folds to 20.
        int tilt = chart.GetRotation() % 90;
        if (tilt >= 45)
        {
            tilt = 90 - tilt;
        }
        // In octants 0, 3, 4, 7 and 8, length runs along X and depth drives the slant. In the
        // other octants the two swap roles.
        int octant = chart.GetRotation() / 45;
        float along;
        float across;
        switch (octant)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                along = length;
                across = depth;
                break;
            default:
                along = depth;
                across = length;
                break;
        }
        // Example: rotation 20, elevation 15, length 60, depth 10. tiltOffset = 10 * sin 20° ≈
        // 3.42 and elevationOffset = 10 * sin 15° ≈ 2.59.
        float tiltOffset = across * (float)Math.Sin((double)tilt * 3.1415926535897931 / 180.0);
        float elevationOffset = across * (float)Math.Sin((double)chart.GetElevation() * 3.1415926535897931 / 180.0);
        // The corners start at (0,0). For an octant above 8, none of the cases below assign them,
        // so the method returns (0,0).
        PointF[] corners = new PointF[4];
        switch (octant)
        {
            case 1:
                corners[0].X = center.X - (along + tiltOffset) / 2f;
                corners[1].X = corners[0].X + tiltOffset;
                corners[2].X = corners[1].X + along;
                corners[3].X = corners[0].X + along;
                corners[0].Y = center.Y - elevationOffset / 2f;
                corners[1].Y = corners[0].Y + elevationOffset;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 2:
                corners[1].X = center.X - (along + tiltOffset) / 2f;
                corners[0].X = corners[1].X + tiltOffset;
                corners[2].X = corners[1].X + along;
                corners[3].X = corners[0].X + along;
                corners[0].Y = center.Y - elevationOffset / 2f;
                corners[1].Y = corners[0].Y + elevationOffset;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 3:
                corners[1].X = center.X - (along + tiltOffset) / 2f;
                corners[0].X = corners[1].X + along;
                corners[2].X = corners[1].X + tiltOffset;
                corners[3].X = corners[2].X + along;
                corners[0].Y = center.Y - elevationOffset / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y + elevationOffset;
                corners[3].Y = corners[2].Y;
                break;
            case 4:
                corners[0].X = center.X + (along + tiltOffset) / 2f;
                corners[1].X = corners[0].X - along;
                corners[2].X = corners[1].X - tiltOffset;
                corners[3].X = corners[2].X + along;
                corners[0].Y = center.Y - elevationOffset / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y + elevationOffset;
                corners[3].Y = corners[2].Y;
                break;
            case 5:
                corners[0].X = center.X + (along + tiltOffset) / 2f;
                corners[1].X = corners[0].X - tiltOffset;
                corners[2].X = corners[1].X - along;
                corners[3].X = corners[0].X - along;
                corners[0].Y = center.Y + elevationOffset / 2f;
                corners[1].Y = corners[0].Y - elevationOffset;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 6:
                corners[1].X = center.X + (along + tiltOffset) / 2f;
                corners[0].X = corners[1].X - tiltOffset;
                corners[2].X = corners[1].X - along;
                corners[3].X = corners[0].X - along;
                corners[0].Y = center.Y + elevationOffset / 2f;
                corners[1].Y = corners[0].Y - elevationOffset;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 7:
                corners[1].X = center.X + (along + tiltOffset) / 2f;
                corners[0].X = corners[1].X - along;
                corners[2].X = corners[1].X - tiltOffset;
                corners[3].X = corners[2].X - along;
                corners[0].Y = center.Y + elevationOffset / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y - elevationOffset;
                corners[3].Y = corners[2].Y;
                break;
            // Continuing the example in octant 0: corner 0 lies (60 + 3.42) / 2 ≈ 31.7 left of
            // centre and 1.3 below y. Corner 1 is 60 to its right. Corners 2 and 3 are 3.42
            // further right and 2.59 higher.
            case 0:
            case 8:
                corners[0].X = center.X - (along + tiltOffset) / 2f;
                corners[1].X = corners[0].X + along;
                corners[2].X = corners[1].X + tiltOffset;
                corners[3].X = corners[0].X + tiltOffset;
                corners[0].Y = center.Y + elevationOffset / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y - elevationOffset;
                corners[3].Y = corners[2].Y;
                break;
        }
        // Each octant names the corners in a different order, so the same index picks a different
        // physical corner as the rotation changes. The callers rely on this when they choose 0–3.
        return corners[corner];
    }
}
