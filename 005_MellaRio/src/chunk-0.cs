/*
 * Builds column outlines and label positions for each series of a chart with at least two points,
 * then hands them to drawing routines one series at a time. The value from
 * __nb90eea43b1018d208bd0d121 is tested in ranges 90 wide from 0 to 360, and the range it falls in
 * sets the order in which series and points are visited. For each point, bgf.ᜀ is called twice,
 * once at height zero and once at the scaled value height, and both results go into a shared
 * shapes list. The four-argument ᜀ consumes that list before it is cleared. Labels collect in a
 * parallel list as {series order, point index, position} and are flushed through bgf.ᜀ after each
 * series.
 */
using System.Collections;
using System.Drawing;

internal partial struct sprᭁ
{
    internal static void ᜀ(hh context, ayk chart, float scale, double baseValue, int pointCount)
    {
        // With fewer than two points nothing is drawn. This also keeps pointCount - 1 below at one
        // or more.
        if (pointCount < 2)
        {
            return;
        }

        spr⃫ seriesCollection = chart.ᜪ();
        int seriesTotal = seriesCollection.Count;
        sprᤵ valueAxis = chart.rbv();
        sprᤵ categoryAxis = chart.rbs();
        // When the category axis reports sprᡒ.ᜂ, the overload without pointCount does all the work
        // instead.
        if (categoryAxis.ᜉ() == sprᡒ.ᜂ)
        {
            ᜀ(context, chart, scale, baseValue);
            return;
        }

        float gapRatio = chart.__n72e339a6c48df2d7f70e5ceb() / 100f;
        float overlapRatio = chart.__nf49f21b85715087a7275ff65() / 100f;
        ArrayList labels = new ArrayList();

        bool betweenCategories;
        // If categoryAxis.ᜎ() is true, points always sit between divisions, and the chart setting
        // is ignored.
        if (categoryAxis.ᜎ())
        {
            betweenCategories = true;
        }
        else
        {
            betweenCategories = chart.ᜠ();
        }

        // Between categories, 5 points need 5 slots. Otherwise they sit on the division lines, so
        // 5 points span 4 gaps.
        int divisions;
        if (betweenCategories)
        {
            divisions = pointCount;
        }
        else
        {
            divisions = pointCount - 1;
            if (divisions == 0)
            {
                divisions = 1;
            }
        }

        // For example, a width of 400 from rbw().ᜀ() with 5 points between categories gives a step
        // of 80. On division lines it gives 100.
        float step = chart.rbw().ᜀ() / divisions;
        // For example, step 80 with ratios 0.5 and 0.25 gives 80 * 0.5 / 1.25 = 32.
        float columnWidth = step * gapRatio / (1f + overlapRatio);
        ArrayList shapes = new ArrayList();
        IList seriesList = seriesCollection.ᜆ();

        bool reversedSeries;
        // [0,90) and [180,270) take the first loop, and [90,180) and [270,360) take the second.
        // Values below 0 or at 360 and above match neither loop, so nothing is drawn.
        if (chart.__nb90eea43b1018d208bd0d121() >= 0 && chart.__nb90eea43b1018d208bd0d121() < 90)
        {
            reversedSeries = true;
        }
        else if (chart.__nb90eea43b1018d208bd0d121() < 180)
        {
            reversedSeries = false;
        }
        else
        {
            reversedSeries = chart.__nb90eea43b1018d208bd0d121() < 270;
        }

        if (reversedSeries)
        {
            for (int t = 0; t < seriesList.Count; t++)
            {
                // This starts from the last series. In [180,270) the next flip restores forward
                // order.
                int seriesIndex = seriesList.Count - 1 - t;
                if (chart.__nb90eea43b1018d208bd0d121() >= 180 && chart.__nb90eea43b1018d208bd0d121() < 270)
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }

                // A true ᜯ().ᜐ() inverts whatever series order the angle range chose.
                if (chart.ᜯ().ᜐ())
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }

                auh series = (auh)seriesList[seriesIndex];
                int seriesOrder = series.oys();
                sprἤ points = series.ᜏ();
                // This holds the last non-empty point seen in this series. It stays null if every
                // point is missing or empty.
                bkf lastPoint = null;
                for (int p = 0; p < pointCount; p++)
                {
                    int position = p;
                    if (chart.__nb90eea43b1018d208bd0d121() >= 180 && chart.__nb90eea43b1018d208bd0d121() < 270)
                    {
                        // In [180,270) points are visited from the last position back to the
                        // first.
                        position = pointCount - 1 - position;
                    }

                    float offset = step * position;
                    offset = chart.rbw().ᜆ() + offset;
                    if (betweenCategories)
                    {
                        // This centres the column in its slot. With step 80 and start S, position
                        // 0 sits at S + 40.
                        offset += step / 2f;
                    }

                    int pointIndex = position;
                    // The drawn position stays fixed, but a reversed category axis reads data from
                    // the opposite end.
                    if (categoryAxis.ᜐ())
                    {
                        pointIndex = pointCount - 1 - position;
                    }

                    bkf point = points.ᜁ(pointIndex);
                    double value = 0d;
                    // Missing or empty points keep value 0, so they still get outlines at the base
                    // height.
                    if (point != null && !point.__n844e20388dd97f9e974f1348())
                    {
                        value = point.__nf49f21b85715087a7275ff65();
                        lastPoint = point;
                    }

                    // This scales the gap between baseValue and the value by the axis span. For
                    // example, base 0, value 25, span 100 and rbw().ᜌ() of 200 give -50.
                    float height = (float)(baseValue - value) / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * chart.rbw().ᜌ();
                    if (valueAxis.ᜐ())
                    {
                        height = -height;
                    }

                    PointF[] bottom = bgf.ᜀ(context, chart, scale, 0f, offset, columnWidth, seriesOrder + 1, seriesList.Count);
                    shapes.Add(bottom);
                    PointF[] top = bgf.ᜀ(context, chart, scale, height, offset, columnWidth, seriesOrder + 1, seriesList.Count);
                    shapes.Add(top);

                    // A null after the two outlines marks an empty point, so the shapes list holds
                    // pairs with occasional null separators.
                    if (point == null || point.__n844e20388dd97f9e974f1348())
                    {
                        shapes.Add(null);
                        continue;
                    }

                    if (!series.oyx())
                    {
                        // Each non-empty point gets its own label when series.oyx() is false.
                        labels.Add(new object[] { seriesOrder, pointIndex, GetLabelPoint(chart, bottom, top) });
                    }
                    else if (pointIndex == 0)
                    {
                        // Otherwise the series gets a single centred label, built when index 0 is
                        // reached. If point 0 is empty, the continue above skips it and no label
                        // is added.
                        AddCenterLabel(context, chart, scale, baseValue, pointCount, valueAxis, points, columnWidth, seriesOrder, pointIndex, seriesList.Count, labels);
                    }
                }

                // The shapes list is shared across series, so it must be cleared after each
                // hand-off. The labels list is likewise flushed per series.
                ᜀ(context, chart, lastPoint, shapes);
                shapes.Clear();
                bgf.ᜀ(context, chart, labels);
                labels.Clear();
            }
        }
        else if ((chart.__nb90eea43b1018d208bd0d121() >= 90 && chart.__nb90eea43b1018d208bd0d121() < 180)
            || (chart.__nb90eea43b1018d208bd0d121() >= 270 && chart.__nb90eea43b1018d208bd0d121() < 360))
        {
            // This loop mirrors the first one. Series go forward in [90,180) and backward in
            // [270,360), and in [270,360) positions are also reversed.
            for (int t = 0; t < seriesList.Count; t++)
            {
                int seriesIndex = t;
                if (chart.__nb90eea43b1018d208bd0d121() >= 270 && chart.__nb90eea43b1018d208bd0d121() < 360)
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }

                if (chart.ᜯ().ᜐ())
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }

                auh series = (auh)seriesList[seriesIndex];
                int seriesOrder = series.oys();
                sprἤ points = series.ᜏ();
                bkf lastPoint = null;
                for (int p = 0; p < pointCount; p++)
                {
                    int position = p;
                    if (chart.__nb90eea43b1018d208bd0d121() >= 270 && chart.__nb90eea43b1018d208bd0d121() < 360)
                    {
                        position = pointCount - 1 - position;
                    }

                    float offset = step * position;
                    offset = chart.rbw().ᜆ() + offset;
                    if (betweenCategories)
                    {
                        offset += step / 2f;
                    }

                    int pointIndex = position;
                    if (categoryAxis.ᜐ())
                    {
                        pointIndex = pointCount - 1 - position;
                    }

                    bkf point = points.ᜁ(pointIndex);
                    double value = 0d;
                    if (point != null && !point.__n844e20388dd97f9e974f1348())
                    {
                        value = point.__nf49f21b85715087a7275ff65();
                        lastPoint = point;
                    }

                    float height = (float)(baseValue - value) / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * chart.rbw().ᜌ();
                    if (valueAxis.ᜐ())
                    {
                        height = -height;
                    }

                    PointF[] bottom = bgf.ᜀ(context, chart, scale, 0f, offset, columnWidth, seriesOrder + 1, seriesList.Count);
                    shapes.Add(bottom);
                    PointF[] top = bgf.ᜀ(context, chart, scale, height, offset, columnWidth, seriesOrder + 1, seriesList.Count);
                    shapes.Add(top);

                    if (point == null || point.__n844e20388dd97f9e974f1348())
                    {
                        shapes.Add(null);
                        continue;
                    }

                    if (!series.oyx())
                    {
                        labels.Add(new object[] { seriesOrder, pointIndex, GetLabelPoint(chart, bottom, top) });
                    }
                    else if (pointIndex == 0)
                    {
                        AddCenterLabel(context, chart, scale, baseValue, pointCount, valueAxis, points, columnWidth, seriesOrder, pointIndex, seriesList.Count, labels);
                    }
                }

                ᜀ(context, chart, lastPoint, shapes);
                shapes.Clear();
                bgf.ᜀ(context, chart, labels);
                labels.Clear();
            }
        }
    }

    /// <summary>
    /// This returns the midpoint between the matching vertices of the base and top outlines. It
    /// uses vertex 0 in [0,90) or from 270 upward, and vertex 1 otherwise.
    /// </summary>
    private static PointF GetLabelPoint(ayk chart, PointF[] bottom, PointF[] top)
    {
        PointF labelPoint = new PointF(0f, 0f);
        if (chart.__nb90eea43b1018d208bd0d121() < 90 || chart.__nb90eea43b1018d208bd0d121() >= 270)
        {
            labelPoint.X = (bottom[0].X + top[0].X) / 2f;
            labelPoint.Y = (bottom[0].Y + top[0].Y) / 2f;
        }
        else
        {
            labelPoint.X = (bottom[1].X + top[1].X) / 2f;
            labelPoint.Y = (bottom[1].Y + top[1].Y) / 2f;
        }

        return labelPoint;
    }

    private static void AddCenterLabel(hh context, ayk chart, float scale, double baseValue, int pointCount, sprᤵ valueAxis, sprἤ points, float columnWidth, int seriesOrder, int pointIndex, int seriesCount, ArrayList labels)
    {
        // The label sits at the horizontal middle of the plot area rather than at any point's
        // slot.
        float offset = chart.rbw().ᜀ() / 2f;
        offset = chart.rbw().ᜆ() + offset;
        double value = 0d;
        // An odd count uses the middle point, so 5 points read index 2.
        if (pointCount % 2 != 0)
        {
            // A missing middle point counts as zero; empty points are read without a check.
            bkf middle = points.ᜁ(pointCount / 2);
            value = middle != null ? middle.__nf49f21b85715087a7275ff65() : 0d;
        }
        else
        {
            // An even count averages the two middle points. For example, 4 points average indices
            // 2 and 1.
            bkf upper = points.ᜁ(pointCount / 2);
            bkf lower = points.ᜁ(pointCount / 2 - 1);
            value = ((upper != null ? upper.__nf49f21b85715087a7275ff65() : 0d) + (lower != null ? lower.__nf49f21b85715087a7275ff65() : 0d)) / 2d;
        }

        // The height uses the same scaling as the per-point columns, so the label lines up with a
        // column of that averaged value.
        float height = (float)(baseValue - value) / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * chart.rbw().ᜌ();
        if (valueAxis.ᜐ())
        {
            height = -height;
        }

        // The outlines are computed only to place the label and are not added to the shapes list.
        PointF[] bottom = bgf.ᜀ(context, chart, scale, 0f, offset, columnWidth, seriesOrder + 1, seriesCount);
        PointF[] top = bgf.ᜀ(context, chart, scale, height, offset, columnWidth, seriesOrder + 1, seriesCount);
        labels.Add(new object[] { seriesOrder, pointIndex, GetLabelPoint(chart, bottom, top) });
    }
}
