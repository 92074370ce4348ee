/*
 * Builds stacked band geometry for a chart whose categories are integer dates, then splits band
 * segments where their lower and upper edges cross. BuildCurveLayout turns each category into an x
 * position and each series value into a height above a shared zero line. It collects rows of point
 * pairs from ComputeEdgePoints, the first row at the caller's edge offset and one row per series,
 * and hands them to DrawSegments and its label anchors to ChartLayout2.PositionLabels.
 * SplitCurveSegments takes alternating lower and upper edges, finds crossings with
 * TryIntersectLines, and passes eight-point boxes to DrawFaces before DrawMorphedStrips.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BranchRenderer
{
    /// <summary>
    /// Each series row sits at zeroPosition minus its cumulative stacked height and is paired with
    /// the row before it, so series order decides stacking order and label placement.
    /// </summary>
    private static void BuildCurveLayout(RenderContext2 context, ChartModel4 model, float edgeOffset, double baseValue, bool asPercent)
    {
        SeriesCollection seriesCollection = model.ahcs();
        ChartSeries2 valueAxis = model.ahcu();
        ChartSeries2 categoryAxis = model.__n4a44dc15364204a80fe80e90();
        float gapRatio = model.__nb7a56873cd771f2c446d369b() / 100.0f;
        float overlapRatio = model.__n5f9c4ab08cac7457e9111a30() / 100.0f;
        float zeroPosition = 0;
        // Example, non-reversed: hmq 400, hmt 300, axis max 100, min -50 gives (400-300) +
        // 100/150*300 = 300; with __n44cb730c420480a0477b505a set the same numbers give 400 - 200
        // = 200.
        if (valueAxis.__n44cb730c420480a0477b505a())
        {
            zeroPosition = (float)model.ahcy().hmq() - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c()
                / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c()
                    - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.ahcy().hmt();
        }
        else
        {
            zeroPosition = (float)(model.ahcy().hmq() - model.ahcy().hmt())
                + ((float)valueAxis.__nb17ef6d19c7a5b1ee83b907c()
                    / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c()
                        - valueAxis.__nf5ca38f748a1d6eaf726b8a4())) * model.ahcy().hmt();
        }

        ArrayList labels = new ArrayList();
        AxisScale2 scale = categoryAxis.__nd4735e3a265e16eee03f5971();
        int minimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int maximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int unitCount = 0;
        bool between = categoryAxis.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a();
        // In "between" mode the count of date steps gets one extra slot so the last date has a
        // unit of its own; otherwise a zero count becomes 1 so the unit width below never divides
        // by zero.
        if (between)
        {
            unitCount = ChartRenderer4.GetDateDifference(scale, maximum, minimum, model.__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            unitCount = ChartRenderer4.GetDateDifference(scale, maximum, minimum, model.__n7a61b53701befdae0eeeffae());
            if (unitCount == 0)
            {
                unitCount = 1;
            }
        }

        float unitWidth = model.ahcy().hmr() / unitCount;
        // Example: hmr 600 over 6 units gives unitWidth 100; gap 150 and overlap 50 give 100 * 1.5
        // / 1.5 = 100.
        float barWidth = unitWidth * gapRatio / (1f + overlapRatio);
        ArrayList categories = AxisTickCalculator.FlattenNestedLists(model.ahcs().aryk(), model.__n7a61b53701befdae0eeeffae());
        int categoryCount = categories.Count;
        ArrayList rows = new ArrayList();
        ArrayList edgeRow = new ArrayList();
        for (int index = 0; index < categoryCount; index++)
        {
            // Category entries must parse as integers or int.Parse throws; with the reversed flag
            // the list is walked from its end.
            int date = int.Parse(categories[categoryAxis.__n44cb730c420480a0477b505a() ? categoryCount - 1 - index : index].ToString());
            date = ChartRenderer4.TruncateDatePart(scale, date, model.__n7a61b53701befdae0eeeffae());
            int offset = ChartRenderer4.GetDateDifference(scale,
                date,
                (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(),
                model.__n7a61b53701befdae0eeeffae());
            if (categoryAxis.__n44cb730c420480a0477b505a())
            {
                // Example: unitCount 5 in between mode and offset 1 mirror to 3, so the earliest
                // dates land on the far side.
                offset = (between ? unitCount - 1 : unitCount) - offset;
            }
            float distance = (float)(unitWidth * offset);
            float position = model.ahcy().hmp() + distance;
            if (between)
            {
                // Between mode centers the point in its unit instead of placing it on the unit
                // boundary.
                position += unitWidth / 2f;
            }

            PointF[] edge = ComputeEdgePoints(model, position, barWidth, edgeOffset, context);
            edgeRow.Add(edge);
        }

        // The edge row comes first in rows, ahead of every series row, so rows[k + 1] belongs to
        // series k.
        rows.Add(edgeRow);
        IList seriesList = seriesCollection.aryt();
        // Holds, per series, the last point that was neither null nor flagged, in visiting order,
        // for DrawSegments.
        DataPoint3[] lastPoints = new DataPoint3[seriesList.Count];
        ArrayList previousRow = null;
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            ChartModel3 series = (ChartModel3)seriesList[seriesIndex];
            int seriesId = series.mwj();
            DataPointCollection2 points = series.mvy();
            ArrayList row = new ArrayList();
            if (seriesIndex == 0)
            {
                // The first series stacks on the edge row; later series stack on the previous
                // series' row.
                previousRow = edgeRow;
            }

            for (int column = 0; column < categoryCount; column++)
            {
                // Same position calculation as the edge row, so column indexes line up across all
                // rows.
                int date = int.Parse(categories[categoryAxis.__n44cb730c420480a0477b505a() ? categoryCount - 1 - column : column].ToString());
                date = ChartRenderer4.TruncateDatePart(scale, date, model.__n7a61b53701befdae0eeeffae());
                int offset = ChartRenderer4.GetDateDifference(scale,
                    date,
                    (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(),
                    model.__n7a61b53701befdae0eeeffae());
                if (categoryAxis.__n44cb730c420480a0477b505a())
                {
                    offset = (between ? unitCount - 1 : unitCount) - offset;
                }
                float distance = (float)(unitWidth * offset);
                float position = model.ahcy().hmp() + distance;
                if (between)
                {
                    position += unitWidth / 2f;
                }

                int pointIndex = column;
                // On a reversed category axis the columns are read from the last data point
                // backwards, and the position above follows that point's date, mirrored.
                if (categoryAxis.__n44cb730c420480a0477b505a())
                {
                    pointIndex = categoryCount - 1 - column;
                }

                DataPoint3 point = points.GetAt(pointIndex);
                double stacked = 0.0;
                double total = 0.0;
                // Stacked height is this point's absolute value plus the absolute values of all
                // earlier series at the same index, so bands pile up in series order.
                if (point != null && !point.__n5feceb66ffc86f38d952786c())
                {
                    lastPoints[seriesIndex] = point;
                    stacked = Math.Abs(point.__n8527a891e224136950ff32ca());
                    for (int previousIndex = 0; previousIndex < seriesIndex; previousIndex++)
                    {
                        DataPoint3 previous = ((ChartModel3)seriesList[previousIndex]).mvy().GetAt(pointIndex);
                        if (previous != null)
                        {
                            stacked += Math.Abs(previous.__n8527a891e224136950ff32ca());
                        }
                    }
                }

                // The total spans every series, not only earlier ones, and is used only for the
                // percent scale.
                for (int otherIndex = 0; otherIndex < seriesList.Count; otherIndex++)
                {
                    DataPoint3 other = ((ChartModel3)seriesList[otherIndex]).mvy().GetAt(pointIndex);
                    if (other != null && !other.__n5feceb66ffc86f38d952786c())
                    {
                        total += Math.Abs(other.__n8527a891e224136950ff32ca());
                    }
                }

                float height = 0;
                if (asPercent)
                {
                    // A zero total means a zero stacked value; a unit divisor keeps the shape
                    // on the zero line and the row aligned by index.
                    if (total == 0.0)
                    {
                        total = 1.0;
                    }

                    // Example: stacked 30 of total 60 gives 50 percent; on an axis 0..100 with hmt
                    // 300 that is 50 / 100 * 300 = 150.
                    height = (float)stacked * 100f / (float)total
                        / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c()
                            - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.ahcy().hmt();
                }
                else
                {
                    height = (float)stacked / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c()
                        - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.ahcy().hmt();
                }

                if (valueAxis.__n44cb730c420480a0477b505a())
                {
                    // With __n44cb730c420480a0477b505a set on the value axis, heights grow the
                    // other way from the zero line.
                    height = -height;
                }

                // The edge is added even for a null or flagged point, which then has height 0 and
                // lies on the zero line, so every row holds one entry per column.
                PointF[] edge = ComputeEdgePoints(model, position, barWidth, zeroPosition - height, context);
                row.Add(edge);
                if (point == null || point.__n5feceb66ffc86f38d952786c())
                {
                    continue;
                }

                // The label anchor sits halfway between this series' edge and the edge below it,
                // unless the series' mwy flag is set.
                if (!series.mwy() && previousRow.Count > column)
                {
                    PointF labelPoint = new PointF(0.0f, 0.0f);
                    PointF[] below = (PointF[])previousRow[column];
                    // Angles below 90 or from 270 upward take the first point of each pair, others
                    // the second.
                    if (model.__nd029fa3a95e174a19934857f() < 90 || model.__nd029fa3a95e174a19934857f() >= 270)
                    {
                        labelPoint.X = edge[0].X;
                        labelPoint.Y = (below[0].Y + edge[0].Y) / 2f;
                    }
                    else
                    {
                        labelPoint.X = edge[1].X;
                        labelPoint.Y = (below[1].Y + edge[1].Y) / 2f;
                    }

                    labels.Add(new object[] { seriesId, pointIndex, labelPoint });
                }

                // On the last column a centre label is built from the middle columns; for five
                // categories columns 1 and 3 are used, skipping column 2, and for four, columns 1
                // and 2.
                if (column == categoryCount - 1)
                {
                    // With a single category both pairs use index 0.
                    PointF[] rowLeft = (PointF[])row[Math.Max(categoryCount / 2 - 1, 0)];
                    PointF[] rowRight = (PointF[])row[categoryCount / 2];
                    PointF[] previousLeft = (PointF[])previousRow[Math.Max(categoryCount / 2 - 1, 0)];
                    PointF[] previousRight = (PointF[])previousRow[categoryCount / 2];
                    if (categoryCount % 2 != 0 && categoryCount > 1)
                    {
                        rowRight = (PointF[])row[categoryCount / 2 + 1];
                        previousRight = (PointF[])previousRow[categoryCount / 2 + 1];
                    }

                    PointF center = new PointF(0.0f, 0.0f);
                    if (model.__nd029fa3a95e174a19934857f() < 90 || model.__nd029fa3a95e174a19934857f() >= 270)
                    {
                        center.X = (rowLeft[0].X + previousLeft[0].X + rowRight[0].X + previousRight[0].X) / 4.0f;
                        center.Y = (rowLeft[0].Y + previousLeft[0].Y + rowRight[0].Y + previousRight[0].Y) / 4.0f;
                    }
                    else
                    {
                        center.X = (rowLeft[1].X + previousLeft[1].X + rowRight[1].X + previousRight[1].X) / 4.0f;
                        center.Y = (rowLeft[1].Y + previousLeft[1].Y + rowRight[1].Y + previousRight[1].Y) / 4.0f;
                    }

                    // The centre label uses index 0 rather than a real point index; it is only
                    // added when the last column's point is neither null nor flagged.
                    labels.Add(new object[] { seriesId, 0, center });
                }
            }

            previousRow = row;
            rows.Add(row);
        }

        // Drawing happens only after all rows exist, then labels are positioned over it.
        DrawSegments(context, model, lastPoints, rows);
        ChartLayout2.PositionLabels(context, model, labels);
    }

    
    private static void SplitCurveSegments(RenderContext2 context,
        ChartModel4 model,
        DataPoint3 point,
        IList edges)
    {
        // At least two lower and upper pairs are needed to form one segment.
        if (edges.Count < 4)
        {
            return;
        }

        if (point == null)
        {
            return;
        }

        // Each edge array holds a front point at index 0 and a back point at index 1; the split
        // arrays hold one entry per category.
        int half = edges.Count / 2;
        PointF[] lowerFront = new PointF[half];
        PointF[] lowerBack = new PointF[half];
        PointF[] upperFront = new PointF[half];
        PointF[] upperBack = new PointF[half];
        for (int g = 0; g < edges.Count; g += 2)
        {
            PointF[] lower = (PointF[])edges[g];
            PointF[] upper = (PointF[])edges[g + 1];
            lowerFront[g / 2] = lower[0];
            lowerBack[g / 2] = lower[1];
            upperFront[g / 2] = upper[0];
            upperBack[g / 2] = upper[1];
        }

        for (int o = 1; o < half; o++)
        {
            PointF[] n = new PointF[8];
            // Crossing is tested on the front lines; if they do not cross strictly inside the
            // segment the whole box is drawn once.
            bool crosses = TryIntersectLines(lowerFront[o - 1], lowerFront[o], upperFront[o - 1], upperFront[o], out PointF r);
            if (!crosses)
            {
                n[0] = lowerFront[o - 1];
                n[1] = lowerFront[o];
                n[2] = lowerBack[o];
                n[3] = lowerBack[o - 1];
                // Indexes 0 to 3 are the lower quad and 4 to 7 the upper quad, both ordered front
                // previous, front current, back current, back previous.
                n[4] = upperFront[o - 1];
                n[5] = upperFront[o];
                n[6] = upperBack[o];
                n[7] = upperBack[o - 1];
                DrawFaces(context, model, point, n);
                continue;
            }

            bool valid = TryIntersectLines(lowerBack[o - 1], lowerBack[o], upperBack[o - 1], upperBack[o], out PointF s);
            // When the front lines cross but the back lines do not, this segment gets no faces
            // here.
            if (!valid)
            {
                continue;
            }

            // First half runs from the previous category to the crossing points r and s, where the
            // lower and upper faces meet.
            n[0] = lowerFront[o - 1];
            n[1] = r;
            n[2] = s;
            n[3] = lowerBack[o - 1];
            n[4] = upperFront[o - 1];
            n[5] = r;
            n[6] = s;
            n[7] = upperBack[o - 1];
            DrawFaces(context, model, point, n);
            // The same array is refilled for the second half, from the crossing points to the
            // current category, after the first DrawFaces call returns.
            n[0] = r;
            n[1] = lowerFront[o];
            n[2] = lowerBack[o];
            n[3] = s;
            n[4] = r;
            n[5] = upperFront[o];
            n[6] = upperBack[o];
            n[7] = s;
            DrawFaces(context, model, point, n);
        }

        // The strips are drawn from the full point arrays, after all segment faces.
        DrawMorphedStrips(context, model, point, lowerFront, lowerBack, upperFront, upperBack);
    }

    
    /// <summary>
    /// Intersects the infinite lines through both segments and returns true only when the crossing
    /// x lies strictly inside both segments and both run in the same x direction.
    /// </summary>
    private static bool TryIntersectLines(PointF start1,
        PointF end1,
        PointF start2,
        PointF end2,
        out PointF intersection)
    {
        intersection = new PointF(0.0f, 0.0f);
        // A vertical segment has no slope in this form, so it never reports a crossing.
        if (start1.X == end1.X)
        {
            return false;
        }

        float slope1 = (start1.Y - end1.Y) / (start1.X - end1.X);
        float intercept1 = start1.Y - slope1 * start1.X;
        if (start2.X == end2.X)
        {
            return false;
        }

        float slope2 = (start2.Y - end2.Y) / (start2.X - end2.X);
        float intercept2 = start2.Y - slope2 * start2.X;
        // Equal slopes mean parallel or identical lines, which report no crossing.
        if (slope1 == slope2)
        {
            return false;
        }

        // Example: (0,0)-(10,10) has slope 1, intercept 0, and (0,10)-(10,0) has slope -1,
        // intercept 10, giving x = 10 / 2 = 5 and y = 5.
        intersection.X = (intercept2 - intercept1) / (slope1 - slope2);
        intersection.Y = slope1 * intersection.X + intercept1;

        // Both tests are strict, so a crossing at an endpoint returns false, as do segments
        // running in opposite x directions.
        if (start1.X < intersection.X
            && end1.X > intersection.X
            && start2.X < intersection.X
            && end2.X > intersection.X)
        {
            return true;
        }

        if (start1.X > intersection.X
            && end1.X < intersection.X
            && start2.X > intersection.X
            && end2.X < intersection.X)
        {
            return true;
        }

        return false;
    }
}
