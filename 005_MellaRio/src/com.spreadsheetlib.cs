/*
 * Draws a stacked, curved 3D series chart and the outline of its ribbons. DrawSeries first builds
 * a base row of curve handles at baseY. It then builds one row per series, each stacked on the
 * sums of the series before it, and collects label positions along the way. It hands all the rows
 * to DrawSegmentedRibbon and the labels to CurveMath.DrawLabels. DrawCurveSegments turns
 * alternating upper/lower handle pairs into 8-point slabs, using TryIntersect to split a slab
 * where its top and bottom edges cross.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartGeometry {
    internal static void DrawSeries(RenderContext document, Analyzer chart, float baseY, double yMax, bool percentStacked)
    {
        ArrayList parameters;
        Grid2 cache;
        int minIndex;
        int maxIndex;
        int slotCount;
        bool between;
        float slotWidth;
        float curveWidth;

        SeriesCollection setList = chart.Series();
        ValueRange valueAxis = chart.ValueAxis();
        ValueRange categoryAxis = chart.CategoryAxis();
        float widthRatio = chart.WidthPercent() / 100.0F;
        float gapWidth = chart.GapWidth() / 100.0F;
        float zeroLine;

        // The zero line sits at Maximum/(Maximum-Minimum) of the plot height from the top, or from
        // the bottom when the axis is reversed. For example, with bottom 300, height 200 and an
        // axis from -10 to 10, the top is 100 and the zero line is 100 + 10/20*200 = 200.
        if (valueAxis.IsReversed())
            zeroLine = (float)chart.PlotArea().GetBottom() - (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * chart.PlotArea().GetHeight();
        else
            zeroLine = (float)(chart.PlotArea().GetBottom() - chart.PlotArea().GetHeight()) + (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * chart.PlotArea().GetHeight();

        parameters = new ArrayList();
        cache = categoryAxis.Cache();
        minIndex = (int)categoryAxis.Minimum();
        maxIndex = (int)categoryAxis.Maximum();
        between = categoryAxis.IsBetweenCategories() || chart.IsCrossBetween();

        // Between categories, one extra slot is added so each point can sit in the middle of its
        // slot. Otherwise a zero count is raised to 1 so the slot width division has a nonzero
        // divisor.
        if (between)
        {
            slotCount = ChartRenderer.GetPosition(cache, maxIndex, minIndex, chart.PlotByRows()) + 1;
        }
        else
        {
            slotCount = ChartRenderer.GetPosition(cache, maxIndex, minIndex, chart.PlotByRows());
            if (slotCount == 0)
                slotCount = 1;
        }

        slotWidth = chart.PlotArea().GetWidth() / slotCount;
        // The curve width is the slot scaled by the width percent and shrunk by the gap. For
        // example, a slot of 100 with width 150% and gap 50% gives 100*1.5/1.5 = 100.
        curveWidth = slotWidth * widthRatio / (1f + gapWidth);
        ArrayList categories = ArrayUtil.CollectIndices(chart.Series().GetCategories(), chart.PlotByRows());
        int categoryCount = categories.Count;
        ArrayList rows = new ArrayList();
        ArrayList baseRow = new ArrayList();

        // The base row uses the same x positions as every series row, but all its points sit at
        // baseY, which gives the first series a floor to stack on.
        for (int i = 0; i < categoryCount; i++)
        {
            int pointIndex = int.Parse(categories[i].ToString());
            pointIndex = ChartRenderer.ResolveIndex(cache, pointIndex, chart.PlotByRows());
            int position = ChartRenderer.GetPosition(cache, pointIndex, minIndex, chart.PlotByRows());
            float x = chart.PlotArea().GetLeft() + (float)(slotWidth * position);
            if (between)
                x += slotWidth / 2f;
            baseRow.Add(ComputeCurveHandles(chart, x, curveWidth, baseY, document));
        }
        rows.Add(baseRow);

        IList seriesList = setList.GetItems();
        ChartElement[] serVals = new ChartElement[seriesList.Count];
        // previousRow always holds the row directly below the current series, so label midpoints
        // and centre labels measure against the surface beneath.
        ArrayList previousRow = baseRow;

        for (int ser = 0; ser < seriesList.Count; ser++)
        {
            DataPoint serBase = (DataPoint)seriesList[ser];
            int serIdx = serBase.GetIndex();
            ChartSheet data = serBase.GetValues();
            ArrayList currentRow = new ArrayList();

            for (int n = 0; n < categoryCount; n++)
            {
                int pointIndex = int.Parse(categories[n].ToString());
                pointIndex = ChartRenderer.ResolveIndex(cache, pointIndex, chart.PlotByRows());
                int position = ChartRenderer.GetPosition(cache, pointIndex, minIndex, chart.PlotByRows());
                float gap = chart.PlotArea().GetLeft() + (float)(slotWidth * position);
                if (between)
                    gap += slotWidth / 2f;

                int valIdx = n;
                // With a reversed category axis the values are read backwards. For example, with 5
                // categories, n=0 reads index 4.
                if (categoryAxis.IsReversed())
                    valIdx = categoryCount - 1 - n;

                ChartElement yCache = data.GetItem(valIdx);
                double value = 0;
                double total = 0;

                // The stacked value adds every earlier series' value at the same index to this
                // point's own value. serVals keeps the element of the last non-empty point of each
                // series.
                if (yCache != null && !yCache.IsEmpty())
                {
                    serVals[ser] = yCache;
                    value = yCache.Left();
                    for (int k = 0; k < ser; k++)
                    {
                        ChartElement lower = ((DataPoint)seriesList[k]).GetValues().GetItem(valIdx);
                        if (lower != null)
                            value += lower.Left();
                    }
                }

                // The total is the sum of absolute values of all non-empty points at this index
                // across every series, whatever the order. Only percent stacking uses it.
                for (int m = 0; m < seriesList.Count; m++)
                {
                    ChartElement other = ((DataPoint)seriesList[m]).GetValues().GetItem(valIdx);
                    if (other != null && !other.IsEmpty())
                        total += Math.Abs(other.Left());
                }

                float yPoint;
                // For example, a stacked value of 30, a total of 60, an axis span of 100 and a
                // height of 200 give 30*100/60/100*200 = 100 pixels.
                if (percentStacked)
                {
                    // With a zero total, the point sits on the zero line.
                    if (total == 0d)
                        yPoint = 0f;
                    else
                        yPoint = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * chart.PlotArea().GetHeight();
                }
                else
                    yPoint = (float)Math.Abs(value) / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * chart.PlotArea().GetHeight();

                float y;
                // Non-positive values go below the zero line, or above it on a reversed axis. The
                // height is always an absolute value, so this branch alone sets the direction.
                if (valueAxis.IsReversed())
                    y = value <= 0d ? zeroLine - yPoint : zeroLine + yPoint;
                else
                    y = value <= 0d ? zeroLine + yPoint : zeroLine - yPoint;

                PointF[] handles = ComputeCurveHandles(chart, gap, curveWidth, y, document);
                currentRow.Add(handles);

                // A point that is missing or empty still gets handles, so the rows stay aligned by
                // index, but it gets no label.
                if (yCache == null || yCache.IsEmpty())
                    continue;

                int rotation = chart.Rotation();
                // Rotations in [0, 90) or [270, 360) read handle index 0 and the rest read index
                // 1, which picks the side of the ribbon that faces the viewer.
                int side = (rotation < 90 || rotation >= 270) ? 0 : 1;

                if (serBase.ShowLabelAtCenter())
                {
                    // A centre label is added once per series, at the last category, when the
                    // whole current row exists.
                    if (n != categoryCount - 1)
                        continue;

                    // The label averages four handles around the middle of the current row and the
                    // row below. For 4 categories it uses indexes 1 and 2; for 5 it uses 1 and 3;
                    // for 1 category it uses index 0 four times.
                    PointF[] pre = (PointF[])currentRow[Math.Max(categoryCount / 2 - 1, 0)];
                    PointF[] pts = (PointF[])currentRow[categoryCount / 2];
                    PointF[] raw = (PointF[])previousRow[Math.Max(categoryCount / 2 - 1, 0)];
                    PointF[] refs = (PointF[])previousRow[categoryCount / 2];
                    if (categoryCount % 2 != 0 && categoryCount > 1)
                    {
                        pts = (PointF[])currentRow[categoryCount / 2 + 1];
                        refs = (PointF[])previousRow[categoryCount / 2 + 1];
                    }

                    PointF center = new PointF(
                        (pre[side].X + raw[side].X + pts[side].X + refs[side].X) / 4f,
                        (pre[side].Y + raw[side].Y + pts[side].Y + refs[side].Y) / 4f);
                    parameters.Add(new object[] { serIdx, 0, center });
                }
                else
                {
                    PointF[] below = (PointF[])previousRow[n];
                    // The label's x comes from this point, and its y is halfway between this point
                    // and the point below it, so it sits in the middle of the band.
                    PointF labelPoint = new PointF(handles[side].X, (below[side].Y + handles[side].Y) / 2f);
                    parameters.Add(new object[] { serIdx, valIdx, labelPoint });
                }
            }

            previousRow = currentRow;
            rows.Add(currentRow);
        }

        DrawSegmentedRibbon(document, chart, serVals, rows);
        CurveMath.DrawLabels(document, chart, parameters);
    }

    /// <summary>
    /// segments alternates upper and lower handle arrays, with [0] as the front edge and [1] as the
    /// back edge. At least two pairs are needed to form one slab.
    /// </summary>
    private static void DrawCurveSegments(RenderContext context, Analyzer chart, ChartElement element, IList segments)
    {
        if (segments.Count < 4)
            return;
        if (element == null)
            return;
        int count = segments.Count / 2;
        PointF[] topFront = new PointF[count];
        PointF[] topBack = new PointF[count];
        PointF[] bottomFront = new PointF[count];
        PointF[] bottomBack = new PointF[count];
        for (int g = 0; g < segments.Count; g += 2)
        {
            PointF[] upper = (PointF[])segments[g];
            PointF[] lower = (PointF[])segments[g + 1];
            topFront[g / 2] = upper[0];
            topBack[g / 2] = upper[1];
            bottomFront[g / 2] = lower[0];
            bottomBack[g / 2] = lower[1];
        }

        // Each neighbouring pair of positions forms a slab: indexes 0 to 3 are the top face and 4
        // to 7 the bottom face. When the front top and bottom edges cross, the slab is drawn only
        // if the back edges cross too. It is then split at both crossings into two slabs that meet
        // there.
        for (int n = 1; n < count; n++)
        {
            PointF[] quad = new PointF[8];
            PointF frontCross;
            if (!TryIntersect(topFront[n - 1], topFront[n], bottomFront[n - 1], bottomFront[n], out frontCross))
            {
                quad[0] = topFront[n - 1];
                quad[1] = topFront[n];
                quad[2] = topBack[n];
                quad[3] = topBack[n - 1];
                quad[4] = bottomFront[n - 1];
                quad[5] = bottomFront[n];
                quad[6] = bottomBack[n];
                quad[7] = bottomBack[n - 1];
                DrawQuadFaces(context, chart, element, quad);
            }
            else
            {
                PointF backCross;
                if (TryIntersect(topBack[n - 1], topBack[n], bottomBack[n - 1], bottomBack[n], out backCross))
                {
                    quad[0] = topFront[n - 1];
                    quad[1] = frontCross;
                    quad[2] = backCross;
                    quad[3] = topBack[n - 1];
                    quad[4] = bottomFront[n - 1];
                    quad[5] = frontCross;
                    quad[6] = backCross;
                    quad[7] = bottomBack[n - 1];
                    DrawQuadFaces(context, chart, element, quad);
                    quad[0] = frontCross;
                    quad[1] = topFront[n];
                    quad[2] = topBack[n];
                    quad[3] = backCross;
                    quad[4] = frontCross;
                    quad[5] = bottomFront[n];
                    quad[6] = bottomBack[n];
                    quad[7] = backCross;
                    DrawQuadFaces(context, chart, element, quad);
                }
            }
        }

        // The blended strip is drawn after all the slabs, across the full edge arrays.
        DrawBlendedStrip(context, chart, element, topFront, topBack, bottomFront, bottomBack);
    }

    /// <summary>
    /// Uses slope and intercept for both segments, so vertical or parallel segments return false.
    /// For example, (0,0)-(2,2) and (0,2)-(2,0) give slopes 1 and -1 and offsets 0 and 2, so x =
    /// 2/2 = 1 and y = 1.
    /// </summary>
    private static bool TryIntersect(PointF start1, PointF end1, PointF start2, PointF end2, out PointF cross)
    {
        float slope1;
        float offset1;
        float slope2;
        float offset2;
        cross = new PointF(0f, 0f);
        if (start1.X == end1.X)
            return false;
        if (start2.X == end2.X)
            return false;
        slope1 = (start1.Y - end1.Y) / (start1.X - end1.X);
        offset1 = start1.Y - slope1 * start1.X;
        slope2 = (start2.Y - end2.Y) / (start2.X - end2.X);
        offset2 = start2.Y - slope2 * start2.X;
        if (slope1 == slope2)
            return false;
        cross.X = (offset2 - offset1) / (slope1 - slope2);
        cross.Y = slope1 * cross.X + offset1;
        // The crossing counts only when it lies strictly inside both x spans and both segments run
        // in the same x direction. A crossing at an endpoint returns false.
        if (start1.X < cross.X && end1.X > cross.X && start2.X < cross.X && end2.X > cross.X)
            return true;
        if (start1.X > cross.X && end1.X < cross.X && start2.X > cross.X && end2.X < cross.X)
            return true;
        return false;
    }
}
