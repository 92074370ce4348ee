/*
 * Computes, for each category of a chart, pairs of point arrays per series from bgo.ᜀ plus
 * data-label anchors, then hands each category's collected arrays and anchors onward and clears
 * them for the next category. The rotation value sets the walk order of categories and series and
 * which corner of the arrays anchors the labels. Series slots are spaced evenly across
 * chart.rdi().ᜀ(), and each bar's length is its distance from baseValue scaled against the value
 * axis span.
 */
using MellaRio;
using System.Collections;
using System.Drawing;

/// <summary>
/// Lays out the bars of a clustered bar chart and the anchor points of their data labels.
/// </summary>
internal partial struct BarChartRenderer
{
    /// <summary>
    /// Builds the bar outlines of every category for the given number of series.
    /// </summary>
    /// <param name="renderer">target the outlines are drawn for</param>
    /// <param name="chart">chart holding the axes and categories</param>
    /// <param name="depth">depth passed on to the outline builder</param>
    /// <param name="baseValue">value the bars start from</param>
    /// <param name="seriesCount">number of series per category</param>
    internal static void ᜀ(hk renderer, ayr chart, float depth, double baseValue, int seriesCount)
    {
        // Fewer than two series returns at once, with nothing built or handed on.
        if (seriesCount < 2)
        {
            return;
        }

        spr⃭ categories = chart.ᜪ();
        sprᤲ valueAxis = chart.rdh();
        sprᤲ categoryAxis = chart.rde();
        // When the category axis reports sprᡐ.ᜂ, the work goes to the four-argument overload
        // instead and this method stops.
        if (categoryAxis.ᜉ() == sprᡐ.ᜂ)
        {
            ᜀ(renderer, chart, depth, baseValue);
            return;
        }

        // Both values are read as percentages, so 150 becomes 1.5.
        float gapRatio = chart.__n72e339a6c48df2d7f70e5ceb() / 100f;
        float overlapRatio = chart.__nf49f21b85715087a7275ff65() / 100f;
        ArrayList labelPositions = new ArrayList();
        bool centered = categoryAxis.ᜎ() || chart.ᜠ();

        // Centered layouts give each series its own slot; otherwise there is one slot fewer than
        // there are series, so 3 series get 3 or 2 slots.
        int slotCount;
        if (centered)
        {
            slotCount = seriesCount;
        }
        else
        {
            slotCount = seriesCount - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        float slotWidth = chart.rdi().ᜀ() / slotCount;
        // Example: a span of 300 over 3 slots gives slotWidth 100; with gapRatio 1.5 and
        // overlapRatio 0.5 the bar is 100 * 1.5 / 1.5 = 100 wide.
        float barWidth = slotWidth * gapRatio / (1f + overlapRatio);
        ArrayList shapes = new ArrayList();
        IList categoryList = categories.ᜆ();

        var rotation = chart.__nb90eea43b1018d208bd0d121();
        // Rotations in [0,90) or [180,270) set firstQuarters, and those in [90,180) or [270,360)
        // set otherQuarters; anything outside [0,360) matches neither and the method returns.
        bool firstQuarters = (rotation >= 0 && rotation < 90) || (rotation >= 180 && rotation < 270);
        bool otherQuarters = (rotation >= 90 && rotation < 180) || (rotation >= 270 && rotation < 360);
        if (!firstQuarters && !otherQuarters)
        {
            return;
        }

        // Categories run reversed for [0,90) and [270,360), and series for [180,360); edge is 0
        // for [0,90) and [270,360), else 1. Example: rotation 200 gives no category reversal,
        // reversed series and edge 1.
        bool reverseCategories = firstQuarters ? rotation < 180 : rotation >= 270;
        bool reverseSeries = firstQuarters ? rotation >= 180 : rotation >= 270;
        int edge = (rotation < 90 || rotation >= 270) ? 0 : 1;
        float valueSpan = (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5());

        for (int categoryIndex = 0; categoryIndex < categoryList.Count; categoryIndex++)
        {
            int listIndex = categoryIndex;
            if (reverseCategories)
            {
                listIndex = categoryList.Count - 1 - listIndex;
            }
            // This flip is applied on top of the first, so when both hold they cancel: with 4
            // categories, index 0 goes to 3 and back to 0.
            if (chart.ᜯ().ᜐ())
            {
                listIndex = categoryList.Count - 1 - listIndex;
            }

            aul category = (aul)categoryList[listIndex];
            int position = category.pae();
            sprἢ points = category.ᜏ();
            // Holds the last non-blank point of the category, or null if there is none; it goes to
            // the overload called after the series loop.
            bks lastPoint = null;

            for (int series = 0; series < seriesCount; series++)
            {
                int slot = series;
                if (reverseSeries)
                {
                    slot = seriesCount - 1 - slot;
                }

                float offset = slotWidth * slot;
                // Slot start is the origin plus slotWidth * slot, and centered layouts add half a
                // slot: origin 20, width 100 and slot 1 give 120, or 170 centered.
                offset = chart.rdi().ᜆ() + offset;
                if (centered)
                {
                    offset += slotWidth / 2f;
                }

                // When categoryAxis.ᜐ() holds, the point read differs from the slot: with 3
                // series, slot 0 reads point 2.
                int pointIndex = slot;
                if (categoryAxis.ᜐ())
                {
                    pointIndex = seriesCount - 1 - slot;
                }

                bks point = points.ᜁ(pointIndex);
                // Missing or blank points keep value 0, so their bar length is measured to 0.
                double value = 0d;
                if (point != null && !point.__n844e20388dd97f9e974f1348())
                {
                    value = point.__nf49f21b85715087a7275ff65();
                    lastPoint = point;
                }

                // Length is the share of the value span between baseValue and value, scaled by
                // chart.rdi().ᜌ(): base 0, value 5, span 10 and extent 200 give -100, which is
                // negated when the value axis reports ᜐ().
                float length = (float)(baseValue - value) / valueSpan * chart.rdi().ᜌ();
                if (valueAxis.ᜐ())
                {
                    length = -length;
                }

                // Both arrays use the same offset and width; only the length differs, and it is 0
                // for start.
                PointF[] start = bgo.ᜀ(renderer, chart, depth, 0f, offset, barWidth, position + 1, categoryList.Count);
                shapes.Add(start);
                PointF[] end = bgo.ᜀ(renderer, chart, depth, length, offset, barWidth, position + 1, categoryList.Count);
                shapes.Add(end);

                // shapes grows by two arrays per series, plus a null after each missing or blank
                // point.
                if (point == null || point.__n844e20388dd97f9e974f1348())
                {
                    shapes.Add(null);
                }
                else if (category.paj())
                {
                    // Only the series reading point 0 adds the single shared label; the others
                    // skip it.
                    if (pointIndex != 0)
                    {
                        continue;
                    }

                    // One label in the middle of the whole category.
                    float center = chart.rdi().ᜀ() / 2f;
                    center = chart.rdi().ᜆ() + center;
                    double middleValue;
                    // Odd counts take the middle point (3 series gives index 1), and even counts
                    // average the two middle ones (4 series gives indices 1 and 2). A null point
                    // counts as 0, but a blank one is not checked here.
                    if (seriesCount % 2 != 0)
                    {
                        bks middlePoint = points.ᜁ(seriesCount / 2);
                        middleValue = middlePoint != null ? middlePoint.__nf49f21b85715087a7275ff65() : 0d;
                    }
                    else
                    {
                        bks upper = points.ᜁ(seriesCount / 2);
                        bks lower = points.ᜁ(seriesCount / 2 - 1);
                        middleValue = ((upper != null ? upper.__nf49f21b85715087a7275ff65() : 0d) + (lower != null ? lower.__nf49f21b85715087a7275ff65() : 0d)) / 2d;
                    }

                    float middleLength = (float)(baseValue - middleValue) / valueSpan * chart.rdi().ᜌ();
                    if (valueAxis.ᜐ())
                    {
                        middleLength = -middleLength;
                    }

                    PointF[] middleStart = bgo.ᜀ(renderer, chart, depth, 0f, center, barWidth, position + 1, categoryList.Count);
                    PointF[] middleEnd = bgo.ᜀ(renderer, chart, depth, middleLength, center, barWidth, position + 1, categoryList.Count);
                    PointF middleLabel = new PointF(
                        (middleStart[edge].X + middleEnd[edge].X) / 2f,
                        (middleStart[edge].Y + middleEnd[edge].Y) / 2f);
                    labelPositions.Add(new object[] { position, pointIndex, middleLabel });
                }
                else
                {
                    // The anchor is the midpoint of the edge corner of start and end; each entry
                    // holds the category position, the point index and that anchor.
                    PointF label = new PointF(
                        (start[edge].X + end[edge].X) / 2f,
                        (start[edge].Y + end[edge].Y) / 2f);
                    labelPositions.Add(new object[] { position, pointIndex, label });
                }
            }

            // shapes and labelPositions collect one category at a time and are cleared after being
            // handed on, so each call sees only the current category.
            ᜀ(renderer, chart, lastPoint, (IList)shapes);
            shapes.Clear();
            bgo.ᜀ(renderer, chart, labelPositions);
            labelPositions.Clear();
        }
    }
}
