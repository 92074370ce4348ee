/*
 * Builds stacked outline rows for a chart and draws them as layered patches. A base row of arc
 * point pairs is placed at each category, then one row per series whose height is the running sum
 * of that series and all earlier series at each category, scaled by the value-axis span and
 * optionally normalised to a percent of the category's absolute total. The rows go to
 * DrawLayeredPatches together with each series' last non-empty point, and the label positions
 * gathered along the way go to ChartLayout.PlaceItems after drawing. SubdivideCurve turns
 * consecutive upper/lower arc pairs into eight-corner quads, using IntersectLines to split a
 * segment in two where the upper and lower edges cross.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BezierPatchRenderer
{
    /// <summary>
    /// Every row holds one PointF[] per category, in the same order, so rows and labels can be
    /// matched by category index; baseY places only the base row, and percentStacked selects
    /// percent normalisation of the heights.
    /// </summary>
    internal static void BuildOutlinePoints(RenderContext2 context, ChartModel chart, float baseY, double offset, bool percentStacked)
    {
        SeriesCollection2 seriesCollection = chart.alfb();
        AxisScale valueAxis = chart.alfd();
        AxisScale categoryAxis = chart.__n3fdba35f04dc8c462986c992();
        float widthRatio = chart.__nb7a56873cd771f2c446d369b() / 100f;
        float spacingRatio = chart.__n5f9c4ab08cac7457e9111a30() / 100f;
        float baseline = 0f;
        // The baseline is the Y of value zero: with agux() = 300, agva() = 200 and axis bounds
        // giving 100 / (100 - (-100)) = 0.5, it is 300 - 0.5 * 200 = 200.
        if (valueAxis.__n73475cb40a568e8da8a045ce())
        {
            baseline = (float)chart.alfh().agux() - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.alfh().agva();
        }
        else
        {
            // This branch measures the same share from the other end of the span, so with bounds 0
            // and 100 (share 1) it gives 100 + 200 = 300 instead of 300 - 200 = 100.
            baseline = (float)(chart.alfh().agux() - chart.alfh().agva()) + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.alfh().agva();
        }

        ArrayList items = new ArrayList();
        AxisScale2 dateScale = categoryAxis.__nd4735e3a265e16eee03f5971();
        int minCategory = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int maxCategory = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        // When categories sit between ticks, both ends of the range take a slot, hence the extra
        // one in the count.
        bool betweenTicks = categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a();
        int categoryCount;
        if (betweenTicks)
        {
            categoryCount = LabelLayout2.DateDifference(dateScale, maxCategory, minCategory, chart.__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            categoryCount = LabelLayout2.DateDifference(dateScale, maxCategory, minCategory, chart.__n7a61b53701befdae0eeeffae());
            // A zero count is raised to one so the division for categoryWidth below cannot divide
            // by zero.
            if (categoryCount == 0)
            {
                categoryCount = 1;
            }
        }

        float categoryWidth = chart.alfh().aguy() / categoryCount;
        // Example: categoryWidth 60, width setting 50 (0.5) and spacing setting 20 (0.2) give 60 *
        // 0.5 / 1.2 = 25.
        float segmentWidth = categoryWidth * widthRatio / (1f + spacingRatio);
        ArrayList categories = AxisLabelLayout.CollectDescendants(chart.alfb().owm(), chart.__n7a61b53701befdae0eeeffae());
        int categoryTotal = categories.Count;
        ArrayList outlines = new ArrayList();
        ArrayList baseRow = new ArrayList();
        for (int index = 0; index < categoryTotal; index++)
        {
            int category = int.Parse(categories[index].ToString());
            // Each category's X is its period distance from the axis start times categoryWidth,
            // shifted half a slot when centred between ticks.
            category = LabelLayout2.ResolveDatePeriodStart(dateScale, category, chart.__n7a61b53701befdae0eeeffae());
            int offsetCount = LabelLayout2.DateDifference(dateScale, category, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), chart.__n7a61b53701befdae0eeeffae());
            float shift = (float)(categoryWidth * offsetCount);
            float positionX = chart.alfh().aguw() + shift;
            if (betweenTicks)
            {
                positionX += categoryWidth / 2f;
            }
            // The base row uses the same X positions as the series rows, so index k of every row
            // refers to the same category.
            PointF[] arc = ComputeArcPoints(chart, positionX, segmentWidth, baseY, context);
            baseRow.Add(arc);
        }

        // outlines[0] is the base row and outlines[k + 1] belongs to series k.
        outlines.Add(baseRow);
        IList seriesList = seriesCollection.owv();
        // Each slot is overwritten for every usable point, so it ends with the series' last
        // non-empty point in category order, or stays null if there is none.
        DataPoint2[] points = new DataPoint2[seriesList.Count];
        ArrayList previousRow = null;
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            DataSeries series = (DataSeries)seriesList[seriesIndex];
            int seriesKey = series.agxx();
            int currentIndex = seriesIndex;
            DataPointCollection dataPoints = series.agxm();
            ArrayList row = new ArrayList();
            if (seriesIndex == 0)
            {
                // The first series measures its label midpoints against the base row.
                previousRow = baseRow;
            }

            for (int categoryIndex = 0; categoryIndex < categoryTotal; categoryIndex++)
            {
                int category = int.Parse(categories[categoryIndex].ToString());
                category = LabelLayout2.ResolveDatePeriodStart(dateScale, category, chart.__n7a61b53701befdae0eeeffae());
                int offsetCount = LabelLayout2.DateDifference(dateScale, category, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), chart.__n7a61b53701befdae0eeeffae());
                float shift = (float)(categoryWidth * offsetCount);
                float positionX = chart.alfh().aguw() + shift;
                if (betweenTicks)
                {
                    positionX += categoryWidth / 2f;
                }

                int pointIndex = categoryIndex;
                if (categoryAxis.__n73475cb40a568e8da8a045ce())
                {
                    // On a reversed category axis points are read from the other end: with 5
                    // categories, categoryIndex 0 reads point 4.
                    pointIndex = categoryTotal - 1 - categoryIndex;
                }

                DataPoint2 point = dataPoints.GetPoint(pointIndex);
                // A missing or flagged point keeps sum at zero, so its row entry lies on the
                // baseline and the row stays aligned.
                double sum = 0d;
                double absTotal = 0d;
                if (point != null && !point.__n5feceb66ffc86f38d952786c())
                {
                    points[seriesIndex] = point;
                    sum = point.__n8527a891e224136950ff32ca();
                    // Earlier series are added with only a null check, so their points count here
                    // whatever __n5feceb66ffc86f38d952786c returns.
                    for (int previous = 0; previous < currentIndex; previous++)
                    {
                        DataPoint2 other = ((DataSeries)seriesList[previous]).agxm().GetPoint(pointIndex);
                        if (other != null)
                        {
                            sum += other.__n8527a891e224136950ff32ca();
                        }
                    }
                }

                // absTotal sums absolute values across all series: values 30, -10 and 60 give 100.
                for (int other = 0; other < seriesList.Count; other++)
                {
                    DataPoint2 otherPoint = ((DataSeries)seriesList[other]).agxm().GetPoint(pointIndex);
                    if (otherPoint != null && !otherPoint.__n5feceb66ffc86f38d952786c())
                    {
                        absTotal += Math.Abs(otherPoint.__n8527a891e224136950ff32ca());
                    }
                }

                float height;
                if (percentStacked)
                {
                    // A zero total means a zero stacked value; a unit divisor keeps the shape
                    // on the zero line and the row aligned by index.
                    if (absTotal == 0d)
                    {
                        absTotal = 1d;
                    }
                    // Example: sum 40 over absTotal 100 is 40 percent; with a value span of 100
                    // and agva() of 200 the height is 80.
                    height = (float)Math.Abs(sum) * 100f / (float)absTotal / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.alfh().agva();
                }
                else
                {
                    // Without percent stacking the height is the summed value's share of the axis
                    // span times agva(): 25 over a span of 100 with agva() 200 gives 50.
                    height = (float)Math.Abs(sum) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.alfh().agva();
                }

                float positionY;
                // The sign of the sum picks the side of the baseline and the value-axis flag flips
                // it; a zero sum has zero height, so both branches give the baseline.
                if (valueAxis.__n73475cb40a568e8da8a045ce())
                {
                    positionY = sum <= 0d ? baseline - height : baseline + height;
                }
                else
                {
                    positionY = sum <= 0d ? baseline + height : baseline - height;
                }

                PointF[] currentArc = ComputeArcPoints(chart, positionX, segmentWidth, positionY, context);
                row.Add(currentArc);
                // The arc is added before this skip, so empty categories still fill their row
                // slot.
                if (point == null || point.__n5feceb66ffc86f38d952786c())
                {
                    continue;
                }

                // Per-point labels sit halfway between this series' arc and the previous row's arc
                // at the same category.
                if (!series.agyk())
                {
                    PointF labelPoint = new PointF(0f, 0f);
                    PointF[] previousArc = (PointF[])previousRow[categoryIndex];
                    // An angle in [90, 270) takes arc end 1, any other angle takes arc end 0.
                    if (chart.__nc2356069e9d1e79ca9243781() < 90 || chart.__nc2356069e9d1e79ca9243781() >= 270)
                    {
                        labelPoint.X = currentArc[0].X;
                        labelPoint.Y = (previousArc[0].Y + currentArc[0].Y) / 2f;
                    }
                    else
                    {
                        labelPoint.X = currentArc[1].X;
                        labelPoint.Y = (previousArc[1].Y + currentArc[1].Y) / 2f;
                    }
                    object[] item = new object[3];
                    item[0] = seriesKey;
                    item[1] = pointIndex;
                    item[2] = labelPoint;
                    items.Add(item);
                }
                else if (categoryIndex == categoryTotal - 1)
                {
                    // The two middle categories are chosen symmetrically: 4 categories use indices
                    // 1 and 2, 5 use 1 and 3 after the adjustment below, and 1 uses 0 twice.
                    PointF[] firstArc = (PointF[])row[Math.Max(categoryTotal / 2 - 1, 0)];
                    PointF[] secondArc = (PointF[])row[categoryTotal / 2];
                    PointF[] firstPrevious = (PointF[])previousRow[Math.Max(categoryTotal / 2 - 1, 0)];
                    PointF[] secondPrevious = (PointF[])previousRow[categoryTotal / 2];
                    if (categoryTotal % 2 != 0 && categoryTotal > 1)
                    {
                        secondArc = (PointF[])row[categoryTotal / 2 + 1];
                        secondPrevious = (PointF[])previousRow[categoryTotal / 2 + 1];
                    }

                    PointF center = new PointF(0f, 0f);
                    if (chart.__nc2356069e9d1e79ca9243781() < 90 || chart.__nc2356069e9d1e79ca9243781() >= 270)
                    {
                        center.X = (firstArc[0].X + firstPrevious[0].X + secondArc[0].X + secondPrevious[0].X) / 4f;
                        center.Y = (firstArc[0].Y + firstPrevious[0].Y + secondArc[0].Y + secondPrevious[0].Y) / 4f;
                    }
                    else
                    {
                        center.X = (firstArc[1].X + firstPrevious[1].X + secondArc[1].X + secondPrevious[1].X) / 4f;
                        center.Y = (firstArc[1].Y + firstPrevious[1].Y + secondArc[1].Y + secondPrevious[1].Y) / 4f;
                    }
                    object[] item = new object[3];
                    item[0] = seriesKey;
                    // Series-level labels store point index 0.
                    item[1] = 0;
                    item[2] = center;
                    items.Add(item);
                }
            }

            // The next series measures its labels against this row even when all of this row's
            // points were empty.
            previousRow = row;
            outlines.Add(row);
        }

        // Patches are drawn before labels are placed, so labels end up over the shapes.
        DrawLayeredPatches(context, chart, points, outlines);
        ChartLayout.PlaceItems(context, chart, items);
    }

    /// <summary>
    /// outline alternates upper and lower arcs per column; fewer than two pairs leave nothing to
    /// connect, and a null point draws nothing.
    /// </summary>
    private static void SubdivideCurve(RenderContext2 context, ChartModel chart, DataPoint2 point, IList outline)
    {
        if (outline.Count < 4)
        {
            return;
        }
        if (point == null)
        {
            return;
        }

        int count = outline.Count / 2;
        PointF[] upperLeft = new PointF[count];
        PointF[] upperRight = new PointF[count];
        PointF[] lowerLeft = new PointF[count];
        PointF[] lowerRight = new PointF[count];
        // Each pair is split into four polylines: upper-left, upper-right, lower-left and
        // lower-right ends.
        for (int index = 0; index < outline.Count; index += 2)
        {
            PointF[] upper = (PointF[])outline[index];
            PointF[] lower = (PointF[])outline[index + 1];
            upperLeft[index / 2] = upper[0];
            upperRight[index / 2] = upper[1];
            lowerLeft[index / 2] = lower[0];
            lowerRight[index / 2] = lower[1];
        }

        // Each step joins column n - 1 to column n; the eight corners are the upper four then the
        // lower four.
        for (int n = 1; n < count; n++)
        {
            PointF[] quad = new PointF[8];
            PointF leftCross;
            PointF rightCross;
            bool leftCrosses = IntersectLines(upperLeft[n - 1], upperLeft[n], lowerLeft[n - 1], lowerLeft[n], out leftCross);
            if (!leftCrosses)
            {
                quad[0] = upperLeft[n - 1];
                quad[1] = upperLeft[n];
                quad[2] = upperRight[n];
                quad[3] = upperRight[n - 1];
                quad[4] = lowerLeft[n - 1];
                quad[5] = lowerLeft[n];
                quad[6] = lowerRight[n];
                quad[7] = lowerRight[n - 1];
                DrawPatchQuad(context, chart, point, quad);
                continue;
            }

            // If the left edges cross but the right edges do not, no quad is drawn for this
            // segment.
            bool rightCrosses = IntersectLines(upperRight[n - 1], upperRight[n], lowerRight[n - 1], lowerRight[n], out rightCross);
            if (!rightCrosses)
            {
                continue;
            }

            // Crossing edges split the segment into two quads that share the crossing points, so
            // each half is a non-twisted shape.
            quad[0] = upperLeft[n - 1];
            quad[1] = leftCross;
            quad[2] = rightCross;
            quad[3] = upperRight[n - 1];
            quad[4] = lowerLeft[n - 1];
            quad[5] = leftCross;
            quad[6] = rightCross;
            quad[7] = lowerRight[n - 1];
            DrawPatchQuad(context, chart, point, quad);
            quad[0] = leftCross;
            quad[1] = upperLeft[n];
            quad[2] = upperRight[n];
            quad[3] = rightCross;
            quad[4] = leftCross;
            quad[5] = lowerLeft[n];
            quad[6] = lowerRight[n];
            quad[7] = rightCross;
            DrawPatchQuad(context, chart, point, quad);
        }

        // The band patches are drawn after all the segment quads, from the same four polylines.
        DrawBandPatches(context, chart, point, upperLeft, upperRight, lowerLeft, lowerRight);
    }

    /// <summary>
    /// Vertical segments return false before any slope is computed, which also avoids dividing by
    /// zero.
    /// </summary>
    private static bool IntersectLines(PointF start1, PointF end1, PointF start2, PointF end2, out PointF intersection)
    {
        intersection = new PointF(0f, 0f);
        if (start1.X == end1.X)
        {
            return false;
        }
        if (start2.X == end2.X)
        {
            return false;
        }

        float slope1 = (start1.Y - end1.Y) / (start1.X - end1.X);
        float offset1 = start1.Y - slope1 * start1.X;
        float slope2 = (start2.Y - end2.Y) / (start2.X - end2.X);
        float offset2 = start2.Y - slope2 * start2.X;
        // Parallel lines never meet, so equal slopes return false.
        if (slope1 == slope2)
        {
            return false;
        }

        // Example: (0,0)-(10,10) and (0,10)-(10,0) have slopes 1 and -1 and offsets 0 and 10,
        // giving X = 10 / 2 = 5 and Y = 5.
        intersection.X = (offset2 - offset1) / (slope1 - slope2);
        intersection.Y = slope1 * intersection.X + offset1;
        // The crossing counts only when its X lies strictly inside both segments and both run the
        // same way in X; touching an endpoint returns false.
        if (start1.X < intersection.X && end1.X > intersection.X && start2.X < intersection.X && end2.X > intersection.X)
        {
            return true;
        }
        return start1.X > intersection.X && end1.X < intersection.X && start2.X > intersection.X && end2.X < intersection.X;
    }
}
