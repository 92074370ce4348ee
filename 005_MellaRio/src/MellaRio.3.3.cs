/*
 * Computes bar geometry and label anchor points for one chart, one series at a time. For each
 * category it finds a horizontal slot, scales the cell value into a length, and has bgf.ᜀ build a
 * start shape at length zero and an end shape at that length. These shapes and the label anchors
 * are collected, handed off once per series, and then cleared. The chart angle decides the order
 * in which series and categories are visited and which edge point anchors the labels.
 */
using System.Collections;
using System.Drawing;

internal partial struct sprᭁ
{
    private static void ᜀ(hh context, ayk chart, float offset, double baseValue)
    {
        spr⃫ seriesSet = chart.ᜪ();
        sprᤵ valueAxis = chart.rbv();
        sprᤵ categoryAxis = chart.rbs();
        float widthRatio = chart.__n72e339a6c48df2d7f70e5ceb() / 100f;
        float spacingRatio = chart.__nf49f21b85715087a7275ff65() / 100f;
        ArrayList labels = new ArrayList();
        sprᬲ sheet = categoryAxis.ᜢ();
        int firstCategory = (int)categoryAxis.__n9ba8e90e2376b82eff7294a5();
        int lastCategory = (int)categoryAxis.__n353581f5e56762bc03effb33();
        bool centered = categoryAxis.ᜎ() || chart.ᜠ();

        // With centered categories one extra slot is added; otherwise a zero count becomes 1 so
        // slotWidth stays finite.
        int slotCount;
        if (centered)
        {
            slotCount = acj.ᜁ(sheet, lastCategory, firstCategory, chart.__n7d47d6f177ecfcc035affa0d()) + 1;
        }
        else
        {
            slotCount = acj.ᜁ(sheet, lastCategory, firstCategory, chart.__n7d47d6f177ecfcc035affa0d());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        float slotWidth = chart.rbw().ᜀ() / slotCount;
        // The spacing ratio shrinks the bar within its slot, e.g. slotWidth 100, widthRatio 1.5,
        // spacingRatio 0.5 gives 100 × 1.5 / 1.5 = 100.
        float barWidth = slotWidth * widthRatio / (1f + spacingRatio);
        ArrayList shapes = new ArrayList();
        IList series = seriesSet.ᜆ();
        ArrayList categories = sprᵣ.ᜀ(chart.ᜪ().ᜅ(), chart.__n7d47d6f177ecfcc035affa0d());
        int categoryCount = categories.Count;

        var angle = chart.__nb90eea43b1018d208bd0d121();
        // An angle outside [0, 360) returns before any shape or label is produced.
        if (angle < 0 || angle >= 360)
        {
            return;
        }

        // For example, angle 200 gives mirrored false, reversed true and edge 1: series run first
        // to last, and categories run last to first.
        bool mirrored = angle < 90 || angle >= 270;
        bool reversed = angle >= 180;
        int edge = mirrored ? 0 : 1;

        for (int step = 0; step < series.Count; step++)
        {
            int seriesIndex = mirrored ? series.Count - 1 - step : step;
            // When this flag is set, the order chosen by the angle is flipped back.
            if (chart.ᜯ().ᜐ())
            {
                seriesIndex = series.Count - 1 - seriesIndex;
            }

            auh entry = (auh)series[seriesIndex];
            int seriesNumber = entry.oys();
            sprἤ values = entry.ᜏ();
            bkf lastValue = null;

            for (int item = 0; item < categoryCount; item++)
            {
                int position = reversed ? categoryCount - 1 - item : item;
                int category = int.Parse(categories[position].ToString());
                category = acj.ᜀ(sheet, category, chart.__n7d47d6f177ecfcc035affa0d());
                int slot = acj.ᜁ(sheet, category, (int)categoryAxis.__n9ba8e90e2376b82eff7294a5(), chart.__n7d47d6f177ecfcc035affa0d());
                float left = chart.rbw().ᜆ() + slotWidth * slot;
                if (centered)
                {
                    left += slotWidth / 2f;
                }

                // valueIndex can be reversed again by the category axis flag, independently of the
                // angle-driven reversal above.
                int valueIndex = categoryAxis.ᜐ() ? categoryCount - 1 - position : position;
                bkf cell = values.ᜁ(valueIndex);
                // Missing or flagged cells still get shapes, drawn at value 0, but they never
                // update lastValue.
                double value = 0d;
                if (cell != null && !cell.__n844e20388dd97f9e974f1348())
                {
                    value = cell.__nf49f21b85715087a7275ff65();
                    lastValue = cell;
                }

                float length = ScaleValue(chart, valueAxis, baseValue, value);
                PointF[] startShape = bgf.ᜀ(context, chart, offset, 0f, left, barWidth, seriesNumber + 1, series.Count);
                shapes.Add(startShape);
                PointF[] endShape = bgf.ᜀ(context, chart, offset, length, left, barWidth, seriesNumber + 1, series.Count);
                shapes.Add(endShape);

                // For an empty cell, a null follows its start/end pair and no label is added.
                if (cell == null || cell.__n844e20388dd97f9e974f1348())
                {
                    shapes.Add(null);
                    continue;
                }

                // When entry.oyx() is true, the series gets at most one label, at the horizontal
                // centre of the chart. It is made only when valueIndex is 0 and that cell holds a
                // value.
                if (entry.oyx())
                {
                    if (valueIndex == 0)
                    {
                        float center = chart.rbw().ᜀ() / 2f;
                        center = chart.rbw().ᜆ() + center;
                        double median;
                        // The value is read by middle index, not after sorting. With 4 categories
                        // it averages indexes 2 and 1; with 5 it takes index 2. A null cell counts
                        // as 0.
                        if (categoryCount % 2 != 0)
                        {
                            bkf middlePoint = values.ᜁ(categoryCount / 2);
                            median = middlePoint != null ? middlePoint.__nf49f21b85715087a7275ff65() : 0d;
                        }
                        else
                        {
                            bkf upper = values.ᜁ(categoryCount / 2);
                            bkf lower = values.ᜁ(categoryCount / 2 - 1);
                            median = ((upper != null ? upper.__nf49f21b85715087a7275ff65() : 0d)
                                + (lower != null ? lower.__nf49f21b85715087a7275ff65() : 0d)) / 2d;
                        }

                        float medianLength = ScaleValue(chart, valueAxis, baseValue, median);
                        PointF[] medianStart = bgf.ᜀ(context, chart, offset, 0f, center, barWidth, seriesNumber + 1, series.Count);
                        PointF[] medianEnd = bgf.ᜀ(context, chart, offset, medianLength, center, barWidth, seriesNumber + 1, series.Count);
                        labels.Add(new object[] { seriesNumber, valueIndex, Midpoint(medianStart, medianEnd, edge) });
                    }
                    continue;
                }

                labels.Add(new object[] { seriesNumber, valueIndex, Midpoint(startShape, endShape, edge) });
            }

            // Shapes go out before labels, and both lists are cleared so that the next series
            // starts empty.
            ᜀ(context, chart, lastValue, (IList)shapes);
            shapes.Clear();
            bgf.ᜀ(context, chart, labels);
            labels.Clear();
        }
    }

    /// <summary>
    /// Length is (baseValue − value) divided by the difference of the two axis bounds, times
    /// chart.rbw().ᜌ(). For example, base 0, value 50, bounds difference 100 and size 200 give
    /// −100. The axis flag negates the result.
    /// </summary>
    private static float ScaleValue(ayk chart, sprᤵ valueAxis, double baseValue, double value)
    {
        float length = (float)(baseValue - value)
            / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5())
            * chart.rbw().ᜌ();
        if (valueAxis.ᜐ())
        {
            length = -length;
        }
        return length;
    }

    /// <summary>
    /// Averages the index-th points of both arrays, so both arrays need more than index elements.
    /// </summary>
    private static PointF Midpoint(PointF[] first, PointF[] second, int index)
    {
        return new PointF((first[index].X + second[index].X) / 2f, (first[index].Y + second[index].Y) / 2f);
    }
}
