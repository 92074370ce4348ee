/*
 * Computes the outline geometry of a stacked chart, in which each series forms a layer of
 * per-category shapes resting on the layer before it, and also computes where labels go. A base
 * layer is built along the given baseline. Then, for each series, its value at each category is
 * added to the values of all earlier series, the sum is mapped to a coordinate on the value axis,
 * and a shape helper returns the outline at that position. Layers are kept in order, so each one
 * can be paired with the layer below it to place labels. At the end, the layers, the last plotted
 * point of each series and the label list go to two drawing calls.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct sprᭁ
{
    /// <summary>
    /// Fewer than two category slots leaves nothing to draw. When isPercentStacked is set, each
    /// stacked sum becomes its share of the category's absolute total before it is mapped to a
    /// coordinate.
    /// </summary>
    internal static void ᜀ(hh renderer, ayk chart, float baseLine, double baseValue, int pointCount, bool isPercentStacked)
    {
        if (pointCount < 2)
        {
            return;
        }

        spr⃫ seriesCollection = chart.ᜪ();
        _ = seriesCollection.Count;
        sprᤵ valueAxis = chart.rbv();
        sprᤵ categoryAxis = chart.rbs();
        // When the category axis reports the sprᡒ.ᜂ kind, the overload without a point count does
        // all the work.
        if (categoryAxis.ᜉ() == sprᡒ.ᜂ)
        {
            ᜀ(renderer, chart, baseLine, baseValue, isPercentStacked);
            return;
        }

        float widthRatio = chart.__n72e339a6c48df2d7f70e5ceb() / 100f;
        float overlapRatio = chart.__nf49f21b85715087a7275ff65() / 100f;
        _ = chart.__n31947bfb9e0da96472aaac41() / 100f;

        // This is the coordinate of value zero. The first value-axis bound's share of the axis
        // span is scaled by the rbw() extent ᜌ and measured from ᜅ, or from ᜅ minus ᜌ, depending
        // on valueAxis.ᜐ(). For bounds 100 and -50, ᜅ 400 and ᜌ 300, zero lands at 200 or at 300.
        float zeroPosition;
        if (valueAxis.ᜐ())
        {
            zeroPosition = (float)chart.rbw().ᜅ() - (float)valueAxis.__n353581f5e56762bc03effb33() / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * chart.rbw().ᜌ();
        }
        else
        {
            zeroPosition = (float)(chart.rbw().ᜅ() - chart.rbw().ᜌ()) + (float)valueAxis.__n353581f5e56762bc03effb33() / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * chart.rbw().ᜌ();
        }

        ArrayList labels = new ArrayList();
        bool betweenTicks = categoryAxis.ᜎ() || chart.ᜠ();

        // With between-tick placement each point owns a slot; otherwise points sit on slot edges,
        // so there is one slot fewer. A 400-wide area with 5 points gives slots of 80 or 100.
        int slotCount;
        if (betweenTicks)
        {
            slotCount = pointCount;
        }
        else
        {
            slotCount = pointCount - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        float slotWidth = chart.rbw().ᜀ() / slotCount;
        // For example, a slot of 80 with width ratio 1.5 and overlap 0.5 gives 80 * 1.5 / 1.5 =
        // 80.
        float barWidth = slotWidth * widthRatio / (1f + overlapRatio);
        ArrayList layers = new ArrayList();
        ArrayList baseShapes = new ArrayList();
        // The base layer holds one outline per slot at baseLine. It is layer 0 and serves as the
        // lower neighbour of the first series.
        for (int point = 0; point < pointCount; point++)
        {
            float position = chart.rbw().ᜆ() + slotWidth * point;
            if (betweenTicks)
            {
                position += slotWidth / 2f;
            }
            PointF[] shape = ᜀ(chart, position, barWidth, baseLine, renderer);
            baseShapes.Add(shape);
        }
        layers.Add(baseShapes);

        IList seriesList = seriesCollection.ᜆ();
        // For each series position, this holds the most recent plotted data point; it is handed to
        // the final drawing call.
        bkf[] lastPoints = new bkf[seriesList.Count];
        ArrayList previous = null;
        for (int seriesPosition = 0; seriesPosition < seriesList.Count; seriesPosition++)
        {
            auh series = (auh)seriesList[seriesPosition];
            int seriesIndex = series.oys();
            int precedingCount = seriesPosition;
            sprἤ points = series.ᜏ();
            ArrayList current = new ArrayList();
            if (seriesPosition == 0)
            {
                previous = baseShapes;
            }

            for (int point = 0; point < pointCount; point++)
            {
                float position = slotWidth * point;
                position = chart.rbw().ᜆ() + position;
                if (betweenTicks)
                {
                    position += slotWidth / 2f;
                }

                int dataIndex = point;
                // A reversed category axis reads data backwards: with 5 points, slot 0 shows index
                // 4.
                if (categoryAxis.ᜐ())
                {
                    dataIndex = pointCount - 1 - point;
                }

                bkf dataPoint = points.ᜁ(dataIndex);
                double stackedValue = 0d;
                double total = 0d;
                // Null or flagged points get no stacked value, so their shape sits on the zero
                // line. Otherwise, every earlier series' non-null value at this index is added,
                // flagged or not.
                if (dataPoint != null && !dataPoint.__n844e20388dd97f9e974f1348())
                {
                    lastPoints[seriesPosition] = dataPoint;
                    stackedValue = dataPoint.__nf49f21b85715087a7275ff65();
                    for (int below = 0; below < precedingCount; below++)
                    {
                        bkf belowPoint = ((auh)seriesList[below]).ᜏ().ᜁ(dataIndex);
                        if (belowPoint != null)
                        {
                            stackedValue += belowPoint.__nf49f21b85715087a7275ff65();
                        }
                    }
                }

                // The total counts absolute values of all series at this index, later ones
                // included. Values 30, 20 and 50 give 100, so the second series' stacked 50
                // becomes 50 percent.
                for (int other = 0; other < seriesList.Count; other++)
                {
                    bkf otherPoint = ((auh)seriesList[other]).ᜏ().ᜁ(dataIndex);
                    if (otherPoint != null)
                    {
                        total += Math.Abs(otherPoint.__nf49f21b85715087a7275ff65());
                    }
                }

                float length;
                if (isPercentStacked)
                {
                    if (total == 0d)
                    {
                        // With percent stacking, a slot whose values across all series sum to zero
                        // in absolute terms has a zero stacked value, so a unit divisor keeps its
                        // shape on the zero line and the layer aligned by index.
                        total = 1d;
                    }
                    // The percentage is divided by the axis span and multiplied by the extent: 50
                    // percent, span 100 and extent 300 give a length of 150.
                    length = (float)Math.Abs(stackedValue) * 100f / (float)total / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * chart.rbw().ᜌ();
                }
                else
                {
                    length = (float)Math.Abs(stackedValue) / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * chart.rbw().ᜌ();
                }

                float end;
                // Non-positive sums extend one way from zero and positive sums the other, with the
                // directions swapped when valueAxis.ᜐ() is false.
                if (valueAxis.ᜐ())
                {
                    end = stackedValue <= 0d ? zeroPosition - length : zeroPosition + length;
                }
                else
                {
                    end = stackedValue <= 0d ? zeroPosition + length : zeroPosition - length;
                }

                // A shape is added even for skipped points, so each layer keeps one entry per slot
                // and index lookups into previous stay aligned.
                PointF[] shape = ᜀ(chart, position, barWidth, end, renderer);
                current.Add(shape);

                if (dataPoint == null || dataPoint.__n844e20388dd97f9e974f1348())
                {
                    continue;
                }

                // Series for which oyx() holds get one label, built at the last point once the
                // whole layer exists.
                if (series.oyx())
                {
                    if (point != pointCount - 1)
                    {
                        continue;
                    }

                    // The middle pair of slots is used: 4 points take slots 1 and 2, 2 points take
                    // 0 and 1, and an odd count moves the right slot one further, so 5 points take
                    // 1 and 3.
                    PointF[] currentLeft = (PointF[])current[Math.Max(pointCount / 2 - 1, 0)];
                    PointF[] currentRight = (PointF[])current[pointCount / 2];
                    PointF[] previousLeft = (PointF[])previous[Math.Max(pointCount / 2 - 1, 0)];
                    PointF[] previousRight = (PointF[])previous[pointCount / 2];
                    if (pointCount % 2 != 0 && pointCount > 1)
                    {
                        currentRight = (PointF[])current[pointCount / 2 + 1];
                        previousRight = (PointF[])previous[pointCount / 2 + 1];
                    }

                    PointF center = new PointF(0f, 0f);
                    // The chart's __nb90eea43b1018d208bd0d121 value chooses the corner: below 90
                    // or at least 270 picks corner 0, otherwise corner 1.
                    int corner = chart.__nb90eea43b1018d208bd0d121() < 90 || chart.__nb90eea43b1018d208bd0d121() >= 270 ? 0 : 1;
                    center.X = (currentLeft[corner].X + previousLeft[corner].X + currentRight[corner].X + previousRight[corner].X) / 4f;
                    center.Y = (currentLeft[corner].Y + previousLeft[corner].Y + currentRight[corner].Y + previousRight[corner].Y) / 4f;
                    labels.Add(new object[] { seriesIndex, 0, center });
                }
                else
                {
                    // Every other series labels each point, placed halfway vertically between this
                    // shape and the shape below it in the previous layer.
                    PointF anchor = new PointF(0f, 0f);
                    PointF[] below = (PointF[])previous[point];
                    int corner = chart.__nb90eea43b1018d208bd0d121() < 90 || chart.__nb90eea43b1018d208bd0d121() >= 270 ? 0 : 1;
                    anchor.X = shape[corner].X;
                    anchor.Y = (below[corner].Y + shape[corner].Y) / 2f;
                    labels.Add(new object[] { seriesIndex, dataIndex, anchor });
                }
            }

            layers.Add(current);
            // The finished layer becomes the lower neighbour for the next series' labels.
            previous = current;
        }

        // lastPoints entries stay null for series that had no plotted point.
        ᜀ(renderer, chart, lastPoints, (IList)layers);
        bgf.ᜀ(renderer, chart, labels);
    }
}
