/*
 * Lays out radial bars for a chart. It sizes each category slot from the category axis span, then
 * walks the series and their categories, turning each point's value into a pair of arc outlines
 * and, where wanted, a label anchor. The rotation picks one of two loops that differ only in the
 * order the series are visited, and both loops can also reverse the category order. After each
 * series, the collected outlines go to SubdivideCurve with the last drawn point and the labels go
 * to ChartLayout.PlaceItems. Both lists are then cleared, so every series starts empty.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BezierPatchRenderer
{
    /// <summary>
    /// The radius and baseline are passed to every arc and length computation. The baseline is the
    /// value at which a bar has zero length.
    /// </summary>
    private static void LayoutRadialBars(RenderContext2 context, ChartModel chart, float radius, double baseline)
    {
        SeriesCollection2 seriesCollection = chart.alfb();
        AxisScale valueAxis = chart.alfd();
        AxisScale categoryAxis = chart.__n3fdba35f04dc8c462986c992();
        float widthRatio = chart.__nb7a56873cd771f2c446d369b() / 100f;
        float gapRatio = chart.__n5f9c4ab08cac7457e9111a30() / 100f;
        ArrayList labels = new ArrayList();
        AxisScale2 dateScale = categoryAxis.__nd4735e3a265e16eee03f5971();
        int minCategory = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int maxCategory = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        // When this flag is set, bars sit in the middle of a category slot instead of on its
        // boundary, so the axis needs one extra slot.
        bool betweenCategories = categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a();
        int categoryCount;
        if (betweenCategories)
        {
            // For example, a date difference of 4 between the axis ends gives 5 slots here but 4
            // in the else branch.
            categoryCount = LabelLayout2.DateDifference(dateScale, maxCategory, minCategory, chart.__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            categoryCount = LabelLayout2.DateDifference(dateScale, maxCategory, minCategory, chart.__n7a61b53701befdae0eeeffae());
            // A single-category axis would give 0 slots and a division by zero below, so it is
            // raised to 1.
            if (categoryCount == 0)
                categoryCount = 1;
        }
        float categoryWidth = chart.alfh().aguy() / categoryCount;
        // The gap ratio shares the slot with the bar. For example, a slot of 50 with width 80 and
        // gap 25 gives 50 * 0.8 / 1.25 = 32.
        float barWidth = categoryWidth * widthRatio / (1f + gapRatio);
        ArrayList outlines = new ArrayList();
        IList seriesList = seriesCollection.owv();
        // Entries are read back through int.Parse below, so each one must print as an integer or a
        // FormatException is thrown.
        ArrayList categories = AxisLabelLayout.CollectDescendants(chart.alfb().owm(), chart.__n7a61b53701befdae0eeeffae());
        int pointCount = categories.Count;
        double rotation = chart.__nc2356069e9d1e79ca9243781();
        // Picks index 0 or 1 of each arc point array as the edge used for label anchors: 0 for
        // rotations below 90 or from 270 on, 1 otherwise.
        int side = rotation < 90 || rotation >= 270 ? 0 : 1;

        // A rotation outside 0 to 360 matches neither branch, so nothing is laid out or labelled.
        if ((rotation >= 0 && rotation < 90) || (rotation >= 180 && rotation < 270))
        {
            bool reversed = rotation >= 180 && rotation < 270;
            for (int seriesStep = 0; seriesStep < seriesList.Count; seriesStep++)
            {
                // This loop starts from the last series. For example, with 3 series step 0 gives
                // position 2. Between 180 and 270 this is flipped back to step order, and the flag
                // on alff() flips it once more.
                int seriesPosition = seriesList.Count - 1 - seriesStep;
                if (reversed)
                    seriesPosition = seriesList.Count - 1 - seriesPosition;
                if (chart.alff().__n73475cb40a568e8da8a045ce())
                    seriesPosition = seriesList.Count - 1 - seriesPosition;
                DataSeries series = (DataSeries)seriesList[seriesPosition];
                int seriesIndex = series.agxx();
                DataPointCollection points = series.agxm();
                DataPoint2 lastPoint = null;
                for (int step = 0; step < pointCount; step++)
                {
                    int categoryPosition = step;
                    if (reversed)
                        categoryPosition = pointCount - 1 - categoryPosition;
                    // The category is snapped to the start of its date period. Its offset from the
                    // axis minimum then gives the slot, so the position follows the category's
                    // value and not its place in the list.
                    int category = int.Parse(categories[categoryPosition].ToString());
                    category = LabelLayout2.ResolveDatePeriodStart(dateScale, category, chart.__n7a61b53701befdae0eeeffae());
                    int offset = LabelLayout2.DateDifference(dateScale, category, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), chart.__n7a61b53701befdae0eeeffae());
                    float position = chart.alfh().aguw() + categoryWidth * offset;
                    if (betweenCategories)
                        position += categoryWidth / 2f;
                    int pointIndex = categoryPosition;
                    // When the category axis flag is set, the data is read from the opposite end.
                    // The bar position above is left unchanged.
                    if (categoryAxis.__n73475cb40a568e8da8a045ce())
                        pointIndex = pointCount - 1 - categoryPosition;
                    DataPoint2 point = points.GetPoint(pointIndex);
                    double baseValue = 0d;
                    // Null or flagged points keep a value of 0 and do not update lastPoint.
                    // lastPoint therefore ends as the final usable point in this loop's visiting
                    // order.
                    if (point != null && !point.__n5feceb66ffc86f38d952786c())
                    {
                        baseValue = point.__n8527a891e224136950ff32ca();
                        lastPoint = point;
                    }
                    // The length scales the value's distance from the baseline to the axis range.
                    // For example, baseline 0, value 25, range 0 to 100 and agva() 200 give (0 -
                    // 25) / 100 * 200 = -50.
                    float length = (float)(baseline - baseValue) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.alfh().agva();
                    if (valueAxis.__n73475cb40a568e8da8a045ce())
                        length = -length;
                    // For each category the outline list gets a start arc (length 0) followed by
                    // an end arc. The curve code reads the list in this grouping, so the order of
                    // the adds must stay the same.
                    PointF[] start = ChartLayout.GetArcPoints(context, chart, radius, 0f, position, barWidth, seriesIndex + 1, seriesList.Count);
                    outlines.Add(start);
                    PointF[] end = ChartLayout.GetArcPoints(context, chart, radius, length, position, barWidth, seriesIndex + 1, seriesList.Count);
                    outlines.Add(end);
                    // A missing point still adds its zero-value arcs so the grouping stays intact,
                    // and gets no label.
                    if (point == null || point.__n5feceb66ffc86f38d952786c())
                    {
                    }
                    else if (!series.agyk())
                    {
                        // The label anchor is the midpoint of the start and end arcs on the chosen
                        // side.
                        PointF anchor = new PointF((start[side].X + end[side].X) / 2f, (start[side].Y + end[side].Y) / 2f);
                        labels.Add(new object[] { seriesIndex, pointIndex, anchor });
                    }
                    else if (pointIndex == 0)
                    {
                        // For series where agyk() is true, only the point at index 0 adds a label.
                        // That label is placed at the centre of the category span rather than at
                        // the point's own bar.
                        float middle = chart.alfh().aguy() / 2f;
                        middle = chart.alfh().aguw() + middle;
                        double middleValue;
                        // The middle value is a median by position. With 5 points it is point 2.
                        // With 4 points it is the mean of points 2 and 1, and a missing point
                        // counts as 0.
                        if (pointCount % 2 != 0)
                        {
                            DataPoint2 middlePoint = points.GetPoint(pointCount / 2);
                            middleValue = middlePoint != null ? middlePoint.__n8527a891e224136950ff32ca() : 0d;
                        }
                        else
                        {
                            DataPoint2 upper = points.GetPoint(pointCount / 2);
                            DataPoint2 lower = points.GetPoint(pointCount / 2 - 1);
                            middleValue = ((upper != null ? upper.__n8527a891e224136950ff32ca() : 0d) + (lower != null ? lower.__n8527a891e224136950ff32ca() : 0d)) / 2d;
                        }
                        // This uses the same scaling as the bar length, so the anchor lies halfway
                        // along a bar of the middle value.
                        float middleLength = (float)(baseline - middleValue) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.alfh().agva();
                        if (valueAxis.__n73475cb40a568e8da8a045ce())
                            middleLength = -middleLength;
                        PointF[] middleStart = ChartLayout.GetArcPoints(context, chart, radius, 0f, middle, barWidth, seriesIndex + 1, seriesList.Count);
                        PointF[] middleEnd = ChartLayout.GetArcPoints(context, chart, radius, middleLength, middle, barWidth, seriesIndex + 1, seriesList.Count);
                        PointF anchor = new PointF((middleStart[side].X + middleEnd[side].X) / 2f, (middleStart[side].Y + middleEnd[side].Y) / 2f);
                        labels.Add(new object[] { seriesIndex, pointIndex, anchor });
                    }
                }
                // This runs once per series, after all its categories, so the outline list holds
                // exactly that series' start and end pairs in category order.
                SubdivideCurve(context, chart, lastPoint, outlines);
                outlines.Clear();
                // Labels are placed per series, before the next series' arcs are built.
                ChartLayout.PlaceItems(context, chart, labels);
                labels.Clear();
            }
        }
        else if ((rotation >= 90 && rotation < 180) || (rotation >= 270 && rotation < 360))
        {
            // In this branch the series loop begins in step order. Rotations from 270 reverse both
            // the series and the categories.
            bool reversed = rotation >= 270 && rotation < 360;
            for (int seriesStep = 0; seriesStep < seriesList.Count; seriesStep++)
            {
                // For example, with 3 series step 0 gives position 0. Reversing gives 2, and the
                // flag on alff() can flip it back.
                int seriesPosition = seriesStep;
                if (reversed)
                    seriesPosition = seriesList.Count - 1 - seriesPosition;
                if (chart.alff().__n73475cb40a568e8da8a045ce())
                    seriesPosition = seriesList.Count - 1 - seriesPosition;
                DataSeries series = (DataSeries)seriesList[seriesPosition];
                int seriesIndex = series.agxx();
                DataPointCollection points = series.agxm();
                DataPoint2 lastPoint = null;
                for (int step = 0; step < pointCount; step++)
                {
                    int categoryPosition = step;
                    if (reversed)
                        categoryPosition = pointCount - 1 - categoryPosition;
                    int category = int.Parse(categories[categoryPosition].ToString());
                    category = LabelLayout2.ResolveDatePeriodStart(dateScale, category, chart.__n7a61b53701befdae0eeeffae());
                    int offset = LabelLayout2.DateDifference(dateScale, category, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), chart.__n7a61b53701befdae0eeeffae());
                    float position = chart.alfh().aguw() + categoryWidth * offset;
                    if (betweenCategories)
                        position += categoryWidth / 2f;
                    int pointIndex = categoryPosition;
                    if (categoryAxis.__n73475cb40a568e8da8a045ce())
                        pointIndex = pointCount - 1 - categoryPosition;
                    DataPoint2 point = points.GetPoint(pointIndex);
                    double baseValue = 0d;
                    if (point != null && !point.__n5feceb66ffc86f38d952786c())
                    {
                        baseValue = point.__n8527a891e224136950ff32ca();
                        lastPoint = point;
                    }
                    float length = (float)(baseline - baseValue) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.alfh().agva();
                    if (valueAxis.__n73475cb40a568e8da8a045ce())
                        length = -length;
                    // The outline list keeps the same start and end pairing as in the first
                    // branch.
                    PointF[] start = ChartLayout.GetArcPoints(context, chart, radius, 0f, position, barWidth, seriesIndex + 1, seriesList.Count);
                    outlines.Add(start);
                    PointF[] end = ChartLayout.GetArcPoints(context, chart, radius, length, position, barWidth, seriesIndex + 1, seriesList.Count);
                    outlines.Add(end);
                    // As above, a null or flagged point adds zero-value arcs but no label.
                    if (point == null || point.__n5feceb66ffc86f38d952786c())
                    {
                    }
                    else if (!series.agyk())
                    {
                        PointF anchor = new PointF((start[side].X + end[side].X) / 2f, (start[side].Y + end[side].Y) / 2f);
                        labels.Add(new object[] { seriesIndex, pointIndex, anchor });
                    }
                    else if (pointIndex == 0)
                    {
                        float middle = chart.alfh().aguy() / 2f;
                        middle = chart.alfh().aguw() + middle;
                        double middleValue;
                        if (pointCount % 2 != 0)
                        {
                            DataPoint2 middlePoint = points.GetPoint(pointCount / 2);
                            middleValue = middlePoint != null ? middlePoint.__n8527a891e224136950ff32ca() : 0d;
                        }
                        else
                        {
                            DataPoint2 upper = points.GetPoint(pointCount / 2);
                            DataPoint2 lower = points.GetPoint(pointCount / 2 - 1);
                            middleValue = ((upper != null ? upper.__n8527a891e224136950ff32ca() : 0d) + (lower != null ? lower.__n8527a891e224136950ff32ca() : 0d)) / 2d;
                        }
                        float middleLength = (float)(baseline - middleValue) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.alfh().agva();
                        if (valueAxis.__n73475cb40a568e8da8a045ce())
                            middleLength = -middleLength;
                        PointF[] middleStart = ChartLayout.GetArcPoints(context, chart, radius, 0f, middle, barWidth, seriesIndex + 1, seriesList.Count);
                        PointF[] middleEnd = ChartLayout.GetArcPoints(context, chart, radius, middleLength, middle, barWidth, seriesIndex + 1, seriesList.Count);
                        PointF anchor = new PointF((middleStart[side].X + middleEnd[side].X) / 2f, (middleStart[side].Y + middleEnd[side].Y) / 2f);
                        labels.Add(new object[] { seriesIndex, pointIndex, anchor });
                    }
                }
                // The outlines and labels are flushed and cleared per series here as well, so
                // nothing carries over between series or into a later call.
                SubdivideCurve(context, chart, lastPoint, outlines);
                outlines.Clear();
                ChartLayout.PlaceItems(context, chart, labels);
                labels.Clear();
            }
        }
    }
}
