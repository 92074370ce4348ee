/*
 * Lays out a stacked area chart as rows of outline points plus label anchors, then passes both on
 * for drawing. LayoutTree spaces the points evenly across the plot width. LayoutTreeNodes, chosen
 * when the category axis reports AxisPosition.Right, places each category by a slot computed from
 * its parsed value. Both build a baseline row at baseLevel, then one row per series of the sorted
 * copy, each point raised by the summed absolute values of that series and all series before it.
 * The rows and the last shown point of each series go to SubdivideSegments, then the label list
 * goes to Painter.pam.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AreaChartLayout
{
    /// <summary>
    /// Builds evenly spaced outline rows for pointCount categories; it hands off to LayoutTreeNodes
    /// for the Right position case, and value is passed along but not read here.
    /// </summary>
    internal static void LayoutTree(RenderContext2 context, ChartModel2 source, float baseLevel, double value, int pointCount, bool percentStacked)
    {
        // With fewer than two points nothing is laid out, so neither SubdivideSegments nor
        // Painter.pam is called.
        if (pointCount < 2)
            return;
        ChartSeriesCollection seriesCollection = source.cxp();
        ValueAxis valueAxis = source.cxr();
        ValueAxis categoryAxis = source.cxj();
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == AxisPosition.Right)
        {
            LayoutTreeNodes(context, source, baseLevel, value, percentStacked);
            return;
        }
        // Both settings are percentages turned into fractions, e.g. 150 and 50 give 1.5 and 0.5.
        float widthRatio = source.__n535fa30d7e25dd8a49f15367() / 100f;
        float spacingRatio = source.__nc2356069e9d1e79ca9243781() / 100f;
        float zeroLevel = 0f;
        // zeroLevel is the pixel row of value zero: with axst 500, axsx 300 and axis values 100
        // and -50 (span 150), the flagged branch gives 500 - 100/150*300 = 300, the other gives
        // 200 + 200 = 400.
        if (valueAxis.__n2c624232cdd221771294dfbb())
            zeroLevel = (float)source.cxv().axst() - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * source.cxv().axsx();
        else
            zeroLevel = (float)(source.cxv().axst() - source.cxv().axsx()) + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * source.cxv().axsx();

        ArrayList labels = new ArrayList();
        // When either flag is set, points sit in the middle of their divisions, so there is one
        // division per point; otherwise points sit on the division edges, e.g. 5 points give 4
        // divisions.
        bool betweenCategories = categoryAxis.__n5feceb66ffc86f38d952786c() || source.__n624b60c58c9d8bfb6ff1886c();
        int divisions;
        if (betweenCategories)
        {
            divisions = pointCount;
        }
        else
        {
            divisions = pointCount - 1;
            if (divisions == 0)
                divisions = 1;
        }
        // Example: axsv 400 over 4 divisions gives step 100, and with ratios 1.5 and 0.5 the
        // bandWidth is 100 * 1.5 / 1.5 = 100.
        float step = source.cxv().axsv() / divisions;
        float bandWidth = step * widthRatio / (1f + spacingRatio);

        // Row 0 of outlines is the baseline and row n is series n-1, so each row can find the row
        // beneath it at the previous index.
        ArrayList outlines = new ArrayList();
        ArrayList baseline = new ArrayList();
        for (int index = 0; index < pointCount; index++)
        {
            // Each x position is axsr plus whole steps, shifted by half a step when points are
            // centred, e.g. 100 + 100*2 + 50 = 350.
            float position = source.cxv().axsr() + step * index;
            if (betweenCategories)
                position += step / 2f;
            PointF[] points = CalculateTangentPoints(source, position, bandWidth, baseLevel, context);
            baseline.Add(points);
        }
        outlines.Add(baseline);

        IList sortedSeries = seriesCollection.GetSortedCopy();
        // Holds the last non-hidden point seen for each series; a series without one leaves a null
        // entry.
        DataPoint2[] lastPoints = new DataPoint2[sortedSeries.Count];
        ArrayList previous = null;
        for (int seriesIndex = 0; seriesIndex < sortedSeries.Count; seriesIndex++)
        {
            ChartSeries2 series = (ChartSeries2)sortedSeries[seriesIndex];
            int seriesId = series.axvk();
            DataPointList dataPoints = series.axva();
            ArrayList current = new ArrayList();
            // The first series stacks on the baseline row, so its labels are centred between it
            // and baseLevel.
            if (seriesIndex == 0)
                previous = baseline;

            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                float position = source.cxv().axsr() + step * pointIndex;
                if (betweenCategories)
                    position += step / 2f;
                // When the category axis flag is set the data is read backwards: with 5 points,
                // position 0 shows data index 4.
                int dataIndex = pointIndex;
                if (categoryAxis.__n2c624232cdd221771294dfbb())
                    dataIndex = pointCount - 1 - pointIndex;

                DataPoint2 point = dataPoints.ahyq(dataIndex);
                double stacked = 0d;
                double total = 0d;
                // The running height is the absolute value of this point plus the values of all
                // series before it at the same index, so negative values stack upward too.
                if (point != null && !point.__n5feceb66ffc86f38d952786c())
                {
                    lastPoints[seriesIndex] = point;
                    stacked = Math.Abs(point.__n3fdba35f04dc8c462986c992());
                    for (int belowIndex = 0; belowIndex < seriesIndex; belowIndex++)
                    {
                        DataPoint2 lower = ((ChartSeries2)sortedSeries[belowIndex]).axva().ahyq(dataIndex);
                        if (lower != null)
                            stacked += Math.Abs(lower.__n3fdba35f04dc8c462986c992());
                    }
                }
                // The total for percent stacking sums every series at this index, including points
                // skipped for the label and stack above.
                for (int otherIndex = 0; otherIndex < sortedSeries.Count; otherIndex++)
                {
                    DataPoint2 other = ((ChartSeries2)sortedSeries[otherIndex]).axva().ahyq(dataIndex);
                    if (other != null)
                        total += Math.Abs(other.__n3fdba35f04dc8c462986c992());
                }

                float height;
                if (percentStacked)
                {
                    // A zero total gives zero height instead of a division by zero.
                    if (total == 0d)
                        height = 0f;
                    else
                        height = (float)stacked * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * source.cxv().axsx();
                }
                else
                {
                    // Example: stacked 30 over span 150 with axsx 300 gives 60 pixels; in percent
                    // mode 30 of total 60 is 50, giving 100 pixels.
                    height = (float)stacked / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * source.cxv().axsx();
                }
                // When the value axis flag is set the height is negated, matching the flipped
                // zeroLevel formula above.
                if (valueAxis.__n2c624232cdd221771294dfbb())
                    height = -height;

                // Every index gets a point even when its data is missing, so all rows keep the
                // same length as the baseline.
                PointF[] points = CalculateTangentPoints(source, position, bandWidth, zeroLevel - height, context);
                current.Add(points);

                // The skip comes after the point is stored so that previous[pointIndex] in the
                // next series still lines up by index.
                if (point == null || point.__n5feceb66ffc86f38d952786c())
                    continue;

                // The label anchor sits halfway between this row and the row beneath it, on the
                // chosen side of the tangent points.
                PointF anchor = new PointF(0f, 0f);
                PointF[] lowerOutline = (PointF[])previous[pointIndex];
                // Values below 90 or from 270 upward use the first tangent point; 90 up to 270 use
                // the second.
                if (source.__n785f3ec7eb32f30b90cd0fcf() < 90 || source.__n785f3ec7eb32f30b90cd0fcf() >= 270)
                {
                    anchor.X = points[0].X;
                    anchor.Y = (lowerOutline[0].Y + points[0].Y) / 2f;
                }
                else
                {
                    anchor.X = points[1].X;
                    anchor.Y = (lowerOutline[1].Y + points[1].Y) / 2f;
                }
                // Each label entry holds the series id, the data index actually read, and the
                // anchor.
                labels.Add(new object[] { seriesId, dataIndex, anchor });
            }
            outlines.Add(current);
            previous = current;
        }

        // Outlines are drawn before labels so the labels sit on top of the areas.
        SubdivideSegments(context, source, lastPoints, outlines);
        Painter.pam(context, source, labels);
    }

    /// <summary>
    /// Same stacking as LayoutTree, but x positions come from category values mapped through
    /// LabelLayout3 slots, with one point per item returned by ListHelper.vdo.
    /// </summary>
    private static void LayoutTreeNodes(RenderContext2 context, ChartModel2 source, float baseLevel, double value, bool percentStacked)
    {
        ChartSeriesCollection seriesCollection = source.cxp();
        ValueAxis valueAxis = source.cxr();
        ValueAxis categoryAxis = source.cxj();
        float widthRatio = source.__n535fa30d7e25dd8a49f15367() / 100f;
        float spacingRatio = source.__nc2356069e9d1e79ca9243781() / 100f;
        float zeroLevel = 0f;
        if (valueAxis.__n2c624232cdd221771294dfbb())
            zeroLevel = (float)source.cxv().axst() - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * source.cxv().axsx();
        else
            zeroLevel = (float)(source.cxv().axst() - source.cxv().axsx()) + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * source.cxv().axsx();

        ArrayList labels = new ArrayList();
        SeriesRange range = categoryAxis.__n4523540f1504cd17100c4835();
        // The category axis values are truncated to int before being used as slot bounds.
        int minimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int maximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        bool betweenCategories = categoryAxis.__n5feceb66ffc86f38d952786c() || source.__n624b60c58c9d8bfb6ff1886c();
        int divisions;
        // The division count comes from the slot count between maximum and minimum, plus one when
        // points are centred in their divisions.
        if (betweenCategories)
        {
            divisions = LabelLayout3.ffw(range, maximum, minimum, source.__n9f14025af0065b30e47e23eb()) + 1;
        }
        else
        {
            divisions = LabelLayout3.ffw(range, maximum, minimum, source.__n9f14025af0065b30e47e23eb());
            if (divisions == 0)
                divisions = 1;
        }
        float step = source.cxv().axsv() / divisions;
        float bandWidth = step * widthRatio / (1f + spacingRatio);
        // The point count here is the length of this category list, not a passed-in count.
        ArrayList categories = ListHelper.vdo((IList)source.cxp().Categories(), source.__n9f14025af0065b30e47e23eb());
        int categoryCount = categories.Count;

        ArrayList outlines = new ArrayList();
        ArrayList baseline = new ArrayList();
        for (int index = 0; index < categoryCount; index++)
        {
            // Each category must print as an integer; int.Parse throws a FormatException
            // otherwise.
            int category = int.Parse(categories[index].ToString());
            category = LabelLayout3.ffx(range, category, source.__n9f14025af0065b30e47e23eb());
            // The category is first adjusted by ffx, then ffw turns it into a slot counted from
            // minimum, which sets its x position.
            int slot = LabelLayout3.ffw(range, category, minimum, source.__n9f14025af0065b30e47e23eb());
            float position = source.cxv().axsr() + (float)(step * slot);
            if (betweenCategories)
                position += step / 2f;
            PointF[] points = CalculateTangentPoints(source, position, bandWidth, baseLevel, context);
            baseline.Add(points);
        }
        outlines.Add(baseline);

        IList sortedSeries = seriesCollection.GetSortedCopy();
        DataPoint2[] lastPoints = new DataPoint2[sortedSeries.Count];
        ArrayList previous = null;
        for (int seriesIndex = 0; seriesIndex < sortedSeries.Count; seriesIndex++)
        {
            ChartSeries2 series = (ChartSeries2)sortedSeries[seriesIndex];
            int seriesId = series.axvk();
            DataPointList dataPoints = series.axva();
            ArrayList current = new ArrayList();
            if (seriesIndex == 0)
                previous = baseline;

            for (int index = 0; index < categoryCount; index++)
            {
                int category = int.Parse(categories[index].ToString());
                category = LabelLayout3.ffx(range, category, source.__n9f14025af0065b30e47e23eb());
                int slot = LabelLayout3.ffw(range, category, minimum, source.__n9f14025af0065b30e47e23eb());
                float position = source.cxv().axsr() + (float)(step * slot);
                if (betweenCategories)
                    position += step / 2f;
                int dataIndex = index;
                // Reversal counts from the end of the category list, e.g. 4 categories map index 0
                // to data index 3.
                if (categoryAxis.__n2c624232cdd221771294dfbb())
                    dataIndex = categoryCount - 1 - index;

                DataPoint2 point = dataPoints.ahyq(dataIndex);
                double stacked = 0d;
                double total = 0d;
                if (point != null && !point.__n5feceb66ffc86f38d952786c())
                {
                    lastPoints[seriesIndex] = point;
                    stacked = Math.Abs(point.__n3fdba35f04dc8c462986c992());
                    for (int belowIndex = 0; belowIndex < seriesIndex; belowIndex++)
                    {
                        DataPoint2 lower = ((ChartSeries2)sortedSeries[belowIndex]).axva().ahyq(dataIndex);
                        if (lower != null)
                            stacked += Math.Abs(lower.__n3fdba35f04dc8c462986c992());
                    }
                }
                for (int otherIndex = 0; otherIndex < sortedSeries.Count; otherIndex++)
                {
                    DataPoint2 other = ((ChartSeries2)sortedSeries[otherIndex]).axva().ahyq(dataIndex);
                    // Unlike LayoutTree, hidden points are left out of the percent total here.
                    if (other != null && !other.__n5feceb66ffc86f38d952786c())
                        total += Math.Abs(other.__n3fdba35f04dc8c462986c992());
                }

                float height;
                if (percentStacked)
                {
                    if (total == 0d)
                        height = 0f;
                    else
                        height = (float)stacked * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * source.cxv().axsx();
                }
                else
                {
                    height = (float)stacked / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * source.cxv().axsx();
                }
                if (valueAxis.__n2c624232cdd221771294dfbb())
                    height = -height;

                PointF[] points = CalculateTangentPoints(source, position, bandWidth, zeroLevel - height, context);
                current.Add(points);

                if (point == null || point.__n5feceb66ffc86f38d952786c())
                    continue;

                PointF anchor = new PointF(0f, 0f);
                // previous holds one entry per category, since every index adds a point before any
                // skip.
                PointF[] lowerOutline = (PointF[])previous[index];
                if (source.__n785f3ec7eb32f30b90cd0fcf() < 90 || source.__n785f3ec7eb32f30b90cd0fcf() >= 270)
                {
                    anchor.X = points[0].X;
                    anchor.Y = (lowerOutline[0].Y + points[0].Y) / 2f;
                }
                else
                {
                    anchor.X = points[1].X;
                    anchor.Y = (lowerOutline[1].Y + points[1].Y) / 2f;
                }
                labels.Add(new object[] { seriesId, dataIndex, anchor });
            }
            previous = current;
            outlines.Add(current);
        }

        SubdivideSegments(context, source, lastPoints, outlines);
        Painter.pam(context, source, labels);
    }
}
