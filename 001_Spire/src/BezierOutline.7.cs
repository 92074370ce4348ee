/*
 * Builds, for every series and every category, a pair of outlines from
 * ChartLayout2.ComputeArcPoints, one at height zero and one at the point's scaled height, plus a
 * label anchor for each point that has data. Per series, the outlines go into `segments` and the
 * anchors into `labels`, both are handed to SubdivideCurves and ChartLayout2.LayoutBoxes, then
 * both lists are cleared. The slot width, point width and category list are computed once up front
 * and shared by every series. The quarter range that `__n785f3ec7eb32f30b90cd0fcf` falls in picks
 * the branch and so sets the order of series and categories.
 */
using System.Collections;
using System.Drawing;

internal partial struct BezierOutline
{
    /// <summary>
    /// `depth` is passed through unchanged to every ComputeArcPoints call, and `baseline` is the
    /// value that maps to height zero. `context` and `chart` only reach the helper calls.
    /// </summary>
    private static void BuildSegments(RenderContext3 context, ChartModel chart, float depth, double baseline)
    {
        ChartBuilder builder = chart.aggy();
        AxisScale2 valueAxis = chart.agha();
        AxisScale2 categoryAxis = chart.__n6b51d431df5d7f141cbececc();
        // Both settings are read as percentages, so for example 150 becomes a ratio of 1.5.
        float gapRatio = chart.__n535fa30d7e25dd8a49f15367() / 100f;
        float overlapRatio = chart.__nc2356069e9d1e79ca9243781() / 100f;
        ArrayList labels = new ArrayList();
        PairedIndex categoryIndex = categoryAxis.__n4523540f1504cd17100c4835();
        int minimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int maximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();

        // When either flag is set, centers move half a slot to the right and one extra slot is
        // reserved for that offset.
        bool betweenTicks = categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c();

        int slotCount;
        if (betweenTicks)
        {
            slotCount = ChartLabelLayout.pac(categoryIndex, maximum, minimum, chart.__n9f14025af0065b30e47e23eb()) + 1;
        }
        else
        {
            // The count is forced to at least 1 so that the slot-width division never divides by
            // zero.
            slotCount = ChartLabelLayout.pac(categoryIndex, maximum, minimum, chart.__n9f14025af0065b30e47e23eb());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // Example: a width of 600 from `agel` over 6 slots gives slotWidth 100. With gap 1.5 and
        // overlap 0.5, pointWidth is 100 * 1.5 / 1.5 = 100.
        float slotWidth = chart.aghe().agel() / slotCount;
        float pointWidth = slotWidth * gapRatio / (1f + overlapRatio);
        ArrayList segments = new ArrayList();
        IList seriesList = builder.avlz();
        // Each entry's ToString must parse as an int below, or int.Parse throws a FormatException.
        ArrayList categories = AxisLabelLayout.CollectDescendants(chart.aggy().avlq(), chart.__n9f14025af0065b30e47e23eb());
        int categoryTotal = categories.Count;

        // If the value lies outside [0, 360), neither branch runs and nothing is built.
        if ((chart.__n785f3ec7eb32f30b90cd0fcf() >= 0 && chart.__n785f3ec7eb32f30b90cd0fcf() < 90)
            || (chart.__n785f3ec7eb32f30b90cd0fcf() >= 180 && chart.__n785f3ec7eb32f30b90cd0fcf() < 270))
        {
            for (int step = 0; step < seriesList.Count; step++)
            {
                // Series are visited from last to first. In the 180–270 range this is undone, and
                // the `aghc` flag reverses the order once more. Example with 3 series at step 0:
                // index 2, or index 0 after one flip.
                int seriesIndex = seriesList.Count - 1 - step;
                if (chart.__n785f3ec7eb32f30b90cd0fcf() >= 180 && chart.__n785f3ec7eb32f30b90cd0fcf() < 270)
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }
                if (chart.aghc().__n2c624232cdd221771294dfbb())
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }

                ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
                int seriesOrder = series.avkt();
                DataPointCollection2 points = series.avkj();
                DataPoint lastPoint = null;

                for (int position = 0; position < categoryTotal; position++)
                {
                    // In the 180–270 range categories are walked from last to first.
                    int category = position;
                    if (chart.__n785f3ec7eb32f30b90cd0fcf() >= 180 && chart.__n785f3ec7eb32f30b90cd0fcf() < 270)
                    {
                        category = categoryTotal - 1 - category;
                    }

                    int categoryValue = int.Parse(categories[category].ToString());
                    // The category value is mapped by `pad` and then turned into a slot offset
                    // from the axis start by `pac`. The center is the `ageh` origin plus slot *
                    // slotWidth.
                    categoryValue = ChartLabelLayout.pad(categoryIndex, categoryValue, chart.__n9f14025af0065b30e47e23eb());
                    int slot = ChartLabelLayout.pac(categoryIndex, categoryValue, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), chart.__n9f14025af0065b30e47e23eb());
                    float shift = slotWidth * slot;
                    float center = chart.aghe().ageh() + shift;
                    if (betweenTicks)
                    {
                        center += slotWidth / 2f;
                    }

                    // A reversed category axis reads the data point from the mirrored index, while
                    // the center still follows `category`.
                    int pointIndex = category;
                    if (categoryAxis.__n2c624232cdd221771294dfbb())
                    {
                        pointIndex = categoryTotal - 1 - category;
                    }

                    DataPoint point = points.aeoa(pointIndex);
                    double pointValue = 0d;
                    // Here a missing or flagged point keeps a value of 0, so its height only
                    // reflects the baseline. `lastPoint` ends up as the last usable point in
                    // category order.
                    if (point != null && !point.__n5feceb66ffc86f38d952786c())
                    {
                        pointValue = point.__n3fdba35f04dc8c462986c992();
                        lastPoint = point;
                    }

                    // Scales the distance from the baseline to the axis span times the `agen`
                    // length. Example: baseline 0, value 20, span 0–100 and length 300 give -60,
                    // or 60 when the value axis is reversed.
                    float height = (float)(baseline - pointValue) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.aghe().agen();
                    if (valueAxis.__n2c624232cdd221771294dfbb())
                    {
                        height = -height;
                    }

                    // `seriesOrder + 1` and the series count let the helper place this series
                    // within its slot.
                    PointF[] baseOutline = ChartLayout2.ComputeArcPoints(context, chart, depth, 0f, center, pointWidth, seriesOrder + 1, seriesList.Count);
                    segments.Add(baseOutline);
                    PointF[] topOutline = ChartLayout2.ComputeArcPoints(context, chart, depth, height, center, pointWidth, seriesOrder + 1, seriesList.Count);
                    segments.Add(topOutline);

                    // Points without data still contribute both outlines, followed by a null
                    // marker. The list therefore holds two entries for a drawn point and three for
                    // an empty one.
                    if (point == null || point.__n5feceb66ffc86f38d952786c())
                    {
                        segments.Add(null);
                        continue;
                    }

                    PointF labelPoint = new PointF(0f, 0f);
                    // Below 90 the anchor uses outline index 0, and in the 180–270 range it uses
                    // index 1. The anchor is the midpoint of that index on the base and top
                    // outlines.
                    int corner = chart.__n785f3ec7eb32f30b90cd0fcf() < 90 ? 0 : 1;
                    labelPoint.X = (baseOutline[corner].X + topOutline[corner].X) / 2f;
                    labelPoint.Y = (baseOutline[corner].Y + topOutline[corner].Y) / 2f;
                    // Each label entry is an object array holding series order, point index and
                    // anchor, in that order.
                    labels.Add(new object[3]
                    {
                        seriesOrder,
                        pointIndex,
                        labelPoint
                    });
                }

                // Both lists are cleared after each series, so every series is subdivided and laid
                // out on its own.
                SubdivideCurves(context, chart, lastPoint, segments);
                segments.Clear();
                ChartLayout2.LayoutBoxes(context, chart, labels);
                labels.Clear();
            }
        }
        else if ((chart.__n785f3ec7eb32f30b90cd0fcf() >= 90 && chart.__n785f3ec7eb32f30b90cd0fcf() < 180)
            || (chart.__n785f3ec7eb32f30b90cd0fcf() >= 270 && chart.__n785f3ec7eb32f30b90cd0fcf() < 360))
        {
            for (int step = 0; step < seriesList.Count; step++)
            {
                // In the 90–180 range series run in forward order. In the 270–360 range the order
                // is reversed, and the `aghc` flag flips it again.
                int seriesIndex = step;
                if (chart.__n785f3ec7eb32f30b90cd0fcf() >= 270 && chart.__n785f3ec7eb32f30b90cd0fcf() < 360)
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }
                if (chart.aghc().__n2c624232cdd221771294dfbb())
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }

                ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
                int seriesOrder = series.avkt();
                DataPointCollection2 points = series.avkj();
                DataPoint lastPoint = null;

                for (int position = 0; position < categoryTotal; position++)
                {
                    int category = position;
                    // Categories run backwards only in the 270–360 range.
                    if (chart.__n785f3ec7eb32f30b90cd0fcf() >= 270 && chart.__n785f3ec7eb32f30b90cd0fcf() < 360)
                    {
                        category = categoryTotal - 1 - category;
                    }

                    int categoryValue = int.Parse(categories[category].ToString());
                    categoryValue = ChartLabelLayout.pad(categoryIndex, categoryValue, chart.__n9f14025af0065b30e47e23eb());
                    int slot = ChartLabelLayout.pac(categoryIndex, categoryValue, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), chart.__n9f14025af0065b30e47e23eb());
                    float shift = slotWidth * slot;
                    float center = chart.aghe().ageh() + shift;
                    if (betweenTicks)
                    {
                        center += slotWidth / 2f;
                    }

                    int pointIndex = category;
                    if (categoryAxis.__n2c624232cdd221771294dfbb())
                    {
                        pointIndex = categoryTotal - 1 - category;
                    }

                    DataPoint point = points.aeoa(pointIndex);
                    // Unlike the first branch, a flagged but non-null point still contributes its
                    // value to the height. Only the label and the null marker depend on the flag.
                    double pointValue = point != null ? point.__n3fdba35f04dc8c462986c992() : 0d;
                    if (point != null && !point.__n5feceb66ffc86f38d952786c())
                    {
                        lastPoint = point;
                    }

                    float height = (float)(baseline - pointValue) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.aghe().agen();
                    if (valueAxis.__n2c624232cdd221771294dfbb())
                    {
                        height = -height;
                    }

                    PointF[] baseOutline = ChartLayout2.ComputeArcPoints(context, chart, depth, 0f, center, pointWidth, seriesOrder + 1, seriesList.Count);
                    segments.Add(baseOutline);
                    PointF[] topOutline = ChartLayout2.ComputeArcPoints(context, chart, depth, height, center, pointWidth, seriesOrder + 1, seriesList.Count);
                    segments.Add(topOutline);

                    if (point == null || point.__n5feceb66ffc86f38d952786c())
                    {
                        segments.Add(null);
                        continue;
                    }

                    PointF labelPoint = new PointF(0f, 0f);
                    // In the 270–360 range the anchor uses outline index 0, otherwise index 1.
                    int corner = chart.__n785f3ec7eb32f30b90cd0fcf() >= 270 ? 0 : 1;
                    labelPoint.X = (baseOutline[corner].X + topOutline[corner].X) / 2f;
                    labelPoint.Y = (baseOutline[corner].Y + topOutline[corner].Y) / 2f;
                    labels.Add(new object[3]
                    {
                        seriesOrder,
                        pointIndex,
                        labelPoint
                    });
                }

                // This mirrors the end of the first branch: subdivide the series, lay out its
                // labels, then clear both lists before the next series.
                SubdivideCurves(context, chart, lastPoint, segments);
                segments.Clear();
                ChartLayout2.LayoutBoxes(context, chart, labels);
                labels.Clear();
            }
        }
    }
}
