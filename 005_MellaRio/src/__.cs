/*
 * Draws one chart layout in which each category gets a slot along the plot width, and each series
 * point gets two outline shapes: one at zero length and one stretched to the point's value. The
 * method first works out slot and bar widths from the category axis and two percentage settings.
 * The rotation angle then picks one of two near-identical branches, which differ in the order they
 * walk series and points. For each series it fills a shape list and a label list, hands both to
 * the drawing calls after the last point and clears them. Rotations outside 0 to 360 draw nothing.
 */
using System.Collections;
using System.Drawing;

internal partial struct sprᬾ
{
    /// <summary>
    /// baseValue is the value at which a bar has zero length; renderer and scale are passed
    /// unchanged to every shape call.
    /// </summary>
    private static void ᜀ(hk renderer, ayr chart, float scale, double baseValue)
    {
        spr⃭ seriesCollection = chart.ᜪ();
        sprᤲ valueAxis = chart.rdh();
        sprᤲ categoryAxis = chart.rde();
        // Both settings are stored as percentages, so 150 becomes 1.5 and 50 becomes 0.5.
        float gapRatio = chart.__n72e339a6c48df2d7f70e5ceb() / 100f;
        float overlapRatio = chart.__nf49f21b85715087a7275ff65() / 100f;
        // Each entry is an object[3] holding series number, data index and label point; the list
        // is flushed and cleared once per series.
        ArrayList labels = new ArrayList();
        sprᬰ categoryData = categoryAxis.ᜢ();
        int minCategory = (int)categoryAxis.__n9ba8e90e2376b82eff7294a5();
        // The category axis bounds are truncated to int before slots are counted.
        int maxCategory = (int)categoryAxis.__n353581f5e56762bc03effb33();

        // When true, each bar is centred in its slot and one extra slot is reserved at the end.
        bool betweenCategories = categoryAxis.ᜎ() || chart.ᜠ();

        int slotCount;
        if (betweenCategories)
        {
            slotCount = acm.ᜁ(categoryData, maxCategory, minCategory, chart.__n7d47d6f177ecfcc035affa0d()) + 1;
        }
        else
        {
            slotCount = acm.ᜁ(categoryData, maxCategory, minCategory, chart.__n7d47d6f177ecfcc035affa0d());
            // A range that yields no slots still gets one slot, which keeps the width division
            // below finite.
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        float categoryWidth = chart.rdi().ᜀ() / slotCount;
        // Example: a slot width of 60 with gap 1.5 and overlap 0.5 gives 60 * 1.5 / 1.5 = 60.
        float barWidth = categoryWidth * gapRatio / (1f + overlapRatio);
        ArrayList shapes = new ArrayList();
        IList seriesList = seriesCollection.ᜆ();
        // The size of this list, not a series' own point count, sets how many points each series
        // draws.
        ArrayList categoryIndices = sprᵡ.ᜀ(chart.ᜪ().ᜅ(), chart.__n7d47d6f177ecfcc035affa0d());
        int pointCount = categoryIndices.Count;

        var rotation = chart.__nb90eea43b1018d208bd0d121();

        // Rotations in [0,90) and [180,270) share this branch; the other two quadrants share the
        // one below.
        if ((rotation >= 0 && rotation < 90) || (rotation >= 180 && rotation < 270))
        {
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
            {
                // Series are walked last to first for [0,90). For [180,270) a second flip restores
                // first-to-first order, and the chart-level flag flips once more. Example: with 3
                // series and both flips, index 0 maps to 2, then 0, then 2.
                int seriesPos = seriesList.Count - 1 - seriesIndex;
                if (rotation >= 180 && rotation < 270)
                {
                    seriesPos = seriesList.Count - 1 - seriesPos;
                }
                if (chart.ᜯ().ᜐ())
                {
                    seriesPos = seriesList.Count - 1 - seriesPos;
                }

                aul series = (aul)seriesList[seriesPos];
                int seriesNumber = series.pae();
                sprἢ points = series.ᜏ();
                bks lastPoint = null;

                for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
                {
                    int pointPos = pointIndex;
                    // In [180,270) points are walked last to first; with 5 points, index 0 reads
                    // entry 4.
                    if (rotation >= 180 && rotation < 270)
                    {
                        pointPos = pointCount - 1 - pointPos;
                    }

                    // The entry is parsed from its text form, so an entry that is not an integer
                    // throws FormatException.
                    int category = int.Parse(categoryIndices[pointPos].ToString());
                    category = acm.ᜀ(categoryData, category, chart.__n7d47d6f177ecfcc035affa0d());
                    int slot = acm.ᜁ(categoryData, category, (int)categoryAxis.__n9ba8e90e2376b82eff7294a5(), chart.__n7d47d6f177ecfcc035affa0d());
                    // Example: slot width 40, slot 2 and plot start 10 give 90; when bars sit
                    // between categories, half a slot moves this to 110.
                    float offset = (float)(categoryWidth * slot);
                    float position = chart.rdi().ᜆ() + offset;
                    if (betweenCategories)
                    {
                        position += categoryWidth / 2f;
                    }

                    int dataIndex = pointPos;
                    // With a reversed category axis, the value comes from the mirrored index while
                    // the bar keeps the slot taken from pointPos, so the first slot shows the last
                    // value.
                    if (categoryAxis.ᜐ())
                    {
                        dataIndex = pointCount - 1 - pointPos;
                    }

                    bks point = points.ᜁ(dataIndex);
                    // Missing or flagged points keep a value of zero and leave lastPoint
                    // unchanged. lastPoint therefore ends as the last usable point in drawing
                    // order, or null if there is none.
                    double pointValue = 0d;
                    if (point != null && !point.__n844e20388dd97f9e974f1348())
                    {
                        pointValue = point.__nf49f21b85715087a7275ff65();
                        lastPoint = point;
                    }

                    // The distance from baseValue is scaled from the value-axis range to the plot
                    // extent given by ᜌ. Example: base 0, value 25, axis 0 to 100 and extent 200
                    // give -50.
                    float barLength = (float)(baseValue - pointValue) / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * chart.rdi().ᜌ();
                    if (valueAxis.ᜐ())
                    {
                        // The value-axis flag reverses the direction in which bars grow.
                        barLength = -barLength;
                    }

                    // The zero-length shape shares the bar's position; the series number is passed
                    // one-based together with the series count.
                    PointF[] baseShape = bgo.ᜀ(renderer, chart, scale, 0f, position, barWidth, seriesNumber + 1, seriesList.Count);
                    shapes.Add(baseShape);
                    PointF[] barShape = bgo.ᜀ(renderer, chart, scale, barLength, position, barWidth, seriesNumber + 1, seriesList.Count);
                    shapes.Add(barShape);

                    // A missing or flagged point adds a null after its two shapes, while a usable
                    // point adds only the two shapes.
                    if (point == null || point.__n844e20388dd97f9e974f1348())
                    {
                        shapes.Add(null);
                    }
                    else if (series.paj())
                    {
                        if (dataIndex == 0)
                        {
                            // This label sits at the middle of the plot width, not at the point's
                            // slot.
                            float center = chart.rdi().ᜀ() / 2f;
                            center = chart.rdi().ᜆ() + center;
                            double average;
                            // Odd counts take the middle point. Even counts take the mean of the
                            // two middle points, e.g. values 2,4,6,8 give (4+6)/2 = 5. These
                            // points are read by position; a missing point counts as zero.
                            if (pointCount % 2 != 0)
                            {
                                bks middle = points.ᜁ(pointCount / 2);
                                average = middle != null ? middle.__nf49f21b85715087a7275ff65() : 0d;
                            }
                            else
                            {
                                bks upper = points.ᜁ(pointCount / 2);
                                bks lower = points.ᜁ(pointCount / 2 - 1);
                                average = ((upper != null ? upper.__nf49f21b85715087a7275ff65() : 0d) + (lower != null ? lower.__nf49f21b85715087a7275ff65() : 0d)) / 2d;
                            }

                            // Scaled the same way as a bar length, but applied to the middle
                            // value.
                            float averageLength = (float)(baseValue - average) / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * chart.rdi().ᜌ();
                            if (valueAxis.ᜐ())
                            {
                                averageLength = -averageLength;
                            }

                            PointF[] averageBase = bgo.ᜀ(renderer, chart, scale, 0f, center, barWidth, seriesNumber + 1, seriesList.Count);
                            PointF[] averageShape = bgo.ᜀ(renderer, chart, scale, averageLength, center, barWidth, seriesNumber + 1, seriesList.Count);
                            PointF averageLabelPos = new PointF(0f, 0f);
                            // Vertex 0 is used for rotations below 90 or from 270 up, and vertex 1
                            // otherwise. The label point is the midpoint of that vertex on the
                            // zero-length and stretched shapes.
                            if (rotation < 90 || rotation >= 270)
                            {
                                averageLabelPos.X = (averageBase[0].X + averageShape[0].X) / 2f;
                                averageLabelPos.Y = (averageBase[0].Y + averageShape[0].Y) / 2f;
                            }
                            else
                            {
                                averageLabelPos.X = (averageBase[1].X + averageShape[1].X) / 2f;
                                averageLabelPos.Y = (averageBase[1].Y + averageShape[1].Y) / 2f;
                            }

                            // Uses the same three-entry layout as the per-point labels below, so
                            // both kinds go through the same label call.
                            object[] averageLabel = new object[3];
                            averageLabel[0] = seriesNumber;
                            averageLabel[1] = dataIndex;
                            averageLabel[2] = averageLabelPos;
                            labels.Add(averageLabel);
                        }
                    }
                    else
                    {
                        PointF labelPos = new PointF(0f, 0f);
                        if (rotation < 90 || rotation >= 270)
                        {
                            labelPos.X = (baseShape[0].X + barShape[0].X) / 2f;
                            labelPos.Y = (baseShape[0].Y + barShape[0].Y) / 2f;
                        }
                        else
                        {
                            labelPos.X = (baseShape[1].X + barShape[1].X) / 2f;
                            labelPos.Y = (baseShape[1].Y + barShape[1].Y) / 2f;
                        }

                        object[] label = new object[3];
                        label[0] = seriesNumber;
                        label[1] = dataIndex;
                        label[2] = labelPos;
                        labels.Add(label);
                    }
                }

                // Drawing runs once per series after all its points. Clearing both lists makes the
                // next series start empty.
                ᜀ(renderer, chart, lastPoint, shapes);
                shapes.Clear();
                bgo.ᜀ(renderer, chart, labels);
                labels.Clear();
            }
        }
        else if ((rotation >= 90 && rotation < 180) || (rotation >= 270 && rotation < 360))
        {
            // Mirrors the first branch with the opposite series order: first to last for [90,180),
            // last to first for [270,360), then flipped again by the chart-level flag.
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
            {
                int seriesPos = seriesIndex;
                if (rotation >= 270 && rotation < 360)
                {
                    seriesPos = seriesList.Count - 1 - seriesPos;
                }
                if (chart.ᜯ().ᜐ())
                {
                    seriesPos = seriesList.Count - 1 - seriesPos;
                }

                aul series = (aul)seriesList[seriesPos];
                int seriesNumber = series.pae();
                sprἢ points = series.ᜏ();
                bks lastPoint = null;

                for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
                {
                    int pointPos = pointIndex;
                    // In [270,360) points are walked last to first.
                    if (rotation >= 270 && rotation < 360)
                    {
                        pointPos = pointCount - 1 - pointPos;
                    }

                    int category = int.Parse(categoryIndices[pointPos].ToString());
                    category = acm.ᜀ(categoryData, category, chart.__n7d47d6f177ecfcc035affa0d());
                    int slot = acm.ᜁ(categoryData, category, (int)categoryAxis.__n9ba8e90e2376b82eff7294a5(), chart.__n7d47d6f177ecfcc035affa0d());
                    float offset = (float)(categoryWidth * slot);
                    float position = chart.rdi().ᜆ() + offset;
                    if (betweenCategories)
                    {
                        position += categoryWidth / 2f;
                    }

                    int dataIndex = pointPos;
                    if (categoryAxis.ᜐ())
                    {
                        dataIndex = pointCount - 1 - pointPos;
                    }

                    bks point = points.ᜁ(dataIndex);
                    // Unlike the first branch, a flagged point keeps its stored value here, so its
                    // bar is sized from that value; only lastPoint skips it.
                    double pointValue = point != null ? point.__nf49f21b85715087a7275ff65() : 0d;
                    if (point != null && !point.__n844e20388dd97f9e974f1348())
                    {
                        pointValue = point.__nf49f21b85715087a7275ff65();
                        lastPoint = point;
                    }

                    float barLength = (float)(baseValue - pointValue) / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * chart.rdi().ᜌ();
                    if (valueAxis.ᜐ())
                    {
                        barLength = -barLength;
                    }

                    PointF[] baseShape = bgo.ᜀ(renderer, chart, scale, 0f, position, barWidth, seriesNumber + 1, seriesList.Count);
                    shapes.Add(baseShape);
                    PointF[] barShape = bgo.ᜀ(renderer, chart, scale, barLength, position, barWidth, seriesNumber + 1, seriesList.Count);
                    shapes.Add(barShape);

                    if (point == null || point.__n844e20388dd97f9e974f1348())
                    {
                        shapes.Add(null);
                    }
                    else if (series.paj())
                    {
                        // The middle-value label is built exactly as in the first branch, placed
                        // at the centre of the plot width.
                        if (dataIndex == 0)
                        {
                            float center = chart.rdi().ᜀ() / 2f;
                            center = chart.rdi().ᜆ() + center;
                            double average;
                            if (pointCount % 2 != 0)
                            {
                                bks middle = points.ᜁ(pointCount / 2);
                                average = middle != null ? middle.__nf49f21b85715087a7275ff65() : 0d;
                            }
                            else
                            {
                                bks upper = points.ᜁ(pointCount / 2);
                                bks lower = points.ᜁ(pointCount / 2 - 1);
                                average = ((upper != null ? upper.__nf49f21b85715087a7275ff65() : 0d) + (lower != null ? lower.__nf49f21b85715087a7275ff65() : 0d)) / 2d;
                            }

                            float averageLength = (float)(baseValue - average) / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * chart.rdi().ᜌ();
                            if (valueAxis.ᜐ())
                            {
                                averageLength = -averageLength;
                            }

                            PointF[] averageBase = bgo.ᜀ(renderer, chart, scale, 0f, center, barWidth, seriesNumber + 1, seriesList.Count);
                            PointF[] averageShape = bgo.ᜀ(renderer, chart, scale, averageLength, center, barWidth, seriesNumber + 1, seriesList.Count);
                            PointF averageLabelPos = new PointF(0f, 0f);
                            if (rotation < 90 || rotation >= 270)
                            {
                                averageLabelPos.X = (averageBase[0].X + averageShape[0].X) / 2f;
                                averageLabelPos.Y = (averageBase[0].Y + averageShape[0].Y) / 2f;
                            }
                            else
                            {
                                averageLabelPos.X = (averageBase[1].X + averageShape[1].X) / 2f;
                                averageLabelPos.Y = (averageBase[1].Y + averageShape[1].Y) / 2f;
                            }

                            object[] averageLabel = new object[3];
                            averageLabel[0] = seriesNumber;
                            averageLabel[1] = dataIndex;
                            averageLabel[2] = averageLabelPos;
                            labels.Add(averageLabel);
                        }
                    }
                    else
                    {
                        PointF labelPos = new PointF(0f, 0f);
                        // In this branch vertex 1 is used for [90,180) and vertex 0 for [270,360).
                        if (rotation < 90 || rotation >= 270)
                        {
                            labelPos.X = (baseShape[0].X + barShape[0].X) / 2f;
                            labelPos.Y = (baseShape[0].Y + barShape[0].Y) / 2f;
                        }
                        else
                        {
                            labelPos.X = (baseShape[1].X + barShape[1].X) / 2f;
                            labelPos.Y = (baseShape[1].Y + barShape[1].Y) / 2f;
                        }

                        object[] label = new object[3];
                        label[0] = seriesNumber;
                        label[1] = dataIndex;
                        label[2] = labelPos;
                        labels.Add(label);
                    }
                }

                // Same per-series flush of shapes and labels as the first branch.
                ᜀ(renderer, chart, lastPoint, shapes);
                shapes.Clear();
                bgo.ᜀ(renderer, chart, labels);
                labels.Clear();
            }
        }
    }
}
