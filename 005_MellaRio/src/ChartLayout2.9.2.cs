/*
 * Lays out stacked series as rows of point arrays and draws them. BuildSegments builds one base
 * row and then one cumulative row per series, each row holding one ComputeCurvePoints array per
 * category, and collects label positions along the way. It passes the rows and the last valued
 * sample per series to DrawBands, then the label entries to ChartRenderer2.DrawEntries.
 * SplitSegments reads a flat list of point arrays in pairs as two bands. It uses TryIntersect to
 * split each step where the bands cross, and draws the pieces through DrawShadedFaces and
 * DrawMirroredFaces.
 */
using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// Series layout
/// </summary>
internal partial struct ChartLayout2
{
    /// <summary>
    /// Builds the stacked segments of every series and draws them together with their labels
    /// </summary>
    private static void BuildSegments(RenderContext context, ChartModel2 series, float baseLineX, double curValue, bool percentStacked)
    {
        SeriesCollection collection = series.ahbx();
        ValueRange valueRange = series.ahbz();
        ValueRange categoryRange = series.__n4a44dc15364204a80fe80e90();
        // Both settings are percentages, so 80 becomes 0.8 and 25 becomes 0.25.
        float widthRatio = series.__nb7a56873cd771f2c446d369b() / 100f;
        float gapRatio = series.__n5f9c4ab08cac7457e9111a30() / 100f;

        float baseY;
        // Row heights are later measured up from baseY, so it sits at the point where the value
        // range crosses zero. The ratio of the getter that yields maxCategory to the span is taken
        // from opposite ends depending on the range flag. For example, with a range of 100 to 0
        // the ratio is 1, giving baseY = hlv when the flag is clear and hlv - hly when it is set.
        if (valueRange.__n44cb730c420480a0477b505a())
        {
            baseY = (float)series.ahcd().hlv() - (float)valueRange.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * series.ahcd().hly();
        }
        else
        {
            baseY = (float)(series.ahcd().hlv() - series.ahcd().hly()) + (float)valueRange.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * series.ahcd().hly();
        }

        ArrayList serListItem = new ArrayList();
        ScaleInfo groupIndex = categoryRange.__nd4735e3a265e16eee03f5971();
        int minCategory = (int)categoryRange.__nf5ca38f748a1d6eaf726b8a4();
        int maxCategory = (int)categoryRange.__nb17ef6d19c7a5b1ee83b907c();
        // In centered layout each category sits in the middle of its own group, so one more group
        // is needed than the count between the end categories. The non-centered count is raised to
        // 1 so that groupWidth stays finite.
        bool centered = categoryRange.__n5feceb66ffc86f38d952786c() || series.__ne29c9c180c6279b0b02abd6a();

        int groupCount;
        if (centered)
        {
            groupCount = LabelLayout2.CountYearsBetween(groupIndex, maxCategory, minCategory, series.__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            groupCount = LabelLayout2.CountYearsBetween(groupIndex, maxCategory, minCategory, series.__n7a61b53701befdae0eeeffae());
            if (groupCount == 0)
            {
                groupCount = 1;
            }
        }

        float groupWidth = series.ahcd().hlw() / groupCount;
        // The gap is shared out so that bar plus gap fits the width share of a group. For example,
        // a groupWidth of 40 with ratios 0.8 and 0.25 gives 40 * 0.8 / 1.25 = 25.6.
        float barWidth = groupWidth * widthRatio / (1f + gapRatio);
        ArrayList s1col = ChartLayoutHelper.CollectChildLists((IList)series.ahbx().arxp(), series.__n7a61b53701befdae0eeeffae());
        int barCount = s1col.Count;
        ArrayList result = new ArrayList();
        ArrayList basePoints = new ArrayList();

        for (int num3 = 0; num3 < barCount; num3++)
        {
            // Each category entry is read back through ToString and int.Parse, so an entry that is
            // not an integer string throws a FormatException here.
            int index = int.Parse(s1col[num3].ToString());
            index = LabelLayout2.TruncateToPeriod(groupIndex, index, series.__n7a61b53701befdae0eeeffae());
            int slot = LabelLayout2.CountYearsBetween(groupIndex, index, (int)categoryRange.__nf5ca38f748a1d6eaf726b8a4(), series.__n7a61b53701befdae0eeeffae());
            // The offset follows the category's slot from the range start. For example, hlu 10,
            // groupWidth 40 and slot 2 give 90, or 110 when centered.
            float position = series.ahcd().hlu() + (float)(groupWidth * slot);
            if (centered)
            {
                position += groupWidth / 2f;
            }
            // The base row uses baseLineX as the level, and it becomes row 0 of result, so result
            // ends with groups.Count + 1 rows.
            basePoints.Add(ComputeCurvePoints(series, position, barWidth, baseLineX, context));
        }

        result.Add(basePoints);
        IList groups = collection.arxy();
        // Each entry is overwritten for every category that has a value, so DrawBands receives the
        // last valued sample of each series, or null if it had none.
        DataPoint3[] points_1 = new DataPoint3[groups.Count];
        ArrayList previous = basePoints;

        for (int level = 0; level < groups.Count; level++)
        {
            DataSeries ser = (DataSeries)groups[level];
            int barIndex = ser.mvo();
            SampleCollection samples = ser.mvd();
            ArrayList list2 = new ArrayList();

            for (int num2 = 0; num2 < barCount; num2++)
            {
                int index = int.Parse(s1col[num2].ToString());
                index = LabelLayout2.TruncateToPeriod(groupIndex, index, series.__n7a61b53701befdae0eeeffae());
                int slot = LabelLayout2.CountYearsBetween(groupIndex, index, (int)categoryRange.__nf5ca38f748a1d6eaf726b8a4(), series.__n7a61b53701befdae0eeeffae());
                float position = series.ahcd().hlu() + (float)(groupWidth * slot);
                if (centered)
                {
                    position += groupWidth / 2f;
                }

                // When the category range flag is set, samples are read in reverse. With 5
                // categories, position 0 reads sample 4.
                int pointIndex = num2;
                if (categoryRange.__n44cb730c420480a0477b505a())
                {
                    pointIndex = barCount - 1 - num2;
                }

                DataPoint3 dpr = samples.GetSample(pointIndex);
                double stackedValue = 0d;
                double totalValue = 0d;
                // A sample counts as a value only if it is non-null and its flag is clear.
                // Otherwise both stackedValue and totalValue stay 0, and the row point falls on
                // baseY.
                bool hasValue = dpr != null && !dpr.__n5feceb66ffc86f38d952786c();
                if (hasValue)
                {
                    points_1[level] = dpr;
                    // The stack height is cumulative: the absolute value of this level plus the
                    // absolute values of every lower level at the same index. A null lower sample
                    // adds nothing.
                    stackedValue = Math.Abs(dpr.__n8527a891e224136950ff32ca());
                    for (int k = 0; k < level; k++)
                    {
                        DataPoint3 below = ((DataSeries)groups[k]).mvd().GetSample(pointIndex);
                        if (below != null)
                        {
                            stackedValue += Math.Abs(below.__n8527a891e224136950ff32ca());
                        }
                    }
                }

                // The total is the sum of absolute values across all levels at this index, and it
                // is used only by the percent branch.
                for (int k = 0; k < groups.Count; k++)
                {
                    DataPoint3 point1 = ((DataSeries)groups[k]).mvd().GetSample(pointIndex);
                    if (point1 != null && hasValue)
                    {
                        totalValue += Math.Abs(point1.__n8527a891e224136950ff32ca());
                    }
                }

                float height;
                if (percentStacked)
                {
                    // A zero total means a zero stacked value; a unit divisor keeps the shape
                    // on the zero line and the row aligned by index.
                    if (totalValue == 0d)
                    {
                        totalValue = 1d;
                    }
                    // For example, with stacked 30, total 60, a span of 100 and hly 200: 30 * 100
                    // / 60 = 50, and 50 / 100 * 200 = 100.
                    height = (float)stackedValue * 100f / (float)totalValue / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * series.ahcd().hly();
                }
                else
                {
                    // For example, a stacked value of 30 with a span of 100 and hly 200 gives a
                    // height of 60.
                    height = (float)stackedValue / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * series.ahcd().hly();
                }

                // The same range flag that chose the baseY formula flips the direction in which
                // heights grow from it.
                if (valueRange.__n44cb730c420480a0477b505a())
                {
                    height = -height;
                }

                PointF[] point = ComputeCurvePoints(series, position, barWidth, baseY - height, context);
                // The point array is added before the empty-value skip. This keeps every row at
                // barCount entries, so previous[num2] and the middle indexes below address the
                // same category.
                list2.Add(point);

                if (!hasValue)
                {
                    continue;
                }

                // The label sits halfway between this level's edge and the matching edge of the
                // row below. Edge 0 is used when the __nd029 value is below 90 or at least 270,
                // and edge 1 otherwise.
                if (!ser.mwd() && previous.Count > num2)
                {
                    PointF labelPoint = new PointF(0f, 0f);
                    PointF[] below = (PointF[])previous[num2];
                    if (series.__nd029fa3a95e174a19934857f() < 90 || series.__nd029fa3a95e174a19934857f() >= 270)
                    {
                        labelPoint.X = point[0].X;
                        labelPoint.Y = (below[0].Y + point[0].Y) / 2f;
                    }
                    else
                    {
                        labelPoint.X = point[1].X;
                        labelPoint.Y = (below[1].Y + point[1].Y) / 2f;
                    }
                    serListItem.Add(new object[] { barIndex, pointIndex, labelPoint });
                }

                // This is reached only when the last category has a value, because the earlier
                // continue skips it otherwise. The level label entry carries 0 as its point index.
                if (num2 == barCount - 1)
                {
                    // The level label goes at the average of the four middle edge points of this
                    // level and the one below. With 4 categories it uses indexes 1 and 2, and with
                    // 5 it uses indexes 1 and 3. With a single category both pairs use index 0.
                    PointF[] upperLeft = (PointF[])list2[Math.Max(barCount / 2 - 1, 0)];
                    PointF[] upperRight = (PointF[])list2[barCount / 2];
                    PointF[] lowerLeft = (PointF[])previous[Math.Max(barCount / 2 - 1, 0)];
                    PointF[] lowerRight = (PointF[])previous[barCount / 2];
                    if (barCount % 2 != 0 && barCount > 1)
                    {
                        upperRight = (PointF[])list2[barCount / 2 + 1];
                        lowerRight = (PointF[])previous[barCount / 2 + 1];
                    }

                    PointF center = new PointF(0f, 0f);
                    if (series.__nd029fa3a95e174a19934857f() < 90 || series.__nd029fa3a95e174a19934857f() >= 270)
                    {
                        center.X = (upperLeft[0].X + lowerLeft[0].X + upperRight[0].X + lowerRight[0].X) / 4f;
                        center.Y = (upperLeft[0].Y + lowerLeft[0].Y + upperRight[0].Y + lowerRight[0].Y) / 4f;
                    }
                    else
                    {
                        center.X = (upperLeft[1].X + lowerLeft[1].X + upperRight[1].X + lowerRight[1].X) / 4f;
                        center.Y = (upperLeft[1].Y + lowerLeft[1].Y + upperRight[1].Y + lowerRight[1].Y) / 4f;
                    }
                    serListItem.Add(new object[] { barIndex, 0, center });
                }
            }

            previous = list2;
            result.Add(list2);
        }

        // The bands are drawn before the labels, so the labels appear on top of the faces.
        DrawBands(context, series, points_1, (IList)result);
        ChartRenderer2.DrawEntries(context, series, serListItem);
    }

    /// <summary>
    /// Splits band segments where their edges cross and draws the faces
    /// </summary>
    private static void SplitSegments(RenderContext context, ChartModel2 series, DataPoint3 scale, IList groups)
    {
        // At least two pairs are needed to form one step between neighbouring entries.
        if (groups.Count < 4 || scale == null)
        {
            return;
        }

        // Entries are read as pairs: the even entry feeds the first band and the odd entry the
        // second. Index 0 of each array is the start edge and index 1 the end edge.
        int num = groups.Count / 2;
        PointF[] firstStart = new PointF[num];
        PointF[] firstEnd = new PointF[num];
        PointF[] secondStart = new PointF[num];
        PointF[] secondEnd = new PointF[num];
        int index = 0;
        while (index < groups.Count)
        {
            PointF[] ps1 = (PointF[])groups[index];
            PointF[] ps2 = (PointF[])groups[index + 1];
            firstStart[index / 2] = ps1[0];
            firstEnd[index / 2] = ps1[1];
            secondStart[index / 2] = ps2[0];
            secondEnd[index / 2] = ps2[1];
            index += 2;
        }

        for (int n = 1; n < num; n++)
        {
            PointF[] ps = new PointF[8];
            PointF start;
            // This checks whether the start edges of the two bands cross between entries n-1 and
            // n.
            bool flag = TryIntersect(firstStart[n - 1], firstStart[n], secondStart[n - 1], secondStart[n], out start);
            if (!flag)
            {
                // When the bands do not cross, one eight-point shape is drawn: a quad from each
                // band, with corners in start, next start, next end, end order.
                ps[0] = firstStart[n - 1];
                ps[1] = firstStart[n];
                ps[2] = firstEnd[n];
                ps[3] = firstEnd[n - 1];
                ps[4] = secondStart[n - 1];
                ps[5] = secondStart[n];
                ps[6] = secondEnd[n];
                ps[7] = secondEnd[n - 1];
                DrawShadedFaces(context, series, scale, ps);
                continue;
            }

            PointF end2;
            // When both the start and the end edges cross, the step is split at the two crossing
            // points into a left shape and a right shape, each made of two quads that meet at the
            // crossing.
            bool flag2 = TryIntersect(firstEnd[n - 1], firstEnd[n], secondEnd[n - 1], secondEnd[n], out end2);
            if (flag2)
            {
                ps[0] = firstStart[n - 1];
                ps[1] = start;
                ps[2] = end2;
                ps[3] = firstEnd[n - 1];
                ps[4] = secondStart[n - 1];
                ps[5] = start;
                ps[6] = end2;
                ps[7] = secondEnd[n - 1];
                DrawShadedFaces(context, series, scale, ps);
                ps[0] = start;
                ps[1] = firstStart[n];
                ps[2] = firstEnd[n];
                ps[3] = end2;
                ps[4] = start;
                ps[5] = secondStart[n];
                ps[6] = secondEnd[n];
                ps[7] = end2;
                DrawShadedFaces(context, series, scale, ps);
            }
        }

        // The mirrored faces are drawn last, from the full edge arrays, after all the step faces.
        DrawMirroredFaces(context, series, scale, firstStart, firstEnd, secondStart, secondEnd);
    }

    /// <summary>
    /// Gets the intersection of two lines through the given points, when both segments run across it in the same direction
    /// </summary>
    private static bool TryIntersect(PointF point1, PointF point2, PointF point3, PointF point4, out PointF intersectPoint)
    {
        // The out value is zero on the vertical and parallel exits, but it holds the computed
        // crossing whenever the final range checks fail.
        intersectPoint = new PointF(0f, 0f);
        if (point1.X == point2.X)
        {
            return false;
        }

        if (point3.X == point4.X)
        {
            return false;
        }

        // Both lines are turned into slope-intercept form, y = num * x + num2 and y = num3 * x +
        // num4. Vertical segments were rejected above, so the division has a non-zero divisor.
        float num = (point1.Y - point2.Y) / (point1.X - point2.X);
        float num2 = point1.Y - num * point1.X;
        float num3 = (point3.Y - point4.Y) / (point3.X - point4.X);
        float num4 = point3.Y - num3 * point3.X;
        if (num == num3)
        {
            return false;
        }

        // For example, the segment (0,0)-(2,2) gives slope 1 and intercept 0, and (0,2)-(2,0)
        // gives slope -1 and intercept 2. So x = (2 - 0) / (1 + 1) = 1 and y = 1, which returns
        // true.
        intersectPoint.X = (num4 - num2) / (num - num3);
        intersectPoint.Y = num * intersectPoint.X + num2;

        // The crossing must lie strictly inside both segments, with both running the same way in
        // X. A crossing exactly at an endpoint, or segments running opposite ways, returns false.
        if (point1.X < intersectPoint.X && point2.X > intersectPoint.X && point3.X < intersectPoint.X && point4.X > intersectPoint.X)
        {
            return true;
        }

        if (point1.X > intersectPoint.X && point2.X < intersectPoint.X && point3.X > intersectPoint.X && point4.X < intersectPoint.X)
        {
            return true;
        }

        return false;
    }
}
