/*
 * Turns a chart series into screen points for a line-style plot and passes them, with per-point
 * bar sizes, to DrawSeries. BuildPoints spaces points evenly by index across the bounds. When the
 * category axis reports LabelPosition.Date, BuildGroupPoints is used instead: it places each point
 * by its category value through ChartLabelLayout and keeps the list sorted by x. Both methods pick
 * the primary or secondary axis pair from the series group, take a mean over the included points,
 * and turn each value into a y offset from the baseline scaled by the value range. Each point's
 * location and bar width and height go to the format's rcv, and the returned list is filled only
 * by DrawSeries.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BezierOutline
{
    /// <summary>
    /// Returns an empty list when count is below 2, because evenly spaced slots need at least two
    /// points; otherwise the list is what DrawSeries adds to it.
    /// </summary>
    internal static ArrayList BuildPoints(RenderContext3 context, ChartModel model, ChartSeries2 series, Rectangle bounds, float baseline, double minimum, int count)
    {
        ArrayList result = new ArrayList();
        if (count < 2)
        {
            return result;
        }
        AxisGroup group = series.avkr();
        AxisScale2 categoryAxis;
        AxisScale2 valueAxis;
        // Any group other than AxisGroup.Secondary uses the first axis pair, so the category axis
        // and the value axis always come from the same pair.
        if (group != AxisGroup.Secondary)
        {
            categoryAxis = model.aggt();
            valueAxis = model.aghb();
        }
        else
        {
            categoryAxis = model.__n6b51d431df5d7f141cbececc();
            valueAxis = model.agha();
        }
        // Date category axes are handed off completely, with minimum narrowed to float; the rest
        // of this method only runs for index-based placement.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition.Date)
        {
            return BuildGroupPoints(context, model, series, bounds, baseline, (float)minimum);
        }
        ChartBuilder builder = model.aggy();
        _ = builder.Count;
        // When the value axis flag is set, maximum, lowest and (below) minimum all pass through
        // ahxp, so the offset formula compares values in the same converted space. Point values
        // themselves are not converted.
        double maximum = valueAxis.__ne7f6c011776e8db7cd330b54()
            ? valueAxis.ahxp(valueAxis.__nb17ef6d19c7a5b1ee83b907c())
            : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        double lowest = valueAxis.__ne7f6c011776e8db7cd330b54()
            ? valueAxis.ahxp(valueAxis.__nf5ca38f748a1d6eaf726b8a4())
            : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        minimum = valueAxis.__ne7f6c011776e8db7cd330b54() ? valueAxis.ahxp(minimum) : minimum;
        bool flag = series.__n9400f1b21cb527d7fa3d3eab();
        AxisOwner owner = series.avkm();
        int slots;
        // Example with count 5 and bounds.Width 400: in the first branch there are 5 slots of 80
        // and each point sits mid-slot; otherwise there are 4 gaps of 100, so the first and last
        // points land on the edges.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
        {
            slots = count;
        }
        else
        {
            slots = count - 1;
            if (slots == 0)
            {
                slots = 1;
            }
        }
        double slotWidth = (double)bounds.Width / (double)slots;
        ArrayList seriesList = new ArrayList();
        series.avkt();
        ArrayList points = new ArrayList();
        DataPointCollection2 dataPoints = series.avkj();
        // The mean divides by the number of points included, so skipped or null points are left
        // out.
        double average = 0d;
        int averagedCount = 0;
        // The first pass only builds the mean that the StandardDeviation case uses. The second
        // pass needs it complete before any point is handled.
        for (int i = 0; i < count; i++)
        {
            DataPoint point = dataPoints.aeoa(i);
            if (point != null && !point.__n5feceb66ffc86f38d952786c())
            {
                average += point.__n3fdba35f04dc8c462986c992();
                averagedCount++;
            }
        }
        if (averagedCount > 0)
        {
            average /= averagedCount;
        }
        for (int i = 0; i < count; i++)
        {
            DataPoint point = dataPoints.aeoa(i);
            // With slotWidth 100 and i 2, x is 201 before the half-slot shift; in the centered
            // case (slotWidth 80) it is 80*2+1+40 = 201.
            double x = (float)slotWidth * i + 1f;
            if (categoryAxis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
            {
                x += (float)(slotWidth / 2d);
            }
            // When the category axis flag is set, the same offset is measured leftward from the
            // right edge, so the point order runs right to left.
            if (!categoryAxis.__n2c624232cdd221771294dfbb())
            {
                x = bounds.X + x;
            }
            else
            {
                x = bounds.X + bounds.Width - x;
            }
            // A missing point still adds an entry on the baseline, so the list keeps one point per
            // index for DrawSeries; it gets no bar sizes.
            if (point == null)
            {
                points.Add(new PointF((float)x, baseline));
                continue;
            }
            double y = baseline;
            double value = point.__n3fdba35f04dc8c462986c992();
            // Example: value 30, minimum 0, range 0 to 100, height 200 gives an offset of 60; y is
            // baseline minus 60, or plus 60 when the value axis flag is set.
            double offset = (value - minimum) / (maximum - lowest) * bounds.Height;
            if (valueAxis.__n2c624232cdd221771294dfbb())
            {
                y += offset;
            }
            else
            {
                y -= offset;
            }
            PointF location = new PointF((float)x, (float)y);
            points.Add(location);
            SeriesFormat format = series.avkd();
            float width = 0f;
            float height = 0f;
            if (format != null)
            {
                // Pixel distance between adjacent ticks, e.g. 6 ticks over a height of 200 gives
                // 40. With fewer than two ticks it is 0, which makes every size below 0.
                double tickInterval = valueAxis.ahxb.Count > 1 ? (double)bounds.Height / (valueAxis.ahxb.Count - 1) : 0d;
                switch (format.__n7902699be42c8a8e46fbbb45())
                {
                    // Sizes come from two per-index lists, one for width and one for height; an
                    // index past a list's end gives 0. If a conversion throws, the exception is
                    // logged and size keeps its previous value, which for the second read is the
                    // width value.
                    case TabStop.Custom:
                        {
                            double size = 0d;
                            try
                            {
                                size = format.__nef2d127de37b942baad06145().Count <= i
                                    ? 0d
                                    : Convert.ToDouble(format.__nef2d127de37b942baad06145()[i]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.aepy(ex);
                            }
                            // Example: tickInterval 40, size 5 and an axis divisor of 10 give a
                            // width of 20 pixels.
                            double plusSize = tickInterval * (size / valueAxis.__n8527a891e224136950ff32ca());
                            // The double is converted through a string; if parsing fails, TryParse
                            // leaves width at 0.
                            float.TryParse(plusSize.ToString(), out width);
                            try
                            {
                                size = format.__ne7f6c011776e8db7cd330b54().Count <= i
                                    ? 0d
                                    : Convert.ToDouble(format.__ne7f6c011776e8db7cd330b54()[i]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.aepy(ex);
                            }
                            double minusSize = tickInterval * (size / valueAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(minusSize.ToString(), out height);
                            break;
                        }
                    // One format value sets both dimensions, scaled like the custom sizes, so the
                    // bar is symmetric.
                    case TabStop.Fixed:
                        {
                            double size = tickInterval * (format.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(size.ToString(), out width);
                            height = width;
                            break;
                        }
                    // The bar scales with the point's own value, e.g. tickInterval 40, value 50,
                    // divisor 10 and 10 percent give 40*(5*0.1) = 20.
                    case TabStop.Percentage:
                        {
                            double size = tickInterval * (point.__n3fdba35f04dc8c462986c992() / valueAxis.__n8527a891e224136950ff32ca() * (format.__n4e07408562bedb8b60ce05c1() / 100d));
                            float.TryParse(size.ToString(), out width);
                            height = width;
                            break;
                        }
                    case TabStop.StandardDeviation:
                        {
                            double size = tickInterval * average * format.__n4e07408562bedb8b60ce05c1();
                            float.TryParse(size.ToString(), out width);
                            height = width;
                            double meanOffset = (average - minimum) / (maximum - lowest) * bounds.Height;
                            float top = (float)(valueAxis.__n2c624232cdd221771294dfbb() ? baseline + meanOffset : baseline - meanOffset);
                            PointF center = new PointF(location.X, top);
                            format.rcv(center, width, height);
                            break;
                        }
                    // The width is 1.2 ticks on wide or square plots and 0.8 ticks on tall ones.
                    // Height always equals width.
                    case TabStop.StandardError:
                        if (bounds.Height <= bounds.Width)
                        {
                            width = (float)(tickInterval * 1.2);
                        }
                        else
                        {
                            width = (float)(tickInterval * 0.8);
                        }
                        height = width;
                        break;
                }
                // Every other case, including formats with an unlisted kind (both sizes 0),
                // reports the bar at the point's own location.
                if (format.__n7902699be42c8a8e46fbbb45() != TabStop.StandardDeviation)
                {
                    format.rcv(location, width, height);
                }
            }
        }
        seriesList.Add(points);
        DrawSeries(context, series, seriesList, baseline, flag, owner, result, categoryAxis, bounds);
        return result;
    }

    /// <summary>
    /// Places each point by its category value rather than its index. It is reached only from
    /// BuildPoints for date category axes and shares its size and draw logic.
    /// </summary>
    private static ArrayList BuildGroupPoints(RenderContext3 context, ChartModel model, ChartSeries2 series, Rectangle bounds, float baseline, float minimum)
    {
        ArrayList result = new ArrayList();
        AxisGroup group = series.avkr();
        ChartBuilder builder = model.aggy();
        _ = builder.Count;
        AxisScale2 categoryAxis;
        AxisScale2 valueAxis;
        ArrayList categories;
        if (group != AxisGroup.Secondary)
        {
            categoryAxis = model.aggt();
            valueAxis = model.aghb();
            // The category values come from the builder list that matches the axis group, expanded
            // through CollectDescendants; their count drives both loops below.
            categories = AxisLabelLayout.CollectDescendants(model.aggy().avls(), model.__n9f14025af0065b30e47e23eb());
        }
        else
        {
            categoryAxis = model.__n6b51d431df5d7f141cbececc();
            valueAxis = model.agha();
            categories = AxisLabelLayout.CollectDescendants(model.aggy().avlq(), model.__n9f14025af0065b30e47e23eb());
        }
        double lowest = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        double maximum = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        bool flag = series.__n9400f1b21cb527d7fa3d3eab();
        AxisOwner owner = series.avkm();
        int categoryCount = categories.Count;
        PairedIndex baseDate = categoryAxis.__n4523540f1504cd17100c4835();
        // The axis bounds are truncated to int before ChartLabelLayout measures the span between
        // them in slots.
        int axisMinimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int axisMaximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int slots;
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
        {
            // The slot count is the span reported by pac, plus one in the centered case so every
            // category gets a full slot.
            slots = ChartLabelLayout.pac(baseDate, axisMaximum, axisMinimum, model.__n9f14025af0065b30e47e23eb()) + 1;
        }
        else
        {
            slots = ChartLabelLayout.pac(baseDate, axisMaximum, axisMinimum, model.__n9f14025af0065b30e47e23eb());
            if (slots == 0)
            {
                slots = 1;
            }
        }
        double slotWidth = (double)bounds.Width / (double)slots;
        ArrayList seriesList = new ArrayList();
        series.avkt();
        ArrayList points = new ArrayList();
        double average = 0d;
        int averagedCount = 0;
        for (int i = 0; i < categoryCount; i++)
        {
            DataPoint point = series.avkj().aeoa(i);
            if (point != null && !point.__n5feceb66ffc86f38d952786c())
            {
                average += point.__n3fdba35f04dc8c462986c992();
                averagedCount++;
            }
        }
        if (averagedCount > 0)
        {
            average /= averagedCount;
        }
        for (int i = 0; i < categoryCount; i++)
        {
            DataPoint point = series.avkj().aeoa(i);
            // Each category label is parsed as an integer; int.Parse throws on text that is not an
            // integer, and nothing here catches it.
            int category = int.Parse(categories[i].ToString());
            category = ChartLabelLayout.pad(baseDate, category, model.__n9f14025af0065b30e47e23eb());
            // The slot index is measured from the axis minimum, so categories before it give
            // positions pac computes relative to that start.
            int position = ChartLabelLayout.pac(baseDate, category, axisMinimum, model.__n9f14025af0065b30e47e23eb());
            float offsetX = (float)(slotWidth * position);
            ChartLabelLayout.pac(baseDate, ChartLabelLayout.pad(categoryAxis.__n4523540f1504cd17100c4835(), categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), category, model.__n9f14025af0065b30e47e23eb()), category, model.__n9f14025af0065b30e47e23eb());
            if (categoryAxis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
            {
                offsetX += (float)(slotWidth / 2d);
            }
            float x;
            if (!categoryAxis.__n2c624232cdd221771294dfbb())
            {
                x = bounds.X + offsetX;
            }
            else
            {
                x = bounds.X + bounds.Width - offsetX;
            }
            if (point == null)
            {
                points.Add(new PointF(x, baseline));
                continue;
            }
            float y = baseline;
            float value = (float)point.__n3fdba35f04dc8c462986c992();
            // Unlike BuildPoints, no ahxp conversion is applied here, and the offset is computed
            // in float with the raw axis range.
            float offset = (value - minimum) / (float)(maximum - lowest) * bounds.Height;
            if (valueAxis.__n2c624232cdd221771294dfbb())
            {
                y += offset;
            }
            else
            {
                y -= offset;
            }
            PointF location = new PointF(x, y);
            // Points are inserted in ascending x order, so dates that arrive out of order still
            // give a left-to-right path. A point with an x equal to an existing one goes after it.
            if (points.Count == 0)
            {
                points.Add(location);
            }
            else
            {
                int index;
                for (index = 0; index < points.Count; index++)
                {
                    if (points[index] != null && location.X < ((PointF)points[index]).X)
                    {
                        points.Insert(index, location);
                        break;
                    }
                }
                // Reaching the end without an insert means this x is the largest so far, so it is
                // appended.
                if (index == points.Count)
                {
                    points.Add(location);
                }
            }
            SeriesFormat format = series.avkd();
            float width = 0f;
            float height = 0f;
            // Bar sizing matches BuildPoints case for case, with i indexing both the categories
            // and the per-index size lists.
            if (format != null)
            {
                double tickInterval = valueAxis.ahxb.Count > 1 ? (double)bounds.Height / (valueAxis.ahxb.Count - 1) : 0d;
                switch (format.__n7902699be42c8a8e46fbbb45())
                {
                    case TabStop.Custom:
                        {
                            double size = 0d;
                            try
                            {
                                size = format.__nef2d127de37b942baad06145().Count <= i
                                    ? 0d
                                    : Convert.ToDouble(format.__nef2d127de37b942baad06145()[i]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.aepy(ex);
                            }
                            double plusSize = tickInterval * (size / valueAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(plusSize.ToString(), out width);
                            try
                            {
                                size = format.__ne7f6c011776e8db7cd330b54().Count <= i
                                    ? 0d
                                    : Convert.ToDouble(format.__ne7f6c011776e8db7cd330b54()[i]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.aepy(ex);
                            }
                            double minusSize = tickInterval * (size / valueAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(minusSize.ToString(), out height);
                            break;
                        }
                    case TabStop.Fixed:
                        {
                            double size = tickInterval * (format.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(size.ToString(), out width);
                            height = width;
                            break;
                        }
                    case TabStop.Percentage:
                        {
                            double size = tickInterval * (point.__n3fdba35f04dc8c462986c992() / valueAxis.__n8527a891e224136950ff32ca() * (format.__n4e07408562bedb8b60ce05c1() / 100d));
                            float.TryParse(size.ToString(), out width);
                            height = width;
                            break;
                        }
                    case TabStop.StandardDeviation:
                        {
                            double size = tickInterval * average * format.__n4e07408562bedb8b60ce05c1();
                            float.TryParse(size.ToString(), out width);
                            height = width;
                            double meanOffset = (average - minimum) / (maximum - lowest) * bounds.Height;
                            float top = (float)(valueAxis.__n2c624232cdd221771294dfbb() ? baseline + meanOffset : baseline - meanOffset);
                            PointF center = new PointF(location.X, top);
                            format.rcv(center, width, height);
                            break;
                        }
                    case TabStop.StandardError:
                        if (bounds.Height <= bounds.Width)
                        {
                            width = (float)(tickInterval * 1.2);
                        }
                        else
                        {
                            width = (float)(tickInterval * 0.8);
                        }
                        height = width;
                        break;
                }
                if (format.__n7902699be42c8a8e46fbbb45() != TabStop.StandardDeviation)
                {
                    format.rcv(location, width, height);
                }
            }
        }
        // The single sorted point list is wrapped in an outer list before drawing, as BuildPoints
        // also does.
        seriesList.Add(points);
        DrawSeries(context, series, seriesList, baseline, flag, owner, result, categoryAxis, bounds);
        return result;
    }
}
